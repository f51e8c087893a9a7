// Stand-in for DOTween's callback and getter/setter delegates (DG.Tweening, DG.Tweening.Core).
namespace DG.Tweening
{
    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
