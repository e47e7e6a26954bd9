// Stand-in for the DOTween tween library (DG.Tweening), written from its callers in the game code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's ease types exist here; any other value reaching Eased would fall to
    /// the OutQuad curve.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static Action tick;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Every tween starts by itself; one tick in the engine's frame drives them all.
        internal static void Add(Tween tween)
        {
            active.Add(tween);
            if (tick == null)
            {
                tick = Tick;
            }
            if (!Engine.tickers.Contains(tick))
            {
                Engine.tickers.Add(tick);
            }
        }

        internal static void Remove(Tween tween)
        {
            active.Remove(tween);
        }

        static void Tick()
        {
            foreach (Tween tween in new List<Tween>(active))
            {
                if (tween.fresh)
                {
                    // Made during this frame: starts on the next one.
                    tween.fresh = false;
                    continue;
                }
                if (tween.killed || tween.Step(Time.deltaTime) >= 0f)
                {
                    active.Remove(tween);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal bool fresh = true;
        internal bool killed;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal int loopsDone;
        internal TweenCallback onComplete;

        internal Tween()
        {
            DOTween.Add(this);
        }

        public void Kill()
        {
            killed = true;
        }

        // Advances by dt; answers the time left over once finished, or -1 while running.
        // A tween whose target was destroyed is killed and answers 0 without a callback.
        internal float Step(float dt)
        {
            float left = Advance(dt);
            while (left >= 0f && !killed)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    if (onComplete != null) onComplete();
                    return left;
                }
                Restart();
                left = Advance(left);
            }
            return killed ? 0f : -1f;
        }

        internal abstract float Advance(float dt);

        internal abstract void Restart();

        internal static float Eased(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return t * (2f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float position;

        // begin reads the start value when the tween starts and answers how to set an eased
        // value; without it (an interval or a callback) the tween only waits.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override float Advance(float dt)
        {
            if (begin != null && target == null)
            {
                killed = true;
                return 0f;
            }
            position += dt;
            if (position < delay)
            {
                return -1f;
            }
            if (apply == null)
            {
                apply = begin != null ? begin() : e => { };
            }
            float t = duration > 0f ? Mathf.Min((position - delay) / duration, 1f) : 1f;
            apply(Eased(ease, t));
            return t < 1f ? -1f : position - delay - duration;
        }

        internal override void Restart()
        {
            position = delay;
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;
        float waited;

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            items.Add(tween);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            return Append(new Tweener(null, interval, null) { ease = Ease.Linear });
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Append(new Tweener(null, 0f, null) { onComplete = callback });
        }

        /// <summary>
        /// Play does nothing in this stub: a sequence already runs from the frame after it is made,
        /// as DOTween's default autoplay also starts it.
        /// </summary>
        public Sequence Play()
        {
            return this;
        }

        internal override float Advance(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay)
                {
                    return -1f;
                }
                dt = waited - delay;
            }
            while (index < items.Count)
            {
                Tween item = items[index];
                float left = item.Step(dt);
                if (item.killed)
                {
                    killed = true;
                    return 0f;
                }
                if (left < 0f)
                {
                    return -1f;
                }
                dt = left;
                index++;
            }
            return dt;
        }

        internal override void Restart()
        {
            index = 0;
            foreach (Tween item in items)
            {
                item.loopsDone = 0;
                item.Restart();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 to, float duration)
        {
            return new Tweener(transform, duration, () =>
            {
                Vector3 from = transform.position;
                return e => transform.position = from + (to - from) * e;
            });
        }

        public static Tweener DOScale(this Transform transform, Vector3 to, float duration)
        {
            return new Tweener(transform, duration, () =>
            {
                Vector3 from = transform.localScale;
                return e => transform.localScale = from + (to - from) * e;
            });
        }

        // Turns the shortest way to the given angles.
        public static Tweener DORotate(this Transform transform, Vector3 to, float duration)
        {
            return new Tweener(transform, duration, () =>
            {
                Vector3 from = transform.eulerAngles;
                Vector3 turn = new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
                return e => transform.eulerAngles = from + turn * e;
            });
        }

        public static Tweener DOFade(this SpriteRenderer renderer, float to, float duration)
        {
            return new Tweener(renderer, duration, () =>
            {
                float from = renderer.color.a;
                return e =>
                {
                    Color c = renderer.color;
                    c.a = from + (to - from) * e;
                    renderer.color = c;
                };
            });
        }

        static float Turn(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }
    }
}
