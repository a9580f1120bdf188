// Stand-in for DOTween (DG.Tweening): a small working replacement for the members the game calls.
// Tweens move transform values over scaled time, driven by the engine stand-in's frame loop; a tween
// whose target is destroyed is dropped. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        Linear,
    }

    public enum PathType
    {
        CatmullRom,
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal Action<float> apply;
        internal bool killed;
        private float elapsed;
        private bool paused;
        private Ease ease;
        private TweenCallback onComplete;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public bool IsPlaying() { return !killed && !paused; }

        public void Pause() { paused = true; }

        public void Kill() { killed = true; }

        /// <summary>Jumps to the end and fires OnComplete.</summary>
        public void Complete()
        {
            if (!killed)
            {
                Advance(duration);
            }
        }

        internal void Step(float deltaTime)
        {
            if (target is UnityEngine.Object obj && !obj)
            {
                killed = true;
            }
            else if (!paused)
            {
                Advance(deltaTime);
            }
        }

        private void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            var t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
            apply(ease == Ease.Linear ? t : t * (2f - t));
            if (t >= 1f)
            {
                killed = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        public static bool IsTweening(object targetOrId)
        {
            return tweens.Exists(tween => !tween.killed && tween.target == targetOrId);
        }

        internal static Tweener To(object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.killed)
                {
                    World.Guard(() => tween.Step(deltaTime));
                }
            }
            tweens.RemoveAll(tween => tween.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            var from = transform.position;
            return DOTween.To(transform, duration, t => transform.position = from + (endValue - from) * t);
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            var from = transform.localScale;
            return DOTween.To(transform, duration, t => transform.localScale = from + (endValue - from) * t);
        }

        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration)
        {
            var from = transform.eulerAngles;
            return DOTween.To(transform, duration, t => transform.eulerAngles = from + (endValue - from) * t);
        }

        /// <summary>Shakes the scale vibrato times, dying out back to where it started.</summary>
        public static Tweener DOPunchScale(this Transform transform, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var from = transform.localScale;
            return DOTween.To(transform, duration,
                t => transform.localScale = from + punch * (elasticity * (1f - t) * (float)Math.Sin(t * Math.PI * vibrato)))
                .SetEase(Ease.Linear);
        }

        /// <summary>
        /// Rides a Catmull-Rom curve from the current position through the waypoints, at even speed
        /// along its length under a linear ease.
        /// </summary>
        public static Tweener DOPath(this Transform transform, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom)
        {
            // The pathType argument is never read, and its default here is CatmullRom, where
            // DOTween's DOPath defaults to Linear.
            var points = new List<Vector3> { transform.position };
            foreach (var point in path)
            {
                // A repeated point would make a segment of no length that swings back.
                if (Length(point - points[points.Count - 1]) > 0f)
                {
                    points.Add(point);
                }
            }
            var line = new List<Vector3> { points[0] };
            for (int i = 0; i + 1 < points.Count; i++)
            {
                Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, points.Count - 1)];
                for (int sample = 1; sample <= 10; sample++)
                {
                    var u = sample / 10f;
                    line.Add((p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u)
                        + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f);
                }
            }
            var lengths = new List<float> { 0f };
            for (int i = 1; i < line.Count; i++)
            {
                lengths.Add(lengths[i - 1] + Length(line[i] - line[i - 1]));
            }
            return DOTween.To(transform, duration, t =>
            {
                var distance = t * lengths[lengths.Count - 1];
                var i = Math.Max(lengths.FindIndex(length => length >= distance), 1);
                var part = lengths[i] - lengths[i - 1];
                transform.position = line[i - 1] + (line[i] - line[i - 1]) * (part > 0f ? (distance - lengths[i - 1]) / part : 1f);
            });
        }

        private static float Length(Vector3 v)
        {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }

        /// <summary>
        /// The complete argument is ignored here and tweens are only killed, whereas DOTween with
        /// complete true first brings them to their end values.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var alive = DOTween.tweens.FindAll(tween => !tween.killed && tween.target == (object)target);
            alive.ForEach(tween => tween.Kill());
            return alive.Count;
        }
    }

    /// <summary>A panel's pop-in: DOPlay scales its transform from zero to one, DORewind back to zero.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 0.3f;

        public void DOPlay()
        {
            DORewind();
            transform.DOScale(Vector3.one, duration);
        }

        public void DORewind()
        {
            transform.DOKill();
            transform.localScale = Vector3.zero;
        }
    }

    /// <summary>Holds the waypoints of a path drawn in the editor.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
    }
}
