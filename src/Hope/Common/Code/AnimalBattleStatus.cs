/*
 * Byte-backed battle status codes numbered 0 to 2 without gaps.
 */
namespace Hope.Common.Code
{
    public enum AnimalBattleStatus : byte
    {
        出战中 = 0,
        已出战 = 1,
        可出战 = 2
    }
}
