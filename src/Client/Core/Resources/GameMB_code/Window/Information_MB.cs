/*
 * Plain window with a single full-width close button. Close_Click removes the "Information"
 * creator's objects at once, with no shrink animation or wait, and then runs the optional "Close"
 * callback.
 */
using System;
using UnityEngine;
using ZGC.Data;
using ZGC.Data.Base;

/// <summary>
/// Require PRF_ : Information
/// </summary>
public class Information_MB : MonoBehaviour
{
    public GameObject Main;

    public GameObject TopLeft;
    public GameObject BottomRight;


    #region Awake
    void Awake()
    {
    }
    #endregion
    #region Start
    void Start()
    {

    }

    void Close_Click()
    {
        this.GetCrtr("Information").RemoveAll();

        System.Action close = this.GetProp<System.Action>("Close");
        if (close != null)
            close();
    }

    #endregion

    #region OnXXCreate
    void OnInformationButtonCreate(GameObject go)
    {
        // Only a button named "Close" is configured; any other name keeps its prefab settings.
        switch (go.name)
        {
            case "Close":
                go.SetProp("Text", "关闭");
                go.transform.localPosition = new Vector3(0f, -440f);
                go.SetProp("Size", new Vector3(622f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
        }

    }
    #endregion
}
