/*
 * Shows one receivable entry: Data sets the title and adds an award object under ItemAwardContain
 * for each DBattleItem in its list.
 */
using UnityEngine;
using ZGC.Data.Main;
using GameSeed.Client.Core;
using ZGC.Data.PC;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;

public class OtherCheckItem_MB : MonoBehaviour
{
    public UISprite BG;
    public UILabel Title;
    public GameObject ItemAwardContain;

    private GamePRFCreator _AwardItemCreator;
    private BoxCollider _BoxCollider;

    void Awake()
    {
        _AwardItemCreator = this.GetCrtr("OtherCheckItemAward");
        _BoxCollider = GetComponent<BoxCollider>();
    }

    void OnDataChange()
    {
        DReceiveInfoDetail data = this.GetProp<DReceiveInfoDetail>("Data");
        Title.text = data.Title;
        foreach (DBattleItem item in data.List)
        {
            _AwardItemCreator.Parent = ItemAwardContain;
            // Add is used and earlier awards are not removed here, so each Data change adds to the
            // awards already shown.
            _AwardItemCreator.Add("Data", item);
        }

    }
}
