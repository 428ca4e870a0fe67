/*
 * Two byte-backed animal type codes, 0 and 1; zero is the default.
 */
namespace Hope.Common.Code
{
    public enum AnimalTypeCode : byte
    {
        黄金兽1 = 0,
        黄金兽2 = 1
    }
}
