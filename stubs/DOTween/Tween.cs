// Stand-in for DOTween's Tween (DG.Tweening): timing, delay, loops, callbacks and completion shared by tweeners and sequences.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1;
        internal const float Eps = 1e-5f;
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, speedBased, independent, nested, playing = true, started, killed;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        // Captures the start values; returns the distance a speed based tween covers.
        internal virtual float Startup() => 0;
        internal abstract void Render(float pos, int loop);

        // el: time since the tween began playing (or since its place in a sequence), delay included.
        internal void Step(float el)
        {
            if (el < delay - Eps) return;
            if (!started)
            {
                Start();
                onStart?.Invoke();
                if (killed) return;
            }
            Goto(Math.Max(el - delay, 0));
        }

        void Start()
        {
            started = true;
            float d = Startup();
            if (speedBased) duration = d == 0 ? 0 : Math.Abs(d / duration);
        }

        void Goto(float t)
        {
            float total = loops < 0 ? float.PositiveInfinity : duration * loops;
            bool end = duration <= 0 || t >= total - Eps;
            int cl = end ? Math.Max(loops, 1) : (int)(t / duration);
            Render(end ? duration : cl == 0 ? t : t - cl * duration, end ? cl - 1 : cl);
            if (killed) return;
            onUpdate?.Invoke();
            while (doneLoops < cl && !killed)
            {
                doneLoops++;
                onStepComplete?.Invoke();
            }
            // Completion always kills the tween here. DOTween keeps a completed tween alive when
            // its autoKill is turned off.
            if (end && !killed)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        internal void DoComplete()
        {
            if (killed || loops < 0) return;
            if (!started) Start();
            Goto(float.PositiveInfinity);
        }

        internal virtual void DoKill(bool complete)
        {
            if (complete) DoComplete();
            killed = true;
        }

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;
    }
}
