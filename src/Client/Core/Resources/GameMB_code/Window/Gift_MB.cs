/*
 * Gift-code redemption window: the Next button sends the typed code to the server under "M_G", and
 * the M_G reply either closes the window or shows the parsed failure reason. Close_Click shrinks
 * Main over 0.25 s, removes everything the "Gift" creator made, then runs the optional "Close"
 * callback.
 */
using UnityEngine;
using System.Collections;
using ZGC.Data.Main;
using GameSeed.Communication.Common;
using ZGC.Data;

/// <summary>
/// Require PRF_ : Gift
/// </summary>
public class Gift_MB : MonoBehaviour
{
    public GameObject Main;

    //Awake
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    #region Start
    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }
    #endregion

    #region Close_Click
    IEnumerator Close_Click()
    {
        GSTweenExtends.ScaleTo(Main, "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        // The wait above matches the 0.25 s tween, so the window is removed only after it has
        // visibly shrunk.
        this.GetCrtr("Gift").RemoveAll();

        System.Action close = this.GetProp<System.Action>("Close");
        if (close != null)
            close();
    }
    #endregion

    #region OnXXCreate
    void OnGiftButtonCreate(GameObject go)
    {
        // Buttons are told apart by GameObject name: "Prev" becomes the X close button and "Next"
        // the submit button. Any other name is left unchanged.
        switch (go.name)
        {
            case "Prev":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240f, 100f);
                go.SetProp("Size", new Vector3(80f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
            case "Next":
                go.SetProp("Text", "兑换");
                go.transform.localPosition = new Vector3(0f, -100f);
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                go.SetProp("Size", new Vector3(180f, 60f));
                break;
        }
    }

    void Next_Click()
    {
        string code = this.GetCrtr("GiftInput").Get().GetComponent<UIInput>().text;
        // An empty code never reaches the server; the player gets a prompt instead.
        if (string.IsNullOrEmpty(code))
        {
            GameMsgMgt.Instance.MsgStringInfo("请输入礼包序列号");
            return;
        }
        GameService.Instance.PostGame("M_G", code);
    }


    void OnGiftInputCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(-200f, -15f);
    }
    #endregion

    #region M_G
    [SocketCommand]
    void M_G(SocketCommand command)
    {
        // The parsed result is kept in the shared GameData.DGiftResult rather than in a local.
        GameData.DGiftResult = ZGCJSONConverter.Instance.ConvertTo<DGiftResult>(command.Data);

        if (GameData.DGiftResult.IsSuccess)
            this.Send("Close_Click");
        else
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DGiftResult.FailReason));       
    }
    #endregion
}
