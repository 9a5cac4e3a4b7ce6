/*
 * Shows a card collection sorted by grade. Start posts "M_B", and the M_B handler stores the
 * returned book list as this object's Data, then clicks the E tab. Each grade tab filters the list
 * by StarText and rebuilds the card boxes in a coroutine, using placeholders for cards the player
 * does not own. Tapping an owned card opens its detail.
 */
using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Common;
using UnityEngine;
using ZGC.Business.Core.Helper;

using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Main;

public class Memoir_MB : MonoBehaviour {
    
	#region Properties

	public UIScrollBar ScrollBar;

	#region Base
	private GamePRFCreator _MemoirStartCreator;
	private GamePRFCreator _CardBoxCreator;
	private GamePRFCreator _CardCreator;
	#endregion

	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		this.GetOrAddC<GameCMDListener>();
		_MemoirStartCreator = this.GetCrtr("MemoirStart");
		_CardBoxCreator = this.GetCrtr("MemoirCardBox");
		_CardCreator = this.GetCrtr("MemoirCardLite");
	}

	private void Start ()
	{
		GameService.Instance.PostGame("M_B");
	}
	#endregion

	#region Receive Msg

	#region MemoirStart_MBC Receive Msg

	private void OnMemoirStartCreate(GameObject go)
	{
		// The six grade tabs, E to S, sit in one row at y 265, spaced 100 apart from x -250 to
		// 250.
		switch (go.name)
		{
			case "E":
				go.transform.localPosition = new Vector3(-250, 265);
				go.SetProp("Text", "E级");
				break;
			case "D":
				go.transform.localPosition = new Vector3(-150, 265);
				go.SetProp("Text", "D级");
				break;
			case "C":
				go.transform.localPosition = new Vector3(-50, 265);
				go.SetProp("Text", "C级");
				break;
			case "B":
				go.transform.localPosition = new Vector3(50, 265);
				go.SetProp("Text", "B级");
				break;
			case "A":
				go.transform.localPosition = new Vector3(150, 265);
				go.SetProp("Text", "A级");
				break;
			case "S":
				go.transform.localPosition = new Vector3(250, 265);
				go.SetProp("Text", "S级");
				break;
		}
		go.SetProp("Size", new Vector3(100, 60));
		go.GetOrAddC<GSUIClick>().MethodName = "MemoirStart_Click";
	}
	#endregion

	#region MemoirCardBox_MBC Receive Msg

	private IEnumerator OnMemoirCardBoxCreate(GameObject go)
	{
		go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
		go.GetOrAddC<UIDragPanelContents>();
		// Any non-null Data, including a placeholder DMemoir, gets a card built inside the box's
		// CardSmallContain.
		object data = go.GetProp("Data");
		if (data != null)
		{
			_CardCreator.Parent = go.GetComponent<CardBox_MB>().CardSmallContain;
			_CardCreator.GetCache("Data", data); 
		}
		// The collider stays off until the end of the frame and is then switched back on.
		go.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForEndOfFrame();
		go.GetComponent<BoxCollider>().enabled = true;
	}
	#endregion

	private void M_B(SocketCommand command)
	{
		DBookResult r = ZGCJSONConverter.Instance.ConvertTo<DBookResult>(command.Data);
		if (r.IsSuccess)
		{
			this.SetProp("Data", r.List);
			// Clicking the E tab loads that grade as the first view.
			_MemoirStartCreator.Get("E").GetComponent<GSUIClick>().Click();
		}
		else
		{
			GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(r.FailReason));
		}
	}
	#endregion

	#region Send Msg

	private void MemoirStart_Click()
	{
		GameObject go = this.GetSender();
		// A tab that is already selected is ignored, so the list is not rebuilt.
		if (go.GetProp<bool>("Selected")) return;
		MemoirStartSelected(go);
		StopCoroutine("CreateCardBox");
		// Restarting CreateCardBox drops any build still in progress; for example, tab "A" passes
		// only the cards whose StarText is "A".
		StartCoroutine("CreateCardBox", this.GetProp<List<DBookCard>>("Data").FindAll(dbc => dbc.StarText == go.name));
	}

    #region CardBox_MB Send Msg

    private void CardBox_Click()
    {
        var go = this.GetSender();
        object data = go.GetProp("Data");
        if (data == null) return;
        // Placeholders for unowned cards open nothing.
        if (data is DMemoir) return;
        this.GetCrtr("CardDetailRO").Add("TargetTransform", go.transform, "Data", (DCard)data);
        
    }
    #endregion

    #endregion

    #region Private Methods

    private void MemoirStartSelected(GameObject go)
	{
		foreach (var gameObj in _MemoirStartCreator.GetAll())
		{
			gameObj.SetProp("Selected", false);
		}
		go.SetProp("Selected", true);
	}

	IEnumerator CreateCardBox(List<DBookCard> dBookCardList)
	{
		ScrollBar.scrollValue = 0;
		// The scroll bar returns to the top, and both creators cache their objects before the
		// rebuild.
		_CardBoxCreator.CacheAll();
		_CardCreator.CacheAll();
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < dBookCardList.Count; i++)
		{
			// Owned cards with a card number get the real card data; every other entry becomes an
			// empty DMemoir placeholder.
			if (!string.IsNullOrEmpty(dBookCardList[i].CardNr) && dBookCardList[i].Own)
			{
				_CardBoxCreator.GetCache("Data", BaseDataHelper.GetCard(dBookCardList[i].CardNr));
			}
			else
			{
				_CardBoxCreator.GetCache("Data", new DMemoir());
			}
			// Indices 0 to 14 are created in the same frame. From index 14 on, each box is
			// followed by a grid reposition and a one-frame wait, so 20 cards wait six frames.
			if (i >= 14)
			{
				_CardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
				yield return new WaitForEndOfFrame();
			}
		}
		// This final reposition also lays out lists of 14 or fewer cards, which never reach the
		// one inside the loop.
		_CardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
	}
	#endregion
}
