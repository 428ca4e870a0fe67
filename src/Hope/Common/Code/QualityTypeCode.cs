/*
 * Quality tiers numbered 0 to 6, with 未知 as the default.
 */
namespace Hope.Common.Code
{
    public enum QualityTypeCode : byte
    {
        未知 = 0,
        白色 = 1,
        绿色 = 2,
        蓝色 = 3,
        红色 = 4,
        金色 = 5,
        无敌 = 6
    }
}
