// Stand-in for DOTween's Tweener (DG.Tweening): one eased value change from captured start values to an end.
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal Func<float> init;
        internal Action<float, int> apply;
        internal float? lookAhead;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override float Startup() => init();

        internal override void Render(float pos, int loop)
        {
            float p = pos >= duration ? 1 : pos / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Evaluate(ease, p), loopType == LoopType.Incremental ? loop : 0);
        }

        static float Evaluate(Ease e, float p)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            float q = 1 - p;
            switch (e)
            {
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(p * Math.PI)) / 2;
                case Ease.OutQuad: return 1 - q * q;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * q * q;
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: return 1 - q * q * q;
                case Ease.InOutCubic: return p < 0.5f ? 4 * p * p * p : 1 - 4 * q * q * q;
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * p);
                case Ease.InBack: return c3 * p * p * p - c1 * p * p;
                case Ease.OutBack: return 1 - c3 * q * q * q + c1 * q * q;
                // Any ease not listed above falls back to linear here, unlike DOTween, which gives
                // each Ease value, such as InQuad or OutBounce, its own curve.
                default: return p;
            }
        }
    }
}
