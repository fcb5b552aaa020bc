using UnityEngine;

/// <summary>
/// The app's per-frame script: drives InputEvt once each frame and runs its late-update events.
/// HasCleaned is true once the scene was wiped (a render then asks for a save first).
/// </summary>
public class MainFrame : MonoBehaviour
{
    public static bool HasCleaned;

    void Update()
    {
        InputEvt.Update();
    }

    void LateUpdate()
    {
        InputEvt.lateUpdataEve?.Invoke();
    }
}
