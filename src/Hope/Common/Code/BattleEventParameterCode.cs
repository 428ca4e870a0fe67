/*
 * Byte-backed event parameter keys 0 to 11 without gaps; Code is zero and so the type's default
 * value.
 */
namespace Hope.Common.Code
{
    public enum BattleEventParameterCode : byte
    {
        Code = 0,
        BattleStage = 1,
        RoundStage = 2,
        Camp = 3,
        Round = 4,
        Timer = 5,
        BattleUnits = 6,
        Video = 7,
        Readonly = 8,
        SupportContinuousCombat = 9,
        EnableContinuousCombat = 10,
        Desc = 11
    }
}
