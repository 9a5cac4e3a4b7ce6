/*
 * Shows a list of activities. On start it reads the Data list and, if the list has entries, fills
 * a table one item per frame through the "ActivityItem" creator. Close_Click shrinks the panel,
 * removes it through the "Activity" creator and then calls the optional Close callback.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using GameSeed.Communication.Common;

using System;
using GameSeed.Framework;
using ZGC.Data.Main;

public class Activity_MB : MonoBehaviour
{
    public GameObject Main;

    private GamePRFCreator _ItemCreator;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _ItemCreator = this.GetCrtr("ActivityItem");
    }

    private void Start()
    {
        // The panel starts at AnimVect_1, and Close_Click later tweens it to AnimVect_0.
        Main.transform.localScale = GameSetting.AnimVect_1;

        var list = this.GetProp<List<DPlayerActivity>>("Data");

        // A null or empty list leaves the panel without items and starts no coroutine.
        if (list == null)
            return;
        if (list.Count == 0)
            return;

        // Stopping the coroutine by name first means only one string-started CreateActivityItem
        // runs at a time.
        StopCoroutine("CreateActivityItem");
        StartCoroutine("CreateActivityItem", list);
    }

    #region Button

    private IEnumerator Close_Click()
    {
        GSTweenExtends.ScaleTo(Main, "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");

        // Waits as long as the tween, so the removal and the callback come after the shrink has
        // finished.
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("Activity").RemoveAll();

        var close = this.GetProp<Action>("Close");
        if (close != null)
            close.Invoke();
    }


    #endregion

    private void OnActivityButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            // Only a child named "Close" is configured here; any other button keeps its defaults.
            case "Close":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240, 310);
                go.SetProp("Size", new Vector3(80, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;

        }
    }

    private void OnActivityItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    private IEnumerator CreateActivityItem(List<DPlayerActivity> list)
    {
        // Clears earlier items and waits a frame before adding. After that, one item is added per
        // frame, and the table is repositioned after each one.
        _ItemCreator.RemoveAll();

        yield return new WaitForEndOfFrame();

        foreach (DPlayerActivity item in list)
        {
            _ItemCreator.Add("Data", item);

            _ItemCreator.Parent.GetComponent<UITable>().repositionNow = true;

            yield return new WaitForEndOfFrame();
        }
    }
}
