/*
 * Popup for adding a friend by name. Next reads the input field, refuses an empty name and posts
 * F_M. The F_M method takes the reply and stores it in the shared GameData.DFriendResult. On
 * success it confirms and closes; on failure it shows the reason and keeps the popup open for
 * another try. Prev closes through the shared shrink-then-remove sequence and the optional Close
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSeed.Communication.Client;
using GameSeed.Communication.Common;
using ZGC.Data;
using ZGC.Data.Friend;

public class FriendMake_MB : MonoBehaviour
{
    public GameObject Main;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    private void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    private IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("FriendMake").RemoveAll();

        if (this.GetProp<System.Action>("Close") != null) this.GetProp<System.Action>("Close")();
    }

    private void OnFriendMakeButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Prev":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240, 100);
                go.SetProp("Size", new Vector3(80, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
            case "Next":
                go.SetProp("Text", "确定");
                go.transform.localPosition = new Vector3(0, -100);
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                go.SetProp("Size", new Vector3(180, 60));
                break;
            default:
                break;
        }
    }

    private void Next_Click()
    {
        // The object from the FriendMakeInput creator holds the UIInput. Null or empty text stops
        // here with a prompt and sends nothing.
        string input = this.GetCrtr("FriendMakeInput").Get().GetComponent<UIInput>().text;
        if (string.IsNullOrEmpty(input))
        {
            GameMsgMgt.Instance.MsgStringInfo("请输入好友名称");
            return;
        }
        GameService.Instance.PostGame("F_M", input);
    }

    private void OnFriendMakeInputCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(-145, -15);
        go.SetProp("Size", new Vector3(290, 60));
    }

    private void F_M(SocketCommand command)
    {
        // The reply is stored in shared GameData rather than in a local.
        GameData.DFriendResult = ZGCJSONConverter.Instance.ConvertTo<DFriendResult>(command.Data);
        if (GameData.DFriendResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("添加好友成功");
            this.Send("Close_Click");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DFriendResult.FailReason));
        }
    }
}
