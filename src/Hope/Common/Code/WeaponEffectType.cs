/*
 * Weapon effect kinds numbered 1 to 3, with Nil at 0 as the default.
 */
namespace Hope.Common.Code
{
    public enum WeaponEffectType : byte
    {
        Nil = 0,
        增伤 = 1,
        气血 = 2,
        速度 = 3,
    }
    
}
