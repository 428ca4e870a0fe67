namespace Hope.Common.Model
{
    /// <summary>
    /// An int id with an int value (custom type IntIntItem).
    /// </summary>
    public class IntIntItem
    {
        public int Id { get; set; }
        public int V { get; set; }
    }
}
