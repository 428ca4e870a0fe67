// Stand-in for Unity (UnityEngine): colours, maths, random, the inspector attributes and the plain asset/effect components, as src calls them.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c)
        {
            byte B(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
            return new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        }
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}{k.a:X2}"; }
        /// <summary>"#RRGGBB" or "#RRGGBBAA"; on failure the colour is left at default (transparent black).</summary>
        public static bool TryParseHtmlString(string s, out Color color)
        {
            color = default;
            var h = s?.TrimStart('#') ?? "";
            // Only "#RRGGBB" and "#RRGGBBAA" parse in this stub; Unity also accepts "#RGB" and
            // "#RGBA" and colour names such as "red".
            if (s?.StartsWith('#') != true || (h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, null, out uint v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float PingPong(float t, float length) { t %= 2 * length; if (t < 0) t += 2 * length; return length - Math.Abs(t - length); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so max is never returned here, while Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) => this.header = header; }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }

    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    public enum Space { World, Self }
    /// <summary>The clipboard: a plain holder here.</summary>
    public static class GUIUtility { public static string systemCopyBuffer = ""; }

    public class TextAsset : Object { public string text { get; } public TextAsset(string text) => this.text = text; }
    public class AudioClip : Object { }
    /// <summary>There is no sound device here: playing does nothing audible.</summary>
    public class AudioSource : Behaviour { public AudioClip clip; public float pitch = 1f; public void Play() { } }
    public class Light : Behaviour { public float intensity = 1f; }
    public class CanvasGroup : Behaviour { public float alpha = 1f; }
    public struct ParticleCollisionEvent { }

    /// <summary>An orthographic camera at the origin: screen points are world points.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        /// <summary>
        /// Only x and y are checked here, so any z passes; Unity's Bounds.Contains also checks z.
        /// </summary>
        public bool Contains(Vector3 p) => Math.Abs(p.x - center.x) <= size.x / 2 && Math.Abs(p.y - center.y) <= size.y / 2;
    }
    public class Collider2D : Behaviour { public Vector2 size = Vector2.one; public Bounds bounds => new Bounds(transform.position, size); }
    public struct RaycastHit2D { public Collider2D collider; }
    public static class Physics2D
    {
        /// <summary>Only the point query src makes (direction zero): the enabled colliders whose box holds the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.bounds.Contains(origin)).Select(c => new RaycastHit2D { collider = c }).ToArray();
    }
}
