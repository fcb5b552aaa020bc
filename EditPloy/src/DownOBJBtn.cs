/*
 * Catalogue entry button. A press either creates an item through DWManager.CreateDW for position
 * codes 4 to 9, or starts a DownAssetController load of the item named by this object. When the
 * replace tool is active, that load replaces the selected object. Hovering shows collect and
 * property buttons, and the property button opens the details window and closes it again after a
 * short fade.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DownOBJBtn : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Item json supplied by whoever builds the button; it provides position, type, guid and name.
    /// </summary>
    public JsonData jsonData;
    /// <summary>
    /// When false, Start skips the child lookup and the hover handlers do nothing.
    /// </summary>
    public bool m_ison = true;
    private GameObject shoucang;
    private GameObject shuxing;
    public bool showCurs;
    private bool init;
    private string layerType;
    private string _type;

    public void OnPointerDown(PointerEventData data)
    {
        // init is not set in this class, so layerType and _type are read from jsonData on each
        // press while jsonData is set.
        if (init == false && jsonData != null)
        {
            layerType = jsonData["position"].ToString();
            _type = jsonData["type"].ToString();
        }

        if (!string.IsNullOrEmpty(layerType))
        {
            switch (layerType)
            {
                // Positions 4 to 9 each map to a CreateDW code and return before any download
                // starts.
                case "4":
                    Singleton<DWManager>.Instance.CreateDW("dkm", jsonData["guid"].ToString(), null, false);
                    return;
                case "5":
                    Singleton<DWManager>.Instance.CreateDW("skm", jsonData["guid"].ToString(), null, false);
                    return;
                case "6":
                    Singleton<DWManager>.Instance.CreateDW("ym", jsonData["guid"].ToString(), null, false);
                    return;
                case "7":
                    Singleton<DWManager>.Instance.CreateDW("nw", jsonData["guid"].ToString(), null, false);
                    return;
                case "8":
                    Singleton<DWManager>.Instance.CreateDW("ld", jsonData["guid"].ToString(), null, false);
                    return;
                case "9":
                    Singleton<DWManager>.Instance.CreateDW("pw", jsonData["guid"].ToString(), null, false);
                    return;
                default:
                    break;
            }
        }

        // Once set for a tile, showCurs stays true for later presses on this button.
        if (_type == "tile")
        {
            showCurs = true;
        }

        if(OverrideModelToolPlaneController.SType == OverrideModelToolPlaneController.ToolSelect.TiHuanModel)
        {
            // In replace mode the selected object's transform is passed so that the loaded model
            // takes its place.
            new DownAssetController().LoadGood(name, showCurs,null, CommData.m_seleObject.transform);
        }
        else
        {
            new DownAssetController().LoadGood(name, showCurs);
        }
    }
    private void Start()
    {
        if (m_ison == true)
        {
            shoucang = transform.Find("shoucang").gameObject;
            shuxing = transform.Find("shuxing").gameObject;
            shoucang.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The collect request carries the token and this object's name as the item id.
                SystemEvt.StartCoroutineAction(CommonUtils.OnAddCollection(IUrl._instance.addMyCollection + script.loginRegister.LoginSucces.tokens + "&id=" + gameObject.name));
            });

            ShareFunction.EventSelf(shuxing, EventTriggerType.PointerEnter, OnPropertyPointerEnter);

            ShareFunction.EventSelf(shuxing, EventTriggerType.PointerExit, OnPropertyPointerExit);
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_ison == true)
        {
            // The buttons appear only while UIMain exists and Toggle3 is off.
            if (GameObject.Find("UIMain") && !GameObject.Find("Toggle3").transform.GetComponent<Toggle>().isOn)
            {
                shuxing.SetActive(true);
                shoucang.SetActive(true);
            }
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_ison == true)
        {
            shuxing.SetActive(false);
            shoucang.SetActive(false);
        }
    }
    public void OnPropertyPointerEnter(BaseEventData data)
    {
        // The flag is shared through Message_Deal; OnClose checks it when the fade started by
        // OnPropertyPointerExit completes.
        Message_Deal.IsCloseDetails = true;
        if (jsonData == null)
            return;
        CommInter.OnOpenWindow(EnumList.PanelName.UIProperty, new UIPropertyData(transform.name, jsonData["name"].ToString(), null, transform.Find("frame").GetComponent<RawImage>().texture), true);
    }
    public void OnPropertyPointerExit(BaseEventData data)
    {
        // OnClose runs after the 0.5 s fade, so clearing IsCloseDetails during that time keeps the
        // window open.
        gameObject.GetComponent<Image>().DOFade(1, 0.5f).OnComplete(OnClose);
    }
    private void OnClose()
    {
        if (Message_Deal.IsCloseDetails)
        {
            CommInter.OnCloseWindow(EnumList.PanelName.UIProperty, true);
        }
    }
}
