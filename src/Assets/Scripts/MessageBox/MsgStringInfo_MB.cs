/*
 * Self-closing info message. Start slides it in over 0.25 s and then schedules Close 1.5 s later
 * with Invoke. Close sends Close_Click, which slides the message out, removes it and asks
 * GameMsgMgt for the next info message rather than the next question.
 */
using UnityEngine;
using System.Collections;

public class MsgStringInfo_MB : MonoBehaviour
{

    public GameObject Main;
    public UILabel Text;

    IEnumerator Start()
    {
        Main.MoveTo(new object[] { "x", 0f, "time", 0.25f, "easetype", "easeOutBack" });
        yield return new WaitForSeconds(0.25f);
        Invoke("Close", 1.5f);
    }

    IEnumerator Close_Click()
    {
        Main.MoveTo(new object[] { "x", -720f, "time", 0.25f, "easetype", "easeInBack" });
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("MsgStringInfo").Remove(this.gameObject.name);
        GameMsgMgt.Instance.NextInfo();
    }

    void OnTextChange()
    {
        this.Text.text = this.GetProp<string>("Text");
    }

    void Close()
    {
        this.Send("Close_Click");
    }
}
