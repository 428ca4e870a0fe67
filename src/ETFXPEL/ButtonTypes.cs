/*
 * Button kinds: an undefined default at zero, then previous and next.
 */
namespace ETFXPEL
{
    public enum ButtonTypes
    {
        NotDefined,
        Previous,
        Next
    }
}
