/*
 * Presents a detail popup for a boss. Data fills the portrait, name, level, defeat mark and award
 * items. IsFriend switches between a friend-assist description and an own-boss description with a
 * remaining-time line. The challenge button is enabled from the same Data and IsFriend values, and
 * when enabled it closes the popup and starts the boss formation. Award items open an ItemDetailRO
 * anchored to the clicked item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 脚本缩写：BossInfoLarge_MB
/// </summary>
public class BossInfoLarge_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Name;
    public UILabel Level;
    public UILabel Time;
    public UILabel Description;
    public UISprite Character;
    public UISprite IsDefeat;
    public UISprite Title1;
    public UISprite Title2;
    GamePRFCreator _ItemCreator;

    void Awake()
    {
        _ItemCreator = this.GetCrtr("BossInfoLargeItem");
    }

    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("BossInfoLarge").RemoveAll();
        var Close = this.GetProp<Action>("Close");
        if (Close != null)
            Close();
    }

    void OnDataChange()
    {
        var Data = this.GetProp<ZGC.Data.Main.DBossInfo>("Data");
        this.SetProp("ImageID", Data.ImageNr);
        Name.text = Data.Name;
        Level.text = Data.Level.ToString();
        CreateItem(Data.AwardList);
        IsDefeat.SetActive(Data.IsDefeat);

        var IsFriend = this.GetProp<bool>("IsFriend");
        if (IsFriend)
        {
            Description.text = "助剿斗神只有正常收益的 [2bba00]一半[-]";
            Title2.SetActive(true);
        }
        else
        {
            var TimeSpan = GameDataHelper.GetBossTime(Data);
            // The time text is written only while time remains. At 60 minutes or more it shows
            // hours and minutes, so 90 minutes reads 1 and 30; below that it shows only minutes,
            // so 45 minutes reads 45.
            if (TimeSpan.TotalMinutes > 0)
                Time.text = string.Format("斗神将在 [2bba00]{0}[-] 后撤离", TimeSpan.TotalMinutes >= 60 ? string.Format("{0} 小时 {1} 分钟", TimeSpan.Hours, TimeSpan.Minutes) : string.Format("{0}分钟", TimeSpan.Minutes));
            Description.text = "挑战自己的斗神 [2bba00]胜利[-] 后，下次该斗神将会提升 [2bba00]1[-] 级";
            Title1.SetActive(true);
        }
    }

    void OnImageIDChange()
    {
        var CID = this.GetProp<string>("ImageID");
        var Setting = GameSetting.GetCharacterSetting(CID);
        // GetCharacterSetting's result is used without a null check, so ImageID must map to a
        // known character.
        Character.atlas = GameResource.GetPrefab<UIAtlas>(Setting.AtlasPath);
        Character.spriteName = Setting.SpriteName;
        Character.SetActive(true);
    }

    void OnBossInfoLargeButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Next":
                go.transform.localPosition = new Vector3(-100, -345);
                go.SetProp("Text", "挑战");
                go.GetOrAddC<GSUIClick>().MethodName = "Next_Click";
                // A friend's boss can be challenged unless BossState is 3; the player's own boss
                // only while it is not defeated. This reads Data and IsFriend, so both must be set
                // before the buttons are created.
                go.SetProp("Enabled", this.GetProp<bool>("IsFriend") ? (this.GetProp<ZGC.Data.Main.DBossInfo>("Data").BossState == 3 ? false : true) : !this.GetProp<ZGC.Data.Main.DBossInfo>("Data").IsDefeat);
                break;
            case "Prev":
                go.transform.localPosition = new Vector3(100, -345);
                go.SetProp("Text", "回避");
                go.GetOrAddC<GSUIClick>().MethodName = "Close_Click";
                break;
        }
        go.SetProp("Size", new Vector3(150, 60));
    }

    void CreateItem(System.Collections.Generic.List<string> itemList)
    {
        // Each award id is handed to GetCache as the item's Data after CacheAll. Setting
        // repositionNow makes the parent UITable lay the items out again.
        _ItemCreator.CacheAll();
        for (int i = 0; i < itemList.Count; ++i)
            _ItemCreator.GetCache(new object[] { "Data", itemList[i] });
        _ItemCreator.Parent.GetComponent<UITable>().repositionNow = true;
    }

    void OnBossInfoLargeItemCreate(GameObject go)
    {
        go.GetOrAddC<GSUIClick>().MethodName = "Item_Click";
    }

    void Item_Click()
    {
        var go = this.GetSender();
        // The item id stored as Data is resolved to full item data, and the item's transform tells
        // the popup where to anchor.
        this.GetCrtr("ItemDetailRO").Add(new object[] { "TargetTransform", go.transform, "Data", ZGC.Business.Core.Helper.BaseDataHelper.GetItem(go.GetProp<string>("Data")) });
    }

    void Next_Click()
    {
        var go = this.GetSender();
        // A disabled own boss does nothing. A disabled friend's boss offers a VIP prompt;
        // confirming it sends GoToView with StoreView and then closes this popup.
        if (!go.GetProp<bool>("Enabled"))
        {
            if (this.GetProp<bool>("IsFriend"))
            {
                GameMsgMgt.Instance.MsgStringQuestion(
                    string.Format("斗神现身已超过 [ff1919]10分钟[-] ，{0}非VIP玩家不能继续挑战了。{0}是否马上开通 [ff1919]VIP[-] ？",
                    System.Environment.NewLine),
                    delegate()
                    {
                        this.Send("GoToView", GSSendType.Self, "StoreView");
                        this.Send("Close_Click");
                    });
            }
            return;
        }
        else
        {
            this.Send("Close_Click");
            // IsFriend and the Friend value are passed on so the formation knows whose boss is
            // fought.
            GameController.GoToFormationByBoss(this.GetProp<bool>("IsFriend"), this.GetProp<string>("Friend"));
        }
    }
}
