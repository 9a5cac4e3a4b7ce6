/*
 * Question dialog with a number picker that returns the chosen count. The picker child from the
 * MsgNumberQuestionNumber creator gets a range from 1 up to the dialog's Max. NumberValueChange,
 * the message name Number_MB sends after a value change, lets an optional Changing function
 * rewrite the prompt. Yes hands the picker's current Value to an Action<int> callback and No runs
 * a plain Action. Both first request Close_Click, which slides the dialog out, removes it and
 * moves GameMsgMgt on to the next question.
 */
using UnityEngine;
using System.Collections;
using ZGC.Data.Main;

public class MsgNumberQuestion_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Text;

    private GamePRFCreator _NumberCreator;

    void Awake()
    {
        _NumberCreator = this.GetCrtr("MsgNumberQuestionNumber");
    }

    void Start()
    {
        Main.MoveTo(new object[] { "x", 0f, "time", 0.25f, "easetype", "easeOutBack" });
    }

    IEnumerator Close_Click()
    {
        Main.MoveTo(new object[] { "x", -720f, "time", 0.25f, "easetype", "easeInBack" });
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("MsgNumberQuestion").Remove(this.gameObject.name);
        GameMsgMgt.Instance.NextQuestion();
    }

    void OnMsgNumberQuestionButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Yes":
                go.SetProp("Text", "确定");
                go.GetComponent<GSUIClick>().MethodName = "Yes_Click";
                go.transform.localPosition = new Vector3(-120, -100);
                break;
            case "No":
                go.SetProp("Text", "取消");
                go.GetComponent<GSUIClick>().MethodName = "No_Click";
                go.transform.localPosition = new Vector3(120, -100);
                break;
            default:
                break;
        }
        go.SetProp("Size", new Vector3(180, 60));
    }

    void OnMsgNumberQuestionNumberCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(-50, -20);
        // The lower bound is fixed at 1, so with Max = 5 the picker offers 1 to 5.
        go.SetProp("Min", 1);
        go.SetProp("Max", this.GetProp<int>("Max"));
    }

    void NumberValueChange()
    {
        int value = _NumberCreator.Get().GetProp<int>("Value");
        // Without a Changing function the text keeps what OnTextChange set; with one, a value of 3
        // shows Changing(3).
        if (this.GetProp<System.Func<int, string>>("Changing") != null)
        {
            Text.text = this.GetProp<System.Func<int, string>>("Changing")(value);
        }
    }

    void OnTextChange()
    {
        this.Text.text = this.GetProp<string>("Text");
    }

    void Yes_Click()
    {
        this.Send("Close_Click");
        if (this.GetProp<System.Action<int>>("Yes") != null)
        {
            // Reads Value from the picker at click time, so the callback gets the last value
            // shown.
            this.GetProp<System.Action<int>>("Yes")(_NumberCreator.Get().GetProp<int>("Value"));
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
