/*
 * Byte-backed item category codes 0 to 8 without gaps.
 */
namespace Hope.Common.Code
{
    public enum ItemCategory : byte
    {
        未知 = 0,
        道具 = 1,
        装备 = 2,
        技能 = 3,
        法宝 = 4,
        神魂 = 5,
        阵法 = 6,
        种族 = 7,
        修行 = 8
    }
}
