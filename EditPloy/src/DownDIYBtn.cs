/*
 * On press, starts loading the catalogue item whose id is this object's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DownDIYBtn : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        new DownAssetController().LoadGood(name);
    }
}
