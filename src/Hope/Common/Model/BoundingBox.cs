namespace Hope.Common.Model
{
    /// <summary>
    /// An axis-aligned box between two corners.
    /// </summary>
    public struct BoundingBox
    {
        public Vector Min;
        public Vector Max;
    }
}
