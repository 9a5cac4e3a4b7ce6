/*
 * Shows a compact boss card. Data is forwarded to DBossInfo only when it is a DBossInfo, and that
 * fills the portrait, the defeat mark and a chat-box text with level, name and remaining time.
 */
using System;
using UnityEngine;

/// <summary>
/// 脚本缩写：BossInfoSmall_MB
/// </summary>
public class BossInfoSmall_MB : MonoBehaviour
{
    public UISprite Character;
    public GameObject ChatBoxContain;
    public UILabel ChatBoxText;
    public UISprite IsDefeat;

    void OnDataChange()
    {
        var obj = this.GetProp("Data");
        // Null Data, or Data of any other type, is ignored and leaves the card as it was.
        if (obj == null)
            return;
        if (obj is ZGC.Data.Main.DBossInfo)
            this.SetProp("DBossInfo", obj);
    }

    void OnDBossInfoChange()
    {
        var Data = this.GetProp<ZGC.Data.Main.DBossInfo>("DBossInfo");
        this.SetProp("ImageID", Data.ImageNr);
        IsDefeat.SetActive(Data.IsDefeat);
        var TimeSpan = GameDataHelper.GetBossTime(Data);
        // The chat text is updated only while time remains; hours appear from 60 minutes up, as in
        // the large boss view.
        if (TimeSpan.TotalMinutes > 0)
            ChatBoxText.text = string.Format("斗神来袭{0}      [2bba00]{1}级 {2}[-]{0}剩余时间{0}      [2bba00]{3}[-]", System.Environment.NewLine, Data.Level, Data.Name, TimeSpan.TotalMinutes >= 60 ? string.Format("{0} 小时 {1} 分钟", TimeSpan.Hours, TimeSpan.Minutes) : string.Format("{0}分钟", TimeSpan.Minutes));
    }

    void OnImageIDChange()
    {
        var CID = this.GetProp<string>("ImageID");
        var Setting = GameSetting.GetCharacterSetting(CID);
        Character.atlas = GameResource.GetPrefab<UIAtlas>(Setting.AtlasPath);
        Character.spriteName = Setting.SpriteName;
        Character.SetActive(true);
    }
}
