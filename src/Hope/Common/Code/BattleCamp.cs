/*
 * Byte-backed camp codes 1 to 3; zero matches no member.
 */
namespace Hope.Common.Code
{
    public enum BattleCamp : byte
    {
        红方 = 1,
        蓝方 = 2,
        平局 = 3
    }
}
