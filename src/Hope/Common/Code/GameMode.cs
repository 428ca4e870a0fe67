/*
 * Two byte-backed game mode codes, 0 and 1; zero is the default.
 */
namespace Hope.Common.Code
{
    public enum GameMode : byte
    {
        集群版 = 0,
        独立版 = 1
    }
}
