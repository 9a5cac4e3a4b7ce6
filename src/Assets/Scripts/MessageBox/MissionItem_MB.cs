/*
 * Fills one mission row from its DMissionInfo and sizes the row to fit its text. OnDataChange sets
 * the labels and shows either the completed sprite or the state label. It then stretches the
 * background and collider to the content height, moves the award container below the text, and
 * adds one award child per List entry through the MissionItemAward creator cached in Awake.
 */
using UnityEngine;
using ZGC.Data.Main;

public class MissionItem_MB : MonoBehaviour
{
    public UISprite BG;
    public UISprite State;
    public UILabel Title;
    public UILabel Content;

    public GameObject ItemAwardContain;

    public UILabel StateLabel;

    private GamePRFCreator _AwardItemCreator;
    private BoxCollider _BoxCollider;

    void Awake()
    {
        _AwardItemCreator = this.GetCrtr("MissionItemAward");
        _BoxCollider = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// 赋值
    /// </summary>
    void OnDataChange()
    {
        var DMissionInfo = this.GetProp<DMissionInfo>("Data");

        Title.text = DMissionInfo.Title;
        Content.text = GameDataHelper.ConvertSpaceToNewLine(DMissionInfo.Content);

        State.SetActive(DMissionInfo.IsComplete);
        StateLabel.text = DMissionInfo.State;
        StateLabel.SetActive(!DMissionInfo.IsComplete);

        // Row height is the label's rendered height plus 100, and the background never goes under
        // 120; for example, a 48-unit label gives 148.
        float height = Content.relativeSize.y * Content.transform.localScale.y + 100;
        BG.transform.localScale = new Vector3(BG.transform.localScale.x, height < 120 ? 120 : height);
        _BoxCollider.size = new Vector2(BG.transform.localScale.x, BG.transform.localScale.y);
        // The centre sits half a height below the origin, so the collider spans from the row's top
        // edge downward.
        _BoxCollider.center = new Vector2(0, -BG.transform.localScale.y / 2);

        // This uses the unclamped height, so a 48-unit label puts the awards at -70 - 48 = -118.
        this.ItemAwardContain.transform.localPosition = new Vector3(this.ItemAwardContain.transform.localPosition.x, -70 - (height - 100), this.ItemAwardContain.transform.localPosition.z);
        foreach (var item in DMissionInfo.List)
        {
            this._AwardItemCreator.Parent = ItemAwardContain; this._AwardItemCreator.Add("Data", item);
        }
    }

}
