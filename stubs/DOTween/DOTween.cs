// Stand-in for DOTween (DG.Tweening): real float/Color/Vector3 tweens stepped by the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        /// <summary>
        /// Only these seven eases exist in this stub; DOTween defines many more, Linear among them.
        /// </summary>
        InQuad, OutQuad, InOutQuad, InOutCubic, InOutCirc, InBack, OutBack
    }

    public enum LoopType
    {
        /// <summary>
        /// Only Yoyo exists in this stub; DOTween's LoopType also has Restart and Incremental.
        /// </summary>
        Yoyo
    }

    /// <summary>Base of every tween: timing, ease and loops. Subclasses read and write the value.</summary>
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool alive = true;

        /// <summary>Captures the start value (called on the first step).</summary>
        internal abstract void Startup();

        /// <summary>Writes start + (end - start) * eased through the setter.</summary>
        internal abstract void Apply(float eased);

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Index of the final loop cycle (loops is -1 for infinite, else at least 1).</summary>
        private int LastCycle => Math.Max(loops - 1, 0);

        /// <summary>Advances by dt and applies the value. Returns true once the tween has completed.</summary>
        internal bool Advance(float dt)
        {
            EnsureStarted();
            elapsed += dt;
            if (duration <= 0f || (loops >= 0 && elapsed >= duration * loops))
            {
                ApplyAt(LastCycle, 1f);
                return loops >= 0;
            }
            if (loops < 0 && elapsed >= 2f * duration)
            {
                // Infinite loops: keep elapsed small; the even number of cycles removed keeps Yoyo parity.
                elapsed %= 2f * duration;
            }
            int cycle = (int)(elapsed / duration);
            ApplyAt(cycle, (elapsed - cycle * duration) / duration);
            return false;
        }

        private void EnsureStarted()
        {
            if (!started)
            {
                Startup();
                started = true;
            }
        }

        private void ApplyAt(int cycle, float t)
        {
            t = Mathf.Clamp01(t);
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
            {
                t = 1f - t;
            }
            Apply(Evaluate(ease, t));
        }

        /// <summary>DOTween's easing equations on a normalized time t in [0, 1].</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            float u = 2f * t - 2f;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 0.5f * u * u;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 0.5f * (u * u * u + 2f);
                case Ease.InOutCirc:
                    return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t)) : 0.5f * ((float)Math.Sqrt(1f - u * u) + 1f);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: return (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s) + 1f;
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tweener over one value type, interpolated by the given lerp.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float eased)
        {
            setter(lerp(startValue, endValue, eased));
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>();
        private static readonly List<Tween> pending = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, duration, LerpFloat), null);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(getter, setter, endValue, duration, LerpColor), null);
        }

        /// <summary>Kills every tween whose id equals the given id; returns how many were killed.</summary>
        public static int Kill(object id)
        {
            // This stub matches ids only. DOTween.Kill also kills the tweens whose target is the
            // given object.
            return KillWhere(t => Equals(t.id, id));
        }

        internal static Tweener Add(Tweener tween, object target)
        {
            tween.target = target;
            pending.Add(tween);
            return tween;
        }

        internal static int KillWhere(Predicate<Tween> match)
        {
            int count = 0;
            foreach (Tween t in active.Concat(pending).ToArray())
            {
                if (t.alive && match(t))
                {
                    t.alive = false;
                    count++;
                }
            }
            pending.RemoveAll(t => !t.alive);
            return count;
        }

        internal static void Step(float scaledDt, float unscaledDt)
        {
            // Tweens created before this step join now; those created during it wait for the next one.
            active.AddRange(pending);
            pending.Clear();
            foreach (Tween t in active.ToArray())
            {
                if (!t.alive)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.alive = false;
                    continue;
                }
                try
                {
                    if (t.Advance(scaledDt))
                    {
                        t.alive = false;
                    }
                }
                catch (Exception)
                {
                    // Safe mode: a failing getter/setter kills the tween silently.
                    t.alive = false;
                }
            }
            active.RemoveAll(t => !t.alive);
        }

        internal static void Clear()
        {
            active.AddRange(pending);
            active.ForEach(t => t.alive = false);
            active.Clear();
            pending.Clear();
        }

        internal static float LerpFloat(float a, float b, float t) => a + (b - a) * t;

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(LerpFloat(a.r, b.r, t), LerpFloat(a.g, b.g, t), LerpFloat(a.b, b.b, t), LerpFloat(a.a, b.a, t));
        }

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(LerpFloat(a.x, b.x, t), LerpFloat(a.y, b.y, t), LerpFloat(a.z, b.z, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null)
            {
                t.id = id;
            }
            return t;
        }

        /// <summary>loops -1 means infinite; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
                t.loopType = loopType;
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored in this stub. In DOTween, true rounds the tweened values to
        /// integers.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, v => target.position = With(target.position, 0, v),
                endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, v => target.position = With(target.position, 1, v),
                endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, v => target.localPosition = With(target.localPosition, 1, v),
                endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.z, v => target.localPosition = With(target.localPosition, 2, v),
                endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, DOTween.LerpVector3);
            return DOTween.Add(tween, target);
        }

        /// <summary>Tweens the volume; like DOTween the end value is clamped to 0..1.</summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this transform; returns the count.</summary>
        public static int DOKill(this Transform target)
        {
            return DOTween.KillWhere(t => ReferenceEquals(t.target, target));
        }

        /// <summary>Returns p with one axis (0 = x, 1 = y, 2 = z) replaced by v.</summary>
        private static Vector3 With(Vector3 p, int axis, float v)
        {
            return new Vector3(axis == 0 ? v : p.x, axis == 1 ? v : p.y, axis == 2 ? v : p.z);
        }

        private static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float>(getter, setter, endValue, duration, DOTween.LerpFloat), target);
        }
    }
}
