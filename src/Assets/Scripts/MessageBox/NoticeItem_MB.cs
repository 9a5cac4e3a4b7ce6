/*
 * Sizes one notice row to its text. The background height is the label's rendered height plus 40
 * and never goes under 95; a 30-unit label gives 70, so the row uses 95. The collider matches the
 * background and hangs below the row's origin.
 */
using UnityEngine;
using ZGC.Data.Main;

public class NoticeItem_MB : MonoBehaviour
{
    public UISprite BG;
    public UILabel Content;

    private BoxCollider _BoxCollider;

    void Awake()
    {
        _BoxCollider = GetComponent<BoxCollider>();
    }

    void OnDataChange()
    {
        var DNotice = this.GetProp<DNotice>("Data");

        this.Content.text = GameDataHelper.ConvertSpaceToNewLine(DNotice.Content);
        float height = Content.relativeSize.y * Content.transform.localScale.y + 40;
        this.BG.transform.localScale = new Vector3(this.BG.transform.localScale.x, height < 95 ? 95 : height);
        this._BoxCollider.size = new Vector2(this.BG.transform.localScale.x, this.BG.transform.localScale.y);
        this._BoxCollider.center = new Vector2(0, -this.BG.transform.localScale.y / 2);
    }
}
