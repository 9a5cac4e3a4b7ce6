/*
 * Info window showing how fast GameData.DPlayer.SoldierAmount refills and how long until it
 * reaches MaxSoldierAmount, with a button that opens StoreView. The text is built once in Start
 * through UpdateContent. Close_Click shrinks Main, removes the "InfoAmount" creator's objects
 * after the tween, and runs the optional "Close" callback.
 */
using UnityEngine;
using System.Collections;
using ZGC.Business.Core.Helper;

/// <summary>
/// Require PRF_ : InfoAmount
/// </summary>
public class InfoAmount_MB : MonoBehaviour
{
    public GameObject Main;

    public UILabel Content;

    //Awake
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    #region Start
    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;

        UpdateContent();
    }
    #endregion


    #region Close_Click
    IEnumerator Close_Click()
    {
        GSTweenExtends.ScaleTo(Main, "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("InfoAmount").RemoveAll();

        System.Action close = this.GetProp<System.Action>("Close");
        if (close != null)
            close();
    }
    #endregion

    #region OnXXCreate
    void OnInfoAmountSButtonCreate(GameObject go)
    {
        go.SetProp("Text", "补充粮草");
        go.GetComponent<GSUIClick>().MethodName = "OK_Click";
        go.transform.localPosition = new Vector3(0f, -100f);
        go.SetProp("Size", new Vector3(180f, 60f));
        // The button is disabled whenever Val_Menu_Shop returns a message; OK_Click checks again
        // at click time.
        go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Menu_Shop()));
    }

    void OnInfoAmountButtonCreate(GameObject go)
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
    public void UpdateContent()
    {
        // Float division makes a partial minute round up: 7 missing at 3 per minute gives 2.33, so
        // 3 minutes, where integer division would give 2.
        var minutes = Mathf.CeilToInt(System.Convert.ToSingle(GameData.DPlayer.MaxSoldierAmount - GameData.DPlayer.SoldierAmount) / GameData.DPlayer.MinuteSoldierAmount);
        var t = new System.TimeSpan(0, minutes, 0);
        // {0} is a line break and {1} the per-minute rate. {2} is the fixed full text when current
        // equals max, hours and minutes from 60 minutes up (100 gives 1 hour 40 minutes), or plain
        // minutes below that.
        Content.text = string.Format("战役模式、副本模式需要消耗粮草{0}竞技场不消耗粮草{0}{0}粮草恢复速度   [2bba00]{1}/分钟[-]{0}预计补满需要   [2bba00]{2}[-]",
            System.Environment.NewLine, GameData.DPlayer.MinuteSoldierAmount, GameData.DPlayer.MaxSoldierAmount == GameData.DPlayer.SoldierAmount ? "已补满" :
            minutes >= 60 ? string.Format("{0} 小时 {1} 分钟", t.Hours, t.Minutes) : string.Format("{0}分钟", minutes));
    }
}
