// Stand-in for DOTween (DG.Tweening): tweens, sequences and the DO* shortcuts, as src calls them; they run on UnityEngine.Engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Runs over its duration (eased OutQuad, DOTween's default), ends on its end value, then calls onComplete. Dropped when its target is destroyed.</summary>
    public class Tween
    {
        public TweenCallback onComplete;
        internal float duration, position;
        internal bool completed;
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> begin;
        Action<float> set;
        static readonly List<Tween> running = new List<Tween>();

        static Tween() => Engine.Frame += () =>
        {
            foreach (var t in running.ToList())
                if (t.target is not null && t.target == null || t.Goto(t.position + Time.deltaTime)) running.Remove(t);
        };

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target; this.duration = duration; this.begin = begin;
            running.Add(this);
        }

        internal void Unplay() => running.Remove(this);

        internal virtual bool Goto(float time)
        {
            position = Math.Min(time, duration);
            set ??= begin?.Invoke();
            float p = duration > 0 ? position / duration : 1;
            set?.Invoke(1 - (1 - p) * (1 - p));
            if (completed || position < duration) return completed;
            completed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    /// <summary>Plays its appended tweens one after another.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        internal Sequence() : base(null, 0, null) { }
        public Sequence Append(Tween t) { t.Unplay(); items.Add((duration, t)); duration += t.duration; return this; }
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        internal override bool Goto(float time)
        {
            foreach (var (at, t) in items) if (time >= at && !t.completed) t.Goto(time - at);
            return base.Goto(time);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        public static Tween DOScale(this Transform t, float endValue, float duration) =>
            new Tween(t, duration, () => { var a = t.localScale; return p => t.localScale = Vector3.LerpUnclamped(a, Vector3.one * endValue, p); });

        public static Tween DOFade(this CanvasGroup g, float endValue, float duration) =>
            new Tween(g, duration, () => { var a = g.alpha; return p => g.alpha = a + (endValue - a) * p; });

        /// <summary>Shakes the local position by up to strength, fading out, and ends where it started.</summary>
        public static Tween DOShakePosition(this Transform t, float duration, float strength) =>
            new Tween(t, duration, () =>
            {
                var a = t.localPosition;
                return p => t.localPosition = a + new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1) * (strength * (1 - p));
            });
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tween where TPlugOptions : struct
    {
        internal TweenerCore() : base(null, 0, null) { }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// StringOptions is empty in this stub, unlike DOTween's, which holds rich-text and scramble
    /// settings.
    /// </summary>
    public struct StringOptions { }
}
