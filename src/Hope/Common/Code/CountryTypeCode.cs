/*
 * Byte-backed country codes 0 to 4; the zero member is the default.
 */
namespace Hope.Common.Code
{
    public enum CountryTypeCode : byte
    {
        中立 = 0,
        魏 = 1,
        蜀 = 2,
        吴 = 3,
        群 = 4
    }
}
