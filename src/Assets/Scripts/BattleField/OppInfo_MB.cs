/*
 * Shows the opponent's lineup and battlefield type in a panel. Start reads the enemy list for
 * whichever battle mode flag is set (level, challenge or boss). It puts a small card for each
 * enemy into the card box for that enemy's slot, and an equipment tile into the matching tile box
 * when the enemy has equipment. Boxes are named "1" to "6", and the create handlers place them
 * from that name. Clicking a card box opens a detail view, and OnDestroy returns the cards tagged
 * IsOppInfo to the card creator's cache.
 */
using UnityEngine;
using System.Collections;
using GameSeed.Client.Core;
using ZGC.Data.Base;
using ZGC.Data.PC;
using ZGC.Data.Main;
using ZGC.Business.Core.Helper;

public class OppInfo_MB : MonoBehaviour
{

    public GameObject Main;
    public UISprite Type;
    public string FieldTypeSpriteName1;
    public string FieldTypeSpriteName2;
    public string FieldTypeSpriteName3;
    /// <summary>
    /// Creators are fetched once in Awake so that Start can use them to place cards and tiles.
    /// </summary>
    GamePRFCreator _CardBoxCreator;
    GamePRFCreator _CardSmallCreator;
    GamePRFCreator _TileBoxCreator;
    GamePRFCreator _TileCreator;

    void Awake()
    {
        _CardBoxCreator = this.GetCrtr("OppInfoCardBox");
        _CardSmallCreator = this.GetCrtr("CardLite");
        _TileBoxCreator = this.GetCrtr("OppInfoTileBox");
        _TileCreator = this.GetCrtr("OppInfoTile");
    }

