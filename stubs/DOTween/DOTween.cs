// Stand-in for DOTween's DOTween class (DG.Tweening): the running tweens, advanced on the engine loop; virtual tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1;
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static readonly List<Tween> _buffer = new List<Tween>();

        static DOTween()
        {
            Engine.Updated += Update;
            Engine.Resetting += () => { Tweens.Clear(); timeScale = 1; };
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Tweens.Add(tween);
            return tween;
        }

        static void Update(float deltaTime)
        {
            _buffer.Clear();
            _buffer.AddRange(Tweens);
            foreach (var t in _buffer)
            {
                if (t.killed || t.nested) continue;
                if (t.TargetDestroyed) t.killed = true;
                else if (t.playing)
                {
                    t.elapsed += (t.independent ? Time.unscaledDeltaTime : deltaTime) * t.timeScale * timeScale;
                    try { t.Step(t.elapsed); }
                    catch (Exception e) { Debug.LogException(e); t.killed = true; }
                }
            }
            Tweens.RemoveAll(t => t.killed);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => ShortcutExtensions.Float(null, duration, () => getter(), x => setter(x), endValue);

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => setter(v = x), endValue, duration);
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>
        /// Kills only tweens whose target is this object and returns nothing; DOTween's Kill also
        /// matches tweens by id and returns how many it killed.
        /// </summary>
        public static void Kill(object target, bool complete = false)
        {
            foreach (var t in Tweens.ToArray())
                if (!t.killed && t.target != null && t.target == target) t.DoKill(complete);
        }

        public static bool IsTweening(object target, bool alsoCheckIfIsPlaying = false)
            => Tweens.Exists(t => !t.killed && t.target != null && t.target == target && (!alsoCheckIfIsPlaying || t.playing));
    }
}
