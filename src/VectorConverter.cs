/*
 * Converts between the network Vector and Unity Vector3, placing converted points at
 * GameManager.MmoZOrder depth.
 */
using Hope.Common.Model;
using UnityEngine;
public static class VectorConverter
{
    public static Vector3 VectorToVector2(this Vector v)
    {
        return new Vector3(v.X, v.Y,GameManager.MmoZOrder);
    }
    public static Vector Vector2ToVector(this Vector3 v)
    {
        return new Vector(v.x, v.y);
    }
}
