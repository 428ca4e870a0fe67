/*
 * Byte-backed effect codes 1 to 43 without gaps; zero has no member, so the type's default value
 * matches nothing.
 */
namespace Hope.Common.Code
{
    public enum EffectTypeCode : byte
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
        /// Values 1 to 28 match HHEffectTypeCode in both name and number; from 29 on the two enums
        /// name different effects.
        /// </summary>
        掌心雷 = 29,
        开山斩 = 30,
        吐丝攻击 = 31,
        三昧神风 = 32,
        掌中佛国 = 33,
        袖里乾坤 = 34,
        /// <summary>
        /// Entries 35 to 43 carry the nine names of ExplosionTypeCode 1 to 9, offset by 34, so
        /// converting between the two needs that offset rather than a direct cast.
        /// </summary>
        B级风系异能 = 35,
        B级雷系异能 = 36,
        B级火系异能 = 37,
        A级风系异能 = 38,
        A级雷系异能 = 39,
        A级火系异能 = 40,
        S级风系异能 = 41,
        S级雷系异能 = 42,
        S级火系异能 = 43
    }
}
