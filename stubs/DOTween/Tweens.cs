// Stand-in for DOTween (DG.Tweening): tweens and sequences that run on the frame over scaled time.
// A tween takes its start value on its first update, moves linearly to its end value and lands on
// it exactly; loops restart or go back and forth (Yoyo); OnComplete runs once after the last loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum LogBehaviour { ErrorsOnly }

    public abstract class Tween
    {
        internal object target;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, killed, started;
        internal Action onComplete;
        internal float elapsed;

        internal abstract float LoopDuration { get; }
        internal abstract void Startup();
        internal abstract void Apply(float fraction);

        // The length of all loops together.
        public float Duration() { return loops < 0 ? float.PositiveInfinity : LoopDuration * loops; }

        // Puts the tween at a position on its whole timeline (all loops).
        internal void Goto(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float d = LoopDuration;
            if (d <= 0f)
            {
                Apply(1f);
                return;
            }
            int loop = (int)Math.Floor(t / d);
            float local = t - loop * d;
            if (loops > 0 && loop >= loops)
            {
                loop = loops - 1;
                local = d;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                local = d - local;
            Apply(local / d);
        }

        // Runs a tween that is not inside a sequence; gives false once it is over.
        internal bool Advance(float dt)
        {
            if (killed)
                return false;
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return false;
            }
            elapsed += dt;
            float full = Duration();
            if (elapsed < full)
            {
                Goto(elapsed);
                return true;
            }
            Goto(full);
            killed = true;
            onComplete?.Invoke();
            return false;
        }
    }

    public abstract class Tweener : Tween { }

    // A tweener over one value of type T, read and written through a getter and a setter.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T value;
        readonly float duration;
        T start, end;

        public TweenerCore(object target, Func<T> getter, Action<T> setter, T value, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.value = value;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override float LoopDuration { get { return duration; } }
        internal override void Startup()
        {
            start = getter();
            end = relative ? add(start, value) : value;
        }
        internal override void Apply(float f) { setter(f >= 1f ? end : f <= 0f ? start : lerp(start, end, f)); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();
        float lastStart;

        internal override float LoopDuration { get { return children.Count == 0 ? 0f : children.Max(c => c.Key + c.Value.Duration()); } }
        internal override void Startup() { }

        // Children after the position are rewound first (latest first), then the ones reached are
        // played in order, so the child that holds the position writes last.
        internal override void Apply(float f)
        {
            float u = f * LoopDuration;
            foreach (var c in children.Where(c => c.Key > u && c.Value.started && !c.Value.killed).Reverse())
                c.Value.Goto(0f);
            foreach (var c in children.Where(c => c.Key <= u && !c.Value.killed))
                c.Value.Goto(Math.Min(u - c.Key, c.Value.Duration()));
        }

        public Sequence Append(Tween t) { return Insert(LoopDuration, t); }
        public Sequence Join(Tween t) { return Insert(lastStart, t); }
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            lastStart = atPosition;
            children.Add(new KeyValuePair<float, Tween>(atPosition, t));
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(null, getter, setter, endValue, duration, Vector3.Lerp, (a, b) => a + b));
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        // Kills the running tweens whose target is the given object; gives how many.
        public static int Kill(object target)
        {
            var found = active.Where(t => Equals(t.target, target)).ToList();
            foreach (var t in found)
                t.killed = true;
            active.RemoveAll(found.Contains);
            return found.Count;
        }

        // Called by the engine once per frame after LateUpdate, with the scaled frame time. A tween
        // that throws is killed and logged, as in safe mode.
        internal static void Update(float deltaTime)
        {
            foreach (var t in active.ToArray())
            {
                bool running;
                try
                {
                    running = t.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Tween killed: " + e.Message);
                    t.killed = true;
                    running = false;
                }
                if (!running)
                    active.Remove(t);
            }
        }

        // Called by the engine when a scene is unloaded.
        internal static void Clear()
        {
            foreach (var t in active)
                t.killed = true;
            active.Clear();
        }
    }
}
