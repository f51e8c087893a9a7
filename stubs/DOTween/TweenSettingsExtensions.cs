// Stand-in for DOTween's TweenSettingsExtensions (DG.Tweening): chained settings, callbacks and sequence building.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        /// <summary>
        /// updateType is ignored here, while DOTween uses it to choose the loop (normal, late,
        /// fixed or manual) that advances the tween; only the independent-update flag is kept.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Tweener SetLookAt(this Tweener t, float lookAhead) { t.lookAhead = lookAhead; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Tweens.Remove(t);
            t.nested = true;
            s.Add(t, null, t.delay + t.duration * System.Math.Max(t.loops, 1));
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(null, callback, 0); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
    }
}
