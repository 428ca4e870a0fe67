/*
 * Byte-backed codes with Nil at zero; 1 to 4 carry the same names and numbers as CountryTypeCode.
 */
namespace Hope.Common.Code
{
    public enum FactionNationType : byte
    {
        Nil = 0,
        魏 = 1,
        蜀 = 2,
        吴 = 3,
        群 = 4
    }
}
