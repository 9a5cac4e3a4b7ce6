/*
 * Builds the settings page: six toggle options, each shown with its current value from
 * GameSetting.UserSetting and tied to its own click handler. Each handler flips the option's Data
 * flag, writes the new value into UserSetting and saves it. Music and Sound also pass the new
 * value to GameAudio at once, while the other four are only stored.
 */
using UnityEngine;
using GameSeed.Client;
using GameSeed.Data;
using GameSeed.Communication.Common;
using ZGC.Data;
using ZGC.Data.Main;

// 设置
public class Setting_MB : MonoBehaviour 
{
    GamePRFCreator _OptionCreator;
	#region System
	void Awake()
	{
        _OptionCreator = this.GetCrtr("SettingOption");
	}
	void Start () 
    {

	}

    #endregion

    #region Responses

    void OnSettingOptionCreate(GameObject go)
    {
        // Options form one column at x = 150, each 80 units below the one before: Music 230, Sound
        // 150, Dialog 70, DrawBox -10, Character -90, OppInfo -170. Other names are left as
        // created.
        switch (go.name)
        {
            case "Music":
                go.transform.localPosition = new Vector3(150, 230);
                go.GetComponent<GSUIClick>().MethodName = "Music_Click";
                go.SetProp("Data", GameSetting.UserSetting.Music);
                break;
            case "Sound":
                go.transform.localPosition = new Vector3(150, 150);
                go.GetComponent<GSUIClick>().MethodName = "Sound_Click";
                go.SetProp("Data", GameSetting.UserSetting.Sound);
                break;
            case "Dialog":
                go.transform.localPosition = new Vector3(150, 70);
                go.GetComponent<GSUIClick>().MethodName = "Dialog_Click";
                go.SetProp("Data", GameSetting.UserSetting.Dialog);
                break;
            case "DrawBox":
                go.transform.localPosition = new Vector3(150, -10);
                go.GetComponent<GSUIClick>().MethodName = "DrawBox_Click";
                go.SetProp("Data", GameSetting.UserSetting.BoxTips);
                break;
            case "Character":
                go.transform.localPosition = new Vector3(150, -90);
                go.GetComponent<GSUIClick>().MethodName = "Character_Click";
                go.SetProp("Data", GameSetting.UserSetting.CharacterTips);
                break;
            case "OppInfo":
                go.transform.localPosition = new Vector3(150, -170);
                go.GetComponent<GSUIClick>().MethodName = "OppInfo_Click";
                go.SetProp("Data", GameSetting.UserSetting.OppInfo);
                break;
            default:
                break;
        }
    }

    #endregion

    #region User Interface
    void Music_Click()
    {
        GameObject go = _OptionCreator.Get("Music");
        // The option's own Data holds the value: it is flipped first and then read back, so
        // UserSetting matches what the option shows, e.g. true becomes false in both.
        go.SetProp("Data", !go.GetProp<bool>("Data"));
        GameSetting.UserSetting.Music = go.GetProp<bool>("Data");
        // Saved on every toggle, not when the page closes.
        GameController.Controller.SaveUserSetting();
        // Applied to audio right away; Dialog, DrawBox, Character and OppInfo have no such call.
        GameAudio.Instance.AllowPlayMusic = GameSetting.UserSetting.Music;
    }

    void Sound_Click()
    {
        GameObject go = _OptionCreator.Get("Sound");
        go.SetProp("Data", !go.GetProp<bool>("Data"));
        GameSetting.UserSetting.Sound = go.GetProp<bool>("Data");
        GameController.Controller.SaveUserSetting();
        GameAudio.Instance.AllowPlaySound = GameSetting.UserSetting.Sound;
    }

    void Dialog_Click()
    {
        GameObject go = _OptionCreator.Get("Dialog");
        go.SetProp("Data", !go.GetProp<bool>("Data"));
        GameSetting.UserSetting.Dialog = go.GetProp<bool>("Data");
        GameController.Controller.SaveUserSetting();
    }

    void DrawBox_Click()
    {
        GameObject go = _OptionCreator.Get("DrawBox");
        go.SetProp("Data", !go.GetProp<bool>("Data"));
        GameSetting.UserSetting.BoxTips = go.GetProp<bool>("Data");
        GameController.Controller.SaveUserSetting();
    }

    void Character_Click()
    {
        GameObject go = _OptionCreator.Get("Character");
        go.SetProp("Data", !go.GetProp<bool>("Data"));
        GameSetting.UserSetting.CharacterTips = go.GetProp<bool>("Data");
        GameController.Controller.SaveUserSetting();
    }

    void OppInfo_Click()
    {
        GameObject go = _OptionCreator.Get("OppInfo");
        go.SetProp("Data", !go.GetProp<bool>("Data"));
        GameSetting.UserSetting.OppInfo = go.GetProp<bool>("Data");
        GameController.Controller.SaveUserSetting();
    }
    #endregion
}
