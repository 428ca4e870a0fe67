namespace Hope.Common.Model
{
    /// <summary>
    /// A byte id with an int value (custom type Gain).
    /// </summary>
    public class IntItem
    {
        public byte Id { get; set; }
        public int V { get; set; }
    }
}
