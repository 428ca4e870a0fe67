/*
 * Byte-backed currency codes with gaps: 7 and 9 to 13 are unassigned, so casting those bytes
 * yields unnamed values.
 */
namespace Hope.Common.Code
{
    public enum CurrencyTypeCode : byte
    {
        未知类型 = 0,
        银币 = 1,
        玉石 = 2,
        元宝 = 3,
        体力 = 4,
        帮贡 = 5,
        帮战积分 = 6,
        粮食 = 8,
        师徒积分 = 14,
        荣誉勋章 = 15,
        虚拟元宝 = 16,
        水晶 = 17,
        广告积分 = 18,
        积分A = 19,
        灵石 = 20,
        师门贡献 = 21,
        积分D = 22,
        积分E = 23
    }
}
