/*
 * Byte-backed distribution channel codes 0 to 12 without gaps; the first member is zero and so the
 * default.
 */
namespace Hope.Common.Code
{
    public enum ChannelType : byte
    {
        TAPTAP = 0,
        官方版 = 1,
        应用宝 = 2,
        好游快爆 = 3,
        虫虫助手 = 4,
        小米 = 5,
        游戏盒4399 = 6,
        光环助手 = 7,
        OPPO = 8,
        VIVO = 9,
        苹果版 = 10,
        Steam = 11,
        摸摸鱼 = 12
    }
}
