/*
 * A Unity panel that shows one card or player character, builds its action buttons, runs the
 * chosen action and handles the server's reply. OnDataChange reads the "Data" property, hands it
 * to the large-card creator and fills the two labels. OnCardDetailButtonCreate sets up each named
 * button: an "_A" validator decides whether the button is shown, and an empty message from its
 * partner validator enables it. Click handlers run the validator again, set shared GameData
 * fields, then post a command or move to another view and close. Result handlers share the names
 * of the posted commands. They close the panel on success and show the parsed failure reason
 * otherwise.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Main;
using ZGC.Data.Main.Enums;
using ZGC.Data.Base;
using ZGC.Data.IW;
using GameSeed.Information;
using GameSeed.Data;

using ZGC.Data.WD;

public class CardDetail_MB : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Root of the panel; its scale is animated on open and on close.
    /// </summary>
    public UnityEngine.GameObject Main;
    public UILabel Copper;
    public UILabel LP;

    /// <summary>
    /// Fetched in Awake, so it is ready before OnDataChange adds the large card to it.
    /// </summary>
    private GamePRFCreator _CardLargeCreator;

    private void Awake()
    {
        gameObject.GetOrAddC<GameCMDListener>();
        _CardLargeCreator = gameObject.GetCrtr("CardDetailCardLarge");
    }

    private void Start()
    {
        // The close animation in Close_Click scales Main from this value to
        // GameSetting.AnimVect_0.
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    #region Action

    /// <summary>
    /// Clears the shared selection before closing; the success handlers use this path. Navigation
    /// handlers send Close_Click directly, so the selection stays set for the next view.
    /// </summary>
    private void Close_Button_Click()
    {
        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;
        gameObject.Send("Close_Click");
    }

    /// <summary>
    /// The wait matches the 0.25 s tween, so the objects are removed only after the shrink
    /// animation ends.
    /// </summary>
    IEnumerator Close_Click()
    {
        Main.ScaleTo(new object[] { "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack" });
        yield return new UnityEngine.WaitForSeconds(0.25f);
        gameObject.GetCrtr("CardDetail").RemoveAll();
    }

    /// <summary>
    /// Labels change only for DCard or DPlayerCharacter; other data types leave both labels as they
    /// were.
    /// </summary>
    private void OnDataChange()
    {
        object data = gameObject.GetProp("Data");
        _CardLargeCreator.Add(new object[] { "Data", data });

        if (data is DCard)
        {
            DCard card = (DCard)data;
            // The [ff1919]…[-] markup colours the number; a ReturnPrice of 500 shows 500 in red
            // inside the sentence.
            Copper.text = "出售该武将卡可得 [ff1919]{0}[-] 铜币".F(card.ReturnPrice);
            LP.text = string.Empty;
        }
        else if (data is DPlayerCharacter)
        {
            DPlayerCharacter character = (DPlayerCharacter)data;
            // Copper is not touched here, so it keeps whatever text it had before. An LP of 0
            // clears this label instead of showing zero points.
            LP.text = character.LP > 0 ? "剩余 [2bba00]{0}[-] 点升级点".F(character.LP) : string.Empty;
        }
    }

    #endregion

    #region Creator

    /// <summary>
    /// A validator message that is null or empty means the action is allowed, so the button is
    /// enabled; any other message greys it out but keeps it visible.
    /// </summary>
    private void OnCardDetailButtonCreate(UnityEngine.GameObject go)
    {
        switch (go.name)
        {
            case "Use":
                go.transform.localPosition = new UnityEngine.Vector3(140f, 70f);
                go.SetProp("Text", "聘用武将");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));

                go.GetComponent<GSUIClick>().MethodName = "Use_Click";
                if (GameDataValidate.Val_CardDetail_Use_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_Use().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            case "LevelUp":
                // LevelUp and Revival share the same position, so the layout relies on their "_A"
                // checks not both passing.
                go.transform.localPosition = new UnityEngine.Vector3(140f, 120f);
                go.SetProp("Text", "升级");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));

                go.GetComponent<GSUIClick>().MethodName = "LevelUp_Click";
                if (GameDataValidate.Val_CardDetail_LevelUp_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_LevelUp().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            case "Revival":
                go.transform.localPosition = new UnityEngine.Vector3(140f, 120f);
                go.SetProp("Text", "转生");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));

                go.GetComponent<GSUIClick>().MethodName = "Revival_Click";
                if (GameDataValidate.Val_CardDetail_Revival_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_Revival().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            case "Scroll":
                go.transform.localPosition = new UnityEngine.Vector3(140f, -20f);
                go.SetProp("Text", "使用卷轴");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));

                go.GetComponent<GSUIClick>().MethodName = "Scroll_Click";
                if (GameDataValidate.Val_CardDetail_Scroll_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_Scroll().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            case "Amount":
                go.transform.localPosition = new UnityEngine.Vector3(140f, 50f);
                go.SetProp("Text", "使用兵符");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Amount_Click";
                if (GameDataValidate.Val_CardDetail_Amount_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_Amount().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            case "Clean":
                go.transform.localPosition = new UnityEngine.Vector3(140f, -90f);
                go.SetProp("Text", "洗点");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));

                go.GetComponent<GSUIClick>().MethodName = "Clean_Click";
                if (GameDataValidate.Val_CardDetail_Clean_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_Clean().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            case "Sale":
                go.transform.localPosition = new UnityEngine.Vector3(140f, -110f);
                go.SetProp("Text", "出售");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Sale_Click";

                // Sale has no enabled check: it is shown or hidden only, and its confirmation
                // happens in Sale_Click.
                go.SetActive(GameDataValidate.Val_CardDetail_Sale_A());
                break;
            case "Change":
                //准备退隐的卡位置
                go.transform.localPosition = new UnityEngine.Vector3(140f, -160f);
                go.SetProp("Text", "退隐");
                go.SetProp("Size", new UnityEngine.Vector3(180f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Change_Click";
                if (GameDataValidate.Val_CardDetail_Change_A())
                {
                    go.SetActive(true);
                    go.SetProp("Enabled", GameDataValidate.Val_CardDetail_Change().IsNullOrEmpty());
                }
                else
                {
                    go.SetActive(false);
                }
                break;
            // Close is always active and has no validator.
            case "Close":
                go.transform.localPosition = new UnityEngine.Vector3(240f, 200f);
                go.SetProp("Text", "X");
                go.SetProp("Size", new UnityEngine.Vector3(80f, 60f));

                go.GetComponent<GSUIClick>().MethodName = "Close_Button_Click";
                break;
        }
    }

    private void OnCardDetailCardLargeCreate(UnityEngine.GameObject go)
    {
        go.transform.localPosition = new UnityEngine.Vector3(-110f, -20f, -0.1f);
    }

    #endregion

    /// <summary>
    /// The check is repeated at click time, because the state may have changed since the button was
    /// built. A non-empty message is shown and nothing is posted.
    /// </summary>
    private void Use_Click()
    {
        string result = GameDataValidate.Val_CardDetail_Use();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        // A non-empty tip asks the player to confirm first; both branches post the same "IW_GC"
        // request with the item's Nr.
        result = GameDataValidate.Val_CardDetail_Use_Tips();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringQuestion(result, () =>
            {
                GameService.Instance.PostGame("IW_GC", GameData.DPlayerItem.Nr);
            });
        }
        else
        {
            GameService.Instance.PostGame("IW_GC", GameData.DPlayerItem.Nr);
        }
    }

    /// <summary>
    /// Non-"Equim" items with a Qty above 1 get a quantity picker; equipment, or a stack of 1 or
    /// less, gets a plain confirmation that sells exactly 1.
    /// </summary>
    private void Sale_Click()
    {
        string type = BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Type;
        bool equim = (type == "Equim");
        if (equim == false && GameData.DPlayerItem.Qty > 1)
        {
            string zeroBuyText = "请选择出售数量";
            GameMsgMgt.Instance.MsgNumberQuestion(zeroBuyText, GameData.DPlayerItem.Qty,
            (qty) =>
            {
                // This builds the prompt text for the chosen quantity: 0 shows the original
                // request again; for example 3 gives a confirmation naming 3 units and the item's
                // name.
                return qty == 0
                    ? zeroBuyText
                    : "您确定出售 [ff1919]{0}[-] 个武将卡 [ff1919]{1}[-] 吗？".F
                        (qty, ZGC.Business.Core.Helper.BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name);
            }, (qty) =>
            {
                // Sells the chosen quantity by the item's ID, while the name lookups above use Nr.
                GameService.Instance.PostGame("IW_SI", new DSellItem { ID = GameData.DPlayerItem.ID, Qty = qty });
            });
        }
        else
        {
            GameMsgMgt.Instance.MsgStringQuestion
            ("您确定出售武将卡 [ff1919]{0}[-] 吗？".F(ZGC.Business.Core.Helper.BaseDataHelper.GetItem(GameData.DPlayerItem.Nr).Name),
            () =>
            {
                GameService.Instance.PostGame("IW_SI", new DSellItem { ID = GameData.DPlayerItem.ID, Qty = 1 });
            });
        }
    }

    private void LevelUp_Click()
    {
        string result = GameDataValidate.Val_CardDetail_LevelUp();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        // LevelUpType is set before posting, so it is already in place when the "IW_CLUI" reply
        // opens LevelUpView.
        GameData.LevelUpType = LevelUpType.Main;
        GameService.Instance.PostGame("IW_CLUI", GameData.DPlayerCharacter.ID);
    }

    private void Revival_Click()
    {
        string result = GameDataValidate.Val_CardDetail_Revival();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        GameData.LevelUpType = LevelUpType.Revival;
        // Swaps the shared item for the revival item before navigating, so the selection no longer
        // points at the card that was opened.
        GameData.DPlayerItem = GameDataHelper.GetRevivalItem();
        gameObject.Send("GoToView", GSSendType.Common, "LevelUpView");
        gameObject.Send("Close_Click");
    }

    private void Scroll_Click()
    {
        string result = GameDataValidate.Val_CardDetail_Scroll();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        GameData.LevelUpType = LevelUpType.Scroll;
        // The confirm action goes through GameController.Controller instead of this object,
        // because this panel is closed right after the popup is added.
        gameObject.GetCrtr("ItemPopup").Add(new object[]
        {
            "Caption", "选择使用的卷轴",
            "Data", GameDataHelper.GetScrollItemList(GameData.DPlayerCharacter.Job),
            "Comfirm_Click", new System.Action(() =>
            {
                GameController.Controller.Send("GoToView", GSSendType.All, "LevelUpView");
                GameController.Controller.GetCrtr("ItemPopup").Get().Send("Close_Click");
            })
        });
        gameObject.Send("Close_Click");
    }

    private void Amount_Click()
    {
        string result = GameDataValidate.Val_CardDetail_Amount();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        // The tutorial step moves on before LevelUpView opens.
        if (GameController.Tutorialing)
        {
            GameController.Controller.TutorialNext();
        }

        GameData.LevelUpType = LevelUpType.Amount;

        gameObject.Send("GoToView", GSSendType.Common, "LevelUpView");
        gameObject.Send("Close_Click");
    }

    private void Change_Click()
    {
        string result = GameDataValidate.Val_CardDetail_Change();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        gameObject.Send("GoToView", GSSendType.Common, "CharacterChangeView");
        gameObject.Send("Close_Click");
    }

    private void Clean_Click()
    {
        string result = GameDataValidate.Val_CardDetail_Clean();
        if (!result.IsNullOrEmpty())
        {
            GameMsgMgt.Instance.MsgStringInfo(result);
            return;
        }

        // {0} inserts line breaks. The refunded points are Level − 1, so a level-20 character is
        // told 19 points come back.
        GameMsgMgt.Instance.MsgStringQuestion
        (("武将洗点后等级变回 [ff1919]1级[-]，转生数不变{0}" +
        "且返还 [ff1919]{1}[-] 点升级点{0}" +
        "您确定对 [ff1919]{2}[-] 洗点吗？").F
        (System.Environment.NewLine,
        GameData.DPlayerCharacter.Level - 1,
        GameData.DPlayerCharacter.Name),
        () =>
        {
            // The ID comes from this panel's "Data" property, not from GameData.DPlayerCharacter,
            // which the message text above uses.
            GameService.Instance.PostGame("IW_CClean", gameObject.GetProp<DPlayerCharacter>("Data").ID);
        });
    }

    #region Result

    /// <summary>
    /// Each result handler below follows the same pattern: deserialise the reply; on success clear
    /// the selection and close; on failure show the parsed reason and leave the panel open.
    /// </summary>
    private void IW_GC(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DGainCharacterResult>(command.Data);

        if (result.IsSuccess)
        {
            Close_Button_Click();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void IW_CClean(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DCharacterCleanResult>(command.Data);

        if (result.IsSuccess)
        {
            Close_Button_Click();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void IW_UI(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DUseItemResult>(command.Data);

        if (result.IsSuccess)
        {
            Close_Button_Click();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void IW_SI(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DSellItemResult>(command.Data);

        if (result.IsSuccess)
        {
            Close_Button_Click();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    private void IW_CF(SocketCommand command)
    {
        var result = ZGCJSONConverter.Instance.ConvertTo<DCharacterResult>(command.Data);
        if (result.IsSuccess)
        {
            Close_Button_Click();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
    }

    /// <summary>
    /// This handler has no success check. It always stores the level-up data and navigates, and it
    /// closes without clearing the shared selection.
    /// </summary>
    private void IW_CLUI(SocketCommand command)
    {
        if (GameController.Tutorialing)
        {
            GameController.Controller.TutorialNext();
        }

        // The stored data must be set before LevelUpView is requested.
        GameData.DCharacterLevelUpData = ZGCJSONConverter.Instance.ConvertTo<DCharacterLevelUpData>(command.Data);
        gameObject.Send("GoToView", GSSendType.Common, "LevelUpView");
        gameObject.Send("Close_Click");
    }

    #endregion
}
