// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): Transform move/scale/rotate/path/shake tweens and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue,
            bool snapping = false, bool shortestRotation = false)
        {
            var tw = new Tweener(target, duration);
            Vector3 start = default, change = default;
            tw.init = () =>
            {
                start = get();
                var end = tw.relative ? start + endValue : endValue;
                if (shortestRotation && !tw.relative)
                    end = new Vector3(start.x + Wrap(end.x - start.x), start.y + Wrap(end.y - start.y), start.z + Wrap(end.z - start.z));
                change = end - start;
                return change.magnitude;
            };
            tw.apply = (p, loop) =>
            {
                var v = start + change * (p + loop);
                set(snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
            };
            return DOTween.Add(tw);
        }

        static float Wrap(float angle) => angle - 360 * (float)Math.Round(angle / 360);

        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float endValue, bool snapping = false)
            => Vector(target, duration, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(endValue, 0, 0), snapping);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Vector(t, duration, () => t.position, v => t.position = v, endValue, snapping);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, snapping);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, duration, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, snapping);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue, snapping);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Float(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, snapping);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => Float(t, duration, () => t.localScale.x, x => t.localScale = new Vector3(x, t.localScale.y, t.localScale.z), endValue);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Float(t, duration, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(t, true, endValue, duration, mode);

        static Tweener Rotate(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.Fast)
                return Vector(t, duration, () => local ? t.localEulerAngles : t.eulerAngles, v => SetRotation(t, local, Quaternion.Euler(v)), endValue, false, true);
            // Every mode other than Fast adds endValue to the start rotation about local axes
            // here, like LocalAxisAdd; in DOTween, FastBeyond360 turns to endValue as absolute
            // angles and WorldAxisAdd adds about world axes.
            Quaternion q0 = default;
            return Vector(t, duration, () => { q0 = local ? t.localRotation : t.rotation; return Vector3.zero; },
                v => SetRotation(t, local, q0 * Quaternion.Euler(v)), endValue);
        }

        static void SetRotation(Transform t, bool local, Quaternion q)
        {
            if (local) t.localRotation = q;
            else t.rotation = q;
        }

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            var tw = new Tweener(t, duration);
            Quaternion q0 = default;
            tw.init = () => { q0 = t.localRotation; return Quaternion.Angle(q0, endValue); };
            tw.apply = (p, loop) => t.localRotation = Quaternion.Slerp(q0, endValue, p);
            return DOTween.Add(tw);
        }

        // Swings around the start rotation: vibrato swings a second, alternating sides, shrinking when fadeOut, ending at rest.
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var keys = new Vector3[n + 1];
            // Here randomness only shrinks each swing by up to randomness/180 of its size, always
            // along strength; DOTween uses randomness as an angle by which each shake's direction
            // may vary.
            for (int i = 1; i < n; i++)
                keys[i] = strength * ((fadeOut ? 1 - (float)i / n : 1) * (i % 2 == 0 ? -1 : 1) * (1 - UnityEngine.Random.value * randomness / 180));
            var tw = new Tweener(t, duration);
            Quaternion q0 = default;
            tw.init = () => { q0 = t.localRotation; return 0; };
            tw.apply = (p, loop) =>
            {
                float f = Mathf.Clamp01(p) * n;
                int k = Math.Min((int)f, n - 1);
                t.localRotation = q0 * Quaternion.Euler(keys[k] + (keys[k + 1] - keys[k]) * (f - k));
            };
            return DOTween.Add(tw).SetEase(Ease.Linear);
        }

        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
            => Path(t, false, path, duration, pathType, pathMode);

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
            => Path(t, true, path, duration, pathType, pathMode);

        // The path starts at the position the target has when the tween starts; it is walked at constant speed.
        static Tweener Path(Transform t, bool local, Vector3[] waypoints, float duration, PathType type, PathMode mode)
        {
            var tw = new Tweener(t, duration);
            var pts = new List<Vector3>();
            var lengths = new List<float>();
            tw.init = () =>
            {
                var wp = new List<Vector3> { local ? t.localPosition : t.position };
                wp.AddRange(waypoints);
                pts.Add(wp[0]);
                for (int i = 0; i + 1 < wp.Count; i++)
                {
                    if (type == PathType.Linear) { pts.Add(wp[i + 1]); continue; }
                    Vector3 a = wp[Math.Max(i - 1, 0)], b = wp[i], c = wp[i + 1], d = wp[Math.Min(i + 2, wp.Count - 1)];
                    for (int s = 1; s <= 10; s++)
                    {
                        float u = s / 10f, u2 = u * u, u3 = u2 * u;
                        pts.Add((b * 2 + (c - a) * u + (a * 2 - b * 5 + c * 4 - d) * u2 + (b * 3 - a - c * 3 + d) * u3) * 0.5f);
                    }
                }
                lengths.Add(0);
                for (int i = 1; i < pts.Count; i++) lengths.Add(lengths[i - 1] + (pts[i] - pts[i - 1]).magnitude);
                return lengths[lengths.Count - 1];
            };
            Vector3 At(float p)
            {
                if (pts.Count == 1) return pts[0];
                float d = Mathf.Clamp01(p) * lengths[lengths.Count - 1];
                int i = 1;
                while (i < pts.Count - 1 && lengths[i] < d) i++;
                float seg = lengths[i] - lengths[i - 1];
                return pts[i - 1] + (pts[i] - pts[i - 1]) * (seg > 0 ? (d - lengths[i - 1]) / seg : 1);
            }
            tw.apply = (p, loop) =>
            {
                var pos = At(p) + (pts[pts.Count - 1] - pts[0]) * loop;
                if (local) t.localPosition = pos;
                else t.position = pos;
                if (tw.lookAhead == null || mode == PathMode.Ignore) return;
                float la = tw.lookAhead.Value;
                var dir = At(Math.Min(p + la, 1)) - At(Math.Min(p, 1 - la));
                if (dir.magnitude <= 0) return;
                SetRotation(t, local, mode == PathMode.Sidescroller2D ? Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg) : Quaternion.LookRotation(dir));
            };
            return DOTween.Add(tw);
        }

        /// <summary>
        /// Returns nothing here, while DOTween's DOKill returns how many tweens it killed; like
        /// DOTween.Kill in this stub, it matches tweens by target only.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
