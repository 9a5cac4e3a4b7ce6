/*
 * Shows one ranking tier: the title shows the rank from Data, and each reward in Data.List is
 * added as an award item.
 */
using UnityEngine;

using ZGC.Data.Arena;

public class ArenaAwardItem_MB : MonoBehaviour {
	public UISprite BG;
	public UILabel Title;
	public GameObject ItemAwardContain;

	private GamePRFCreator _AwardItemCreator;

	private BoxCollider _BoxCollider;

	private void Awake()
	{
		_AwardItemCreator = this.GetCrtr("ArenaAwardItemAward");
        _BoxCollider = GetComponent<BoxCollider>();
	}

	private void OnDataChange()
	{
		var data = this.GetProp<DArenaAwardInfoDetail>("Data");

		Title.text = string.Format("第 {0} 名", data.Rank);

		foreach (var item in data.List)
		{
			// Parent is assigned before each Add, so every award item is created under
			// ItemAwardContain.
			_AwardItemCreator.Parent = ItemAwardContain;

			_AwardItemCreator.Add("Data", item);
		}
	}
}
