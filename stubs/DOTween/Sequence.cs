// Stand-in for DOTween (Demigiant): Sequence, a timeline of nested tweens and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>Tweens and callbacks placed at times. As the sequence's time passes them, tweens start and
    /// run by its clock and callbacks fire once, in timeline order (ties in the order they were added).
    /// As in DOTween, nothing more can be added once it has started.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal double at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
            internal double End => tween == null ? at : at + tween.FullDuration;
        }

        readonly List<Item> items = new List<Item>();
        double pos;          // the position within the current loop processed so far
        int loop;            // the current loop
        internal double lastAt; // where the last appended, joined or inserted tween was placed

        internal Sequence() { ease = Ease.Linear; TweenManager.Add(this); }

        void Place(Item it)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > it.at) i--;
            items.Insert(i, it);
            duration = Math.Max(duration, it.End);
        }

        /// <summary>Takes t over (it no longer runs on its own) and places it at the given time plus its delay.</summary>
        internal void AddTween(double at, Tween t)
        {
            if (t == null || t == this || t.killed || t.owner != null || started) return;
            TweenManager.Remove(t);
            t.owner = this;
            if (t.loops < 0) t.loops = 1;
            lastAt = at;
            Place(new Item { at = at + t.delay, tween = t });
        }

        internal void AddCallback(double at, TweenCallback cb) { if (!started) Place(new Item { at = at, callback = cb }); }

        internal override void Startup() { }

        internal override bool Render(double t)
        {
            if (duration <= 0) return RenderLocal(0);
            while (true)
            {
                var (k, x) = LoopAt(t);
                if (k <= loop) return RenderLocal(x >= 1 ? duration : duration * TweenManager.Evaluate(ease, (float)x));
                if (!RenderLocal(duration)) return false;
                RewindItems();
                loop++;
            }
        }

        /// <summary>Moves the timeline from pos to p, stopping at every start, end and callback in between.</summary>
        bool RenderLocal(double p)
        {
            do
            {
                double next = p;
                foreach (var it in items)
                {
                    if (it.at > pos && it.at < next) next = it.at;
                    if (it.End > pos && it.End < next) next = it.End;
                }
                foreach (var it in items.ToArray())
                {
                    if (it.at > next) break;
                    if (it.callback != null)
                    {
                        if (it.fired) continue;
                        it.fired = true;
                        TweenManager.Fire(it.callback);
                    }
                    else if (!it.tween.completed) it.tween.AdvanceTo(next - it.at);
                    if (Halted) { pos = next; return false; }
                }
                pos = next;
            } while (pos < p);
            return true;
        }

        void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                items[i].tween?.Rewind();
            }
            pos = 0;
        }

        internal override void Rewind()
        {
            if (!started) return;
            RewindItems();
            loop = 0; time = 0; completed = false;
        }
    }
}
