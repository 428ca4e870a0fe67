/*
 * Byte-backed base effect kinds; Nil sits at zero, then two kinds at 1 and 2.
 */
namespace Hope.Common.Code
{
    public enum BottomEffectType : byte
    {
        Nil = 0,
        神将底座 = 1,
        仙将底座 = 2
    }
}
