/*
 * Team kinds numbered 0 to 5, with Nil at 0 as the default.
 */
namespace Hope.Common.Code
{
    public enum TeamTypeCode : byte
    {
        Nil = 0,
        队伍1 = 1,
        队伍2 = 2,
        排位赛 = 3,
        巅峰赛 = 4,
        天梯赛 = 5,
    }
    
}
