/*
 * Shows an opponent's arena history: a rank header, numbered history tabs, and two six-slot grids
 * for the selected log's cards and equipment tiles. Each tab and slot box is set up by its
 * On...Create handler from its numeric name. Start clicks the first visible tab, so
 * HistroySelect_Click fills the grids, then scales the panel in. Close_Click shrinks the panel and
 * then removes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class ArenaOppInfo_MB : MonoBehaviour {

    public GameObject Main;
    public UILabel HistroyLabel;
    public UILabel Description;

    private GamePRFCreator _HistroyTabItemCreator;
    private GamePRFCreator _CardBoxCreator;
    private GamePRFCreator _CardSmallCreator;
    private GamePRFCreator _TileBoxCreator;
    private GamePRFCreator _TileCreator;

    void Awake() {
        this._HistroyTabItemCreator = this.GetCrtr("HistroyTabItem");
        this._CardBoxCreator = this.GetCrtr("ArenaOppInfoCardBox");
        this._CardSmallCreator = this.GetCrtr("ArenaOppInfoCardSmall");
        this._TileBoxCreator = this.GetCrtr("ArenaOppInfoTileBox");
        this._TileCreator = this.GetCrtr("ArenaOppInfoTile");
    }

    IEnumerator Start() {
        bool firstLog = false;

        // Tabs with a missing or empty log were hidden at creation, so firstLog is true only if a
        // usable log exists, and only the first one is clicked.
        foreach (GameObject item in this._HistroyTabItemCreator.GetAll()) {
            if (!item.activeSelf) {
                continue;
            }
            item.GetComponent<GSUIClick>().Click();
            firstLog = true;
            break;
        }

        // With no usable log the Description shows; otherwise the tab strip and both slot grids
        // show.
        this.Description.SetActive(!firstLog);
        this.HistroyLabel.SetActive(!firstLog);
        this._HistroyTabItemCreator.Parent.SetActive(firstLog);
        this.HistroyLabel.SetActive(firstLog);
        this._CardBoxCreator.Parent.SetActive(firstLog);
        this._TileBoxCreator.Parent.SetActive(firstLog);
        yield return new WaitForEndOfFrame();

        // 显示出动画
        this.Main.ScaleTo(new {
            scale = GameSetting.AnimVect_1, time = 0.25f, easetype = "easeOutBack"
        });
    }

    IEnumerator Close_Click() {
        // 隐藏出动画
        this.Main.ScaleTo(new {
            scale = GameSetting.AnimVect_0, time = 0.25f, easetype = "easeInBack"
        });
        // Waiting the same 0.25 s as the tween lets the shrink finish before the panel is removed.
        yield return new WaitForSeconds(0.25f);

        // 删除界面
        this.GetCrtr("ArenaOppInfo").RemoveAll();
    }

    /// <summary>
    /// The header gets the whole match record; ArenaRankInfo_MB's DArenaMatch branch shows its
    /// opponent fields.
    /// </summary>
    void OnArenaRankInfoCreate(GameObject go) {
        go.transform.localPosition = new Vector3(0, 205);
        go.SetProp("Data", GameData.DArenaMatch);
    }

    void OnArenaOppInfoButtonCreate(GameObject go) {
        go.transform.localPosition = new Vector3(240, 290);
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80, 60));
        // The click is routed by method name, so renaming Close_Click means updating this string.
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
    }

    void OnHistroyTabItemCreate(GameObject go) {
        go.transform.SetProp("Size", new Vector3(100, 60));
        go.SetProp("Text", go.name);
        go.GetComponent<GSUIClick>().MethodName = "HistroySelect_Click";

        // Tab names are 1-based numbers: tab "1" maps to List[0]. A non-numeric name makes
        // Convert.ToInt32 throw.
        int index = Convert.ToInt32(go.name) - 1;
        go.SetProp("Index", index);
        // The count test runs first so List[index] is never read out of range: with 2 logs, tab
        // "3" gives index 2, and 2 < 3 hides it.
        if (GameData.DArenaMatch.List.Count < index + 1 ||
            GameData.DArenaMatch.List[index].SelfList.Count == 0) {
            go.SetActive(false);
            return;
        }
        go.SetProp("Data", GameData.DArenaMatch.List[index]);
        go.SetActive(true);
    }

    void HistroySelect_Click() {
        GameObject selectedGo = this.GetSender();

        // Clicking the already selected tab does nothing, so the grids are not rebuilt.
        if (selectedGo.GetProp<bool>("Selected")) {
            return;
        }

        // 选中按钮
        this.SetSelected(selectedGo);

        foreach (var item in this._HistroyTabItemCreator
            .GetAll().Where(i => i.GetProp<bool>("Enabled")).ToList()) {
            item.SetProp("Selected", false);
        }
        selectedGo.SetProp("Selected", true);

        // 刷新左侧
        ZGC.Data.Arena.DPlayerArenaOppLog log = selectedGo.GetProp<ZGC.Data.Arena.DPlayerArenaOppLog>("Data");
        // Clears the previous tab's cards and tiles before the new log is laid out.
        this._CardSmallCreator.RemoveAll();
        this._TileCreator.RemoveAll();
        foreach (var item in log.SelfList) {
            // The slot number comes from the role's front/behind row and left/middle/right column
            // and is used as the name of the box to fill.
            int pos = GameDataHelper.LMRFBToPosition(item.FrontBehind, item.LeftMiddleRight);
            // Parent is repointed for every role so each card lands inside its own slot box's
            // container.
            this._CardSmallCreator.Parent = this._CardBoxCreator
                .Get(pos.ToString()).GetComponent<CardBox_MB>()
                .CardSmallContain;
            this._CardSmallCreator.Add(new { Data = item });

            if (string.IsNullOrEmpty(item.Equim)) {
                continue;
            }
            this._TileCreator.Parent = this._TileBoxCreator
                .Get(pos.ToString()).GetComponent<TileBox_MB>()
                .TileContain;
            this._TileCreator.Add(new { Data = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(item.Equim) });
        }
    }

    /// <summary>
    /// Clears Selected on every tab, then sets it on go alone.
    /// </summary>
    void SetSelected(GameObject go) {
        foreach (var item in this._HistroyTabItemCreator.GetAll()) {
            item.SetProp("Selected", false);
        }
        go.SetProp("Selected", true);
    }

    void OnArenaOppInfoCardBoxCreate(GameObject go) {
        // Boxes "1" to "3" form the row at y -225 and "4" to "6" the row at y -35, each running
        // from x 180 to -180. Other names keep their position.
        switch (go.name) {
            case "1":
                go.transform.localPosition = new Vector3(180f, -225f);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0f, -225f);
                break;
            case "3":
                go.transform.localPosition = new Vector3(-180f, -225f);
                break;
            case "4":
                go.transform.localPosition = new Vector3(180f, -35f);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0f, -35f);
                break;
            case "6":
                go.transform.localPosition = new Vector3(-180f, -35f);
                break;
            default:
                break;
        }

        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        go.SetProp("Position", Convert.ToInt32(go.name));
    }

    /// <summary>
    /// Tile boxes use the card boxes' coordinates, so each equipment tile sits at its card's slot.
    /// </summary>
    void OnArenaOppInfoTileBoxCreate(GameObject go) {
        switch (go.name) {
            case "1":
                go.transform.localPosition = new Vector3(180f, -225f);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0f, -225f);
                break;
            case "3":
                go.transform.localPosition = new Vector3(-180f, -225f);
                break;
            case "4":
                go.transform.localPosition = new Vector3(180f, -35f);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0f, -35f);
                break;
            case "6":
                go.transform.localPosition = new Vector3(-180f, -35f);
                break;
            default:
                break;
        }

        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
        go.SetProp("Position", Convert.ToInt32(go.name));
    }

    void CardBox_Click() {
        // An empty slot has no CardLite_MB child or no Data, and the click is ignored.
        CardLite_MB cardLite = this.GetSender().GetComponentInChildren<CardLite_MB>();
        if (cardLite == null) {
            return;
        }
        object data = cardLite.GetProp<object>("Data");
        if (data == null) {
            return;
        }
        // A role with equipment opens BattleRoleDetailRO showing card and item, anchored to this
        // panel's transform. Anything else opens CardDetailRO, anchored to the card itself.
        if (data is ZGC.Data.Arena.DPlayerArenaBattleRole && !string.IsNullOrEmpty(((ZGC.Data.Arena.DPlayerArenaBattleRole)data).Equim)) {
            this.GetCrtr("BattleRoleDetailRO").Add(new {
                TargetTransform = transform,
                CardData = data,
                ItemData = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(((ZGC.Data.Arena.DPlayerArenaBattleRole)data).Equim)
            });
        } else {
            this.GetCrtr("CardDetailRO").Add(new {
                TargetTransform = cardLite.transform,
                Data = data
            });
        }      
    }
}
