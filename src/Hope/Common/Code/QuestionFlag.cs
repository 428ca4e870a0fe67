/*
 * Answer labels A to D, numbered from 101, so zero matches none.
 */
namespace Hope.Common.Code
{
    public enum QuestionFlag : byte
    {
        A = 101,
        B = 102,
        C = 103,
        D = 104
    }
}