    IEnumerator Start()
    {
        // This default applies when none of the three battle flags is set, and it selects
        // FieldTypeSpriteName1 in the switch below.
        string type = "野战";
        // The flags are tested in this order, so if more than one is set only the first one takes
        // effect.
        if (GameData.BattleForLevel)
        {
            foreach (DLevelCharacter item in GameData.DSubLevel.EnemyList)
            {
                // The position is turned into its decimal string to find the box by name, so it
                // must match one of the names "1" to "6" handled in OnOppInfoCardBoxCreate.
                int position = GameDataHelper.LMRFBToPosition(item.FrontBehind, item.LeftMiddleRight);
                // Parent must be set before GetCache so that the card is placed inside this slot's
                // container.
                _CardSmallCreator.Parent = _CardBoxCreator.Get(position.ToString()).GetComponent<CardBox_MB>().CardSmallContain;
                // The IsOppInfo tag is what OnDestroy later uses to pick out these cards for
                // caching.
                _CardSmallCreator.GetCache("Data", item, "IsOppInfo", true);

                // An enemy without equipment gets no tile, and its tile box is never requested.
                if (string.IsNullOrEmpty(item.Equipment))
                {
                    continue;
                }
                _TileCreator.Parent = _TileBoxCreator.Get(position.ToString()).GetComponent<TileBox_MB>().TileContain;
                _TileCreator.Add("Data", BaseDataHelper.GetItem(item.Equipment));
            }
            type = GameData.DSubLevel.Type;
        }
        else if (GameData.BattleForChallenge)
        {
            foreach (DChallengeEnemyCharacter item in GameData.DChallengeEnemyData.List)
            {
                int position = GameDataHelper.LMRFBToPosition(item.FrontBehind, item.LeftMiddleRight);
                _CardSmallCreator.Parent = _CardBoxCreator.Get(position.ToString()).GetComponent<CardBox_MB>().CardSmallContain;
                _CardSmallCreator.GetCache("Data", item, "IsOppInfo", true);

                if (string.IsNullOrEmpty(item.Equim))
                {
                    continue;
                }
                _TileCreator.Parent = _TileBoxCreator.Get(position.ToString()).GetComponent<TileBox_MB>().TileContain;
                _TileCreator.Add("Data", BaseDataHelper.GetItem(item.Equim));
            }
            type = GameData.DChallengeEnemyData.Type;
        }
        else if (GameData.BattleForBoss)
        {
            // When BattleForBoss_IsFriend is set, the friend's boss data is shown in place of the
            // player's own boss data.
            DBossInfo dBossInfo = GameData.BattleForBoss_IsFriend ? GameData.DBossInfo_IsFriend : GameData.DBossInfo;
            foreach (DBossRole item in dBossInfo.RoleList)
            {
                int position = GameDataHelper.LMRFBToPosition(item.FrontBehind, item.LeftMiddleRight);
                _CardSmallCreator.Parent = _CardBoxCreator.Get(position.ToString()).GetComponent<CardBox_MB>().CardSmallContain;
                _CardSmallCreator.GetCache("Data", item, "IsOppInfo", true);

                if (string.IsNullOrEmpty(item.Equiment))
                {
                    continue;
                }
                _TileCreator.Parent = _TileBoxCreator.Get(position.ToString()).GetComponent<TileBox_MB>().TileContain;
                _TileCreator.Add("Data", BaseDataHelper.GetItem(item.Equiment));
            }
            type = dBossInfo.BattleType;
        }

        // Both attack types share sprite 2 and both defence types share sprite 3; an unknown type
        // leaves the sprite unchanged.
        switch (type)
        {
            case "野战":
                Type.spriteName = FieldTypeSpriteName1;
                break;
            case "进攻_山寨":
                Type.spriteName = FieldTypeSpriteName2;
                break;
            case "进攻_城市":
                Type.spriteName = FieldTypeSpriteName2;
                break;
            case "防守_山寨":
                Type.spriteName = FieldTypeSpriteName3;
                break;
            case "防守_城市":
                Type.spriteName = FieldTypeSpriteName3;
                break;
            default:
                break;
        }

        // Every object that the card creator returns is set to AnimVect_1 scale, not only the
        // cards created in this call.
        foreach (GameObject card in _CardSmallCreator.GetAll())
        {
            card.transform.localScale = GameSetting.AnimVect_1;
        }

        // Main is scaled only after the current frame ends, one frame after the cards are set up.
        yield return new WaitForEndOfFrame();

        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    void OnDestroy()
    {
        // Only cards tagged IsOppInfo are cached. The tag is removed first, so a reused card does
        // not carry it into another view.
        foreach (GameObject item in _CardSmallCreator.GetAll().FindAll(new System.Predicate<GameObject>(s => { return s.GetProp<bool>("IsOppInfo"); })))
        {
            item.RemoveProp("IsOppInfo");
            _CardSmallCreator.Cache(item.name);
        }
    }

    IEnumerator Close_Click()
    {
        // The wait below matches the 0.25 s tween, so the OppInfo objects are removed only after
        // the shrink animation finishes.
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");

        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("OppInfo").RemoveAll();
    }

    #region Create

    void OnOppInfoButtonCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(240, 200);
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80, 60));
        // The close button calls Close_Click by name.
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
    }

    /// <summary>
    /// Boxes "1" to "3" form the front row at y -125 and boxes "4" to "6" form the back row at y
    /// 65, with x set to 180, 0 and -180 within each row. Any other name gets no position or row
    /// flag.
    /// </summary>
    void OnOppInfoCardBoxCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(180, -125);
                go.SetProp("IsFront", true);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, -125);
                go.SetProp("IsFront", true);
                break;
            case "3":
                go.transform.localPosition = new Vector3(-180, -125);
                go.SetProp("IsFront", true);
                break;
            case "4":
                go.transform.localPosition = new Vector3(180, 65);
                go.SetProp("IsBehind", true);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, 65);
                go.SetProp("IsBehind", true);
                break;
            case "6":
                go.transform.localPosition = new Vector3(-180, 65);
                go.SetProp("IsBehind", true);
                break;
            default:
                break;
        }

        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        // Convert.ToInt32 throws a FormatException if the box name is not numeric.
        go.SetProp("Position", System.Convert.ToInt32(go.name));
    }

    /// <summary>
    /// Tile boxes use the same six coordinates as the card boxes, so each tile sits over its card
    /// slot.
    /// </summary>
    void OnOppInfoTileBoxCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(180, -125);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, -125);
                break;
            case "3":
                go.transform.localPosition = new Vector3(-180, -125);
                break;
            case "4":
                go.transform.localPosition = new Vector3(180, 65);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, 65);
                break;
            case "6":
                go.transform.localPosition = new Vector3(-180, 65);
                break;
            default:
                break;
        }
        // With its collider disabled, a tile box does not take clicks.
        go.GetComponent<BoxCollider>().enabled = false;
        go.SetProp("Position", System.Convert.ToInt32(go.name));
    }

    #endregion

    /// <summary>
    /// Takes the first CardLite under the clicked box and returns if there is none or it has no
    /// Data. If the data is one of the four character types and has equipment, it opens
    /// BattleRoleDetailRO anchored to this panel and passes the equipment item. Otherwise it opens
    /// CardDetailRO anchored to the card itself.
    /// </summary>
    void CardBox_Click()
    {
        CardLite_MB cardLite = this.GetSender().GetComponentInChildren<CardLite_MB>();
        if (cardLite == null)
        {
            return;
        }
        object data = cardLite.GetProp("Data");
        if (data == null)
        {
            return;
        }

        if (data is DLevelCharacter && !string.IsNullOrEmpty((data as DLevelCharacter).Equipment))
        {
            this.GetCrtr("BattleRoleDetailRO").Add("TargetTransform", this.transform, "CardData", data, "ItemData", BaseDataHelper.GetItem((data as DLevelCharacter).Equipment));
        }
        else if (data is DChallengeCharacter && !string.IsNullOrEmpty((data as DChallengeCharacter).Equipment))
        {
            this.GetCrtr("BattleRoleDetailRO").Add("TargetTransform", this.transform, "CardData", data, "ItemData", BaseDataHelper.GetItem((data as DChallengeCharacter).Equipment));
        }
        else if (data is DChallengeEnemyCharacter && !string.IsNullOrEmpty((data as DChallengeEnemyCharacter).Equim))
        {
            this.GetCrtr("BattleRoleDetailRO").Add("TargetTransform", this.transform, "CardData", data, "ItemData", BaseDataHelper.GetItem((data as DChallengeEnemyCharacter).Equim));
        }
        else if (data is DBossRole && !string.IsNullOrEmpty((data as DBossRole).Equiment))
        {
            this.GetCrtr("BattleRoleDetailRO").Add("TargetTransform", this.transform, "CardData", data, "ItemData", BaseDataHelper.GetItem((data as DBossRole).Equiment));
        }
        else
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", cardLite.transform, "Data", data);
        }
    }
}
