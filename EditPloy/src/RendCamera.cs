using UnityEngine;

/// <summary>
/// The camera a render shoots from, placed at the user's marker (RenderSet.camMarker).
/// </summary>
public class RendCamera : Singleton<RendCamera>
{
    /// <summary>
    /// Set to null to have the next RdCamera make a new camera.
    /// </summary>
    public Camera rendCamera;
    private GameObject rendCameraGo;

    /// <summary>
    /// Switches to the render camera, making it if needed, at the marker's position and heading
    /// (or the main camera's pose when there is no marker).
    /// </summary>
    public void RdCamera()
    {
        if (rendCamera == null)
        {
            if (rendCameraGo != null)
            {
                Object.Destroy(rendCameraGo);
            }
            rendCameraGo = new GameObject("RendCamera");
            rendCamera = rendCameraGo.AddComponent<Camera>();
        }

        if (RenderSet.camMarker != null)
        {
            Transform marker = RenderSet.camMarker.transform;
            rendCamera.transform.position = marker.position;
            rendCamera.transform.eulerAngles = new Vector3(0, marker.eulerAngles.y, 0);
        }
        else if (Camera.main != null && Camera.main != rendCamera)
        {
            rendCamera.transform.position = Camera.main.transform.position;
            rendCamera.transform.eulerAngles = Camera.main.transform.eulerAngles;
        }
        // Drawn over the view cameras while it is in use.
        rendCamera.depth = 2;
        rendCamera.enabled = true;
    }

    public void EndRdCamera()
    {
        if (rendCamera != null)
        {
            rendCamera.enabled = false;
        }
    }

    /// <summary>
    /// Leaves render mode: the render camera and the set-up view are turned off, so the view
    /// cameras show again.
    /// </summary>
    public void RestoreCamera()
    {
        EndRdCamera();
        if (RenderSet.renderPlane != null)
        {
            RenderSet.renderPlane.SetActive(false);
        }
    }
}
