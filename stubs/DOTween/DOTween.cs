// Stand-in for DOTween (Demigiant), written for this project: tweening any float through a getter and a setter.
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.FloatTween(null, getter, setter, endValue, duration);
        }
    }
}
