/*
 * Byte-backed presence states; the default zero value is 离线.
 */
namespace Hope.Common.Code
{
    public enum PlayerOnlineStatus: byte
    {
        离线 = 0,
        在线 = 1,
        暂离 = 2
    }
}
