/*
 * Runs the formation screen shown before a battle. The player drags characters and equipment from
 * two scrolling lists into six formation slots, and each character slot is paired with an
 * equipment tile that has the same Position number. Creators build and pool the prefabs, and the
 * On...Create callbacks lay them out and assign click handlers by method name. Slots change only
 * through CreateFCard/DestroyFCard and CreateFTile/DestroyFTile messages, and each of these
 * recounts troops and refreshes the marks on list cards. Confirming saves the layout, posts a
 * battle request chosen by mode, and the reply handler either auto-fights locally or opens the
 * battle view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using GameSeed.Communication.Common;
using GameSeed.Data;
using ZGC.Data;
using ZGC.Data.PC;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.Battle;
using ZGC.Business.Battle;
using ZGC.Data.Arena;

/// <summary>
/// <para>阵型 流程处理脚本。</para> 
/// <para>随机关</para> 
/// </summary>
public class Formation_MB : MonoBehaviour
{
	/// <summary>
	/// The _F creators hold the six formation slots, named "1" to "6". The _P creators hold the
	/// scrolling lists, and the DragDrop creators hold the floating copy shown while dragging.
	/// Awake looks each one up by prefab name, so they are never null after Awake.
	/// </summary>
	private GamePRFCreator _FCardBoxCreator;
	private GamePRFCreator _PCardBoxCreator;
	private GamePRFCreator _FTileBoxCreator;
	private GamePRFCreator _PEquipBoxCreator;
	private GamePRFCreator _CardSmallCreator;
	private GamePRFCreator _FCardSmallCreator;
	private GamePRFCreator _TileCreator;
	private GamePRFCreator _EquipCreator;
	private GamePRFCreator _DragDropCardCreator;
	private GamePRFCreator _DragDropEquipCreator;
	private GamePRFCreator _PopupCreator;
	private GamePRFCreator _SelectCreator;

	/// <summary>
	/// The box where the current drag began. CardBox_Drag and EquipBox_Drag set it; the drop
	/// handlers and the drag-copy create callbacks read it.
	/// </summary>
	private GameObject _DragDropSender;
	private GameObject _CurrentTouch;

	public GameObject FormationDragDropTrigger;
	public UILabel UsedAmount;
	public UILabel Time;
	public UILabel EquipDescription;

	public GameObject ArenaWaitContain;
	/// <summary>
	/// Set by the A_OF reply. When true, UpdateUsedAmount adds a line saying the opponent has
	/// finished their formation, and A_SF keeps the wait panel hidden.
	/// </summary>
	private bool _OppReady;
	/// <summary>
	/// Counts card clicks during the tutorial. After the first click, CardBox_Click ignores further
	/// clicks while the tutorial runs.
	/// </summary>
	private int _TutorialClickCount;

	/// <summary>
	/// SaveFormation rebuilds this list on every call, with one entry per slot that holds a player
	/// character or NPC. BattleStart sends it as the payload of the battle request.
	/// </summary>
	private List<DBattleCharacter> _DBattleCharacterList = new List<DBattleCharacter>();

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		// The reply handlers further down have the same names as the command strings posted
		// through GameService, for example "L_P" and "A_SF".
		this.GetOrAddC<GameCMDListener>();

		this._FCardBoxCreator = this.GetCrtr("FormationFCardBox");
		this._PCardBoxCreator = this.GetCrtr("FormationPCardBox");
		this._FTileBoxCreator = this.GetCrtr("FormationFTileBox");
		this._PEquipBoxCreator = this.GetCrtr("FormationPEquipBox");
		this._CardSmallCreator = this.GetCrtr("CardLite");
		this._FCardSmallCreator = this.GetCrtr("FormationFCardSmall");
		this._TileCreator = this.GetCrtr("FormationTile");
		this._EquipCreator = this.GetCrtr("FormationEquip");
		this._DragDropCardCreator = this.GetCrtr("FormationDragDropCardSmall");
		this._DragDropEquipCreator = this.GetCrtr("FormationDragDropEquip");
		this._PopupCreator = this.GetCrtr("Popup");
		this._SelectCreator = this.GetCrtr("FormationSelect");

		// Static hook that lets the tutorial overlay cancel a drag in progress. OnDestroy sets it
		// back to null so it never points at a destroyed screen.
		TutorialOverlayDropAction = () =>
		{
			ClearDragDrop();
		};
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start()
	{
		// LoadFormation runs first so the slots already hold their data. Otherwise the troop count
		// and the Arranged marks set by the list coroutines would start out empty.
		LoadFormation();
		UpdateUsedAmount();

		// Each list fill is stopped by name before it restarts, so two fills never run at once.
		// The string overload is needed because StopCoroutine(string) only stops coroutines that
		// were started by name.
		StopCoroutine("CreatePCardBox");
		StartCoroutine("CreatePCardBox");
		StopCoroutine("CreatePItemBox");
		StartCoroutine("CreatePItemBox");

		if (GameData.BattleForArena)
		{
			// Arena mode only. It posts "A_RM" once, refreshes the countdown label every 0.3 s,
			// and asks for the opponent's formation state every second until A_OF reports the
			// opponent ready.
			GameService.Instance.PostGame("A_RM");
			InvokeRepeating("UpdateTime", 0, 0.3f);
			InvokeRepeating("UpdateOppFormation", 0, 1);
		}

		this.ShowTutorial();

		// Opens the opponent info popup automatically when the player's level is above zero and
		// the user setting asks for it.
		if (GameData.DPlayer.Level > 0 && GameSetting.UserSetting.OppInfo)
		{
			this.Send("OppInfo_Click");
		}
	}

	/// <summary>
	/// This function is called when the MonoBehaviour will be destroyed.
	/// </summary>
	private void OnDestroy()
	{
		TutorialOverlayDropAction = null;

		// Returns the pooled list cards to the creator's cache when the screen is destroyed.
		this._CardSmallCreator.CacheAll();
	}

	#region 按钮 起步、返回、敌人信息、确定

	/// <summary>
	/// 生成 按钮 起步、返回、敌人信息、确定的处理
	/// </summary>
	private void OnFormationButtonCreate(GameObject go)
	{
		// Buttons are matched by object name. Each gets a label, a position, a click method name
		// and, for most, an enabled flag. The flag is true only when the matching validator
		// returns a null or empty string; a non-empty string is the message the click handler
		// shows instead.
		switch (go.name)
		{
			case "Prev":
				go.SetProp("Text", "返回");
				go.transform.localPosition = new Vector3(-240, 430);
				go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
				go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Formation_Prev()));
				break;
			case "Start":
				go.SetProp("Text", "确定");
				go.transform.localPosition = new Vector3(240, 430);
				go.GetComponent<GSUIClick>().MethodName = "Start_Click";
				go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Formation_Start()));
				break;
			case "OppInfo":
				go.SetProp("Text", "敌人信息");
				go.transform.localPosition = new Vector3(-90, 430);
				go.GetComponent<GSUIClick>().MethodName = "OppInfo_Click";
				go.SetProp("Size", new Vector3(150, 60));
				// The opponent info button appears only in level, challenge and boss battles.
				go.SetActive(GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss);
				break;
			case "Change":
				go.SetProp("Text", "装备");
				go.transform.localPosition = new Vector3(-240, -60);
				go.GetComponent<GSUIClick>().MethodName = "Change_Click";
				break;
			case "FastStart":
				go.SetProp("Text", "快速战斗");
				go.transform.localPosition = new Vector3(90, 430);
				go.GetComponent<GSUIClick>().MethodName = "FastStart_Click";
				go.SetProp("Size", new Vector3(150, 60));
				go.SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Formation_FastStart()));
				// The fast-battle button has two checks: a separate validator decides whether it
				// is visible, and the message validator decides whether it is enabled.
				go.SetActive(GameDataValidate.Val_Formation_FastStart_A());
				break;
			default:
				break;
		}
	}

	/// <summary>
	///  返回 按钮
	/// </summary>
	private void Prev_Click()
	{
		// The validator is checked again at click time, because the enabled state was fixed when
		// the button was created.
		string msg = GameDataValidate.Val_Formation_Prev();

		if (!string.IsNullOrEmpty(msg))
		{
			GameMsgMgt.Instance.MsgStringInfo(msg);
			return;
		}

		// Saves the layout before leaving, so the next visit restores it through LoadFormation.
		this.SaveFormation();

		// Picks where to go back to. Challenge goes to the main view; boss goes to the friend view
		// when the fight came from a friend, otherwise to the main view; every other mode goes to
		// the previous view.
		if (GameData.BattleForChallenge)
		{
			this.Send("GoToView", GSSendType.Message, "MainView");
		}
		else if (GameData.BattleForBoss)
		{
			if (GameData.BattleForBoss_IsFriend)
			{
				this.Send("GoToView", GSSendType.Message, "FriendView");
			}
			else
			{
				this.Send("GoToView", GSSendType.Message, "MainView");
			}
		}
		else
		{
			this.Send("GoToPreView", GSSendType.Message);
		}
	}

	/// <summary>
	/// 装备 按钮
	/// </summary>
	private IEnumerator Change_Click()
	{
		// The button's own text is the mode state. While it reads "装备" the screen is in character
		// mode and this click switches to equipment mode, and the reverse.
		GameObject sender = this.GetSender();
		bool isEquip = sender.GetProp<string>("Text") == "装备";

		sender.SetProp("Text", isEquip ? "武将" : "装备");

		foreach (GameObject cardBox in this._FCardBoxCreator.GetAll())
		{
			// Flips the colliders so only one slot set takes input at a time. Tile colliders start
			// disabled in OnFormationFTileBoxCreate while card colliders start enabled, so every
			// toggle swaps them.
			cardBox.GetComponent<BoxCollider>().enabled = !cardBox.GetComponent<BoxCollider>().enabled;
		}
		foreach (GameObject tileBox in this._FTileBoxCreator.GetAll())
		{
			tileBox.GetComponent<BoxCollider>().enabled = !tileBox.GetComponent<BoxCollider>().enabled;
		}

		// Both positions are read before either panel moves, so the two panels swap y and z while
		// each keeps its own x. Example: cards at (x1, -300, 0) and equipment at (x2, -800, 0)
		// become (x1, -800, 0) and (x2, -300, 0).
		Vector3 pCardBoxPos = this._PCardBoxCreator.Parent.transform.localPosition;
		Vector3 pEquipBoxPos = this._PEquipBoxCreator.Parent.transform.localPosition;

		this._PCardBoxCreator.Parent.transform.localPosition = new Vector3(pCardBoxPos.x, pEquipBoxPos.y, pEquipBoxPos.z);
		// Only the list now in view shows its scrollbar. In equipment mode (isEquip true) the card
		// scrollbar is hidden and the equipment scrollbar is shown.
		this._PCardBoxCreator.Parent.GetComponent<UIDraggablePanel>().horizontalScrollBar.SetActive(!isEquip);

		this._PEquipBoxCreator.Parent.transform.localPosition = new Vector3(pEquipBoxPos.x, pCardBoxPos.y, pCardBoxPos.z);
		this._PEquipBoxCreator.Parent.GetComponent<UIDraggablePanel>().horizontalScrollBar.SetActive(isEquip);

		EquipDescription.SetActive(isEquip);

		// Sort and filter apply only to the character list, so they are hidden in equipment mode.
		foreach (GameObject obj in this._SelectCreator.GetAll())
		{
			obj.SetActive(!isEquip);
		}

		HideTutorial();

		// The mark refresh runs one fixed-update step after the toggles rather than in the click
		// frame.
		yield return new WaitForFixedUpdate();

		this.UpdateUsedAmount();
	}

	/// <summary>
	/// 敌人信息 按钮
	/// </summary>
	private void OppInfo_Click()
	{
		// Arena battles use their own opponent popup; level, challenge and boss battles share the
		// other one.
		if (GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss)
		{
			this.GetCrtr("OppInfo").Add();
		}
		else
		{
			this.GetCrtr("ArenaOppInfo").Add();
		}
	}

	/// <summary>
	/// 确定 按钮
	/// </summary>
	private void Start_Click()
	{
		string msg = GameDataValidate.Val_Formation_Start();

		if (!string.IsNullOrEmpty(msg))
		{
			GameMsgMgt.Instance.MsgStringInfo(msg);
			return;
		}

		// Read later by L_P, C_B and BS_P. False means the reply opens the battle view; true means
		// the fight is simulated locally.
		GameData.DBattleFastStart = false;

		this.BattleStart();
	}

	/// <summary>
	/// 快速 按钮
	/// </summary>
	private void FastStart_Click()
	{
		string msg = GameDataValidate.Val_Formation_FastStart();

		if (!string.IsNullOrEmpty(msg))
		{
			GameMsgMgt.Instance.MsgStringInfo(msg);
			return;
		}

		GameData.DBattleFastStart = true;

		this.BattleStart();
	}

	/// <summary>
	/// 战斗开始
	/// </summary>
	private void BattleStart()
	{
		// Shared check for both start buttons, run after each button's own validator.
		string msg = GameDataValidate.Val_Formation_Next();

		if (!string.IsNullOrEmpty(msg))
		{
			GameMsgMgt.Instance.MsgStringInfo(msg);
			return;
		}

		// SaveFormation must run before the arena count check and the post, because it is what
		// rebuilds _DBattleCharacterList from the slots.
		this.SaveFormation();
		HideTutorial();

		if (GameData.BattleForArena)
		{
			// An arena battle needs all six slots filled with a player character or NPC.
			if (_DBattleCharacterList.Count < 6)
			{
				GameMsgMgt.Instance.MsgStringInfo("竞技场必须上阵6个武将");
				return;
			}
		}

		// Command and payload depend on the mode. Challenge wraps the list, level and boss convert
		// it through helpers, and arena sends it as is. If no mode flag is set, nothing is posted.
		if (GameData.BattleForChallenge)
		{
			DChallengeBattleData data = new DChallengeBattleData();
			data.List = _DBattleCharacterList;
			GameService.Instance.PostGame("C_B", data);
		}
		else if (GameData.BattleForLevel)
		{
			GameService.Instance.PostGame("L_P", GameDataHelper.GetDLevelPlayData(_DBattleCharacterList));
		}
		else if (GameData.BattleForArena)
		{
			GameService.Instance.PostGame("A_SF", _DBattleCharacterList);
		}
		else if (GameData.BattleForBoss)
		{
			GameService.Instance.PostGame("BS_P", GameDataHelper.GetDBossPlayData(_DBattleCharacterList));
		}
	}

	#endregion

	#region 武将选择器 排序、筛选

	/// <summary>
	/// 生成 武将选择器的处理
	/// </summary>
	private void OnFormationSelectCreate(GameObject go)
	{
		// The labels set here are overwritten by CreatePCardBox with the current sort and filter
		// choices.
		switch (go.name)
		{
			case "Sorter":
				go.SetProp("Text", "排序");
				go.transform.localPosition = new Vector3(-15, -60);
				go.GetComponent<GSUIClick>().MethodName = "Sorter_Click";
				go.SetProp("Size", new Vector3(300, 50));
				break;
			case "Filter":
				go.SetProp("Text", "兵种");
				go.transform.localPosition = new Vector3(217.5f, -60);
				go.GetComponent<GSUIClick>().MethodName = "Filter_Click";
				go.SetProp("Size", new Vector3(155, 50));
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 排序 按钮
	/// </summary>
	private void Sorter_Click()
	{
		// The popup gets this object as its target and the names of the handlers to call on select
		// and on close. The current sort choice is passed so it appears selected.
		this._PopupCreator.Add(
			"TwoLine", false,
			"Target", this,
			"Caption", "武将排序",
			"CloseMethod", "Popup_Close",
			"SelectMethod", "SorterPopup_Item_Click",
			"SelectItem", GameDataHelper.CharacterSorterSelectItem,
			"Data", GameDataHelper.GetCharacterSorterItems());
	}

	/// <summary>
	/// 武将选择器 排序选择处理
	/// </summary>
	private IEnumerator SorterPopup_Item_Click()
	{
		// The choice is stored in GameDataHelper, so it outlasts this screen. The list is rebuilt
		// only when the choice changed, one frame after the popup starts closing.
		string selectedData = this._PopupCreator.Get().GetProp<string>("SelectedData");

		if (GameDataHelper.CharacterSorterSelectItem != selectedData)
		{
			GameDataHelper.CharacterSorterSelectItem = selectedData;
			Popup_Close();

			yield return new WaitForEndOfFrame();

			StopCoroutine("CreatePCardBox");
			StartCoroutine("CreatePCardBox");
		}
		else
		{
			Popup_Close();
		}
	}

	/// <summary>
	/// 筛选 按钮
	/// </summary>
	private void Filter_Click()
	{
		// Same popup as Sorter_Click but in the two-line layout, with filter items and the filter
		// handler.
		this._PopupCreator.Add(
			"TwoLine", true,
			"Target", this,
			"Caption", "兵种筛选",
			"CloseMethod", "Popup_Close",
			"SelectMethod", "FilterPopup_Item_Click",
			"SelectItem", GameDataHelper.CharacterFilterSelectItem,
			"Data", GameDataHelper.GetCharacterFilterItems());
	}

	/// <summary>
	/// 武将选择器 筛选选择处理
	/// </summary>
	private IEnumerator FilterPopup_Item_Click()
	{
		// Works like the sort handler, but also scrolls the list back to its start before
		// rebuilding, because filtering changes how many boxes there are.
		string selectedData = this._PopupCreator.Get().GetProp<string>("SelectedData");

		if (GameDataHelper.CharacterFilterSelectItem != selectedData)
		{
			GameDataHelper.CharacterFilterSelectItem = selectedData;
			Popup_Close();

			yield return new WaitForEndOfFrame();

			this._PCardBoxCreator.Parent.GetComponent<UIDraggablePanel>().horizontalScrollBar.scrollValue = 0;
			StopCoroutine("CreatePCardBox");
			StartCoroutine("CreatePCardBox");
		}
		else
		{
			Popup_Close();
		}
	}

	/// <summary>
	/// 关闭 武将选择器 的选择弹出窗口
	/// </summary>
	private void Popup_Close()
	{
		// Closes the popup through its own close handler instead of removing it directly.
		this._PopupCreator.Get().Send("Close_Click");
	}

	#endregion

	#region 友方阵型 武将选择和排列

	/// <summary>
	/// 生成 友方武将盒子的处理
	/// </summary>
	private void OnFormationFCardBoxCreate(GameObject go)
	{
		// Slots 1 to 3 form the front row at y=260 and slots 4 to 6 the back row at y=70, at x =
		// -200, 0 and 200. The row flags and the numeric Position come from the object name, so a
		// name that is not a number makes Convert.ToInt32 throw.
		switch (go.name)
		{
			case "1":
				go.transform.localPosition = new Vector3(-200, 260);
				go.SetProp("IsFront", true);
				break;
			case "2":
				go.transform.localPosition = new Vector3(0, 260);
				go.SetProp("IsFront", true);
				break;
			case "3":
				go.transform.localPosition = new Vector3(200, 260);
				go.SetProp("IsFront", true);
				break;
			case "4":
				go.transform.localPosition = new Vector3(-200, 70);
				go.SetProp("IsBehind", true);
				break;
			case "5":
				go.transform.localPosition = new Vector3(0, 70);
				go.SetProp("IsBehind", true);
				break;
			case "6":
				go.transform.localPosition = new Vector3(200, 70);
				go.SetProp("IsBehind", true);
				break;
			default:
				break;
		}

		go.GetOrAddC<GameDragDrop>().AllowDrag = go.GetOrAddC<GameDragDrop>().AllowDrop = true;
		go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
		go.SetProp("Position", Convert.ToInt32(go.name));
		// ID stays empty until CreateFCard fills the slot. UpdateCard matches list boxes against
		// it.
		go.SetProp("ID", string.Empty);
	}

	/// <summary>
	/// 友方武将盒子 生成卡片
	/// </summary>
	private void CreateFCard()
	{
		// Sent as a message after the slot's Data has been set. The card is built under the slot's
		// own container, so the creator's Parent is switched first.
		GameObject sender = this.GetSender();
		object data = sender.GetProp("Data");
		this._FCardSmallCreator.Parent = sender.GetComponent<CardBox_MB>().CardSmallContain;
		string id = string.Empty;

		// NPCs record their ID and show the NPC state. Fixed level characters also show the NPC
		// state but keep an empty ID, so no list box is ever marked Arranged for them. Any other
		// data is treated as a DPlayerCharacter.
		if (data is DLevelNPC)
		{
			id = (data as DLevelNPC).ID;
			this._FCardSmallCreator.GetCache("Data", data, "CharacterState", CharacterStateType.NPC);
		}
		else if (data is DLevelCharacter)
		{
			this._FCardSmallCreator.GetCache("Data", data, "CharacterState", CharacterStateType.NPC);
		}
		else
		{
			id = (data as DPlayerCharacter).ID;
			this._FCardSmallCreator.GetCache("Data", data, "ID", id);
		}

		sender.SetProp("ID", id);

		// Each slot change recounts troops, which also refreshes the Arranged marks on the list.
		this.UpdateUsedAmount();
	}

	/// <summary>
	/// 友方武将盒子 销毁卡片
	/// </summary>
	private void DestroyFCard()
	{
		// Data is cleared before the card is destroyed, so the troop recount below no longer
		// counts this slot.
		GameObject sender = this.GetSender();
		sender.SetProp("Data", null);
		sender.GetComponentInChildren<CardLite_MB>().Destroy();
		sender.SetProp("ID", string.Empty);

		this.UpdateUsedAmount();
	}

	/// <summary>
	/// 生成 我方武将盒子们的处理
	/// </summary>
	private IEnumerator CreatePCardBox()
	{
		// Rebuilds the character list. It fills either by reusing the boxes when their number is
		// unchanged, or by pooling everything and creating boxes anew.
		this._SelectCreator.Get("Sorter").SetProp("Text", GameDataHelper.CharacterSorterSelectItem);
		this._SelectCreator.Get("Filter").SetProp("Text", GameDataHelper.CharacterFilterSelectItem);
		List<DPlayerCharacter> characterList = GameDataHelper.GetCharacterBySorterOrFilter(GameDataHelper.CharacterSorterSelectItem, GameDataHelper.CharacterFilterSelectItem);

		// Tutorial sublevels 0-1 to 0-6 replace the sorted list with fixed lists; 0-4, 0-5 and 0-6
		// use the 0-3 list.
		if (GameData.BattleForLevel)
		{
			switch (GameData.DSubLevel.Key)
			{
				case "0-1":
					characterList = GameSetting.Tutorial_0_1_Characters;
					break;
				case "0-2":
					characterList = GameSetting.Tutorial_0_2_Characters;
					break;
				case "0-3":
					characterList = GameSetting.Tutorial_0_3_Characters;
					break;
				case "0-4":
					characterList = GameSetting.Tutorial_0_3_Characters;
					break;
				case "0-5":
					characterList = GameSetting.Tutorial_0_3_Characters;
					break;
				case "0-6":
					characterList = GameSetting.Tutorial_0_3_Characters;
					break;
				default:
					break;
			}
		}

		int characterCount = characterList.Count;
		int npcCount = 0;

		// NPC boxes exist only in level mode with a sublevel. They come before the player's
		// characters.
		if (GameData.BattleForLevel && GameData.DSubLevel != null)
		{
			npcCount = GameData.DSubLevel.NPCList.Count;
		}

		// The box count is at least 10, and above that it is rounded up to an even number.
		// Examples: 7 gives 10, 12 gives 12, 13 gives 14.
		int count = characterCount + npcCount;

		if (count < 10)
		{
			count = 10;
		}
		else
		{
			count = Mathf.CeilToInt((characterCount + npcCount) / (float)2) * 2;
		}

		// Reuse path. The boxes are sorted by name and the first npcCount are dropped from the
		// local copy, so NPC boxes keep their data and index i lines up with characterList[i].
		if (this._PCardBoxCreator.GetAll().Count == count)
		{
			List<GameObject> cardBoxList = this._PCardBoxCreator.GetAll();
			cardBoxList.Sort(GamePRFCreator.SortByName);
			cardBoxList.RemoveRange(0, npcCount);

			for (int i = 0; i < cardBoxList.Count; i++)
			{
				GameObject cardBox = cardBoxList[i];
				CardLite_MB cardLite = cardBox.GetComponentInChildren<CardLite_MB>();

				// A box within the list takes the character's data. An existing card is updated in
				// place; otherwise a pooled card is placed in the box.
				if (i < characterList.Count)
				{
					if (cardLite != null)
					{
						cardBox.SetProp("Data", characterList[i]);
						cardBox.SetProp("ID", characterList[i].ID);
						cardLite.SetProp("Data", characterList[i]);
						cardLite.SetProp("CardBox", cardBox);

						// A job banned in level mode, or a character outside the arena category,
						// is shown as Bank and cannot be dragged. Every other character can be
						// dragged and starts in state None.
						if (GameData.BattleForLevel && GameDataHelper.CheckInBanJobList(characterList[i]))
						{
							cardBox.GetOrAddC<GameDragDrop>().AllowDrag = false;
							cardLite.SetProp("CharacterState", CharacterStateType.Bank);
						}
						else if (GameData.BattleForArena && characterList[i] is DPlayerCharacter && !GameDataHelper.GetArenaCategoryEnabled(GameData.ArenaCategory, characterList[i]))
						{
							cardBox.GetOrAddC<GameDragDrop>().AllowDrag = false;
							cardLite.SetProp("CharacterState", CharacterStateType.Bank);
						}
						else
						{
							cardBox.GetOrAddC<GameDragDrop>().AllowDrag = true;
							cardLite.SetProp("CharacterState", CharacterStateType.None);
						}
					}
					else
					{
						cardBox.SetProp("Data", characterList[i]);
						cardBox.SetProp("ID", characterList[i].ID);

						this._CardSmallCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;

						if (GameData.BattleForLevel && GameDataHelper.CheckInBanJobList(characterList[i]))
						{
							cardBox.GetOrAddC<GameDragDrop>().AllowDrag = false;
							this._CardSmallCreator.GetCache("Data", characterList[i], "CardBox", cardBox, "CharacterState", CharacterStateType.Bank);
						}
						else if (GameData.BattleForArena && characterList[i] is DPlayerCharacter && !GameDataHelper.GetArenaCategoryEnabled(GameData.ArenaCategory, characterList[i]))
						{
							cardBox.GetOrAddC<GameDragDrop>().AllowDrag = false;
							this._CardSmallCreator.GetCache("Data", characterList[i], "CardBox", cardBox, "CharacterState", CharacterStateType.Bank);
						}
						else
						{
							cardBox.GetOrAddC<GameDragDrop>().AllowDrag = true;
							this._CardSmallCreator.GetCache("Data", characterList[i], "CardBox", cardBox, "CharacterState", CharacterStateType.None);
						}
					}
				}
				else
				{
					// Boxes beyond the list are emptied, made undraggable, and their card goes
					// back to the pool.
					cardBox.SetProp("Data", null);
					cardBox.SetProp("ID", string.Empty);
					cardBox.GetOrAddC<GameDragDrop>().AllowDrag = false;
					if (cardLite != null)
					{
						this._CardSmallCreator.Cache(cardLite.name);
					}
				}
			}
		}
		else
		{
			// Rebuild path. Everything is pooled and the pool settles for a frame, then boxes are
			// created in order: NPCs first, then characters, then empty padding boxes.
			DLevelNPC npc = null;
			DPlayerCharacter character = null;
			this._PCardBoxCreator.CacheAll();
			this._CardSmallCreator.CacheAll();
			yield return new WaitForEndOfFrame();

			for (int i = 0; i < count; i++)
			{
				if (i < npcCount)
				{
					npc = GameData.DSubLevel.NPCList[i];
					this._PCardBoxCreator.GetCache("Data", npc, "ID", npc.ID);
				}
				else if (i < npcCount + characterCount)
				{
					character = characterList[i - npcCount];
					this._PCardBoxCreator.GetCache("Data", character, "ID", character.ID);
				}
				else
				{
					this._PCardBoxCreator.GetCache("Data", null, "ID", string.Empty);
				}
				
				// The first ten boxes (i = 0 to 9) are created in one frame. After that the grid
				// is repositioned and one box is added per frame, so long lists appear gradually.
				if(i >= 9)
				{
					this._PCardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
					yield return new WaitForEndOfFrame();
				}
			}
			
			this._PCardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
		}

		//for Anim
		foreach (GameObject card in this._CardSmallCreator.GetAll())
		{
			// Runs for both paths. The Arranged and Bank marks are applied afterwards by
			// UpdateCard.
			card.transform.localScale = GameSetting.AnimVect_1;
		}

		//for SR_BR
		this.UpdateCard();
	}

	/// <summary>
	/// 我方武将盒子，不存在友方武将盒子中的 生成处理
	/// </summary>
	private IEnumerator OnFormationPCardBoxCreate(GameObject go)
	{
		// Called for each box that _PCardBoxCreator creates. UIDragPanelContents lets a drag on
		// the box scroll the list. A box with null Data stays empty with no card.
		go.GetOrAddC<UIDragPanelContents>();

		go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";

		object data = go.GetProp("Data");

		if (data != null)
		{
			this._CardSmallCreator.Parent = go.GetComponent<CardBox_MB>().CardSmallContain;

			// Uses the same ban and arena rules as the reuse path of CreatePCardBox, so both paths
			// give identical drag and state settings.
			if (GameData.BattleForLevel && GameDataHelper.CheckInBanJobList(data))
			{
				go.GetOrAddC<GameDragDrop>().AllowDrag = false;
				this._CardSmallCreator.GetCache("Data", data, "CardBox", go, "CharacterState", CharacterStateType.Bank);
			}
			else if (GameData.BattleForArena && data is DPlayerCharacter && !GameDataHelper.GetArenaCategoryEnabled(GameData.ArenaCategory, (DPlayerCharacter)data))
			{
				go.GetOrAddC<GameDragDrop>().AllowDrag = false;
				this._CardSmallCreator.GetCache("Data", data, "CardBox", go, "CharacterState", CharacterStateType.Bank);
			}
			else
			{
				go.GetOrAddC<GameDragDrop>().AllowDrag = true;
				this._CardSmallCreator.GetCache("Data", data, "CardBox", go, "CharacterState", CharacterStateType.None);
			}
		}

		// The box ignores touches during the frame it is created in and accepts them from the next
		// frame.
		go.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForEndOfFrame();
		go.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// 武将盒子 的点击处理
	/// </summary>
	private void CardBox_Click()
	{
		// A click while a drag copy exists only cancels the drag.
		if (this._DragDropCardCreator.Get() != null)
		{
			ClearDragDrop();
			return;
		}

		// && binds before ||. So during the tutorial, clicks are ignored after the first one, and
		// in every tutorial sublevel other than "0-1" they are ignored from the start.
		if (Tutorialing && _TutorialClickCount > 0 || TutorialingNoCardLarge)
		{
			return;
		}

		GameObject sender = this.GetSender();
		CardLite_MB cardlite = sender.GetComponentInChildren<CardLite_MB>();

		// Empty boxes and cards without data open nothing.
		if (cardlite == null)
		{
			return;
		}

		object data = cardlite.GetProp("Data");

		if (data == null)
		{
			return;
		}

		ShowCardDetailRO(cardlite.transform, data, sender);

		// The first card click moves the tutorial on one step, and only once.
		if (_TutorialClickCount == 0)
		{
			HideTutorial();
			_TutorialClickCount++;
		}
	}

	private void ShowCardDetailRO(Transform transform, object data, GameObject cardBox)
	{
		// During the tutorial a plain card detail opens, and closing it moves the tutorial on.
		if (Tutorialing)
		{
			this.GetCrtr("CardDetailRO").Add(
				"TargetTransform", transform,
				"Data", data,
				"CloseMethod", new Action(() =>
				{
					HideTutorial();
				}));
		}
		else
		{
			// Formation slots carry Position 1 to 6. If the paired tile box holds a tile with
			// data, a combined detail of card and item is shown. If it holds no tile, or the box
			// is a list box, the plain card detail is shown.
			int position = cardBox.GetProp<int>("Position");

			if (position > 0)
			{
				GameObject tileBox = this._FTileBoxCreator.Get(position.ToString());
				Tile_MB tile = tileBox.GetComponentInChildren<Tile_MB>();

				if (tileBox != null && tile != null)
				{
					object tileData = tile.GetProp("Data");

					if (tileData != null)
					{
						this.GetCrtr("BattleRoleDetailRO").Add(
							"TargetTransform", transform,
							"CardData", data,
							"ItemData", tileData);
					}
				}
				else
				{
					this.GetCrtr("CardDetailRO").Add(
						"TargetTransform", transform,
						"Data", data);
				}
			}
			else
			{
				this.GetCrtr("CardDetailRO").Add(
					"TargetTransform", transform,
					"Data", data);
			}
		}
	}

	/// <summary>
	/// 拖动 武将盒子 的处理
	/// </summary>
	private void CardBox_Drag()
	{
		// Records the source and spawns a floating copy with the same data, which triggers
		// OnFormationDragDropCardSmallCreate. Slots holding fixed level characters are marked as
		// blocked.
		this._DragDropSender = this.GetSender();
		this._DragDropCardCreator.Add("Data", this._DragDropSender.GetProp("Data"));
		this.UpdateFCardBoxSR_BG(false);
	}

	/// <summary>
	/// 放下 武将盒子 的处理
	/// </summary>
	private void CardBox_Drop()
	{
		// The sender is the target slot. The drag copy is cleared first, so every exit below
		// leaves no floating copy behind.
		GameObject sender = this.GetSender();
		this.ClearDragDrop();

		// Slots holding fixed level characters cannot be replaced, and dropping on the source slot
		// does nothing.
		if (sender.GetProp("Data") is DLevelCharacter || sender == this._DragDropSender)
		{
			return;
		}

		// Swap case: the source is a formation slot and the target is occupied. Both slots are
		// emptied, then each is recreated with the other's data.
		if (this._DragDropSender.GetComponent<CardBox_MB>() != null
			&& this._DragDropSender.GetProp("Position") != null
			&& sender.GetProp("Data") != null)
		{
			object senderCard = this._DragDropSender.GetProp("Data");
			object draggedCard = sender.GetProp("Data");

			sender.Send("DestroyFCard", GSSendType.Message);
			this._DragDropSender.Send("DestroyFCard", GSSendType.Message);
			sender.SetProp("Data", senderCard);
			sender.Send("CreateFCard", GSSendType.Message);
			this._DragDropSender.SetProp("Data", draggedCard);
			this._DragDropSender.Send("CreateFCard", GSSendType.Message);
		}
		else
		{
			// Move case, from the list or to an empty slot. The target takes the source data, then
			// any other formation slot holding the same object (compared by reference) is emptied.
			// Example: dragging from slot 2 to empty slot 5 fills 5 and clears 2.
			if (sender.GetProp("Data") != null)
			{
				sender.Send("DestroyFCard", GSSendType.Message);
			}

			sender.SetProp("Data", this._DragDropSender.GetProp("Data"));
			sender.Send("CreateFCard", GSSendType.Message);

			GameObject anotherFCardBox = System
				.Linq
				.Enumerable
				.SingleOrDefault(
					System.Linq.Enumerable.Where<GameObject>(this._FCardBoxCreator.GetAll(), go =>
					{
						// SingleOrDefault expects at most one other match. This rule keeps it so
						// by never letting one character stay in two slots.
						return go.GetProp<int>("Position") != sender.GetProp<int>("Position") && go.GetProp("Data") == this._DragDropSender.GetProp("Data");
					}));

			if (anotherFCardBox != null)
			{
				anotherFCardBox.Send("DestroyFCard", GSSendType.Message);
			}
		}

		HideTutorial();
	}

	/// <summary>
	/// 拖入 武将盒子 的处理
	/// </summary>
	private void CardBox_DragEnter(GameObject go)
	{
		CardBox_MB cardBox = go.GetComponent<CardBox_MB>();

		// A hover highlight appears only on slots not already marked as blocked.
		if (cardBox != null && !cardBox.SR_BG.activeSelf)
		{
			cardBox.SR_BR_2.SetActive(true);
		}
	}
	/// <summary>
	/// 拖离 武将盒子 的处理
	/// </summary>
	private void CardBox_DragLeave(GameObject go)
	{
		CardBox_MB cardBox = go.GetComponent<CardBox_MB>();

		if (cardBox != null)
		{
			cardBox.SR_BR_2.SetActive(false);
		}
	}

	/// <summary>
	/// 生成 拖动复制层的处理
	/// </summary>
	private void OnFormationDragDropCardSmallCreate(GameObject go)
	{
		// Turns on the trigger object whose drop handler removes items dropped outside the slots.
		// The copy becomes the global drag target and is placed at the pointer, relative to its
		// parent.
		this.FormationDragDropTrigger.SetActive(true);
		GameDragDrop.DragDropTarget = go;
		GameDragDrop.DragDropTarget.transform.position = this._DragDropSender.GetComponent<GameDragDrop>().GetMousePosition(GameDragDrop.DragDropTarget.transform.parent.position);
	}

	/// <summary>
	/// 更新友方武将盒子的背景
	/// </summary>
	private void UpdateFCardBoxSR_BG(bool isClear)
	{
		// With isClear true every mark is hidden. Otherwise slots holding fixed level characters,
		// and their tiles at the same position, are marked as blocked.
		foreach (GameObject fcardBox in _FCardBoxCreator.GetAll())
		{
			if (isClear)
			{
				fcardBox.GetComponent<CardBox_MB>().SR_BG.SetActive(false);
				continue;
			}

			if (fcardBox.GetProp("Data") != null && fcardBox.GetProp("Data") is DLevelCharacter)
			{
				fcardBox.GetComponent<CardBox_MB>().SR_BG.SetActive(true);
				GameObject ctile = this._FTileBoxCreator.Get(fcardBox.GetProp("Position").ToString());
				ctile.GetComponent<TileBox_MB>().SR_BG.SetActive(true);
			}
			else
			{
				fcardBox.GetComponent<CardBox_MB>().SR_BG.SetActive(false);
			}
		}
	}

	#endregion

	#region 友方阵型 装备处理

	/// <summary>
	/// 生成 友方装备盒子的处理
	/// </summary>
	private void OnFormationFTileBoxCreate(GameObject go)
	{
		// Uses the same layout as the card slots, so each tile sits over the card slot with the
		// same number. The collider starts disabled so character mode receives the input first.
		switch (go.name)
		{
			case "1":
				go.transform.localPosition = new Vector3(-200, 260);
				break;
			case "2":
				go.transform.localPosition = new Vector3(0, 260);
				break;
			case "3":
				go.transform.localPosition = new Vector3(200, 260);
				break;
			case "4":
				go.transform.localPosition = new Vector3(-200, 70);
				break;
			case "5":
				go.transform.localPosition = new Vector3(0, 70);
				break;
			case "6":
				go.transform.localPosition = new Vector3(200, 70);
				break;
			default:
				break;
		}

		go.GetOrAddC<GameDragDrop>().AllowDrag = go.GetOrAddC<GameDragDrop>().AllowDrop = true;
		go.GetComponent<GSUIClick>().MethodName = "TileBox_Click";
		go.GetComponent<BoxCollider>().enabled = false;
		go.SetProp("Position", Convert.ToInt32(go.name));
		go.SetProp("ID", string.Empty);
	}

	/// <summary>
	/// 友方装备盒子 生成装备
	/// </summary>
	private void CreateFTile()
	{
		// Data must be a DPlayerItem. Tiles are created fresh with Add, unlike the pooled cards.
		GameObject sender = this.GetSender();
		object data = sender.GetProp("Data");
		this._TileCreator.Parent = sender.GetComponent<TileBox_MB>().TileContain;
		string id = (data as DPlayerItem).ID;
		this._TileCreator.Add("Data", data, "ID", id);
		sender.SetProp("ID", id);

		this.UpdateUsedAmount();
	}

	/// <summary>
	/// 友方装备盒子 销毁装备
	/// </summary>
	private void DestroyFTile()
	{
		GameObject sender = this.GetSender();
		sender.SetProp("Data", null);
		sender.SetProp("ID", string.Empty);
		sender.GetComponentInChildren<Tile_MB>().Destroy();

		this.UpdateUsedAmount();
	}

	/// <summary>
	/// 生成 我方装备盒子的处理
	/// </summary>
	private IEnumerator CreatePItemBox()
	{
		// The equipment list is always removed and rebuilt, and scrolled back to the start. The
		// count follows the same rule as the card list: at least 10, otherwise rounded up to even.
		this._PEquipBoxCreator.Parent.GetComponent<UIDraggablePanel>().horizontalScrollBar.scrollValue = 0;
		this._PEquipBoxCreator.RemoveAll();
		int count = GameData.DPlayer.EquimList.Count;

		if (count < 10)
		{
			count = 10;
		}
		else
		{
			count = Mathf.CeilToInt(GameData.DPlayer.EquimList.Count / (float)2) * 2;
		}

		for (int i = 0; i < count; i++)
		{
			if (i < GameData.DPlayer.EquimList.Count)
			{
				this._PEquipBoxCreator.Add("Data", GameData.DPlayer.EquimList[i], "ID", GameData.DPlayer.EquimList[i].ID);
			}
			else
			{
				this._PEquipBoxCreator.Add("ID", string.Empty);
			}
			
			// Boxes 0 to 10 are created in the first frame (one more than the card list), then one
			// per frame. Example: 15 items give 16 boxes, 11 at once and 5 over the following
			// frames.
			if(i >= 10)
			{
				this._PEquipBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
				yield return new WaitForEndOfFrame();
			}
		}
		
		this._PEquipBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

		//for SR_BR
		this.UpdateItem();
	}

	/// <summary>
	/// 我方装备盒子 生成处理
	/// </summary>
	private void OnFormationPEquipBoxCreate(GameObject go)
	{
		go.GetOrAddC<UIDragPanelContents>();
		// Every box can be dragged, even an empty one. A box with null Data returns before an
		// equipment item is placed in it.
		go.GetOrAddC<GameDragDrop>().AllowDrag = true;
		go.GetComponent<GSUIClick>().MethodName = "EquipBox_Click";

		object data = go.GetProp("Data");

		if (data == null)
		{
			return;
		}

		this._EquipCreator.Parent = go.GetComponent<EquipBox_MB>().ItemContain;
		this._EquipCreator.Add("Data", data, "EquipBox", go);
	}

	/// <summary>
	/// 装备盒子 的点击处理
	/// </summary>
	private void TileBox_Click()
	{
		// Clicking a tile forwards the click to the card slot with the same number, so equipment
		// mode still shows that character's detail.
		if (this._DragDropEquipCreator.Get() != null)
		{
			ClearDragDrop();
			return;
		}

		GameObject sender = this.GetSender();
		int position = sender.GetProp<int>("Position");

		if (position > 0)
		{
			GameObject fcardBox = this._FCardBoxCreator.Get(position.ToString());

			if (fcardBox != null)
			{
				fcardBox.GetComponent<GSUIClick>().Click();
			}
		}
	}

	private void EquipBox_Click()
	{
		if (this._DragDropEquipCreator.Get() != null)
		{
			ClearDragDrop();
			return;
		}

		// Equipment details are not available during the tutorial.
		if (Tutorialing)
		{
			return;
		}

		Equip_MB equip = this.GetSender().GetComponentInChildren<Equip_MB>();

		if (equip == null)
		{
			return;
		}

		object data = equip.GetProp("Data");

		if (data == null)
		{
			return;
		}

		ShowItemDetailRO(equip.transform, data);
	}

	private void ShowItemDetailRO(Transform transform, object data)
	{
		this.GetCrtr("ItemDetailRO").Add(
			"TargetTransform", transform,
			"Data", data);
	}

	/// <summary>
	/// 拖动 装备盒子 的处理
	/// </summary>
	private void EquipBox_Drag()
	{
		// Same pattern as CardBox_Drag, for equipment. The blocked marks go on tiles whose
		// character slot cannot take equipment.
		this._DragDropSender = this.GetSender();
		this._DragDropEquipCreator.Add("Data", this._DragDropSender.GetProp("Data"));
		this.UpdateFTileBoxSR_BG(false);
	}

	/// <summary>
	/// 拖入 装备盒子 的处理
	/// </summary>
	private void EquipBox_DragEnter(GameObject go)
	{
		TileBox_MB tileBox = go.GetComponent<TileBox_MB>();

		if (tileBox != null && !tileBox.SR_BG.activeSelf)
		{
			tileBox.SR_BR_2.SetActive(true);
		}
	}

	private void EquipBox_DragLeave(GameObject go)
	{
		TileBox_MB tileBox = go.GetComponent<TileBox_MB>();

		if (tileBox != null)
		{
			tileBox.SR_BR_2.SetActive(false);
		}
	}

	private void TileBox_Drag()
	{
		// Formation tiles reuse the equipment-list handlers by sending them as messages through
		// the sender.
		this.GetSender().Send("EquipBox_Drag", GSSendType.Message);
	}

	private void TileBox_Drop()
	{
		// Besides an empty slot, a tile is refused when its slot holds a fixed level character, or
		// when it is dropped on its own source. These checks apply only when the target has a
		// Position.
		GameObject sender = this.GetSender();
		this.ClearDragDrop();

		//装备位置的武将为空，不能装备
		if (sender.GetProp("Position") != null)
		{
			if (this._FCardBoxCreator.Get(sender.GetProp("Position").ToString()).GetProp("Data") is DLevelCharacter
				|| this._FCardBoxCreator.Get(sender.GetProp("Position").ToString()).GetProp("Data") == null || sender == this._DragDropSender)
			{
				return;
			}
		}

		// Swap and move follow the same steps as CardBox_Drop. An item can therefore sit on only
		// one tile, and moving it to an empty tile clears the old one.
		if (this._DragDropSender.GetComponent<TileBox_MB>() != null
			&& this._DragDropSender.GetProp("Position") != null
			&& sender.GetProp("Data") != null)
		{
			object senderCard = this._DragDropSender.GetProp("Data");
			object draggedCard = sender.GetProp("Data");

			sender.Send("DestroyFTile", GSSendType.Message);
			this._DragDropSender.Send("DestroyFTile", GSSendType.Message);
			sender.SetProp("Data", senderCard);
			sender.Send("CreateFTile", GSSendType.Message);
			this._DragDropSender.SetProp("Data", draggedCard);
			this._DragDropSender.Send("CreateFTile", GSSendType.Message);
		}
		else
		{
			if (sender.GetProp("Data") != null)
			{
				sender.Send("DestroyFTile", GSSendType.Message);
			}

			sender.SetProp("Data", this._DragDropSender.GetProp("Data"));
			sender.Send("CreateFTile", GSSendType.Message);

			GameObject anotherFTileBox = Enumerable.SingleOrDefault(
					Enumerable.Where<GameObject>(this._FTileBoxCreator.GetAll(), go =>
					{
						return go.GetProp<int>("Position") != sender.GetProp<int>("Position") && go.GetProp("Data") == this._DragDropSender.GetProp("Data");
					}));

			if (anotherFTileBox != null)
			{
				anotherFTileBox.Send("DestroyFTile", GSSendType.Message);
			}
		}

		HideTutorial();
	}

	private void TileBox_DragEnter(GameObject go)
	{
		this.GetSender().Send("EquipBox_DragEnter", GSSendType.Message, go);
	}

	private void TileBox_DragLeave(GameObject go)
	{
		this.GetSender().Send("EquipBox_DragLeave", GSSendType.Message, go);
	}

	/// <summary>
	/// 生成 拖动复制层的处理
	/// </summary>
	private void OnFormationDragDropEquipCreate(GameObject go)
	{
		this.FormationDragDropTrigger.SetActive(true);
		GameDragDrop.DragDropTarget = go;
		GameDragDrop.DragDropTarget.transform.position = this._DragDropSender.GetComponent<GameDragDrop>().GetMousePosition(GameDragDrop.DragDropTarget.transform.parent.position);
	}

	/// <summary>
	/// 更新友方装备盒子的背景
	/// </summary>
	private void UpdateFTileBoxSR_BG(bool isClear)
	{
		// A tile is marked as blocked when the card slot with its number is empty or holds a fixed
		// level character.
		foreach (GameObject ftileBox in _FTileBoxCreator.GetAll())
		{
			if (isClear)
			{
				ftileBox.GetComponent<TileBox_MB>().SR_BG.SetActive(false);
				continue;
			}

			//装备位置的武将为空
			if (ftileBox.GetProp("Position") != null)
			{
				if (this._FCardBoxCreator.Get(ftileBox.GetProp("Position").ToString()).GetProp("Data") is DLevelCharacter
					|| this._FCardBoxCreator.Get(ftileBox.GetProp("Position").ToString()).GetProp("Data") == null)
				{
					ftileBox.GetComponent<TileBox_MB>().SR_BG.SetActive(true);
					continue;
				}
			}

			ftileBox.GetComponent<TileBox_MB>().SR_BG.SetActive(false);
		}
	}

	#endregion

	/// <summary>
	/// 拖放卡片和物品 面板的拖放监听处理
	/// </summary>
	private void FormationDragDropTrigger_Drop(GameObject go)
	{
		// The source slot is emptied when its item is dropped outside the slots. A character
		// removed this way also loses the tile at its position, while a tile removed this way
		// leaves the character in place.
		this.ClearDragDrop();

		if (go.GetComponent<CardBox_MB>() != null && go.GetProp("Position") != null)
		{
			go.Send("DestroyFCard", GSSendType.Message);

			//为了确保FCard 与 FItem 同步
			GameObject anotherFTileBox = Enumerable.SingleOrDefault(
					Enumerable.Where<GameObject>(this._FTileBoxCreator.GetAll(), ib =>
					{
						return ib.GetProp<int>("Position") == go.GetProp<int>("Position") && ib.GetProp("Data") != null;
					}));

			if (anotherFTileBox != null)
			{
				anotherFTileBox.Send("DestroyFTile", GSSendType.Message);
			}
		}
		else if (go.GetComponent<TileBox_MB>() != null && go.GetProp("Position") != null)
		{
			go.Send("DestroyFTile", GSSendType.Message);
		}
	}

	/// <summary>
	/// 清空拖放
	/// </summary>
	private void ClearDragDrop()
	{
		// Ends any drag. It removes both floating copies, hides the trigger, and clears the
		// blocked and hover marks. Drops, clicks during a drag and the tutorial overlay all call
		// it.
		this._DragDropCardCreator.RemoveAll();
		this._DragDropEquipCreator.RemoveAll();
		this.FormationDragDropTrigger.SetActive(false);
		this.UpdateFCardBoxSR_BG(true);
		this.UpdateFTileBoxSR_BG(true);

		foreach (GameObject cardBox in _FCardBoxCreator.GetAll())
		{
			cardBox.GetComponent<CardBox_MB>().SR_BR_2.SetActive(false);
		}

		foreach (GameObject tileBox in _FTileBoxCreator.GetAll())
		{
			tileBox.GetComponent<TileBox_MB>().SR_BR_2.SetActive(false);
		}
	}

	#region 加载配置、保存配置

	/// <summary>
	/// 加载配置
	/// </summary>
	private void LoadFormation()
	{
		// Fills each slot in turn. A fixed level character at that position takes priority, and
		// its slot cannot be dragged.
		foreach (GameObject fcardBox in this._FCardBoxCreator.GetAll())
		{
			int position = fcardBox.GetProp<int>("Position");
			// Starts as the saved layout. It is reset for every slot because tutorial sublevels
			// replace it with fixed layouts; 0-5 and 0-6 use the 0-4 layout.
			List<SFormation> list = GameSetting.UserSetting.LastFormation;

			if (GameData.BattleForLevel)
			{
				// The level character's row and column are turned into a slot number and compared
				// with this slot's Position.
				DLevelCharacter lchar = GameData.DSubLevelMode.CharacterList.Find(lc => { return GameDataHelper.LMRFBToPosition(lc.FrontBehind, lc.LeftMiddleRight) == position; });

				if (lchar != null)
				{
					fcardBox.GetComponent<GameDragDrop>().AllowDrag = false;
					fcardBox.SetProp("Data", lchar);
					fcardBox.Send("CreateFCard", GSSendType.Message);
					continue;
				}
				else
				{
					switch (GameData.DSubLevel.Key)
					{
						case "0-1":
							list = GameSetting.Tutorial_0_1_Formation;
							break;
						case "0-2":
							list = GameSetting.Tutorial_0_2_Formation;
							break;
						case "0-3":
							list = GameSetting.Tutorial_0_3_Formation;
							break;
						case "0-4":
							list = GameSetting.Tutorial_0_4_Formation;
							break;
						case "0-5":
							list = GameSetting.Tutorial_0_4_Formation;
							break;
						case "0-6":
							list = GameSetting.Tutorial_0_4_Formation;
							break;
					}
				}
			}

			SFormation formationSetting = list.Find(fs => { return fs.Position == position; });

			if (formationSetting == null)
			{
				continue;
			}

			// The saved ID is looked up among the player's characters. A missing character, a
			// banned job or a character outside the arena category leaves the slot empty.
			DPlayerCharacter dchar = GameData.DPlayer.CharacterList.Find(c => { return c.ID == formationSetting.CharacterID; });

			if (dchar == null)
			{
				continue;
			}

			if (GameData.BattleForLevel && GameDataHelper.CheckInBanJobList(dchar))
			{
				continue;
			}

			if (GameData.BattleForArena && dchar is DPlayerCharacter && !GameDataHelper.GetArenaCategoryEnabled(GameData.ArenaCategory, dchar))
			{
				continue;
			}

			fcardBox.SetProp("Data", dchar);
			fcardBox.Send("CreateFCard", GSSendType.Message);

			GameObject ftileBox = this._FTileBoxCreator.Get(position.ToString());
			// Equipment is restored only if the saved item is still owned. A missing item leaves
			// the tile empty while the character stays.
			DPlayerItem ditem = GameData.DPlayer.EquimList.Find(i => { return i.ID == formationSetting.EquipmentID; });

			if (ditem == null)
			{
				continue;
			}

			ftileBox.SetProp("Data", ditem);
			ftileBox.Send("CreateFTile", GSSendType.Message);
		}
	}

	/// <summary>
	/// 保存配置
	/// </summary>
	private void SaveFormation()
	{
		// Only slots holding a player character or NPC are saved and sent. Fixed level characters
		// and empty slots are skipped.
		List<SFormation> formationList = new List<SFormation>();
		this._DBattleCharacterList.Clear();

		foreach (GameObject fcardBox in this._FCardBoxCreator.GetAll())
		{
			int position = fcardBox.GetProp<int>("Position");
			object data = fcardBox.GetProp("Data");

			if (data == null)
			{
				continue;
			}

			string id = string.Empty;

			if (data is DPlayerCharacter)
			{
				id = (data as DPlayerCharacter).ID;
			}
			else if (data is DLevelNPC)
			{
				id = (data as DLevelNPC).ID;
			}
			else
			{
				continue;
			}

			// The slot number is turned back into the row and column values that the battle
			// request uses.
			DBattleCharacter battleCharacter = new DBattleCharacter()
			{
				ID = id,
				LeftMiddleRight = GameDataHelper.PositionToLMRFB(position).LeftMiddleRight,
				FrontBehind = GameDataHelper.PositionToLMRFB(position).FrontBehind
			};

			SFormation formation = new SFormation()
			{
				CharacterID = id,
				Position = position
			};

			// The equipment is taken from the tile at the same position, if that tile holds an
			// item.
			GameObject tileBox = Enumerable.SingleOrDefault(
					Enumerable.Where<GameObject>(this._FTileBoxCreator.GetAll(), ib =>
					{
						return ib.GetProp<int>("Position") == position && ib.GetProp("Data") != null;
					}));

			if (tileBox != null)
			{
				battleCharacter.EquipID = tileBox.GetProp<DPlayerItem>("Data").ID;
				formation.EquipmentID = tileBox.GetProp<DPlayerItem>("Data").ID;
			}

			this._DBattleCharacterList.Add(battleCharacter);
			formationList.Add(formation);
		}

		// Replaces the saved layout and writes it to disk at once, so a layout is kept even when
		// leaving without a battle.
		GameSetting.UserSetting.LastFormation = formationList;
		GameController.Controller.SaveUserSetting();
	}

	#endregion

	#region 更新 上阵兵数、未上阵兵种、未装备道具

	/// <summary>
	/// 更新 上阵兵数
	/// </summary>
	private void UpdateUsedAmount()
	{
		// Adds MaxAmount for each player character and Amount for each fixed level character; NPCs
		// add nothing.
		GameData.FormationUsedAmount = 0;

		foreach (GameObject obj in _FCardBoxCreator.GetAll())
		{
			if (obj.GetProp("Data") is DPlayerCharacter)
			{
				GameData.FormationUsedAmount += obj.GetProp<DPlayerCharacter>("Data").MaxAmount;
			}
			else if (obj.GetProp("Data") is DLevelCharacter)
			{
				GameData.FormationUsedAmount += obj.GetProp<DLevelCharacter>("Data").Amount;
			}
		}

		if (GameData.BattleForLevel || GameData.BattleForChallenge || GameData.BattleForBoss)
		{
			// Level, challenge and boss modes compare the total against SoldierAmount. The
			// [ff1919] markup turns the total red when it is too high. Example: 300 + 500 = 800
			// against 700 shows red.
			if (GameData.FormationUsedAmount > GameData.DPlayer.SoldierAmount)
			{
				UsedAmount.text = string.Format("可用粮草：{0}，需要粮草：[ff1919]{1}[-]", GameData.DPlayer.SoldierAmount, GameData.FormationUsedAmount);
			}
			else
			{
				UsedAmount.text = string.Format("可用粮草：{0}，需要粮草：{1}", GameData.DPlayer.SoldierAmount, GameData.FormationUsedAmount);
			}
		}
		else
		{
			StringBuilder sb = new StringBuilder();

			// Arena mode compares the total against ArenaCategory as the troop limit, and adds the
			// opponent-ready line when _OppReady is set.
			if (GameData.FormationUsedAmount > GameData.ArenaCategory)
			{
				sb.AppendFormat("兵力限制：{0}，上阵兵力：[ff1919]{1}[-]", GameData.ArenaCategory, GameData.FormationUsedAmount);
			}
			else
			{
				sb.AppendFormat("兵力限制：{0}，上阵兵力：{1}", GameData.ArenaCategory, GameData.FormationUsedAmount);
			}
			
			if (this._OppReady)
			{
				sb.AppendFormat("{0}{1}", Environment.NewLine, "对方已完成布阵");
			}

			UsedAmount.text = sb.ToString();
		}

		//for SR_BR
		this.UpdateCard();
		this.UpdateItem();
	}

	/// <summary>
	/// 更新 未上阵兵种状态，暂停可出战的边框闪烁
	/// </summary>
	private void UpdateCard()
	{
		// A list card is marked Arranged when some formation slot has its ID. Otherwise it is
		// marked NPC, Bank or None by the same rules used when it was created. Boxes without a
		// card or with an empty ID are skipped.
		CardLite_MB cardLite;
		string id;

		foreach (GameObject pcardBox in _PCardBoxCreator.GetAll())
		{
			cardLite = pcardBox.GetComponentInChildren<CardLite_MB>();

			if (cardLite == null)
			{
				continue;
			}

			id = pcardBox.GetProp<string>("ID");

			if (id == string.Empty)
			{
				continue;
			}

			GameObject fcardBox = this._FCardBoxCreator.GetAll().Find(cb =>
			{
				 return id == cb.GetProp<string>("ID");
			});

			if (fcardBox != null)
			{
				cardLite.SetProp("CharacterState", CharacterStateType.Arranged);
				continue;
			}

			object data = cardLite.GetProp("Data");
			
			if(data is DLevelNPC)
			{
				cardLite.SetProp("CharacterState", CharacterStateType.NPC);
			}
			else if (GameData.BattleForLevel && GameDataHelper.CheckInBanJobList(data))
			{
				cardLite.SetProp("CharacterState", CharacterStateType.Bank);
			}
			else if (GameData.BattleForArena && data is DPlayerCharacter && !GameDataHelper.GetArenaCategoryEnabled(GameData.ArenaCategory, (DPlayerCharacter)data))
			{
				cardLite.SetProp("CharacterState", CharacterStateType.Bank);
			}
			else
			{
				cardLite.SetProp("CharacterState", CharacterStateType.None);
			}
		}
	}

	/// <summary>
	/// 更新 未装备道具状态
	/// </summary>
	private void UpdateItem()
	{
		// Same as UpdateCard for equipment. An item is marked Arranged while any tile has its ID,
		// and None otherwise.
		Equip_MB equip;
		string id;

		foreach (GameObject pequipBox in _PEquipBoxCreator.GetAll())
		{
			equip = pequipBox.GetComponentInChildren<Equip_MB>();

			if (equip == null)
			{
				continue;
			}

			id = pequipBox.GetProp<string>("ID");

			if (id == string.Empty)
			{
				continue;
			}

			GameObject ftileBox = this._FTileBoxCreator.GetAll().Find(tb =>
			{
				return id == tb.GetProp<string>("ID");
			});

			if (ftileBox != null)
			{
				equip.SetProp("EquipState", EquipStateType.Arranged);
				continue;
			}

			equip.SetProp("EquipState", EquipStateType.None);
		}
	}

	#endregion

	/// <summary>
	/// 更新剩余时间
	/// </summary>
	private void UpdateTime()
	{
		// Shows minutes and zero-padded seconds, for example 125 s as "2 : 05". Hours are dropped,
		// so 3700 s shows "1 : 40".
		TimeSpan ts = new TimeSpan(0, 0, GameData.TimeWatch.RemainSecond);
		Time.text = string.Format("{0} : {1}", ts.Minutes, ts.Seconds < 10 ? "0" + ts.Seconds.ToString() : ts.Seconds.ToString());

		// The countdown stops updating once the timer has run out.
		if (GameData.TimeWatch.IsTimeOut())
		{
			CancelInvoke("UpdateTime");
		}
	}

	/// <summary>
	/// 刷新对手战斗布阵
	/// </summary>
	private void UpdateOppFormation()
	{
		// Polled every second from Start until A_OF reports the opponent ready.
		GameService.Instance.PostGame("A_OF");
	}

	private void UpdateGetStartState()
	{
		// Polled every second after A_SF succeeds, until A_GSS gets a battle state back.
		GameService.Instance.PostGame("A_GSS");
	}

	#region SERVICE DATA

	private void L_P(SocketCommand command)
	{
		// Reply to "L_P". On success the battle is stored. In fast mode a local BattleMgt
		// auto-fights team 1 and marks it ready after each result; at the end it builds the
		// result, posts "L_BR" and unlocks the screen. Otherwise the screen locks and the battle
		// view opens.
		DLevelStartResult result = ZGCJSONConverter.Instance.ConvertTo<DLevelStartResult>(command.Data);

		if (result.IsSuccess)
		{
			GameData.DBattle = result.Battle;

			if (GameData.DBattleFastStart)
			{
				GameController.Controller.Lock("FastBattle");

				BattleMgt mgt = new BattleMgt(GameData.DBattle);

				mgt.Team1ActionEvent += (s, e) =>
				{
					mgt.AutoFight(mgt.Get队伍1ID());
				};

				mgt.Team1ActionResultEvent += (s, e) =>
				{
					mgt.Ready(mgt.Get队伍1ID());
				};

				mgt.Team1WarEndEvent += (s, e) =>
				{
					GameData.DPCBattleResult = new DPCBattleResult()
					{
						IsWin = e.Data战斗结果.Result == DBattleCoreResult.Win
					};
					GameData.DPCBattleResult.IsFast = true;
					GameService.Instance.PostGame("L_BR", GameData.DPCBattleResult);
					GameController.Controller.UnLock("FastBattle");
				};

				// Init runs after all three handlers are attached, so the simulation's events
				// reach them.
				mgt.Init();
			}
			else
			{
				GameController.Controller.Lock("EnterBattle");
				this.Send("GoToView", GSSendType.Message, "BattleView");
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
		}
	}

	private IEnumerator L_BR(SocketCommand command)
	{
		// Waits one frame before reading the reply. The server reply only decides success; win or
		// loss comes from the local fast-battle result.
		yield return new WaitForEndOfFrame();

		GameData.DLevelPlayResult = ZGCJSONConverter.Instance.ConvertTo<DLevelPlayResult>(command.Data);

		if (GameData.DLevelPlayResult.IsSuccess)
		{
			if (GameData.DPCBattleResult.IsWin)
			{
				this.Send("GoToView", GSSendType.Message, "BattleWinView");
			}
			else
			{
				this.Send("GoToView", GSSendType.Message, "BattleLoseView");
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DLevelPlayResult.FailReason));
		}
	}

	private void C_B(SocketCommand command)
	{
		// Same flow as L_P for challenge battles, ending with "C_BR".
		DChallengeStartResult result = ZGCJSONConverter.Instance.ConvertTo<DChallengeStartResult>(command.Data);

		if (result.IsSuccess)
		{
			GameData.DBattle = result.Battle;

			if (GameData.DBattleFastStart)
			{
				GameController.Controller.Lock("FastBattle");

				BattleMgt mgt = new BattleMgt(GameData.DBattle);

				mgt.Team1ActionEvent += (s, e) =>
				{
					mgt.AutoFight(mgt.Get队伍1ID());
				};

				mgt.Team1ActionResultEvent += (s, e) =>
				{
					mgt.Ready(mgt.Get队伍1ID());
				};

				mgt.Team1WarEndEvent += (s, e) =>
				{
					GameData.DPCBattleResult = new DPCBattleResult()
					{
						IsWin = e.Data战斗结果.Result == DBattleCoreResult.Win
					};
					GameData.DPCBattleResult.IsFast = true;
					GameService.Instance.PostGame("C_BR", GameData.DPCBattleResult);
					GameController.Controller.UnLock("FastBattle");
				};

				mgt.Init();
			}
			else
			{
				GameController.Controller.Lock("EnterBattle");
				this.Send("GoToView", GSSendType.Message, "BattleView");
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
		}
	}

	private IEnumerator C_BR(SocketCommand command)
	{
		// Same as L_BR, using the challenge result.
		yield return new WaitForEndOfFrame();

		GameData.DChallengeBattleResult = ZGCJSONConverter.Instance.ConvertTo<DChallengeBattleResult>(command.Data);

		if (GameData.DChallengeBattleResult.IsSuccess)
		{
			if (GameData.DPCBattleResult.IsWin)
			{
				this.Send("GoToView", GSSendType.Message, "BattleWinView");
			}
			else
			{
				this.Send("GoToView", GSSendType.Message, "BattleLoseView");
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DChallengeBattleResult.FailReason));
		}
	}

	private void BS_P(SocketCommand command)
	{
		// Same flow as L_P for boss battles, ending with "BS_BR".
		DBossPlayStartResult result = ZGCJSONConverter.Instance.ConvertTo<DBossPlayStartResult>(command.Data);

		if (result.IsSuccess)
		{
			GameData.DBattle = result.Battle;

			if (GameData.DBattleFastStart)
			{
				GameController.Controller.Lock("FastBattle");

				BattleMgt mgt = new BattleMgt(GameData.DBattle);

				mgt.Team1ActionEvent += (s, e) =>
				{
					mgt.AutoFight(mgt.Get队伍1ID());
				};

				mgt.Team1ActionResultEvent += (s, e) =>
				{
					mgt.Ready(mgt.Get队伍1ID());
				};

				mgt.Team1WarEndEvent += (s, e) =>
				{
					GameData.DPCBattleResult = new DPCBattleResult()
					{
						IsWin = e.Data战斗结果.Result == DBattleCoreResult.Win
					};
					GameData.DPCBattleResult.IsFast = true;
					GameService.Instance.PostGame("BS_BR", GameData.DPCBattleResult);
					GameController.Controller.UnLock("FastBattle");
				};

				mgt.Init();
			}
			else
			{
				GameController.Controller.Lock("EnterBattle");
				this.Send("GoToView", GSSendType.Message, "BattleView");
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
		}
	}

	private void BS_BR(SocketCommand command)
	{
		// Same as L_BR but with no frame wait first.
		GameData.DBossPlayResult = ZGCJSONConverter.Instance.ConvertTo<DBossPlayResult>(command.Data);

		if (GameData.DBossPlayResult.IsSuccess)
		{
			if (GameData.DPCBattleResult.IsWin)
			{
				this.Send("GoToView", GSSendType.Message, "BattleWinView");
			}
			else
			{
				this.Send("GoToView", GSSendType.Message, "BattleLoseView");
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DBossPlayResult.FailReason));
		}
	}
	
	private void A_SF(SocketCommand command)
	{
		DArenaSetFormationResult result = ZGCJSONConverter.Instance.ConvertTo<DArenaSetFormationResult>(command.Data);

		if (result.IsSuccess)
		{
			// After a successful arena submit, the wait panel shows only while the opponent is not
			// ready. Polling for the start state begins.
			ArenaWaitContain.SetActive(!_OppReady);
			InvokeRepeating("UpdateGetStartState", 0, 1);
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
		}
	}

	private void A_OF(SocketCommand command)
	{
		// The reply data is read as a bool. Once it is true, polling stops and the label gains the
		// opponent-ready line.
		_OppReady = Convert.ToBoolean(command.Data);

		if (_OppReady)
		{
			CancelInvoke("UpdateOppFormation");
			this.UpdateUsedAmount();
		}
	}

	private void A_GSS(SocketCommand command)
	{
		// The literal text "null" means the battle has not started, so polling goes on. Any other
		// reply stops polling, stores the team status and opens the battle view.
		if (command.Data != "null")
		{
			CancelInvoke("UpdateGetStartState");

			GameData.DBattleTeamStatus = ZGCJSONConverter.Instance.ConvertTo<DBattleTeamStatus>(command.Data);
			GameController.Controller.Lock("EnterBattle");
			ArenaWaitContain.SetActive(false);
			this.Send("GoToView", GSSendType.Message, "BattleView");
		}
	}

	/// <summary>
	/// 被挑战者逃跑
	/// </summary>
	private IEnumerator A_BS(SocketCommand command)
	{
		// The opponent left. Open popups are closed, a short pause lets them close, then the match
		// data is cleared and the screen returns to the arena view.
		if (this.GetCrtr("ArenaOppInfo").Get() != null)
		{
			this.GetCrtr("ArenaOppInfo").Get().Send("Close_Click");
		}

		if (this.GetCrtr("CardDetailRO").Get() != null)
		{
			this.GetCrtr("CardDetailRO").Get().Send("Close_Click");
		}

		yield return new WaitForSeconds(0.25f);

		GameMsgMgt.Instance.MsgStringInfo("敌人已逃跑");
		ArenaWaitContain.SetActive(false);
		GameData.DArenaMatch = null;
		GameData.DBattleTeamStatus = null;
		this.Send("GoToView", GSSendType.Message, "ArenaView");
	}

	private void BS_I(SocketCommand command)
	{
		// Only sets the flag.
		GameData.NeedShowBossInfo = true;
	}

	#endregion

	#region 教学

	/// <summary>
	/// 显示 教学
	/// </summary>
	private void ShowTutorial()
	{
		// Tutorials run only in level mode, keyed by this screen, the player's level and the
		// sublevel key.
		if (!GameData.BattleForLevel)
		{
			return;
		}

		GameController.Controller.Tutorial("FormationView", GameData.DPlayer.Level.ToString(), GameData.DSubLevel.Key);
	}

	/// <summary>
	/// 隐藏 教学
	/// </summary>
	private void HideTutorial()
	{
		// Despite its name, this moves the tutorial on to its next step, and only while a tutorial
		// is running.
		if (this.Tutorialing)
		{
			GameController.Controller.TutorialNext();
		}
	}

	/// <summary>
	/// 教学替代点击执行方法
	/// </summary>
	public static Action TutorialOverlayDropAction { get; private set; }

	/// <summary>
	/// 教学状态
	/// </summary>
	private bool Tutorialing
	{
		get
		{
			// Returns false outside level mode, whatever the global tutorial state is.
			if (!GameData.BattleForLevel)
			{
				return false;
			}

			return GameController.Tutorialing;
		}
	}

	/// <summary>
	/// 教学状态 ，无卡片放大
	/// </summary>
	private bool TutorialingNoCardLarge
	{
		get
		{
			// True during the tutorial of every sublevel except "0-1". Only in 0-1 may a card
			// click open its detail.
			return Tutorialing && GameData.DSubLevel.Key != "0-1";
		}
	}

	#endregion
}
