/*
 * Mission dialog with a daily tab and a normal tab, each listing the DMissionInfo rows from the
 * dialog's Data list that match its IsDay flag. Start pops the dialog in and clicks the Day tab. A
 * tab click marks that tab selected, filters the list and starts the CreateMissionItem coroutine,
 * which clears the rows and adds one per frame. Awake records the scroll container's starting
 * position and clip range so that each added row can put the panel back to them. Clicking an award
 * opens an ItemDetailRO popup, and Close shrinks the dialog, clears the Mission creator and runs
 * the optional Close callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZGC.Data.Main;

public class Mission_MB : MonoBehaviour
{
    public GameObject Main;

    private GamePRFCreator _ItemCreator;
    private GamePRFCreator _TabCreator;
    private Vector3 _ItemContainPos;
    private Vector4 _ItemContainClipRange;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _ItemCreator = this.GetCrtr("MissionItem");
        _TabCreator = this.GetCrtr("MissionTab");
        // These are saved once, before any rows exist, and CreateMissionItem restores both after
        // every row so adding rows doesn't leave the panel scrolled away from its starting place.
        _ItemContainPos = _ItemCreator.Parent.transform.localPosition;
        _ItemContainClipRange = _ItemCreator.Parent.GetComponent<UIPanel>().clipRange;
    }

    void Start()
    {
        // Sets the dialog to the GameSetting.AnimVect_1 scale at start, and Close_Click shrinks it
        // back to AnimVect_0.
        Main.transform.localScale = GameSetting.AnimVect_1;
        // Calling Click on the Day tab's GSUIClick loads the daily list first.
        this._TabCreator.Get("Day").GetComponent<GSUIClick>().Click();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    IEnumerator Close_Click()
    {
        Main.ScaleTo(new object[] { "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack" });
        // Waits out the 0.25 s shrink before clearing, so the animation is seen.
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("Mission").RemoveAll();
        if (this.GetProp<System.Action>("Close") != null)
        {
            this.GetProp<System.Action>("Close")();
        }
    }

    void OnMissionButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Close":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240, 310);
                go.SetProp("Size", new Vector3(80, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
            default:
                break;
        }
    }

    #region 创建任务分类Tab

    /// <summary>
    /// 创建任务分类Tab
    /// </summary>
    void OnMissionTabCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Day":
                go.transform.localPosition = new Vector3(-142.5f, 240);
                go.SetProp("Text", "每日任务");
                go.SetProp("IsDay", true);
                break;
            case "Once":
                go.transform.localPosition = new Vector3(142.5f, 240);
                go.SetProp("Text", "普通任务");
                go.SetProp("IsDay", false);
                break;
        }
        go.SetProp("Size", new Vector3(275, 60));
        go.GetComponent<GSUIClick>().MethodName = "MissionTab_Click";
    }

    /// <summary>
    /// 任务分类Tab
    /// </summary>
    void MissionTab_Click()
    {
        GameObject go = this.GetSender();
        // Clicking the tab that is already selected does nothing, so its list is not rebuilt.
        if (go.GetProp<bool>("Selected"))
        {
            return;
        }
        this.Selected(go);

        List<DMissionInfo> missionInfoList = this.GetProp<List<DMissionInfo>>("Data").FindAll(i => i.IsDay == go.GetProp<bool>("IsDay"));

        if (missionInfoList == null)
        {
            return;
        }
        // An empty result clears the rows left from the other tab and stops any build that is
        // still adding them.
        if (missionInfoList.Count == 0)
        {
            StopCoroutine("CreateMissionItem");
            this._ItemCreator.RemoveAll();
            return;
        }

        // Stopping by name cancels a build from an earlier tab click, and it works because the
        // coroutine is also started by its string name.
        StopCoroutine("CreateMissionItem");
        StartCoroutine("CreateMissionItem", missionInfoList);
    }

    void Selected(GameObject go)
    {
        foreach (GameObject subGo in this._TabCreator.GetAll())
        {
            subGo.SetProp("Selected", false);
        }
        go.SetProp("Selected", true);
    }

    void OnMissionItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    IEnumerator CreateMissionItem(List<DMissionInfo> list)
    {
        this._ItemCreator.Parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0;
        this._ItemCreator.RemoveAll();
        // The end-of-frame waits after RemoveAll and after each Add spread the build over frames,
        // one row per frame.
        yield return new WaitForEndOfFrame();
        foreach (var item in list)
        {
            _ItemCreator.Add("Data", item);
            // repositionNow asks the UITable to restack the rows, whose heights vary with their
            // text.
            this._ItemCreator.Parent.GetComponent<UITable>().repositionNow = true;
            this._ItemCreator.Parent.GetComponent<UIPanel>().clipRange = _ItemContainClipRange;
            this._ItemCreator.Parent.transform.localPosition = _ItemContainPos;
            yield return new WaitForEndOfFrame();
        }
    }

    void OnMissionItemAwardCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "Item_Click";
    }

    void Item_Click()
    {
        GameObject go = this.GetSender();
        // Anchors the detail popup to the clicked award and passes it the award's DItem.
        this.GetCrtr("ItemDetailRO").Add("TargetTransform", go.transform, "Data", go.GetProp("DItem"));
    }

    #endregion

}
