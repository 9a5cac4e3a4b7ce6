/*
 * Shows one pending arena reward record, with the amount, rank and day in three labels, and adds
 * each reward in Data.List under ItemAwardContain.
 */
using UnityEngine;

using ZGC.Data.Arena;

public class ArenaCheckItem_MB : MonoBehaviour {
    public UISprite BG;
    public UILabel Title1;
    public UILabel Title2;
    public UILabel Title3;
	public GameObject ItemAwardContain;

	private GamePRFCreator _AwardItemCreator;

	private BoxCollider _BoxCollider;

	private void Awake()
	{
		_AwardItemCreator = this.GetCrtr("ArenaCheckItemAward");
        _BoxCollider = GetComponent<BoxCollider>();
	}

	private void OnDataChange()
	{
		var data = this.GetProp<DArenaPlayerAwardInfoDetail>("Data");

        Title1.text = string.Format("[2bba00]{0}[-] 兵力分场", data.Amount);

        Title2.text = string.Format("第 [2bba00]{0}[-] 名", data.Rank);

        // Shows the month and day as two zero-padded digits each. In a .NET custom format the "/"
        // is replaced by the current culture's date separator.
        Title3.text = data.Day.ToString("MM/dd");

		foreach (var item in data.List)
		{
			// Parent is reassigned before every Add, so each reward is created inside
			// ItemAwardContain.
			_AwardItemCreator.Parent = ItemAwardContain;

			_AwardItemCreator.Add("Data", item);
		}
	}
}
