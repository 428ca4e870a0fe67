/*
 * Byte-backed equipment style codes; Nil at zero, then 1 to 4.
 */
namespace Hope.Common.Code
{
    public enum EquipmentStyle : byte
    {
        Nil = 0,
        增伤 = 1,
        速度 = 2,
        气血 = 3,
        防御 = 4
    }
}
