/// <summary>
/// Byte-backed ad type codes 0 to 5 without gaps.
/// </summary>
public enum SmartAdTypeCode : byte
{
    未知 = 0,
    银币 = 1,
    元宝 = 2,
    晶核 = 3,
    能量石 = 4,
    神遗物 = 5,
}
