// Stand-in for DOTween (DG.Tweening): tweens change their value over their duration as the frames
// pass, driven by a hidden updater object, as DOTween does. Linear, with only the called members.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object id;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        float elapsed;
        bool begun;

        /// <summary>
        /// Advances the tween; true once it has completed.
        /// </summary>
        internal virtual bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
                return false;
            if (!begun)
            {
                begun = true;
                begin();
            }
            // Progress here runs linearly with time, while DOTween eases by default with OutQuad.
            float t = (elapsed - delay) / duration;
            bool done = t >= loops;
            int loop = done ? loops - 1 : (int)t;
            float p = done ? 1 : t - loop;
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p);
            if (done)
                onComplete?.Invoke();
            return done;
        }
    }

    /// <summary>
    /// Plays its tweens one after another.
    /// </summary>
    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.Running.Remove(t);
            tweens.Add(t);
            return this;
        }

        /// <summary>
        /// A sequence's own delay and loops are not applied in this stub, while DOTween honours
        /// SetDelay and SetLoops on a sequence.
        /// </summary>
        internal override bool Step(float dt)
        {
            while (tweens.Count > 0 && tweens[0].Step(dt))
            {
                tweens.RemoveAt(0);
                dt = 0;
            }
            if (tweens.Count > 0)
                return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        static Updater updater;

        class Updater : MonoBehaviour
        {
            internal readonly List<Tween> tweens = new List<Tween>();

            void Update()
            {
                foreach (Tween t in tweens.ToArray())
                    if (tweens.Contains(t) && t.Step(Time.deltaTime))
                        tweens.Remove(t);
            }
        }

        internal static List<Tween> Running
        {
            get
            {
                if (updater == null || !PlayerLoop.objects.Contains(updater.gameObject))
                    updater = new GameObject("[DOTween]").AddComponent<Updater>();
                return updater.tweens;
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static void Kill(object id) => Running.RemoveAll(t => Equals(t.id, id));

        static T Add<T>(T t) where T : Tween
        {
            Running.Add(t);
            return t;
        }

        internal static Tween To(Action begin, Action<float> apply, float duration) => Add(new Tween { begin = begin, apply = apply, duration = duration });
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return DOTween.To(() => start = target.localScale, p => target.localScale = start + (endValue - start) * p, duration);
        }

        /// <summary>
        /// Shakes out from the start value and comes back to it.
        /// </summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = default;
            // elasticity is ignored in this stub; in DOTween it sets how far the punch swings back
            // past the start value.
            return DOTween.To(() => start = target.localScale, p => target.localScale = start + punch * Shake(p, vibrato), duration);
        }

        public static Tween DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            Vector3 start = default;
            return DOTween.To(() => start = target.localPosition, p => target.localPosition = start + punch * Shake(p, vibrato), duration);
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.To(() => start = target.position.x, p =>
            {
                Vector3 v = target.position;
                v.x = start + (endValue - start) * p;
                target.position = v;
            }, duration);
        }

        public static Tween DOColor(this Image target, Color endValue, float duration)
        {
            Color s = default;
            return DOTween.To(() => s = target.color, p => target.color = new Color(s.r + (endValue.r - s.r) * p,
                s.g + (endValue.g - s.g) * p, s.b + (endValue.b - s.b) * p, s.a + (endValue.a - s.a) * p), duration);
        }

        static float Shake(float p, int vibrato) => (float)(Math.Sin(p * Math.PI * (vibrato + 1)) * (1 - p));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // A count of -1, which in DOTween loops forever, makes the tween complete at its end
            // value on its first step in this stub.
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
