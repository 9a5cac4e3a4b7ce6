/*
 * Three-choice text question whose button labels come from the caller. The Left, Middle and Right
 * buttons each take their text from the matching LeftText, MiddleText or RightText property. A
 * click requests Close_Click and then runs the Left, Middle or Right callback if one was set.
 * Close_Click slides the dialog out, removes it from the MsgStringSQuestion creator by name and
 * tells GameMsgMgt to show the next question.
 */
using UnityEngine;
using System.Collections;
using ZGC.Data.Main;

public class MsgStringSQuestion_MB : MonoBehaviour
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
        this.GetCrtr("MsgStringSQuestion").Remove(this.gameObject.name);
        GameMsgMgt.Instance.NextQuestion();
    }

    void OnMsgStringSQuestionButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Left":
                go.SetProp("Text", this.GetProp<string>("LeftText"));
                go.GetComponent<GSUIClick>().MethodName = "Left_Click";
                // The buttons sit 180 units apart at -180, 0 and 180 and are 160 wide, which
                // leaves a 20-unit gap between neighbours.
                go.transform.localPosition = new Vector3(-180, -50);
                break;
            case "Middle":
                go.SetProp("Text", this.GetProp<string>("MiddleText"));
                go.GetComponent<GSUIClick>().MethodName = "Middle_Click";
                go.transform.localPosition = new Vector3(0, -50);
                break;
            case "Right":
                go.SetProp("Text", this.GetProp<string>("RightText"));
                go.GetComponent<GSUIClick>().MethodName = "Right_Click";
                go.transform.localPosition = new Vector3(180, -50);
                break;
            default:
                break;
        }
        go.SetProp("Size", new Vector3(160, 60));
    }

    void OnTextChange()
    {
        this.Text.text = this.GetProp<string>("Text");
    }

    void Left_Click()
    {
        this.Send("Close_Click");
        // A choice with no callback still closes the dialog and moves on to the next question.
        if (this.GetProp<System.Action>("Left") != null)
        {
            this.GetProp<System.Action>("Left")();
        }
    }

    void Middle_Click()
    {
        this.Send("Close_Click");
        if (this.GetProp<System.Action>("Middle") != null)
        {
            this.GetProp<System.Action>("Middle")();
        }
    }

    void Right_Click()
    {
        this.Send("Close_Click");
        if (this.GetProp<System.Action>("Right") != null)
        {
            this.GetProp<System.Action>("Right")();
        }
    }
}
