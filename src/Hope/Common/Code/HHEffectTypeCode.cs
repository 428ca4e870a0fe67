/*
 * Byte-backed effect codes 1 to 34 without gaps; zero has no member.
 */
namespace Hope.Common.Code
{
    public enum HHEffectTypeCode : byte
    {
        ConjureAmethystSea = 1,
        ConjureLavaPool = 2,
        ConjureWaterPool = 3,
        DivineJudgment = 4,
        EssenceHarvest = 5,
        ExplosionStars = 6,
        FireBarrier = 7,
        FusionCore = 8,
        HammerStrike = 9,
        HealingSeal = 10,
        HeartOfBattle = 11,
        IonMarker = 12,
        IonStrike = 13,
        LaserCannonBarrage = 14,
        MagicMissileBarrage = 15,
        MeteorStrike = 16,
        MineField = 17,
        MoltenPillar = 18,
        PlasmaBarrier = 19,
        PulseGrenade = 20,
        RocketBarrage = 21,
        SpiritBomb = 22,
        StarRays = 23,
        StormBeacon = 24,
        StormPillar = 25,
        SummonStorm = 26,
        Volley = 27,
        WaterBarrier = 28,
        /// <summary>
        /// From 29 the names differ from EffectTypeCode, which uses 29 to 43 for other members, so
        /// equal numbers above 28 name different effects across the two enums.
        /// </summary>
        九霄雷决 = 29,
        赤炎剑诀 = 30,
        寂灭剑法 = 31,
        大衍仙法 = 32,
        诛仙剑法 = 33,
        造化仙法 = 34
    }
}
