using UnityEngine;

/// <summary>
/// Put on a camera: after it renders, draws the grid and then the dimension lines through the two
/// delegates, which callers swap to choose what a capture shows.
/// </summary>
public class UFrame : MonoBehaviour
{
    public static System.Action DrawSizeLineEvt;
    public static System.Action DrawGridEvt;

    void OnPostRender()
    {
        DrawGridEvt?.Invoke();
        DrawSizeLineEvt?.Invoke();
    }
}
