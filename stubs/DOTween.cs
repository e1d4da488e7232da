// Stand-in for DOTween (DG.Tweening): tweens advanced on the engine's frame loop (Engine.Ticked),
// interpolated linearly: fades, scale, shake, DOText with scramble, To, sequences of callbacks,
// delays, endless loops, ids and Kill, OnStart/OnUpdate/OnComplete.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo }

    public enum ScrambleMode { Numerals }

    public class Tween
    {
        internal object id;
        internal UnityEngine.Object target;     // the tween dies with it; null for To and sequences
        internal bool hasTarget;
        internal float delay, duration, elapsed;
        internal int loop;
        internal bool forever;
        internal LoopType loopType;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal Action begin;                  // reads the start value when the delay ends
        internal Action<float> apply;           // sets the value at progress 0..1
        internal bool started, killed;

        internal Tween(float duration, UnityEngine.Object target)
        {
            this.duration = duration;
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            DOTween.Add(this);
        }

        public Tween SetDelay(float delay) => Chain(() => this.delay = delay);
        public Tween SetId(object id) => Chain(() => this.id = id);
        public Tween OnStart(TweenCallback action) => Chain(() => onStart = action);
        public Tween OnUpdate(TweenCallback action) => Chain(() => onUpdate = action);
        public Tween OnComplete(TweenCallback action) => Chain(() => onComplete = action);

        // loops = -1 repeats forever; any other count plays once.
        public Tween SetLoops(int loops, LoopType loopType)
        {
            // In this stub any count that is not negative plays once. DOTween plays a positive
            // count that many times, so SetLoops(3, …) runs three cycles there before OnComplete.
            forever = loops < 0;
            this.loopType = loopType;
            return this;
        }

        Tween Chain(Action set)
        {
            set();
            return this;
        }

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (!started)
            {
                if (elapsed < delay)
                {
                    return;
                }
                elapsed -= delay;
                started = true;
                begin?.Invoke();
                onStart?.Invoke();
                if (killed)
                {
                    return;
                }
            }
            if (forever && duration > 0f && elapsed >= duration)
            {
                int more = (int)(elapsed / duration);
                loop += more;
                elapsed -= more * duration;
            }
            bool done = !forever && elapsed >= duration;
            // The stub applies progress linearly, while DOTween eases tweens by its default ease,
            // OutQuad. There is also no SetEase here to change it.
            float p = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1f - p;
            }
            apply?.Invoke(p);
            onUpdate?.Invoke();
            if (done)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    // Callbacks fired at their times; the sequence lasts until the last one.
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        int next;

        internal Sequence() : base(0f, null)
        {
            apply = p =>
            {
                float now = p * duration;
                while (next < callbacks.Count && callbacks[next].Key <= now && !killed)
                {
                    callbacks[next++].Value?.Invoke();
                }
            };
        }

        public Sequence InsertCallback(float atTime, TweenCallback callback)
        {
            int i = callbacks.FindLastIndex(c => c.Key <= atTime) + 1;
            callbacks.Insert(i, new KeyValuePair<float, TweenCallback>(atTime, callback));
            duration = Math.Max(duration, atTime);
            return this;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Ticked += Update;
            Engine.Resetting += () =>
            {
                tweens.ForEach(t => t.killed = true);
                tweens.Clear();
            };
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        static void Update(float dt)
        {
            // Tweens created by callbacks during this step start on the next frame. A tween that
            // throws is killed, the others go on, and the first error goes to the engine's report.
            Exception error = null;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                try
                {
                    if (t.hasTarget && t.target == null)
                    {
                        t.killed = true;    // target destroyed: killed silently
                    }
                    else
                    {
                        t.Advance(dt);
                    }
                }
                catch (Exception e)
                {
                    t.killed = true;
                    error = error ?? e;
                }
            }
            tweens.RemoveAll(t => t.killed);
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tween To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            Tween t = new Tween(duration, null);
            t.begin = () => start = getter();
            t.apply = p => setter((int)Math.Round(start + (endValue - start) * (double)p));
            return t;
        }

        public static void Kill(object id)
        {
            if (id == null)
            {
                return;
            }
            foreach (Tween t in tweens)
            {
                // The stub matches ids only. DOTween.Kill also kills tweens whose target is the
                // object passed.
                if (Equals(t.id, id))
                {
                    t.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Make(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            Tween t = new Tween(duration, target);
            t.begin = begin;
            t.apply = apply;
            return t;
        }

        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return Make(target, duration, () => start = target.alpha, p => target.alpha = Lerp(start, endValue, p));
        }

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            float start = 0f;
            return Make(target, duration, () => start = target.volume, p => target.volume = Lerp(start, endValue, p));
        }

        public static Tween DOFade(this Text target, float endValue, float duration)
        {
            float start = 0f;
            return Make(target, duration, () => start = target.color.a, p =>
            {
                Color c = target.color;
                c.a = Lerp(start, endValue, p);
                target.color = c;
            });
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = endValue;
            return Make(target, duration, () => start = target.localScale, p => target.localScale = start + (endValue - start) * p);
        }

        // Shakes the scale around its start: vibrato shakes a second, each away from the start by
        // up to strength on every axis (randomness in degrees makes the axes differ), back at the end.
        public static Tween DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 start = default(Vector3);
            List<Vector3> points = new List<Vector3>();
            float r = Mathf.Clamp(randomness / 180f, 0f, 1f);
            return Make(target, duration, () =>
            {
                start = target.localScale;
                int n = Math.Max(2, (int)(vibrato * duration));
                for (int i = 0; i < n - 1; i++)
                {
                    float s = strength * (fadeOut ? 1f - (float)i / n : 1f) * (i % 2 == 0 ? 1f : -1f);
                    points.Add(new Vector3(s * (1f - UnityEngine.Random.Range(0f, r)),
                        s * (1f - UnityEngine.Random.Range(0f, r)), s * (1f - UnityEngine.Random.Range(0f, r))));
                }
                points.Add(Vector3.zero);
            }, p =>
            {
                float f = p * points.Count;
                int i = Math.Min((int)f, points.Count - 1);
                Vector3 from = i == 0 ? Vector3.zero : points[i - 1];
                target.localScale = start + from + (points[i] - from) * (f - i);
            });
        }

        // Reveals endValue a character at a time; the rest shows random digits (Numerals). With
        // richTextEnabled a tag counts as no character and appears whole.
        public static Tween DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode)
        {
            endValue = endValue ?? "";
            int visible = Reveal(endValue, int.MaxValue, richTextEnabled).Item2;
            return Make(target, duration, null, p =>
            {
                if (p >= 1f)
                {
                    target.text = endValue;
                    return;
                }
                int n = (int)Math.Round(visible * p);
                StringBuilder sb = Reveal(endValue, n, richTextEnabled).Item1;
                for (int i = n; i < visible; i++)
                {
                    sb.Append((char)('0' + UnityEngine.Random.Range(0, 10)));
                }
                target.text = sb.ToString();
            });
        }

        // The first n visible characters of s, and how many visible characters were taken.
        static Tuple<StringBuilder, int> Reveal(string s, int n, bool rich)
        {
            StringBuilder sb = new StringBuilder();
            int shown = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = rich && s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0)
                {
                    sb.Append(s, i, close - i + 1);
                    i = close;
                    continue;
                }
                if (shown == n)
                {
                    break;
                }
                sb.Append(s[i]);
                shown++;
            }
            return Tuple.Create(sb, shown);
        }
    }
}
