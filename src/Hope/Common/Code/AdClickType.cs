/*
 * Byte-backed ad click kinds, numbered 0 to 3 without gaps.
 */
namespace Hope.Common.Code
{
    public enum AdClickType : byte
    {
        特权广告 = 0,
        挖元宝 = 1,
        挖水晶 = 2,
        抽奖 = 3
    }
}
