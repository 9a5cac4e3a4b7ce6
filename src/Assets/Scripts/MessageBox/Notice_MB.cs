/*
 * Notice board dialog. OnDataChange shows the Data string and hands the € marker to
 * GameDataHelper.ConvertSpecialToNewLine for line breaks. The Close button at the bottom closes
 * the board with no animation, by removing everything under the Notice creator and then running
 * the optional Close callback.
 */
using UnityEngine;
using ZGC.Data.Main;

public class Notice_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Text;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Close_Click()
    {
        this.GetCrtr("Notice").RemoveAll();
        if (this.GetProp<System.Action>("Close") != null)
        {
            this.GetProp<System.Action>("Close")();
        }
    }

    void OnNoticeButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Close":
                go.SetProp("Text", "关闭");
                go.transform.localPosition = new Vector3(0, -265);
                go.SetProp("Size", new Vector3(300, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
            default:
                break;
        }
    }

    void OnDataChange()
    {
        this.Text.text = GameDataHelper.ConvertSpecialToNewLine("€", this.GetProp<string>("Data"));
    }
}
