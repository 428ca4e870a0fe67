namespace Hope.Common.Model
{
    /// <summary>
    /// A byte id with a byte value (custom type Spell).
    /// </summary>
    public class ByteItem
    {
        public byte Id { get; set; }
        public byte V { get; set; }
    }
}
