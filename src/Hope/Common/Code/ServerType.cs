/*
 * Two byte codes, 1 and 101, so a zero value matches neither.
 */
namespace Hope.Common.Code
{
    public enum ServerType: byte
    {
        横版服务器 = 1,
        竖版服务器 = 101
    }
}
