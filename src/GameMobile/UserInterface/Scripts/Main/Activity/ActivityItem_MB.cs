/*
 * Fills the title and body from the Data property, then sizes the background to the body text and
 * fits the collider to that background.
 */
using UnityEngine;
using ZGC.Data.Main;

public class ActivityItem_MB : MonoBehaviour
{
    public UISprite BG;

    public UILabel Title;

    public UILabel Content;

    private BoxCollider _BoxCollider;

    private void Awake()
    {
        _BoxCollider = GetComponent<BoxCollider>();
    }

    private void OnDataChange()
    {
        var data = this.GetProp<DPlayerActivity>("Data");

        Title.text = data.Title;

        Content.text = GameDataHelper.ConvertSpaceToNewLine(data.Content);

        // The body's rendered height plus 55, with a floor of 95 on the next line: a body 60 high
        // gives 115, and one 30 high gives 85, which becomes 95.
        float height = Content.relativeSize.y * Content.transform.localScale.y + 55;
        
        BG.transform.localScale = new Vector3(BG.transform.localScale.x, height < 95 ? 95 : height);

        _BoxCollider.size = new Vector2(BG.transform.localScale.x, BG.transform.localScale.y);

        // The center sits at minus half the height, so the box hangs below the pivot; a height of
        // 115 puts it at -57.5.
        _BoxCollider.center = new Vector2(0, -BG.transform.localScale.y / 2);

    }
}
