namespace Hope.Common.Model
{
    /// <summary>
    /// A map position as the server sends it (custom type Vector); a missing one reads as the origin.
    /// </summary>
    public struct Vector
    {
        public float X;
        public float Y;
        public float Z;

        public Vector(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector(float x, float y) : this(x, y, 0) { }
    }
}
