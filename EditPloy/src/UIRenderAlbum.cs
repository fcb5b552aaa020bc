/*
 * Loads the rendered-texture list when initialised; on return it moves the album's child items to
 * another transform at unit scale, then closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRenderAlbum : UIBase
{
    public Transform parent;
    public Button returnBut;

    Transform parentTran;
    public override bool Init(object data)
    {
        SystemEvt.StartCoroutineAction.Invoke(Singleton<RendedTexturesList>.Instance.LoadJson());
        return true;
    }

    protected override void Start()
    {
        base.Start();

        returnBut.onClick.AddListener(() => {
            // Walks backwards because each SetParent removes a child from parent, shifting later
            // indices.
            for (int i = parent.childCount-1; i >= 0; i--)
            {
                Transform child= parent.GetChild(i);
                child.SetParent(parentTran);
                child.GetComponent<RectTransform>().localScale = Vector3.one;
            }
            CommInter.OnCloseWindow(EnumList.PanelName.UIRenderAlbum, true);
        });
    }
}
