/// <summary>
/// Byte-backed page tab indices 0 to 9, one member per value.
/// </summary>
public enum PageTab : byte
{
    页面1 = 0,
    页面2 = 1,
    页面3 = 2,
    页面4 = 3,
    页面5 = 4,
    页面6 = 5,
    页面7 = 6,
    页面8 = 7,
    页面9 = 8,
    页面10 = 9
}
