/*
 * Plain text Yes/No question. It slides in on Start, and each button requests Close_Click before
 * running its optional Yes or No callback. Close_Click slides the dialog to x = -720, waits the
 * same 0.25 s, removes it by name from the MsgStringQuestion creator and moves GameMsgMgt to the
 * next question.
 */
using UnityEngine;
using System.Collections;
using ZGC.Data.Main;

public class MsgStringQuestion_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Text;

    void Start()
    {
        Main.MoveTo(new object[] { "x", 0f, "time", 0.25f, "easetype", "easeOutBack" });
    }

    IEnumerator Close_Click()
    {
        Main.MoveTo(new object[] { "x", -720f, "time", 0.25f, "easetype", "easeInBack" });
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("MsgStringQuestion").Remove(this.gameObject.name);
        GameMsgMgt.Instance.NextQuestion();
    }

    void OnMsgStringQuestionButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Yes":
                go.SetProp("Text", "确定");
                go.GetComponent<GSUIClick>().MethodName = "Yes_Click";
                go.transform.localPosition = new Vector3(-120, -50);
                break;
            case "No":
                go.SetProp("Text", "取消");
                go.GetComponent<GSUIClick>().MethodName = "No_Click";
                go.transform.localPosition = new Vector3(120, -50);
                break;
            default:
                break;
        }
        // All created buttons share the 180 by 60 size, but only the buttons named Yes and No get
        // a label, a handler and a position.
        go.SetProp("Size", new Vector3(180, 60));
    }

    void OnTextChange()
    {
        this.Text.text = this.GetProp<string>("Text");
    }

    void Yes_Click()
    {
        this.Send("Close_Click");
        if (this.GetProp<System.Action>("Yes") != null)
        {
            this.GetProp<System.Action>("Yes")();
        }
    }

    void No_Click()
    {
        this.Send("Close_Click");
        if (this.GetProp<System.Action>("No") != null)
        {
            this.GetProp<System.Action>("No")();
        }
    }
}
