/*
 * Byte-backed unit order slots 1 to 5; zero matches no member.
 */
namespace Hope.Common.Code
{
    public enum BattleUnitOrder : byte
    {
        Order1 = 1,
        Order2 = 2,
        Order3 = 3,
        Order4 = 4,
        Order5 = 5
    }
}
