// Stand-in for DOTween's Sequence (DG.Tweening): a timeline of owned tweens, callbacks and intervals.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        float _last = -1;

        internal void Add(Tween tween, TweenCallback callback, float length)
        {
            _items.Add((duration, tween, callback));
            duration += length;
        }

        /// <summary>
        /// Later loops replay nothing here, because finished nested tweens stay killed and each
        /// callback fires only once. DOTween replays the whole sequence every loop.
        /// </summary>
        internal override void Render(float pos, int loop)
        {
            for (int i = 0; i < _items.Count && !killed; i++)
            {
                var (at, tween, callback) = _items[i];
                if (tween != null)
                {
                    if (tween.killed || pos < at) continue;
                    if (tween.TargetDestroyed) tween.killed = true;
                    else tween.Step(pos - at);
                }
                else if (at > _last && at <= pos + Eps) callback();
            }
            _last = pos + Eps;
        }

        internal override void DoKill(bool complete)
        {
            base.DoKill(complete);
            foreach (var item in _items) item.tween?.DoKill(false);
        }
    }
}
