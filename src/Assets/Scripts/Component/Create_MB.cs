/*
 * Runs the player-creation screen. Awake attaches a command listener and turns on BG2 of the
 * background; Start releases the "EnterMain" lock. The create callbacks place the input and the
 * two buttons and bind their click methods. Confirm_Click checks the typed name against the input
 * font, fills GameData.DCreatePlayer with the name and device details, validates it, then locks
 * "EnterMain" and posts it. M_CPE releases the lock and shows the reason when the result is
 * unsuccessful. M_CP loads the user settings for the new player ID and sends a switch to MainView.
 */
using System;
using GameSeed;
using GameSeed.Communication.Common;
using GameSeed.XEngine.Component;
using GameSeed.Data;
using ZGC.Common;
using ZGC.Data;
using ZGC.Data.Main;
using ZGC.Data.Mission;
using UnityEngine;

public class Create_MB : MonoBehaviour {
	void Awake () {
		this.GetOrAddC<GameCMDListener>();
		GamePRFCreatorExtend.GetCrtr(this, "BG").Get().GetComponent<BG_MB>().BG2.SetActive(true);
	}

	void Start () {
		// Confirm_Click takes this lock again before posting, and only a failed M_CPE result
		// releases it after that.
		GameController.Controller.UnLock("EnterMain");
	}

	#region CreateButton

	void OnCreateButtonCreate(GameObject go) {
		go.GetComponent<GSUIClick>().DoNotUseClickControl = true;
		go.transform.localPosition = new Vector3(220f, -330f);
		go.SetProp("Text", "随机");
		go.GetComponent<GSUIClick>().MethodName = "RandomName_Click";
		go.SetProp("Size", new Vector3(80f, 60f));
	}

	void OnCreateSButtonCreate(GameObject go) {

		go.transform.localPosition = new Vector3(0f, -420f);
		go.SetProp("Text", "进入游戏");
		go.GetComponent<GSUIClick>().MethodName = "Confirm_Click";
		go.SetProp("Size", new Vector3(230f, 60f));
	}	
	#endregion

	void OnCreateInputCreate(GameObject go) {
		go.transform.localPosition = new Vector3(-110f, -330f);
		go.SetProp("Size", new Vector3(290f, 60f));
	}

	void RandomName_Click() {
		// Overwrites whatever was typed with a name from BaseDataHelper.CreateName.
		GamePRFCreatorExtend.GetCrtr(this, "CreateInput").Get().GetComponent<UIInput>().text = ZGC.Business.Core.Helper.BaseDataHelper.CreateName();
	}

	void Confirm_Click() {
        string name = GamePRFCreatorExtend.GetCrtr(this, "CreateInput").Get().GetComponent<UIInput>().text;

        // 检测玩家名
        bool chkre;
        CharacterInfo info;
        UIFont font = GamePRFCreatorExtend.GetCrtr(this, "CreateInput").Get().GetComponent<UIInput>().label.font;
        Font font1 = font.dynamicFont;
        // Stops at the first character the label's dynamic font has no glyph for. For a
        // three-character name whose second character is missing, only E1005 is shown and nothing
        // is posted.
        foreach (char key in name)
        {
            chkre = font1.GetCharacterInfo(key, out info);
            if (!chkre)
            {
                GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse("E1005"));
                return;
            }
        }

		GameData.DCreatePlayer = new DCreatePlayer() {
			Name = name
		};
		GameData.DCreatePlayer.DeviceModel = SystemInfo.deviceModel;
        // iOS and Android send SystemInfo.deviceUniqueIdentifier as DeviceUID. Every other
        // platform sends the result of GameDataHelper.GetMacAddress.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            GameData.DCreatePlayer.DeviceUID = SystemInfo.deviceUniqueIdentifier;
        }
        else {
            GameData.DCreatePlayer.DeviceUID = GameDataHelper.GetMacAddress();
        }
		GameData.DCreatePlayer.OperatingSystem = SystemInfo.operatingSystem;
		GameData.DCreatePlayer.SystemMemorySize = SystemInfo.systemMemorySize.ToString();
		string val = GameDataValidate.Val_Create_PlayerName();
		// A non-empty message means the name failed validation: it is shown and nothing is posted.
		// Only a null or empty result goes on to lock and post.
		if (!string.IsNullOrEmpty(val)) {
			GameMsgMgt.Instance.MsgStringInfo(val);
		} else {
			GameController.Controller.Lock("EnterMain");
			GameService.Instance.PostGame("M_CPE", GameData.DCreatePlayer);
		}
	}

	void M_CPE(SocketCommand command) {
		DCreatePlayerResult rs = ZGCJSONConverter.Instance.ConvertTo<DCreatePlayerResult>(command.Data);
		// A success does nothing here. The screen changes only when M_CP arrives, and "EnterMain"
		// stays locked until then.
		if (rs.IsSuccess) {
			return;
		} else {
			GameController.Controller.UnLock("EnterMain");
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(rs.FailReason));
		}
	}

	void M_CP(SocketCommand command) {
		// Settings are keyed by the player ID as a string, so GameData.DPlayer must already be set
		// when this runs.
		GameSetting.LoadUserSetting(GameData.DPlayer.ID.ToString());
		this.Send("GoToView", GSSendType.Single, "MainView");
	}
}
