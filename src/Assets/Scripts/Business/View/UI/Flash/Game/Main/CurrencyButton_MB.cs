/*
 * A button that shows a quantity beside one of three currency icons. Each of the Gold, Copper and
 * Honor handlers shows only its own icon and writes its property into Qty, so the last one run
 * decides what is shown. Enabled swaps the background sprite and text colour between the two
 * configured pairs.
 */
using UnityEngine;

public class CurrencyButton_MB : MonoBehaviour
{
    public UISprite BG;
    public UISprite Gold;
    public UISprite Copper;
    public UISprite Honor;
    public UILabel Qty;
    public string BGSpriteName1;
    public string BGSpriteName2;
    public Color TextColor1;
    public Color TextColor2;

    private void OnEnabledChange()
    {
        bool _Enabled = this.GetProp<bool>("Enabled");
        BG.spriteName = _Enabled ? BGSpriteName1 : BGSpriteName2;
        Qty.color = _Enabled ? TextColor1 : TextColor2;
    }

    private void OnSizeChange()
    {
        Vector3 _Size = this.GetProp<Vector3>("Size");
        // The background scale and the collider size both take Size directly, so the clickable
        // area matches the background.
        BG.transform.localScale = _Size;
        this.GetComponent<BoxCollider>().size = _Size;
        // Centre x works out to BG.x minus half the width. For example, width 200 with BG at x 100
        // gives a centre of 0.
        this.GetComponent<BoxCollider>().center = new Vector3(_Size.x / 2 - (_Size.x - BG.transform.localPosition.x), 0, 0);
    }

    private void OnGoldChange()
    {
        Gold.SetActive(true);
        Copper.SetActive(false);
        Honor.SetActive(false);
        Qty.text = this.GetProp("Gold").ToString();
    }

    private void OnCopperChange()
    {
        Gold.SetActive(false);
        Copper.SetActive(true);
        Honor.SetActive(false);
        Qty.text = this.GetProp("Copper").ToString();
    }

    private void OnHonorChange()
    {
        Gold.SetActive(false);
        Copper.SetActive(false);
        Honor.SetActive(true);
        Qty.text = this.GetProp("Honor").ToString();
    }
}
