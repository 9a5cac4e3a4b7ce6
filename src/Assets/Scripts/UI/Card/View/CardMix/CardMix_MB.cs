/*
 * Runs a card-merging screen where three boxes each take one card from the player's inventory and
 * a confirm button posts the three item IDs to the server as "IW_CM". Creators are looked up once
 * in Awake and reused. The LeftCard, MiddleCard and RightCard properties re-read whatever card
 * sits under each box, so no selection is stored in fields. Click handlers are assigned as
 * method-name strings matching the private methods here. When the merge reply arrives, IW_CM waits
 * for M_PI to set _PlayerInfo, so the result card is read from refreshed player data.
 */
using System.Collections.Generic;
using GameSeed.Communication.Common;
using UnityEngine;
using GameSeed;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.IW;
using ZGC.Data.Main;

public class CardMix_MB : MonoBehaviour
{
	public GameObject Main;
	public GameObject Result;

	public UILabel MainDescription;
	public UILabel ResultDescription;

	private GamePRFCreator _ButtonCreator;
	private GamePRFCreator _CardBoxCreator;
	private GamePRFCreator _CardCreator;
	private GamePRFCreator _ResultCardLargeCreator;

	/// <summary>
	/// Set by M_PI once the player-info update has finished. IW_CM waits on it and then clears it,
	/// so each merge reply consumes one refresh.
	/// </summary>
	private bool _PlayerInfo = false;

	private void Awake()
	{	
		//确保获得命令事件
		this.GetOrAddC<GameCMDListener>();

		_ButtonCreator = this.GetCrtr("CardMixButton");
		_CardBoxCreator = this.GetCrtr("CardMixCardBox");
		_CardCreator = this.GetCrtr("CardLite");
		_ResultCardLargeCreator = this.GetCrtr("CardMixResultCardLarge");
	}

	private void Start()
	{
		this.NavToMain();
	}

	private void OnDestroy()
	{
		// Returns every card view to the creator's cache when the screen is destroyed.
		_CardCreator.CacheAll();
	}

	#region UI交互

	//合成按钮
	private void OnCardMixButtonCreate(GameObject go)
	{
		switch (go.name)
		{
			case "Prev":
				go.transform.localPosition = new Vector3(-255, 330);
				go.SetProp("Text", "返回");
				go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
				break;

			case "Next":
				go.transform.localPosition = new Vector3(255, 330);
				go.SetProp("Text", "确定");
				go.GetComponent<GSUIClick>().MethodName = "Next_Click";
				// Next starts disabled. The confirm callback in CardBox_Click enables it only when
				// all three boxes hold a card.
				go.SetProp("Enabled", false);
				break;
		}
	}

	//按钮点击返回事件
	private void Prev_Click()
	{
		NavToMain();
	}

	//按钮点击确定事件
	private void Next_Click()
	{
		var sender = this.GetSender();

		// The click still arrives while the button is disabled, so the handler checks Enabled
		// itself and ignores the click.
		if (!sender.GetProp<bool>("Enabled"))
		{
			return;
		}

		// CheckCardStar also returns false when any slot is empty, which shows the same rarity
		// message.
		if (!this.CheckCardStar())
		{
			GameMsgMgt.Instance.MsgStringInfo("所有合成材料的珍稀度必须相同");
		}
		else
		{
			//提示询问
			GameMsgMgt.Instance.MsgStringQuestion("您确定合成吗？", () =>
			{
				// Runs only if the player accepts the question. The same item ID can fill several
				// slots when its quantity allows, so duplicate IDs may be sent.
				GameService.Instance.PostGame("IW_CM", new DCardMix { ID1 = LeftCard.GetProp<DPlayerItem>("Data").ID, ID2 = MiddleCard.GetProp<DPlayerItem>("Data").ID, ID3 = RightCard.GetProp<DPlayerItem>("Data").ID });
			});
		}
	}

	//卡牌盒子创建
	private void OnCardMixCardBoxCreate(GameObject go)
	{
		switch (go.name)
		{
			case "Left":
				go.transform.localPosition = new Vector3(-200, 70);
				go.SetProp("IsClick", true);
				break;

			case "Middle":
				go.transform.localPosition = new Vector3(0, 70);
				go.SetProp("IsClick", true);
				break;

			case "Right":
				go.transform.localPosition = new Vector3(200, 70);
				go.SetProp("IsClick", true);
				break;
		}

		// Every box, including one with an unmatched name, routes its clicks to CardBox_Click.
		go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
	}

