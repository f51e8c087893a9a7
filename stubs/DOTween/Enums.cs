// Stand-in for DOTween's enums (DG.Tweening): the values the game uses.
namespace DG.Tweening
{
    public enum Ease { Linear, OutSine, InOutSine, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutExpo, InBack, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, Sidescroller2D }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum UpdateType { Normal, Fixed }
}
