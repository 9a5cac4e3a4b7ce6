/*
 * Lists the player's unclaimed arena rewards and lets them be claimed. Start posts "A_GACI", and
 * its reply handler rebuilds the grid, enables the claim button only when there are entries and
 * shows Description only when there are none. The claim button posts "A_AC", and a successful
 * reply to that posts "A_GACI" again so the list refreshes. Clicking a reward opens a card or item
 * detail next to it.
 */
using UnityEngine;

using ZGC.Data.Arena;
using GameSeed.Communication.Common;
using GameSeed.Framework;
using ZGC.Data;
using GameSeed.Data;
using ZGC.Data.PC;

public class ArenaCheck_MB : MonoBehaviour       //查看战功
{

	private GamePRFCreator _ItemCreator;
	private GameObject _ArenaGetButton;
	public UILabel Description;

	void Awake()
	{
		this.GetOrAddC<GameCMDListener>();

		_ItemCreator = this.GetCrtr("ArenaCheckItem");

	}

	private void Start()
	{
		GameService.Instance.PostGame("A_GACI");
	}

	private void OnArenaCheckSButtonCreate(GameObject go)
	{
		_ArenaGetButton = go;

		go.transform.localPosition = new Vector3(0, -353);
		go.SetProp("Text", "领取");
		go.SetProp("Size", new Vector3(200, 60));
		// The button starts disabled until a reply shows there is something to claim.
		go.SetProp("Enabled", false);

		go.GetComponent<GSUIClick>().MethodName = "ArenaGet_Click";
	}

	private void ArenaGet_Click()
	{
		// Clicks on a disabled button are dropped here rather than by the button itself.
		if (!this.GetSender().GetProp<bool>("Enabled"))
		{
			return;
		}

		GameService.Instance.PostGame("A_AC");
	}

	#region cmd

	private void A_GACI(SocketCommand command)
	{
		var result = ZGCJSONConverter.Instance.ConvertTo<DArenaPlayerAwardInfo>(command.Data);

		if (result.IsSuccess)
		{
			// Clears the previous entries before the reply's list is added, so repeated replies do
			// not stack.
			_ItemCreator.RemoveAll();

			for (int i = 0; i < result.List.Count; i++)
			{
				_ItemCreator.GetCache("Data", result.List[i]);
			}

			_ItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

			// This relies on the claim button already existing, because _ArenaGetButton is set
			// only in OnArenaCheckSButtonCreate.
			_ArenaGetButton.SetProp("Enabled", result.List.Count > 0);

            Description.SetActive(result.List.Count == 0);
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
		}
	}

	private void A_AC(SocketCommand command)
	{
		var result = ZGCJSONConverter.Instance.ConvertTo<DArenaReceiveAwardResult>(command.Data);

		if (result.IsSuccess)
		{
			GameMsgMgt.Instance.MsgStringInfo("领取成功");
			// Asks for the list again so claimed entries drop out and the button state updates.
			GameService.Instance.PostGame("A_GACI");
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
		}
	}

	#endregion

	private void OnArenaCheckItemCreate(GameObject go)
	{
		go.GetOrAddC<UIDragPanelContents>();
	}

	private void OnArenaCheckItemAwardCreate(GameObject go)
	{
		go.GetOrAddC<UIDragPanelContents>();

		go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
	}

	private void ItemBox_Click()
    {
        GameObject sender = this.GetSender();

        var data = sender.GetProp("Data");

        // A reward without data returns without opening any detail.
        if (data == null)
        {
            return;
        }

		// Data is cast to DBattleItem. If its number resolves to a card, a card detail opens
		// beside the sender.
		var card = ZGC.Business.Core.Helper.BaseDataHelper.GetCard(((DBattleItem)data).Nr);

		if (card != null)
		{
			this.GetCrtr("CardDetailRO")
			.Add(
			"TargetTransform", sender.transform,
			"Data", card
			);
		}
		else
		{
			// Rewards that are not cards pass the raw DBattleItem rather than a looked-up item.
			this.GetCrtr("ItemDetailRO")
			.Add(
			"TargetTransform", sender.transform,
			"Data", data
			);
		}
	}

}
