/*
 * Runs the arena bracket picker. When shown, it rebuilds one item per entry in
 * GameData.ArenaCategoryList. Clicking an enabled item stores its value in GameData.ArenaCategory,
 * and the Commit button is enabled only when GameDataValidate.Val_Arena_Commit returns an empty
 * message. Commit closes the popup and sends a GoToView request for ArenaView.
 */
using System;
using System.Collections;
using GameSeed.Client.Core;
using UnityEngine;

public class ArenaMatch_MB : MonoBehaviour
{
    public GameObject Main;

    private GamePRFCreator _ItemCreator;
    private GamePRFCreator _ButtonCreator;
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        this._ItemCreator = this.GetCrtr("ArenaMatchItem");
        this._ButtonCreator = this.GetCrtr("ArenaMatchButton");
    }
    void Start()
    {
        this.Main.transform.localScale = GameSetting.AnimVect_1;
        this.StopCoroutine("CreateArenaMatchItem");
        // Stopping the coroutine by name first means a second Start-like call cannot run two
        // builds at once.
        this.StartCoroutine("CreateArenaMatchItem");
    }
    IEnumerator Close_Click()
    {
        this.Main.ScaleTo("scale", GameSetting.AnimVect_0,
            "time", 0.25f,
            "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("ArenaMatch").RemoveAll();
        Action close = this.GetProp<Action>(("Close"));
        if (close != null)
        {
            close();
        }
    }
    void OnArenaMatchButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Close":
                {
                    go.SetProp("Text", "X");
                    go.transform.localPosition = new Vector3(240, 310);
                    go.SetProp("Size", new Vector3(80, 60));
                    go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                    break;
                }
            // Commit starts disabled; the end of CreateArenaMatchItem sets its real state.
            case "Commit":
                {
                    go.SetProp("Text", "确定");
                    go.transform.localPosition = new Vector3(0, -310);
                    go.SetProp("Size", new Vector3(480, 60));
                    go.GetComponent<GSUIClick>().MethodName = "Commit_Click";
                    go.SetProp("Enabled", false);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
    void OnArenaMatchItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "Item_Click";
        // Each item knows the category just below it through "PreData" (0 for the first), which is
        // passed with its own value when deciding whether it is enabled.
        go.SetProp("Enabled", GameDataHelper.GetArenaCategoryEnabled(go.GetProp<int>("Data"), go.GetProp<int>("PreData")));
        // The description is empty for categories that yield honour; otherwise it is a fixed
        // no-reward note.
        go.SetProp("Description", GameDataHelper.GetArenaCategoryHasHonor(go.GetProp<int>("Data")) ? string.Empty : "（没有收益）");
        // Zero means no category has been chosen yet, so no item is marked selected. Selected is
        // set after Enabled, so the selected sprite is not overwritten.
        if (GameData.ArenaCategory != 0)
        {
            go.SetProp("Selected", go.GetProp<int>("Data") == GameData.ArenaCategory);
        }
    }

    IEnumerator CreateArenaMatchItem()
    {
        this._ItemCreator.RemoveAll();
        // Old items are cleared and a frame end passes before new ones are added.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < GameData.ArenaCategoryList.Count; i++)
        {
            // For a list [100, 200], this adds (Data 100, PreData 0) and then (Data 200, PreData
            // 100).
            this._ItemCreator.Add("Data", GameData.ArenaCategoryList[i], "PreData", (i == 0 ? 0 : GameData.ArenaCategoryList[i - 1]));
        }

        (this._ItemCreator.Parent.GetComponent<UIGrid>()).repositionNow = true;
        RefreshCommitButton();
    }
    void Item_Click()
    {
        var go = this.GetSender();
        if (!go.GetProp<bool>("Enabled"))
        {
            return;
        }
        // Every item is deselected before the clicked one is selected, so at most one item shows
        // as selected.
        this._ItemCreator.GetAll().ForEach(item => item.SetProp("Selected", false));
        go.SetProp("Selected", true);
        GameData.ArenaCategory = go.GetProp<int>("Data");
        RefreshCommitButton();
    }
    void RefreshCommitButton()
    {
        // Commit is enabled exactly when validation returns null or an empty message.
        this._ButtonCreator.Get("Commit").SetProp("Enabled", string.IsNullOrEmpty(GameDataValidate.Val_Arena_Commit()));
    }
    void Commit_Click()
    {
        // Validation runs again at commit time, and a non-empty message is shown instead of
        // proceeding.
        var tips = GameDataValidate.Val_Arena_Commit();
        if (!string.IsNullOrEmpty(tips))
        {
            GameMsgMgt.Instance.MsgStringInfo(tips);
            return;
        }
        // Triggers the Close button's own click handling before requesting the ArenaView view.
        this._ButtonCreator.Get("Close").GetComponent<GSUIClick>().Click();
        this.Send("GoToView", GSSendType.Asynchronism, "ArenaView");
    }
}
