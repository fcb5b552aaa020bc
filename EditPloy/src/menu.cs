/*
 * Context-menu panel acting on the model held in OverrideModelToolPlaneController.yigui. Awake
 * resolves child panels and four buttons by name. Start wires each active child Button to Click,
 * using the sprite name of its first child's Image as the command, then hides the panel. Click
 * handles "delete", "Minute" and "copy".
 */
using UnityEngine;
using UnityEngine.UI;
public class menu : MonoBehaviour
{
    /// <summary>
    /// Filled in Start; GetComponentsInChildren without includeInactive skips buttons under
    /// inactive children.
    /// </summary>
    Button[] buttons;
    /// <summary>
    /// These public fields are overwritten in Awake by Find; a missing child makes the .gameObject
    /// lookup throw.
    /// </summary>
    public GameObject four;
    public GameObject three;
    public GameObject six;
    public GameObject linePanel;
    public GameObject boardPanel;
    public Transform fourBtn1;
    public Transform fourBtn2;
    public Transform fourBtn3;
    public Transform fourBtn4;
    void Awake()
    {
        four = transform.Find("Four").gameObject;
        three = transform.Find("Three").gameObject;
        six = transform.Find("Six").gameObject;
        linePanel = transform.Find("LinePanel").gameObject;
        boardPanel = transform.Find("BoardPanel").gameObject;
        fourBtn1 = four.transform.Find("btn1");
        fourBtn2 = four.transform.Find("btn2");
        fourBtn3 = four.transform.Find("btn3");
        fourBtn4 = four.transform.Find("btn4");
        
    }
    void Start()
    {
        buttons = transform.GetComponentsInChildren<Button>();
        foreach (Button button in buttons)
        {
            // foreach gives each iteration its own variable in C# 5 and later, so each listener
            // refers to its own button.
            button.onClick.AddListener(delegate()
            {
                // The command is read from the sprite when clicked, so swapping a button's icon
                // changes what it does.
                this.Click(button.transform.GetChild(0).GetComponent<Image>().sprite.name);
            });
        }
        // Start runs once, so hiding and reshowing the panel does not add listeners again.
        gameObject.SetActive(false);
    }

    void Update()
    {

    }
    /// <summary>
    /// 复制选中的模型
    /// </summary>
    void Copy()
    {
        // Selection is cleared even when there is no model to copy.
        SelecteUtil.UnSelecteAll();
        if (OverrideModelToolPlaneController.yigui==null)
        {
            return;
        }
        // The copy goes under the same parent with the same position, scale, tag and layer; both
        // objects must carry ModelSelect.
        GameObject copy = Instantiate(OverrideModelToolPlaneController.yigui);
        copy.transform.SetParent(OverrideModelToolPlaneController.yigui.transform.parent);
        copy.transform.position = OverrideModelToolPlaneController.yigui.transform.position;
        copy.transform.localScale = OverrideModelToolPlaneController.yigui.transform.localScale;
        copy.tag = OverrideModelToolPlaneController.yigui.tag;
        copy.layer = OverrideModelToolPlaneController.yigui.layer;
        copy.GetComponent<ModelSelect>().modelData = OverrideModelToolPlaneController.yigui.GetComponent<ModelSelect>().modelData;

    }
    public void Click(string name)
    {
        Debug.Log(name);
        // Commands are case-sensitive; unmatched names only get logged.
        switch (name.ToString())
        {
            case "delete":
                OverrideModelToolPlaneController.yigui.GetComponent<ModelSelect>().ReDelete(false);
                break;
            case "Minute":
                // Sets the JunFen mode, closes the panel for the model and opens the
                // confirm/cancel window.
                EnumList.OnIsXian = EnumList.IsXian.JunFen;
                CommonUtils.ClosePnl(OverrideModelToolPlaneController.yigui);
                CommInter.OnOpenWindow(EnumList.PanelName.UISureAndCancle, null, true, null, UIManager.UITrasType.DefUI);
                break;
            case "copy":

                Copy();
                break;
            
        }
    }
}
