// Stand-in for DOTween's TweenExtensions (DG.Tweening): controlling a created tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static bool IsPlaying(this Tween t) => t != null && !t.killed && t.playing;
    }
}
