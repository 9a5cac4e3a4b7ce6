/*
 * Runs a five-box card draw window. A click on an empty numbered box posts a draw request (IW_DB
 * first, IW_RDB when a repeat is allowed). The reply, handled by the SocketCommand method of the
 * same name, places the drawn cards into the boxes, highlights the gained one and shows the
 * Next/ReDraw buttons. The "Repeat" property set from that reply controls what Next and the box
 * clicks do later. Confirming, accepting the offered card or declining it each end in Close_Click,
 * which shrinks the window, removes it and calls an optional Close callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSeed.Communication.Client;
using GameSeed.Communication.Common;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.IW;


public class DrawBox_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Time;

    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _CardBoxCreator;
    private GamePRFCreator _CardSmallCreator;

    /// <summary>
    /// Card of the last gained item. It is kept in a field so the question callbacks in
    /// CheckGainCharacter can read it; the local of the same name in DrawBoxResult does not touch
    /// it.
    /// </summary>
    private DCard dCard;
    /// <summary>
    /// Countdown for the repeat window. It is created only when a result allows a repeat, and
    /// UpdateTime polls it.
    /// </summary>
    private TimeWatch _TimeWatch;

    private void Awake()
    {
        // The SocketCommand methods below have the same names as the requests posted here.
        this.GetOrAddC<GameCMDListener>();
        _ButtonCreator = this.GetCrtr("DrawBoxButton");
        _CardBoxCreator = this.GetCrtr("DrawBoxCardBox");
        _CardSmallCreator = this.GetCrtr("DrawBoxCardSmall");
    }

    private void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    private IEnumerator Close_Click()
    {
        // The 0.25 s wait matches the tween time, so the creator removes the window only after it
        // has shrunk. The Close callback, if set, runs last.
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("DrawBox").RemoveAll();

        if (this.GetProp<System.Action>("Close") != null) this.GetProp<System.Action>("Close")();
    }

    private void OnDrawBoxButtonCreate(GameObject go)
    {
        // Prev is the top-right close button. Next and ReDraw start hidden, and only DrawBoxResult
        // shows them.
        switch (go.name)
        {
            case "Prev":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240, 235);
                go.SetProp("Size", new Vector3(80, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
            case "Next":
                go.SetProp("Text", "确定");
                go.transform.localPosition = new Vector3(-100, -235);
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                go.SetProp("Size", new Vector3(180, 60));
                go.SetActive(false);
                break;
            case "ReDraw":
                go.SetProp("Text", "重抽");
                go.transform.localPosition = new Vector3(100, -235);
                go.GetComponent<GSUIClick>().MethodName = "ReDraw_Click";
                go.SetProp("Size", new Vector3(180, 60));
                go.SetActive(false);
                break;
            default:
                break;
        }
    }


    private void Next_Click()
    {
        // When a repeat is allowed, the draw still needs confirming: stop the countdown and post
        // IW_CDB, whose success path reaches CheckGainCharacter. Without a repeat the gain is
        // already final, so the stored GainItemNr is checked directly.
        if (this.GetProp<bool>("Repeat"))
        {
            ClearTime();
            GameService.Instance.PostGame("IW_CDB");
        }
        else
        {
            CheckGainCharacter(this.GetProp<string>("GainItemNr"));
        }
    }

    private void ReDraw_Click()
    {
        // Undoes the shown result by clearing highlights and small cards, so every box is empty
        // again, and hides both buttons. The next box click then posts IW_RDB because Repeat is
        // still true; the countdown runs on until that click.
        foreach (var item in _CardBoxCreator.GetAll())
        {
            item.GetComponent<CardBox_MB>().SR_BR_2.SetActive(false);
        }
        _CardSmallCreator.RemoveAll();
        _ButtonCreator.Get("Next").SetActive(false);
        _ButtonCreator.Get("ReDraw").SetActive(false);
    }

    private void OnDrawBoxCardBoxCreate(GameObject go)
    {
        // Boxes "1" to "5" sit in two rows: three at y 100 (x -170, 0, 170) and two at y -100 (x
        // -85, 85). The name also becomes the Index sent to the server, so Convert.ToInt32 needs
        // it to be an integer.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-170, 100);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, 100);
                break;
            case "3":
                go.transform.localPosition = new Vector3(170, 100);
                break;
            case "4":
                go.transform.localPosition = new Vector3(-85, -100);
                break;
            case "5":
                go.transform.localPosition = new Vector3(85, -100);
                break;
            default:
                break;
        }

        go.SetProp("Index", System.Convert.ToInt32(go.name));

        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
    }

    private void CardBox_Click()
    {
        GameObject sender = this.GetSender();
        CardLite_MB cardLite_MB = sender.GetComponentInChildren<CardLite_MB>();
        // A box without a CardLite_MB child has not been drawn yet, so the click requests a draw.
        // A box holding a card opens that card's detail instead.
        if (cardLite_MB == null)
        {
            ClearTime();
            // Repeat draws send only the index. The first draw also sends the Nr of the DBox held
            // in this window's Data property.
            if (this.GetProp<bool>("Repeat"))
            {
                GameService.Instance.PostGame("IW_RDB", sender.GetProp<int>("Index"));
            }
            else
            {
                GameService.Instance.PostGame("IW_DB", new DDrawBox() { Index = sender.GetProp<int>("Index"), ItemNr = ((DBox)this.GetProp("Data")).Nr });
            }
        }
        else
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", cardLite_MB.transform, "Data", cardLite_MB.GetProp("Data"));
        }
    }

    /// <summary>
    /// Reply to the first draw. On failure the reason is shown and the window closes; IW_RDB
    /// handles its reply the same way.
    /// </summary>
    private void IW_DB(SocketCommand command)
    {
        DDrawBoxResult dDrawBoxResult = ZGCJSONConverter.Instance.ConvertTo<DDrawBoxResult>(command.Data);
        if (dDrawBoxResult.IsSuccess)
        {
            DrawBoxResult(dDrawBoxResult);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dDrawBoxResult.FailReason));
            this.Send("Close_Click");
        }
    }

    private void IW_RDB(SocketCommand command)
    {
        DDrawBoxResult dDrawBoxResult = ZGCJSONConverter.Instance.ConvertTo<DDrawBoxResult>(command.Data);
        if (dDrawBoxResult.IsSuccess)
        {
            DrawBoxResult(dDrawBoxResult);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dDrawBoxResult.FailReason));
            this.Send("Close_Click");
        }
    }

    private void DrawBoxResult(DDrawBoxResult dDrawBoxResult)
    {
        // GainItemNr is kept for Next_Click when no confirmation is needed.
        this.SetProp("GainItemNr", dDrawBoxResult.GainItemNr);
        for (int i = 0; i < dDrawBoxResult.List.Count; i++)
        {
            // Result entry i goes into box i+1; for example, entry 0 goes into box "1".
            int index = ((i + 1));
            DCard dCard = BaseDataHelper.GetCard(dDrawBoxResult.List[i]);
            CardBox_MB cardBox_MB = _CardBoxCreator.Get(index.ToString()).GetComponent<CardBox_MB>();

            // Every box whose entry equals the gained Nr is highlighted, so duplicate entries of
            // that Nr are all marked.
            cardBox_MB.SR_BR_2.SetActive(dDrawBoxResult.List[i] == dDrawBoxResult.GainItemNr);

            // The shared creator is reparented before each Add so that small card lands inside the
            // current box.
            _CardSmallCreator.Parent = cardBox_MB.CardSmallContain;
            _CardSmallCreator.Add("Data", dCard);
        }

        // Prev is hidden, leaving Next as the way forward. Without a repeat option, Next is shown
        // alone and moves from x -100 to the centre.
        _ButtonCreator.Get("Prev").SetActive(false);
        if (dDrawBoxResult.CanRepeat)
        {
            _ButtonCreator.Get("Next").SetActive(true);
            _ButtonCreator.Get("ReDraw").SetActive(true);
        }
        else
        {
            GameObject Next = _ButtonCreator.Get("Next");
            Next.SetActive(true);
            Next.transform.localPosition = new Vector3(0, Next.transform.localPosition.y, Next.transform.localPosition.z);
            _ButtonCreator.Get("ReDraw").SetActive(false);
        }
        // Repeat drives both Next_Click and CardBox_Click from now on.
        this.SetProp("Repeat", dDrawBoxResult.CanRepeat);
        if (dDrawBoxResult.CanRepeat)
        {
            // The countdown label refreshes every 0.3 s starting at once, and UpdateTime stops it
            // on timeout.
            _TimeWatch = new TimeWatch(dDrawBoxResult.WaitSecond);
            InvokeRepeating("UpdateTime", 0, 0.3f);
        }
    }

    private void IW_CDB(SocketCommand command)
    {
        DConifrmDrawBoxResult dConifrmDrawBoxResult = ZGCJSONConverter.Instance.ConvertTo<DConifrmDrawBoxResult>(command.Data);
        if (dConifrmDrawBoxResult.IsSuccess)
        {
            CheckGainCharacter(dConifrmDrawBoxResult.ItemNr);
        }
        else
        {
            // A failed confirmation only shows the reason; the window stays open.
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dConifrmDrawBoxResult.FailReason));
        }
    }

    private void CheckGainCharacter(string itemNr)
    {
        // An item that is not a card ends here without closing the window.
        dCard = BaseDataHelper.GetItem(itemNr) as DCard;
        if (dCard == null) return;

        // The hire question appears only when the card can be used and the user's CharacterTips
        // setting is on. Accepting posts IW_GC and declining closes; in every other case the
        // window closes at once.
        if (GameDataHelper.CheckCardCanUse(dCard.Nr) && GameSetting.UserSetting.CharacterTips)
        {
            GameMsgMgt.Instance.MsgItemQuestion(dCard, string.Format("恭喜您获得新武将卡 [2bba00]{0}[-] ，需要马上聘用吗？", dCard.Name),
                () =>
                {
                    GameService.Instance.PostGame("IW_GC", dCard.Nr);
                },
                () =>
                {
                    this.Send("Close_Click");
                });
        }
        else
        {
            this.Send("Close_Click");
        }
    }

    private void IW_GC(SocketCommand command)
    {
        DGainCharacterResult dGainCharacterResult = ZGCJSONConverter.Instance.ConvertTo<DGainCharacterResult>(command.Data);
        if (dGainCharacterResult.IsSuccess)
        { }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dGainCharacterResult.FailReason));
        }
        // The window closes whether or not hiring succeeded.
        this.Send("Close_Click");
    }

    private void UpdateTime()
    {
        // Only the Minutes and Seconds parts are shown, with seconds padded to two digits: 65 s
        // shows as 1 : 05 and 75 s as 1 : 15.
        System.TimeSpan time = new System.TimeSpan(0, 0, _TimeWatch.RemainSecond);
        Time.text = string.Format("[ff1919]{0} : {1}[-]", time.Minutes, time.Seconds < 10 ? "0" + time.Seconds : time.Seconds.ToString());
        if (_TimeWatch.IsTimeOut())
        {
            ClearTime();
        }
    }

    /// <summary>
    /// Stops the repeating UpdateTime call and blanks the label. It is called on timeout, on a box
    /// click and before confirming.
    /// </summary>
    private void ClearTime()
    {
        CancelInvoke("UpdateTime");
        Time.text = string.Empty;
    }
}
