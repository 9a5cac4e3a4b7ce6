/*
 * VIP info window: Start writes the remaining VIP time into the Time label, and a button shown
 * only to non-VIP players opens StoreView after the shop check. Close_Click shrinks Main, removes
 * the "InfoVIP" creator's objects after the 0.25 s tween, and runs the optional "Close" callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Require PRF_ : InfoVIP
/// </summary>
public class InfoVIP_MB : MonoBehaviour
{
    public GameObject Main;

    public UILabel Time;

    //Awake
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    #region Start
    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;

        if (GameData.DPlayer.IsVIP)
        {
            string text = string.Empty;
            // Reads VIPEndDate.Value, so the date must be set whenever IsVIP is true, or this
            // throws.
            var timeSpan = GameData.DPlayer.VIPEndDate.Value - DateTime.Now;
            // Only the largest non-zero unit is shown and the rest is dropped: 1 day 5 hours shows
            // 1 day, 3 hours 20 minutes shows 3 hours, and 40 minutes shows 40 minutes.
            if (timeSpan.Days > 0)
                text = string.Format("{0}天", timeSpan.Days);
            else if (timeSpan.Hours > 0)
                text = string.Format("{0}小时", timeSpan.Hours);
            else
                text = string.Format("{0}分钟", timeSpan.Minutes);

            // Argument {1} is the line break and {0} the remaining-time text, so they appear in
            // the reverse order of the arguments.
            Time.text = string.Format("您已开通VIP功能{1}有效时间剩余 [2bba00]{0}[-]", text, Environment.NewLine);
        }
        else
        {
            Time.text = string.Empty;
        }
    }
    #endregion


    #region Close_Click
    IEnumerator Close_Click()
    {
        GSTweenExtends.ScaleTo(Main, "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("InfoVIP").RemoveAll();

        System.Action close = this.GetProp<System.Action>("Close");
        if (close != null)
            close();
    }
    #endregion

    #region OnXXCreate
    void OnInfoVIPSButtonCreate(GameObject go)
    {
        go.SetProp("Text", "马上开通");
        go.GetComponent<GSUIClick>().MethodName = "OK_Click";
        go.transform.localPosition = new Vector3(0f, -100f);
        go.SetProp("Size", new Vector3(180f, 60f));
        go.SetActive(!GameData.DPlayer.IsVIP);
        go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Shop()));
    }

    void OnInfoVIPButtonCreate(GameObject go)
    {
        go.SetProp("Text", "X");
        go.transform.localPosition = new Vector3(240f, 100f);
        go.SetProp("Size", new Vector3(80f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
    }

    void OK_Click()
    {
        string val = GameDataValidate.Val_Menu_Shop();
        if (!string.IsNullOrEmpty(val))
        {
            GameMsgMgt.Instance.MsgStringInfo(val);
            return;
        }

        this.Send("GoToView", GSSendType.UI, "StoreView");
        this.Send("Close_Click");
    }
    #endregion
}
