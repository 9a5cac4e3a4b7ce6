/*
 * Runs a bonus panel with four tab buttons along the top and one content object per tab. The
 * creator callbacks place each tab, bind its click method, and capture each content object while
 * scaling it to zero. A tab click marks that tab Selected and shows only its own content by giving
 * it scale AnimVect_1. Start opens on the DayCheck tab, so all four content objects must already
 * be captured by then. Close_Click shrinks Main, removes the panel and invokes the optional Close
 * callback.
 */
using System.Xml.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 脚本缩写：Bonus_MB
/// </summary>
public class Bonus_MB : MonoBehaviour
{
    public GameObject Main;

    /// <summary>
    /// Creator for the four tab buttons; Selected walks all of them to clear the old highlight.
    /// </summary>
    GamePRFCreator _SButtonCreator;
    GameObject _VIPCheck;
    GameObject _DayCheck;
    GameObject _ArenaCheck;
    GameObject _OtherCheck;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _SButtonCreator = this.GetCrtr("BonusSButton");
    }

    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;
        _SButtonCreator.Get("DayCheck").GetComponent<GSUIClick>().Click();
    }

    IEnumerator Close_Click()
    {
        // The 0.25 s wait matches the tween time, so the panel is removed only after it has
        // visibly shrunk.
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("Bonus").RemoveAll();
        var Close = this.GetProp<Action>("Close");
        if (Close != null)
            Close();
    }

    void OnBonusButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Close":
                go.SetProp("Text", "X");
                go.transform.localPosition = new Vector3(240, 350);
                go.SetProp("Size", new Vector3(80, 60));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
        }
    }

    void OnBonusSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "DayCheck":
                // Tabs sit 140 units apart at x = -210, -70, 70 and 210, and each is 140 wide, so
                // neighbouring tabs touch edge to edge.
                go.transform.localPosition = new Vector3(-210, 280);
                go.SetProp("Text", "每日签到");
                go.GetComponent<GSUIClick>().MethodName = "DayCheck_Click";
                break;
            case "VIP":
                go.transform.localPosition = new Vector3(-70, 280);
                go.SetProp("Text", "VIP");
                go.GetComponent<GSUIClick>().MethodName = "VIP_Click";
                break;
            case "Arena":
                go.transform.localPosition = new Vector3(70, 280);
                go.SetProp("Text", "比武大会");
                go.GetComponent<GSUIClick>().MethodName = "Arena_Click";
                break;
            case "Other":
                go.transform.localPosition = new Vector3(210, 280);
                go.SetProp("Text", "其它");
                go.GetComponent<GSUIClick>().MethodName = "Other_Click";
                break;
        }
        // These lines run after the switch, so every button from this creator gets the same size,
        // including one with an unmatched name.
        go.SetProp("Size", new Vector3(140, 60));
        go.SetProp("TextSize", new Vector3(24f, 24f));
    }

    void DayCheck_Click()
    {
        Selected(this.GetSender());
        // Each tab handler sets all four scales, so switching from any tab hides the previous
        // content; only the clicked tab's content gets AnimVect_1.
        _VIPCheck.transform.localScale = GameSetting.AnimVect_0;
        _DayCheck.transform.localScale = GameSetting.AnimVect_1;
        _ArenaCheck.transform.localScale = GameSetting.AnimVect_0;
        _OtherCheck.transform.localScale = GameSetting.AnimVect_0;
    }

    void VIP_Click()
    {
        Selected(this.GetSender());
        _VIPCheck.transform.localScale = GameSetting.AnimVect_1;
        _DayCheck.transform.localScale = GameSetting.AnimVect_0;
        _ArenaCheck.transform.localScale = GameSetting.AnimVect_0;
        _OtherCheck.transform.localScale = GameSetting.AnimVect_0;
    }

    void Arena_Click()
    {
        Selected(this.GetSender());
        _VIPCheck.transform.localScale = GameSetting.AnimVect_0;
        _DayCheck.transform.localScale = GameSetting.AnimVect_0;
        _ArenaCheck.transform.localScale = GameSetting.AnimVect_1;
        _OtherCheck.transform.localScale = GameSetting.AnimVect_0;
    }

    void Other_Click()
    {
        Selected(this.GetSender());
        _VIPCheck.transform.localScale = GameSetting.AnimVect_0;
        _DayCheck.transform.localScale = GameSetting.AnimVect_0;
        _ArenaCheck.transform.localScale = GameSetting.AnimVect_0;
        _OtherCheck.transform.localScale = GameSetting.AnimVect_1;
    }

    void Selected(GameObject go)
    {
        // Clearing every tab before setting the sender leaves only the sender Selected among the
        // tabs.
        foreach (var SButton in _SButtonCreator.GetAll())
            SButton.SetProp("Selected", false);
        go.SetProp("Selected", true);
    }

    void OnBonusVIPCheckCreate(GameObject go)
    {
        _VIPCheck = go;
        // Content starts hidden at scale zero until its tab is clicked.
        go.transform.localScale = GameSetting.AnimVect_0;
    }

    void OnBonusDayCheckCreate(GameObject go)
    {
        _DayCheck = go;
        go.transform.localScale = GameSetting.AnimVect_0;
    }

    void OnBonusArenaCheckCreate(GameObject go)
    {
        _ArenaCheck = go;
        go.transform.localScale = GameSetting.AnimVect_0;
    }
    void OnBonusOtherCheckCreate(GameObject go)
    {
        _OtherCheck = go;
        go.transform.localScale = GameSetting.AnimVect_0;
    }
}
