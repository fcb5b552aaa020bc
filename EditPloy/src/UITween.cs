using System.Collections;
using UnityEngine;

/// <summary>
/// Slides a panel horizontally to an anchored x over a duration (InitEnter to where it shows,
/// InitExit to where it hides). A null panel (its Start has not run yet) is ignored.
/// </summary>
public class UITween
{
    public static void InitEnter(RectTransform rt, float x, float duration)
    {
        if (rt != null)
            SystemEvt.StartCoroutineAction(Slide(rt, x, duration));
    }

    public static void InitExit(RectTransform rt, float x, float duration)
    {
        InitEnter(rt, x, duration);
    }

    static IEnumerator Slide(RectTransform rt, float x, float duration)
    {
        float startX = rt.anchoredPosition.x;
        float startTime = Time.time;
        while (rt != null && Time.time - startTime < duration)
        {
            rt.anchoredPosition = new Vector2(startX + (x - startX) * (Time.time - startTime) / duration, rt.anchoredPosition.y);
            yield return null;
        }
        if (rt != null)
            rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
    }
}
