// Stand-in for DOTween (DG.Tweening): the UI shortcut the code calls (fading an Image).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class UIShortcutExtensions
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            var tween = new Tweener();
            TweenRunner.Run(TweenRunner.Play(tween, target, target.color.a, endValue, duration, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }));
            return tween;
        }
    }
}
