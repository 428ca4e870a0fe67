/*
 * Byte-backed explosion codes 0 to 9; the zero member is the default, and 1 to 9 share names with
 * EffectTypeCode 35 to 43.
 */
namespace Hope.Common.Code
{
    public enum ExplosionTypeCode : byte
    {
        物理攻击 = 0,
        B级风系异能 = 1,
        B级雷系异能 = 2,
        B级火系异能 = 3,
        A级风系异能 = 4,
        A级雷系异能 = 5,
        A级火系异能 = 6,
        S级风系异能 = 7,
        S级雷系异能 = 8,
        S级火系异能 = 9
    }
}
