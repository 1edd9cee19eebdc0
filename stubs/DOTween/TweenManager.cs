// Stand-in for DOTween (Demigiant): the tween engine's registry and frame hook, eases and value plugins.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        /// <summary>The tweens that run on their own (not nested in a sequence), in creation order.</summary>
        static readonly List<Tween> active = new List<Tween>();

        internal static void Add(Tween t) => active.Add(t);
        internal static void Remove(Tween t) => active.Remove(t);

        /// <summary>Advances every running tween by one frame of deltaTime (scaled) seconds.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || !t.playing) continue;
                if (t.TargetDead) { KillOne(t); continue; }
                try
                {
                    double dt = deltaTime;
                    if (t.delayDone < t.delay)
                    {
                        t.delayDone += dt;
                        if (t.delayDone < t.delay) continue;
                        dt = t.delayDone - t.delay;
                    }
                    t.AdvanceTo(t.time + dt);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    KillOne(t);
                }
                if (t.completed) KillOne(t);
            }
        }

        /// <summary>Drops every tween (the host's world reset).</summary>
        internal static void Clear()
        {
            foreach (var t in active) t.killed = true;
            active.Clear();
        }

        static void KillOne(Tween t) { t.killed = true; active.Remove(t); }

        /// <summary>Kills the running tweens that match, completing each first when asked; returns how many.</summary>
        internal static int Kill(Func<Tween, bool> match, bool complete)
        {
            int n = 0;
            foreach (var t in active.ToArray())
            {
                if (t.killed || !match(t)) continue;
                if (complete && t.loops >= 0 && !t.completed && !t.TargetDead)
                {
                    t.playing = true;
                    try { t.AdvanceTo(t.FullDuration); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
                }
                KillOne(t);
                n++;
            }
            return n;
        }

        /// <summary>Pauses or resumes every running tween; returns how many changed.</summary>
        internal static int SetPlaying(bool playing)
        {
            int n = 0;
            foreach (var t in active)
                if (!t.killed && t.playing != playing) { t.playing = playing; n++; }
            return n;
        }

        /// <summary>Runs a callback; one that throws is logged as Unity logs it, and the tween goes on (safe mode).</summary>
        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        /// <summary>The eased position of x in 0..1 (no ease set: OutQuad, DOTween's default); exact at 0 and 1.</summary>
        internal static float Evaluate(Ease? ease, float x)
        {
            if (x <= 0) return 0;
            if (x >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.OutQuart: return 1 - (1 - x) * (1 - x) * (1 - x) * (1 - x);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1 / d) return n * x * x;
                    if (x < 2 / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
                    x -= 2.625f / d; return n * x * x + 0.984375f;
                default: return 1 - (1 - x) * (1 - x);
            }
        }

        // Value plugins: interpolation exact at e == 1, and addition for relative tweens.
        internal static float Lerp(float a, float b, float e) => e == 1 ? b : a + (b - a) * e;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float e) => new Vector2(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => new Vector3(Lerp(a.x, b.x, e), Lerp(a.y, b.y, e), Lerp(a.z, b.z, e));
        internal static Color Lerp(Color a, Color b, float e) => new Color(Lerp(a.r, b.r, e), Lerp(a.g, b.g, e), Lerp(a.b, b.b, e), Lerp(a.a, b.a, e));
        internal static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        internal static TweenerCore<float, float, FloatOptions> Float(object target, Func<float> get, Action<float> set, float end, float duration)
            => new TweenerCore<float, float, FloatOptions>(target, get, set, end, duration, Lerp, (a, b) => a + b);

        internal static TweenerCore<int, int, NoOptions> Int(object target, Func<int> get, Action<int> set, int end, float duration)
            => new TweenerCore<int, int, NoOptions>(target, get, set, end, duration,
                (a, b, e) => e == 1 ? b : (int)Math.Round(a + (b - a) * (double)e), (a, b) => a + b);

        internal static TweenerCore<Vector2, Vector2, VectorOptions> Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
            => new TweenerCore<Vector2, Vector2, VectorOptions>(target, get, set, end, duration, Lerp, (a, b) => new Vector2(a.x + b.x, a.y + b.y));

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => new TweenerCore<Vector3, Vector3, VectorOptions>(target, get, set, end, duration, Lerp, Add);

        internal static TweenerCore<Color, Color, ColorOptions> Col(object target, Func<Color> get, Action<Color> set, Color end, float duration)
            => new TweenerCore<Color, Color, ColorOptions>(target, get, set, end, duration, Lerp,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

        /// <summary>A colour tween that writes only the alpha.</summary>
        internal static TweenerCore<Color, Color, ColorOptions> Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
            => Col(target, get, c => { var cur = get(); cur.a = c.a; set(cur); }, new Color(0, 0, 0, end), duration);

        internal static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
    }
}
