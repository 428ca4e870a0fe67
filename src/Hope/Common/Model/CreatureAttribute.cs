namespace Hope.Common.Model
{
    /// <summary>
    /// A creature's attributes (custom type CreatureAttribute), carried by FastSerializerV2; the
    /// client reads none of them yet.
    /// </summary>
    public class CreatureAttribute
    {
    }
}
