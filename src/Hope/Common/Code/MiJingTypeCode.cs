/*
 * Three tiers, 初级 to 高级, numbered 1 to 3.
 */
namespace Hope.Common.Code
{
    public enum MiJingTypeCode : byte { 初级 = 1, 中级 = 2, 高级 = 3 }
}
