// Stand-in for the DOTween tweening plug-in: tweens, sequences and their settings, played by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal const float Epsilon = 1e-4f;

        internal Object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool begun, killed;
        float waited;

        /// <summary>Stops the tween where it is; its OnComplete is never called.</summary>
        public void Kill()
        {
            killed = true;
            DOTween.Remove(this);
        }

        /// <summary>Plays dt seconds, the delay first. Returns the time left over once the tween has
        /// ended, or -1 while it runs or when it is killed (a destroyed target kills it).</summary>
        internal float Advance(float dt)
        {
            if ((object)target != null && target == null) Kill();
            if (killed) return -1;
            if (!begun)
            {
                waited += dt;
                if (waited < delay - Epsilon) return -1;
                dt = Math.Max(0f, waited - delay);
                begun = true;
            }
            return Play(dt);
        }

        internal void Finish()
        {
            DOTween.Remove(this);
            DOTween.Call(onComplete);
        }

        internal virtual int KillTarget(object of)
        {
            if (killed || (object)target == null || !ReferenceEquals(target, of)) return 0;
            Kill();
            return 1;
        }

        /// <summary>Goes back to the start of the first loop, for a looping sequence.</summary>
        internal abstract void Rewind();
        internal abstract float Play(float dt);
    }

    /// <summary>A tween of one value from where it is when the tween starts to an end value.</summary>
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> capture;
        Action<float> apply;
        double played;

        /// <summary>capture reads the start value when the tween starts and gives a setter for
        /// progress 0 to 1. A zero duration sets the end value at once.</summary>
        internal Tweener(Object target, float duration, Func<Action<float>> capture)
        {
            this.target = target;
            this.duration = duration;
            this.capture = capture;
            if (duration > 0f) return;
            begun = true;
            apply = capture();
            apply(1f);
        }

        internal override float Play(float dt)
        {
            if (duration <= 0f) return dt;
            if (apply == null) apply = capture();
            played += dt;
            double total = (double)duration * loops;
            if (loops > 0 && played >= total - Epsilon)
            {
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                return (float)Math.Max(0.0, played - total);
            }
            long loop = (long)(played / duration);
            float k = (float)(played / duration - loop);
            apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - k : k);
            return -1;
        }

        internal override void Rewind() => played = 0;
    }

    /// <summary>Plays its tweens one after another and calls its callbacks on the way. Each of its
    /// loops replays the items from the start; a Yoyo loop replays them forwards too.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index, loopsDone;

        /// <summary>Adds a tween to play after the items before it; it no longer plays on its own.</summary>
        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            items.Add(t);
            return this;
        }

        /// <summary>The callback becomes an item: a tween of nothing that takes no time.</summary>
        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Tweener(null, 0f, () => k => { }).OnComplete(callback));
            return this;
        }

        internal override float Play(float dt)
        {
            for (; index < items.Count && !killed; index++)
            {
                float left = items[index].Advance(dt);
                if (items[index].killed) continue;
                if (left < 0) return -1;
                dt = left;
                items[index].Finish();
            }
            if (killed) return -1;
            if (loops > 0 && ++loopsDone % loops == 0) return dt;
            Rewind();
            return -1;
        }

        internal override void Rewind()
        {
            index = 0;
            foreach (Tween t in items) t.Rewind();
        }

        internal override int KillTarget(object of)
        {
            int count = base.KillTarget(of);
            foreach (Tween t in items) count += t.KillTarget(of);
            return count;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();

        static DOTween()
        {
            Engine.Ticking += Tick;
            Engine.Resetting += live.Clear;
        }

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            live.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => live.Remove(t);

        internal static int Kill(object target)
        {
            int count = 0;
            foreach (Tween t in live.ToArray()) count += t.KillTarget(target);
            return count;
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback != null) Engine.Guard(() => callback());
        }

        /// <summary>Advances the tweens made before this frame's tick; those made during it wait.</summary>
        static void Tick()
        {
            foreach (Tween t in live.ToArray())
            {
                if (live.Contains(t) && t.Advance(Time.deltaTime) >= 0 && !t.killed) t.Finish();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>Plays the tween loops times; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
    }
}
