/*
 * Equipment slot codes numbered 1 to 10, one per slot, with 未知 at 0 as the default.
 */
namespace Hope.Common.Code
{
    public enum XYItemEquipmentType : byte
    {
        未知   = 0,
        武器   = 1,
        项链 = 2,
        头盔 = 3,
        护甲 = 4,
        护肩 = 5,
        护手 = 6,
        戒指 = 7,
        腰带 = 8,
        护腿 = 9,
        鞋子 = 10
    }
}
