// Stand-in for DOTween (DG.Tweening): tweens that advance with the engine's frames and call OnComplete at the end.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback onComplete;
    }

    public static class TweenExtensions
    {
        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            t.onComplete = action;
            return t;
        }
    }

    // Runs the tweens as coroutines on a hidden object made on first use (and again after the engine reset it).
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;

        internal static void Run(IEnumerator tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[Tweens]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.StartCoroutine(tween);
        }

        // Moves a value from its start to its end over duration seconds of engine time, one step per frame, then
        // calls the tween's OnComplete; stops without calling it once the target is gone.
        internal static IEnumerator Play(Tweener tween, Object target, float from, float to, float duration, System.Action<float> set)
        {
            float start = Time.time;
            while (true)
            {
                yield return null;
                if (target == null) yield break;
                float k = duration <= 0 ? 1 : Mathf.Clamp01((Time.time - start) / duration);
                set(from + (to - from) * k);
                if (k >= 1) break;
            }
            tween.onComplete?.Invoke();
        }
    }
}