	//卡牌盒子点击
	private void CardBox_Click()
	{
		var cardBox = this.GetSender();
		// The box name ("Left", "Middle" or "Right") picks the slot that the popup's confirm
		// callback fills.
		var key = cardBox.name;

		var caption = "选择合成材料";
		var inventoryList = this.GetCardSelectList(key);
		var confirmEvent = new System.Action(() =>
		{
			// Closes the popup before the slot is filled.
			GSSenderExtend.Send(GameController.Controller.GetCrtr("ItemPopup").Get(), "Close_Click");

			switch (key)
			{
				case "Left":
					// Any card already in the slot goes back to the cache first, so each box holds
					// at most one card. The new card takes its data from GameData.DPlayerItem,
					// which IW_CM clears after each reply.
					if (LeftCard != null) _CardCreator.Cache(LeftCard.name);
					_CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
					_CardCreator.GetCache("Data", GameData.DPlayerItem);

					break;

				case "Middle":
					if (MiddleCard != null) _CardCreator.Cache(MiddleCard.name);
					_CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
					_CardCreator.GetCache("Data", GameData.DPlayerItem);
					break;

				case "Right":
					if (RightCard != null) _CardCreator.Cache(RightCard.name);

					_CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
					_CardCreator.GetCache("Data", GameData.DPlayerItem);

					break;
			}


			// Scales every active card view to full size.
			foreach (var go in _CardCreator.GetAll())
			{
				go.transform.localScale = GameSetting.AnimVect_1;
			}

			//合成按钮
			var mixButton = _ButtonCreator.Get("Next");

			//合成按钮是否可用
			mixButton.SetProp("Enabled", LeftCard != null && MiddleCard != null && RightCard != null);
		});

		// The popup receives the filtered list and calls confirmEvent when the player confirms.
		this.GetCrtr("ItemPopup").Add("Caption", caption, "Data", inventoryList, "Comfirm_Click", confirmEvent);
	}

	//获得合成选择列表
	private List<DPlayerItem> GetCardSelectList(string key)
	{
		var items = new List<DPlayerItem>();
		var leftItem = this.LeftCard == null ? null : this.LeftCard.GetProp<DPlayerItem>("Data");
		var middleItem = this.MiddleCard == null ? null : this.MiddleCard.GetProp<DPlayerItem>("Data");
		var rightItem = this.RightCard == null ? null : this.RightCard.GetProp<DPlayerItem>("Data");

		foreach (var item in GameData.DPlayer.CardList)
		{
			// Each copy already placed lowers the shown count. For example, Qty 2 with the same ID
			// in the left and middle boxes gives 2 - 1 - 1 = 0, so the card is hidden.
			var qty = item.Qty;

			//选择的卡牌和合成盒子中的同ID卡牌数量有冲突，则当前显示的卡牌数量需要减一
			if (leftItem != null && item.ID == leftItem.ID)
			{
				qty -= 1;
			}

			if (middleItem != null && item.ID == middleItem.ID)
			{
				qty -= 1;
			}

			if (rightItem != null && item.ID == rightItem.ID)
			{
				qty -= 1;
			}

			//珍稀度不是A和S
			if (qty > 0 && BaseDataHelper.GetCard(item.Nr).StarText != "A" && BaseDataHelper.GetCard(item.Nr).StarText != "S")
			{
				// Only cards with copies left whose StarText is neither A nor S are offered. The
				// new item carries the reduced quantity.
				items.Add(new DPlayerItem { ID = item.ID, Nr = item.Nr, Name = item.Name, Qty = qty });
			}
		}

		return items;
	}

