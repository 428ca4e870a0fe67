/*
 * Byte-backed ids 0 to 2; the same three names sit at 4, 6 and 16 in EffectTypeCode, so the
 * numbers differ between the enums.
 */
namespace Hope.Common.Code
{
    public enum EffectTypeId : byte
    {
        DivineJudgment = 0,
        ExplosionStars = 1,
        MeteorStrike = 2
    }
}
