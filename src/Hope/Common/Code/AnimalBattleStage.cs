/*
 * Byte-backed battle stages numbered 0 to 6 in declared order, without gaps.
 */
namespace Hope.Common.Code
{
    public enum AnimalBattleStage : byte
    {
        六十四强 = 0,
        三十二强 = 1,
        十六强 = 2,
        八强 = 3,
        四强 = 4,
        二强 = 5,
        冠军 = 6
    }
}
