/*
 * Runs a two-slot equipment mix screen. The player fills the Left and Right boxes from a popup
 * list and confirms, and both item IDs are posted as "IW_EM". Four prefab creators are fetched in
 * Awake, and every later step uses them. The IW_EM reply handler waits until M_PI sets the _M_PI
 * flag, which M_PI does only once GameController has finished updating player info. It then
 * switches to the result panel and shows the matching item with a text. M_FPI rebroadcasts its
 * command as M_PI. NavToMain and NavToResult toggle the buttons and the panel scales.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSeed;
using GameSeed.Communication.Common;
using GameSeed.Data;
using GameSeed.XEngine.Component;
using GameSeed.XEngine.Statistics;
using ZGC.Business.Core.Helper;
using ZGC.Common;
using ZGC.Data;
using ZGC.Data.IW;
using ZGC.Data.Main;
using UnityEngine;

public class EquipmentMix_MB : MonoBehaviour {
	public GameObject Main;
	public GameObject Result;
	public UILabel ResultDescription;

	/// <summary>
	/// Set once in Awake. They must exist before Start calls NavToMain, which uses _EquipCreator
	/// and _ButtonCreator.
	/// </summary>
	GamePRFCreator _ButtonCreator;
	GamePRFCreator _EquipBoxCreator;
	GamePRFCreator _EquipCreator;
	GamePRFCreator _ResultEquipBoxCreator;

	void Awake () {
		this.GetOrAddC<GameCMDListener>();
		_ButtonCreator = GamePRFCreatorExtend.GetCrtr(this, "EquipmentMixButton");
		_EquipBoxCreator = GamePRFCreatorExtend.GetCrtr(this, "EquipmentMixEquipBox");
		_EquipCreator = GamePRFCreatorExtend.GetCrtr(this, "EquipmentMixEquip");
		_ResultEquipBoxCreator = GamePRFCreatorExtend.GetCrtr(this, "EquipmentMixResultEquipBox");
	}

	void Start() {
		NavToMain();
	}

	#region EquipmentMixButton
	void OnEquipmentMixButtonCreate(GameObject go) {
		// Only objects named Prev or Next get a position and a click method. Next starts disabled.
		switch (go.name) {
			case "Prev":
				go.transform.localPosition = new Vector3(-255f, 330f);
				go.SetProp("Text", "返回");
				go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
				break;			
			case "Next":
				go.transform.localPosition = new Vector3(255f, 330f);
				go.SetProp("Text", "确定");
				go.GetComponent<GSUIClick>().MethodName = "Next_Click";
				go.SetProp("Enabled", false);
				break;
		}
	}
	void Prev_Click() {
		NavToMain();
	}
	void Next_Click() {
		GameObject go = this.GetSender();
		bool enabled = go.GetProp<bool>("Enabled");
		// Clicks on a disabled Next are ignored. The popup confirm enables it only when both boxes
		// hold an item.
		if (!enabled) {
			return;
		}
		DPlayerItem item1 = LeftEquip.GetProp<DPlayerItem>("Data");
		DPlayerItem item2 = RightEquip.GetProp<DPlayerItem>("Data");
		// The question names the Right item first, as the material, and the Left item second, as
		// the item being remade. This matches the popup titles in EquipBox_Click.
		string msg = string.Format("您确定以 [ff1919]{0}[-] 作为材料重铸 [ff1919]{1}[-] 吗？", BaseDataHelper.GetItem(item2.Nr).Name, BaseDataHelper.GetItem(item1.Nr).Name);
		// The post happens only if the player accepts. The IDs are read again from the boxes at
		// that moment.
		GameMsgMgt.Instance.MsgStringQuestion(msg, delegate {
			GameService.Instance.PostGame("IW_EM", new DEquipmentMix() {
				ID1 = LeftEquip.GetProp<DPlayerItem>("Data").ID,
				ID2 = RightEquip.GetProp<DPlayerItem>("Data").ID,
			});
		});
	}
	#endregion
	
	#region EquipmentMixEquipBox
	void OnEquipmentMixEquipBoxCreate(GameObject go) {
		switch (go.name) {
			case "Left":
				go.transform.localPosition = new Vector3(-120f, 70f);
				break;
			case "Right":
				go.transform.localPosition = new Vector3(120f, 70f);
				break;
		}
		// Both boxes share one handler, and EquipBox_Click tells them apart by the box's name.
		go.GetComponent<GSUIClick>().MethodName = "EquipBox_Click";		
	}

	void EquipBox_Click() {
		GameObject equipBox = this.GetSender();
		string key = equipBox.name;
		string title = "";
		if (key == "Left") {
			title = "选择重铸装备";
		} else {
			title = "选择重铸材料";
		}
		// Offers every item in EquimList except those already in either box, so one item cannot
		// fill both slots. With both boxes empty, the whole list is offered.
		List<DPlayerItem> list = GameData.DPlayer.EquimList.FindAll(delegate(DPlayerItem item) {
			DPlayerItem item1 = null;
			DPlayerItem item2 = null;
			if (LeftEquip != null) {
				item1 = LeftEquip.GetProp<DPlayerItem>("Data");
			}
			if (RightEquip != null) {
				item2 = RightEquip.GetProp<DPlayerItem>("Data");
			}
			if (item1 != null && item.ID == item1.ID) {
				return false;
			}
			if (item2 != null && item.ID == item2.ID) {
				return false;
			}
			return true;
		});
		GamePRFCreatorExtend.GetCrtr(this, "ItemPopup").Add(
			"Caption", title,
			"Data", list,
			"Comfirm_Click", new Action(delegate {
				// Closes the popup, then fills the chosen box with GameData.DPlayerItem. Any item
				// already in that box is cached first, so each box holds at most one item.
				GameObject controller = GamePRFCreatorExtend.GetCrtr(GameController.Controller, "ItemPopup").Get();
				controller.Send("Close_Click");
				switch (key) {
					case "Left":
						if (LeftEquip != null) {
							_EquipCreator.Cache(LeftEquip.name);
						}
						_EquipCreator.Parent =equipBox.GetComponent<EquipBox_MB>().ItemContain;
						_EquipCreator.GetCache("Data", GameData.DPlayerItem);
						break;
					case "Right":
						if (RightEquip != null) {
							_EquipCreator.Cache(RightEquip.name);
						}
						_EquipCreator.Parent = equipBox.GetComponent<EquipBox_MB>().ItemContain;
						_EquipCreator.GetCache("Data", GameData.DPlayerItem);
						break;
				}
				foreach (GameObject obj in _EquipCreator.GetAll()) {
					obj.transform.localScale = GameSetting.AnimVect_1;
				}
				// Next becomes enabled only once both boxes hold an item.
				GSPropExtend.SetProp(_ButtonCreator.Get("Next"), "Enabled", LeftEquip != null && RightEquip != null);
			}));
	}

	/// <summary>
	/// Read from the box's children on each access, so this is null while the box is empty.
	/// </summary>
	Equip_MB LeftEquip {
		get {
			return _EquipBoxCreator.Get("Left").GetComponentInChildren<Equip_MB>();
		}
	}
	Equip_MB RightEquip {
		get {
			return _EquipBoxCreator.Get("Right").GetComponentInChildren<Equip_MB>();
		}
	}	
	#endregion

	#region EquipmentMixResultEquipBox
	void OnEquipmentMixResultEquipBoxCreate(GameObject go) {

	}	
	#endregion

	/// <summary>
	/// M_PI sets this flag and IW_EM clears it after use. A successful IW_EM reply waits frame by
	/// frame until it is true.
	/// </summary>
	bool _M_PI = false;
	
	void NavToMain() {
		// Caches every equip object, which empties both boxes, and shows Next in a disabled state.
		_EquipCreator.CacheAll();
		_ButtonCreator.Get("Prev").SetActive(false);
		_ButtonCreator.Get("Next").SetActive(true);
		_ButtonCreator.Get("Next").SetProp("Enabled", false);
		Result.transform.localScale = GameSetting.AnimVect_0;
		Main.transform.localScale = GameSetting.AnimVect_1;
	}

	void NavToResult() {
		_ButtonCreator.Get("Prev").SetActive(true);
		_ButtonCreator.Get("Next").SetActive(false);
		// Main shrinks over 0.25s while Result grows after a 0.2s delay, so the two animations
		// overlap by 0.05s.
		Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f);
		Result.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.25f, "delay", 0.2f, "easetype", "easeOutBack");
	}	

	IEnumerator IW_EM(SocketCommand command) {
		DEquipmentMixResult rs = ZGCJSONConverter.Instance.ConvertTo<DEquipmentMixResult>(command.Data);
		if (rs.IsSuccess) {
			// Keeps yielding each frame until M_PI has run. If M_PI never arrives, the coroutine
			// never proceeds.
			while (!_M_PI) {
				yield return new WaitForEndOfFrame();
			}
			_M_PI = false;
			NavToResult();
			// Empties both boxes and re-parents the creator to the result box, so the next equip
			// object appears there.
			_EquipCreator.CacheAll();
			_EquipCreator.Parent = _ResultEquipBoxCreator.Get().GetComponent<EquipBox_MB>().ItemContain;
			// Takes the first owned item with the returned Nr and Qty. If none matches, data is
			// null and is passed on as it is.
			DPlayerItem data = GameData.DPlayer.EquimList.Find(delegate(DPlayerItem item) {
				return item.Nr == rs.Nr && item.Qty == rs.Qty;
			});
			_EquipCreator.GetCache("Data", data);
			foreach (GameObject obj in _EquipCreator.GetAll()) {
				obj.transform.localScale = GameSetting.AnimVect_1;
			}
			// IsUp with IsNew gives the new-item text, IsUp alone gives the durability text, and
			// no IsUp gives the no-change text.
			if (rs.IsUp) {
				if (rs.IsNew) {
					ResultDescription.text = "重铸大成功，获得新装备！";
				} else {
					ResultDescription.text = "重铸成功，耐久提升！";
				}
			} else {
				ResultDescription.text = "重铸失败，没有变化！";
			}
		} else {
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(rs.FailReason));
		}
		// Both GameData selections are cleared on success and on failure alike.
		GameData.DPlayerItem = null;
		GameData.DPlayerCharacter = null;
	}
	
	IEnumerator M_PI(SocketCommand command) {
		// Holds until GameController has finished updating player info, then sets the flag that
		// releases IW_EM.
		while(GameController.Controller.UpdatingPlayerInfo) {
			yield return new WaitForEndOfFrame();
		}
		_M_PI = true;
	}
	void M_FPI(SocketCommand command) {
		// Rebroadcasts its command as M_PI, so this path also ends by setting _M_PI.
		this.Send("M_PI", GSSendType.Broadcast, command);
	}
}