	//检查合成材料是否符合要求 （珍稀度一样）
	private bool CheckCardStar()
	{
		var leftItem = this.LeftCard == null ? null : this.LeftCard.GetProp<DPlayerItem>("Data");
		var middleItem = this.MiddleCard == null ? null : this.MiddleCard.GetProp<DPlayerItem>("Data");
		var rightItem = this.RightCard == null ? null : this.RightCard.GetProp<DPlayerItem>("Data");

		if (leftItem == null)
		{
			return false;
		}

		if (middleItem == null)
		{
			return false;
		}

		if (rightItem == null)
		{
			return false;
		}

		// Compares the numeric Star value, while the selection filter uses StarText.
		var leftStar = BaseDataHelper.GetCard(leftItem.Nr).Star;
		var middleStar = BaseDataHelper.GetCard(middleItem.Nr).Star;
		var rightStar = BaseDataHelper.GetCard(rightItem.Nr).Star;

		if (leftStar != middleStar)
		{
			return false;
		}

		if (leftStar != rightStar)
		{
			return false;
		}

		return true;
	}

	#endregion

	#region 属性

	/// <summary>
	/// 左边合成牌
	/// </summary>
	private CardLite_MB LeftCard
	{
		get { return _CardBoxCreator.Get("Left").GetComponentInChildren<CardLite_MB>(); }
	}

	/// <summary>
	/// 中间合成牌
	/// </summary>
	private CardLite_MB MiddleCard
	{
		get { return _CardBoxCreator.Get("Middle").GetComponentInChildren<CardLite_MB>(); }
	}
	
	/// <summary>
	/// 右边合成牌
	/// </summary>
	private CardLite_MB RightCard
	{
		get { return _CardBoxCreator.Get("Right").GetComponentInChildren<CardLite_MB>(); }
	}
	
	#endregion

	#region 界面切换

	//界面切换到主界面
	private void NavToMain()
	{
		// Caches all card views, which empties the three boxes.
		_CardCreator.CacheAll();

		_ButtonCreator.Get("Prev").SetActive(false);
		_ButtonCreator.Get("Next").SetActive(true);

		// Switches views instantly here, while NavToResult animates the change.
		Result.transform.localScale = GameSetting.AnimVect_0;
		Main.transform.localScale = GameSetting.AnimVect_1;
	}

	//界面切换到结果界面
	private void NavToResult()
	{
		_ButtonCreator.Get("Prev").SetActive(true);
		_ButtonCreator.Get("Next").SetActive(false);

		//缩小隐藏主界面，显示结果界面
		Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f);
		// The 0.2s delay starts the result view growing before the main view's 0.25s shrink ends.
		Result.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.25f, "delay", 0.2f, "easetype", "easeOutBack");
	}

	#endregion

	#region 指令处理

	//卡牌合成
	private System.Collections.IEnumerator IW_CM(SocketCommand command)
	{
		var result = ZGCJSONConverter.Instance.ConvertTo<DCardMixResult>(command.Data);

		if (result.IsSuccess)
		{
			// Polls once per frame until M_PI reports that the player data is up to date.
			while (!_PlayerInfo)
			{
				yield return new WaitForEndOfFrame();
			}

			_PlayerInfo = false;

			this.NavToResult();

			//清空数据
			_CardCreator.CacheAll();

			//赋值合成后的结果
			var item = GameData.DPlayer.CardList.Find(i => i.Nr == result.Nr);
			// Finds the first card in the refreshed list with the result's Nr. The lookup relies
			// on that card being present after the refresh.
			_ResultCardLargeCreator.Get().SetProp("Data", BaseDataHelper.GetCard(item.Nr));

			if (result.IsBig)
			{
				this.ResultDescription.text = "合成大成功，获得更高珍稀度武将卡！";
			}
			else
			{
				this.ResultDescription.text = "合成成功！";
			}
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(result.FailReason.Parse());
		}
		// Cleared after both success and failure, so the next box fill starts without a selection.
		GameData.DPlayerItem = null;
		GameData.DPlayerCharacter = null;

	}

	//玩家数据
	private System.Collections.IEnumerator M_PI(SocketCommand command)
	{
		//上一条指令等待执行完毕
		while (GameController.Controller.UpdatingPlayerInfo)
		{
			// Waits until the controller is no longer updating player info before raising the
			// flag.
			yield return new WaitForEndOfFrame();
		}

		// Releases any IW_CM coroutine that is waiting.
		_PlayerInfo = true;
	}

	//玩家数据转发
	private void M_FPI(SocketCommand command)
	{
		// Forwards the command to M_PI.
		this.Send("M_PI", default(GSSendType), command);
	}

	#endregion
}
