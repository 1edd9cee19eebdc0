// Stand-in for DOTween (Demigiant): the tween types Tween, Tweener and TweenerCore (timing, loops, ease, values).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>A tween or a sequence: its timing, loops, ease, callbacks and play state. Times are kept in double.</summary>
    public abstract class Tween
    {
        internal object target;
        internal Sequence owner;
        internal double duration, delay, delayDone, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease? ease;
        internal bool isRelative, isFrom, started, completed, killed, playing = true;
        internal TweenCallback onComplete, onUpdate;

        internal Tween() { }

        internal double FullDuration => loops < 0 ? double.PositiveInfinity : duration * loops;
        internal Tween Root => owner == null ? this : owner.Root;
        /// <summary>True once a callback has paused or killed the top tween this one belongs to.</summary>
        internal bool Halted => Root.killed || !Root.playing;
        /// <summary>The target is a destroyed engine object (tested through UnityEngine.Object's ==).</summary>
        internal bool TargetDead => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();
        /// <summary>Shows the state at time t of the whole run; false when a callback halted it midway.</summary>
        internal abstract bool Render(double t);
        /// <summary>Goes back to the state before the first step (a sequence's loop restarting).</summary>
        internal abstract void Rewind();
        internal virtual void DoFrom() { }

        /// <summary>Moves to time t, starting first if needed; fires OnUpdate, and OnComplete at the end.</summary>
        internal void AdvanceTo(double t)
        {
            if (!started) { started = true; Startup(); }
            time = t >= FullDuration - 1e-5 ? FullDuration : t;
            if (!Render(time)) return;
            TweenManager.Fire(onUpdate);
            if (time >= FullDuration && !completed) { completed = true; TweenManager.Fire(onComplete); }
        }

        /// <summary>Loop index and position (0..1) within that loop at time t.</summary>
        internal (int k, double x) LoopAt(double t)
        {
            if (duration <= 0) return (Math.Max(loops, 1) - 1, 1);
            int k = (int)Math.Floor(t / duration);
            if (loops > 0 && k >= loops) k = loops - 1;
            return (k, Math.Clamp(t / duration - k, 0, 1));
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of one value. Values are worked in T2 (the end value's type): get/set read and write the target.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 startValue, endValue;
        readonly Func<T2> get;
        readonly Action<T2> set;
        readonly Func<T2, T2, float, T2> eval;   // value at eased position e (exact end at e == 1)
        readonly Func<T2, T2, T2> add;
        internal Func<T2, T2, T2> resolveEnd;    // the end from the start, when not relative (DORotate)

        internal TweenerCore(object target, Func<T2> get, Action<T2> set, T2 endValue, float duration,
            Func<T2, T2, float, T2> eval, Func<T2, T2, T2> add)
        {
            this.target = target; this.get = get; this.set = set; this.endValue = endValue;
            this.duration = Math.Max(0, duration); this.eval = eval; this.add = add;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            if (isFrom || TargetDead) return;
            startValue = get();
            if (isRelative) endValue = add(startValue, endValue);
            else if (resolveEnd != null) endValue = resolveEnd(startValue, endValue);
        }

        internal override bool Render(double t)
        {
            var (k, x) = LoopAt(t);
            if (loopType == LoopType.Yoyo && k % 2 == 1) x = 1 - x;
            float e = TweenManager.Evaluate(ease, (float)x);
            if (loopType == LoopType.Incremental) e += k;
            if (!TargetDead) set(eval(startValue, endValue, e));
            return true;
        }

        internal override void Rewind()
        {
            if (!started) return;
            time = 0; completed = false;
            Render(0);
        }

        internal override void DoFrom()
        {
            if (TargetDead) return;
            T2 current = get();
            startValue = isRelative ? add(current, endValue) : endValue;
            endValue = current; isFrom = true;
            set(startValue);
        }
    }
}
