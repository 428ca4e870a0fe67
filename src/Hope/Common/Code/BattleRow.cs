/*
 * Byte-backed row codes 1 and 2; zero matches no member.
 */
namespace Hope.Common.Code
{
    public enum BattleRow : byte
    {
        前排 = 1,
        后排 = 2
    }
}
