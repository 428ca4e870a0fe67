/*
 * Round stages numbered 0 to 5 in order, from 开始 to 结束.
 */
namespace Hope.Common.Code
{
    public enum RoundStageTypeCode : byte
    {
        开始 = 0,
        片头 = 1,
        指令 = 2,
        正片 = 3,
        片尾 = 4,
        结束 = 5,
    }
}
