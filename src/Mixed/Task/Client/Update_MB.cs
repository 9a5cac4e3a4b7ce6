/*
 * Shows the installed version next to the newer one from GameData.DCheckVersionResult, with its
 * description. The update button opens that result's URL.
 */
using UnityEngine;
using GameSeed.Client.Core;
using GameSeed.Client.Core.UIController;
using GameSeed.Data;
using ZGC.Data.Main;

public class Update_MB : MonoBehaviour
{
    public UILabel Description;
    public UILabel NowVersion;
    public UILabel NewVersion;


    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        GamePRFCreatorExtend.GetCrtr(this, "BG").Get().GetComponent<BG_MB>().BG2.SetActive(true);
    }

    void Start()
    {
        NowVersion.text = GameData.OUTER_VERSION;
        // DCheckVersionResult is filled by Start_MB.CheckVersion before this view loads.
        NewVersion.text = GameData.DCheckVersionResult.Version;
        Description.text = GameDataHelper.ConvertSpaceToNewLine(GameData.DCheckVersionResult.Description);
    }

    void OnUpdateButtonCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(0, -390);
        go.SetProp("Text", "马上更新");
        go.GetComponent<GSUIClick>().MethodName = "Update_Click";
        go.SetProp("Size", new Vector3(180, 60, 0));
    }

    void Update_Click()
    {
        Application.OpenURL(GameData.DCheckVersionResult.URL);
    }
}
