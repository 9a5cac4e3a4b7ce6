/*
 * Shows the detail of one arena battle log: a win or lose badge, then a small card for each
 * fighter on both sides and an equipment tile for each fighter that has one. Awake fetches six
 * creators, and Start fills them from the log in the "Data" property, self side first, then the
 * opponent side after a frame end. Each side has six card boxes and six tile boxes at the same
 * coordinates, named "1" to "6". Only the card boxes react to clicks, which open a card or role
 * detail popup. Close_Click shrinks the panel and then removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Client.Core;
using ZGC.Business.Core.Helper;
using ZGC.Data.Arena;
using ZGC.Data.Base;
using UnityEngine;
public class ArenaLogDetail_MB : MonoBehaviour
{
    public GameObject Main;
    public UISprite Win;
    public UISprite Lose;

    private GamePRFCreator _SCardBoxCreator;
    private GamePRFCreator _OCardBoxCreator;
    private GamePRFCreator _CardSmallCreator;
    private GamePRFCreator _STileBoxCreator;
    private GamePRFCreator _OTileBoxCreator;
    private GamePRFCreator _TileCreator;
    void Awake()
    {
        // Cards and tiles are not placed directly: the small card and tile creators are
        // re-parented into the numbered boxes from these per-side box creators.
        this._SCardBoxCreator = this.GetCrtr("ArenaLogDetailSelfCardBox");
        this._OCardBoxCreator = this.GetCrtr("ArenaLogDetailOppCardBox");
        this._CardSmallCreator = this.GetCrtr("ArenaLogDetailCardSmall");
        this._STileBoxCreator = this.GetCrtr("ArenaLogDetailSelfTileBox");
        this._OTileBoxCreator = this.GetCrtr("ArenaLogDetailOppTileBox");
        this._TileCreator = this.GetCrtr("ArenaLogDetailTile");
    }
    IEnumerator Start()
    {
        DPlayerArenaLog data = this.GetProp<DPlayerArenaLog>("Data");
        // The log's Result text is compared with a fixed winning string, so exactly one of Win and
        // Lose is shown; any other result, including null, shows Lose.
        this.Win.SetActive(data.Result == "胜利");
        this.Lose.SetActive(data.Result != "胜利");
        foreach (var playerArenaBattleRole in data.SelfList)
        {
            // The role's front/behind and left/middle/right values are turned into a slot number,
            // and its string form is the name of the box ("1" to "6").
            int pos = GameDataHelper.LMRFBToPosition(playerArenaBattleRole.FrontBehind, playerArenaBattleRole.LeftMiddleRight);
            // The card creator is shared by both sides, so its Parent has to be reassigned before
            // every Add, or the card lands in the box used last.
            this._CardSmallCreator.Parent = this._SCardBoxCreator.Get(pos.ToString());
            this._CardSmallCreator.Add("Data", playerArenaBattleRole);

            // Roles with no equipment get a card but no tile.
            if (string.IsNullOrEmpty(playerArenaBattleRole.Equim))
            {
                continue;
            }

            // Tiles go into the TileContain child of the box's TileBox_MB, not into the box
            // itself.
            this._TileCreator.Parent = this._STileBoxCreator.Get(pos.ToString()).GetComponent<TileBox_MB>().TileContain;
            this._TileCreator.Add("Data", BaseDataHelper.GetItem(playerArenaBattleRole.Equim));
        }


        // The opponent side is built only after the end of the frame in which the self side was
        // built.
        yield return new WaitForEndOfFrame();
        foreach (var playerArenaBattleRole in data.OpponentList)
        {
            int pos = GameDataHelper.LMRFBToPosition(playerArenaBattleRole.FrontBehind, playerArenaBattleRole.LeftMiddleRight);
            this._CardSmallCreator.Parent = this._OCardBoxCreator.Get(pos.ToString());
            this._CardSmallCreator.Add("Data", playerArenaBattleRole);

            if (string.IsNullOrEmpty(playerArenaBattleRole.Equim))
            {
                continue;
            }
            this._TileCreator.Parent = this._OTileBoxCreator.Get(pos.ToString()).GetComponent<TileBox_MB>().TileContain;
            this._TileCreator.Add("Data", BaseDataHelper.GetItem(playerArenaBattleRole.Equim));
        }

        yield return new WaitForEndOfFrame();
        // The panel is set to full scale only after both sides are filled and another frame end
        // has passed.
        Main.transform.localScale = GameSetting.AnimVect_1;
    }
    IEnumerator Close_Click()
    {
        // Shrinks the panel to AnimVect_0 over 0.25 s; the wait below has the same length, so the
        // panel is removed only once the shrink has finished.
        this.Main.ScaleTo("scale", GameSetting.AnimVect_0,
            "time", 0.25f,
            "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("ArenaLogDetail").RemoveAll();
    }
    void OnArenaLogDetailButtonCreate(GameObject go)
    {
        // Puts the close button at the panel's top right and binds it to Close_Click.
        go.transform.localPosition = new Vector3(240, 430);
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80, 60));
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
    }
    void OnArenaLogDetailSelfCardBoxCreate(GameObject go)
    {
        // Self slots 1–3 form the row at y −175 and slots 4–6 the row at y −365, running left to
        // right (x −180, 0, 180). A name outside "1"–"6" keeps its default position.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-180, -175);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, -175);
                break;
            case "3":
                go.transform.localPosition = new Vector3(180, -175);
                break;
            case "4":
                go.transform.localPosition = new Vector3(-180, -365);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, -365);
                break;
            case "6":
                go.transform.localPosition = new Vector3(180, -365);
                break;
        }
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        // The box name is stored as an int Position; a name that is not numeric makes
        // Convert.ToInt32 throw.
        go.SetProp("Position", Convert.ToInt32(go.name));
    }
    void OnArenaLogDetailOppCardBoxCreate(GameObject go)
    {
        // The opponent layout mirrors the self one: slot 1 is at x 180 rather than −180, and slots
        // 4–6 sit farther from the centre (y 295) than slots 1–3 (y 105), just as the self row 4–6
        // is farther down.
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(180, 105);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, 105);
                break;
            case "3":
                go.transform.localPosition = new Vector3(-180, 105);
                break;
            case "4":
                go.transform.localPosition = new Vector3(180, 295);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, 295);
                break;
            case "6":
                go.transform.localPosition = new Vector3(-180, 295);
                break;
        }
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        go.SetProp("Position", Convert.ToInt32(go.name));
    }
    void OnArenaLogDetailSelfTileBoxCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-180, -175);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, -175);
                break;
            case "3":
                go.transform.localPosition = new Vector3(180, -175);
                break;
            case "4":
                go.transform.localPosition = new Vector3(-180, -365);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, -365);
                break;
            case "6":
                go.transform.localPosition = new Vector3(180, -365);
                break;
        }
        // Tile boxes overlap the card boxes at the same coordinates, and with the collider
        // disabled they take no clicks themselves.
        go.GetComponent<BoxCollider>().enabled = false;
        go.SetProp("Position", Convert.ToInt32(go.name));
    }
    void OnArenaLogDetailOppTileBoxCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(180, 105);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, 105);
                break;
            case "3":
                go.transform.localPosition = new Vector3(-180, 105);
                break;
            case "4":
                go.transform.localPosition = new Vector3(180, 295);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, 295);
                break;
            case "6":
                go.transform.localPosition = new Vector3(-180, 295);
                break;
        }
        go.GetComponent<BoxCollider>().enabled = false;
        go.SetProp("Position", Convert.ToInt32(go.name));
    }
    void CardBox_Click()
    {
        // The clicked box holds at most the one card added in Start, so an empty slot has no
        // CardLite_MB and the click does nothing.
        CardLite_MB card = this.GetSender().GetComponentInChildren<CardLite_MB>();
        if (card == null)
        {
            return;
        }
        var data = card.GetProp("Data");
        if (data == null)
        {
            return;
        }
        // An arena role with equipment opens the combined role detail, anchored to this panel and
        // given both the card data and the equipment item. Any other data, or a role without
        // equipment, opens the plain card detail anchored to the card.
        if (data is DPlayerArenaBattleRole && !string.IsNullOrEmpty((data as DPlayerArenaBattleRole).Equim))
        {
            this.GetCrtr("BattleRoleDetailRO").Add("TargetTransform", this.transform, "CardData", data, "ItemData", BaseDataHelper.GetItem((data as DPlayerArenaBattleRole).Equim));
        }
        else
        {
            this.GetCrtr("CardDetailRO").Add("TargetTransform", card.transform, "Data", data);
        }
    }
}
