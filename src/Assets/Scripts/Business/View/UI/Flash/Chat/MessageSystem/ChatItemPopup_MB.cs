/*
 * Pops up a small menu beside a chat entry, scaling it in on Start and out on close. It runs the
 * optional Add_Click or Chat_Click callback from its properties before closing. Close_Click waits
 * for the 0.25 s shrink and then removes every object of the ChatItemPopup creator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatItemPopup_MB : MonoBehaviour
{
    public GameObject Main;  //最外面节点

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    private void Start()
    {
        Main.transform.position = GetTargetPos();
        // After placing the popup at the target, shifts it 12.5 local units down and sets z to 0.
        Main.transform.localPosition = new Vector3(Main.transform.localPosition.x, Main.transform.localPosition.y-12.5f, 0);
        Main.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.25f, "easetype", "easeInBack");
    }

    IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("ChatItemPopup").RemoveAll();
    }

    private void ChatItemPopup_Add_Click()
    {
        //检查好友数是否已达到上线
        string _ValMsg = GameDataValidate.Val_Menu_Friend();
        // A non-empty validation message is shown and the popup stays open without running the Add
        // callback.
        if (!string.IsNullOrEmpty(_ValMsg))
        {
            GameMsgMgt.Instance.MsgStringInfo(_ValMsg);
            return;
        }

        // Callbacks run before the close animation starts, and a missing callback just closes.
        Action _AddAction = this.GetProp<Action>("Add_Click");
        if (_AddAction != null)
            _AddAction();
        this.Send("Close_Click");
    }

    private void ChatItemPopup_Chat_Click()
    {
        Action _ChatAction = this.GetProp<Action>("Chat_Click");
        if (_ChatAction != null)
            _ChatAction();
        this.Send("Close_Click");
    }

    private void ChatItemPopup_Trigger_Click()
    {
        this.Send("Close_Click");
    }

    private Vector3 GetTargetPos()
    {
        Transform _TargetTransform = this.GetProp<Transform>("TargetTransform");
        if (_TargetTransform == null)
            return Vector3.zero;
        // The target position goes through a viewport-to-world-to-viewport round trip, and only x
        // and y are kept. A missing target puts the popup at the origin.
        Vector3 v = Camera.main.WorldToViewportPoint(Camera.main.ViewportToWorldPoint(_TargetTransform.position));
        return new Vector3(v.x, v.y);
    }
}
