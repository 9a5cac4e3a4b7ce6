/*
 * Info window listing copper, gold and honor. Each large item display is placed by its GameObject
 * name and given the base item looked up by the matching GameData item number. Close_Click shrinks
 * Main over 0.25 s, removes the "InfoCurrency" creator's objects only after the wait, then runs
 * the optional "Close" callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;

/// <summary>
/// Require PRF_ : InfoCurrency
/// </summary>
public class InfoCurrency_MB : MonoBehaviour
{
    public GameObject Main;


    //Awake
    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    #region Start
    void Start()
    {
        Main.transform.localScale = GameSetting.AnimVect_1;      
    }
    #endregion


    #region Close_Click
    IEnumerator Close_Click()
    {
        GSTweenExtends.ScaleTo(Main, "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("InfoCurrency").RemoveAll();

        System.Action close = this.GetProp<System.Action>("Close");
        if (close != null)
            close();
    }

    #endregion

    #region OnXXCreate
    void OnInfoCurrencyButtonCreate(GameObject go)
    {
        go.SetProp("Text", "X");
        go.transform.localPosition = new Vector3(240f, 175f);
        go.SetProp("Size", new Vector3(80f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
    }
    void OnInfoCurrencyItemLargeCreate(GameObject go)
    {
        // The three entries are stacked 115 units apart (80, -35, -150); names other than these
        // three keep their prefab position and get no Data.
        switch (go.name)
        {
            case "Copper":
                go.transform.localPosition = new Vector3(0f, 80f);
                go.SetProp("Data", BaseDataHelper.GetItem(GameData.COPPER_ITEM_NR));
                break;
            case "Gold":
                go.transform.localPosition = new Vector3(0f, -35f);
                go.SetProp("Data", BaseDataHelper.GetItem(GameData.GOLD_ITEM_NR));
                break;
            case "Honor":
                go.transform.localPosition = new Vector3(0f, -150f);
                go.SetProp("Data", BaseDataHelper.GetItem(GameData.HONOR_ITEM_NR));
                break;
        }
    }
    #endregion
}
