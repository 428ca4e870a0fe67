/*
 * Byte-backed operating system codes, where the default zero value is 未知.
 */
namespace Hope.Common.Code
{
    /// <summary>
    /// 系统类型
    /// </summary>
    public enum OsType : byte
    {
        未知 = 0,
        安卓 = 1,
        苹果 = 2,
        Win = 3,
        Osx = 4,
    }
}
