/*
 * Byte-backed fight event codes 0 to 14 with 3 unassigned, so a byte of 3 casts to an unnamed
 * value.
 */
namespace Hope.Common.Code
{
    public enum FightEventCode : byte
    {
        BattleStart = 0,
        PreviewVideo = 1,
        FormalVideo = 2,
        BattleInit = 4,
        RoundStart = 5,
        RoundEnd = 6,
        PlayerInput = 7,
        AnimalInput = 8,
        BattleStage = 9,
        RoundStage = 10,
        InputStage = 11,
        BattleUnits = 12,
        BattleVideo = 13,
        BattleEnd = 14
    }
}
