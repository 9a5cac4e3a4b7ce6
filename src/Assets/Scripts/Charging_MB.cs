/*
 * Lists charging combos and starts a purchase. Start posts C_GCL; its response converts the data
 * to DChargingCombo entries and rebuilds one item per entry, each wired to a button callback.
 * Picking an item remembers the combo in dChargingCombo and posts C_CCO with its ID and the stored
 * RefreshToken. A successful C_CCO response stores the returned RefreshToken and passes order and
 * player details to the Android SDK, unless the platform is Gameseed.
 */
using UnityEngine;
using ZGC.Data;
using ZGC.Data.Main;
using GameSeed.Communication.Common;
using System.Collections.Generic;

public class Charging_MB : MonoBehaviour
{
    private GamePRFCreator _ChargingItemCreator;

    /// <summary>
    /// Set by ChargingItem_Button_Click and read by CallAndroidPay, so the SDK call describes the
    /// combo picked last before the C_CCO response arrived.
    /// </summary>
    private DChargingCombo dChargingCombo;


    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _ChargingItemCreator = this.GetCrtr("ChargingItem");
    }

    private void Start()
    {
        GameService.Instance.PostGame("C_GCL");
    }

    private void CreateChargingCombo(List<DChargingCombo> dChargingComboList)
    { 
        // Existing items are removed first, so each C_GCL response fully replaces the list.
        _ChargingItemCreator.RemoveAll();

        foreach (var item in dChargingComboList)
        {
            _ChargingItemCreator.Add(
                new object[] 
                { 
                    "Data", item,
                    "Button_Click", new System.Action<DChargingCombo>(ChargingItem_Button_Click)
                }
            );

            // The grid is flagged for repositioning after each item is added.
            _ChargingItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    private void OnChargingItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
    }

    private void OnChargingItemAwardCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        // Award items are clickable and open a read-only item detail in Item_Click.
        go.GetComponent<GSUIClick>().MethodName = "Item_Click";
    }

    //################################
    //۩۩۩ GSUIClick Function

    private void Item_Click()
    {
        GameObject go = this.GetSender();

        // Anchors the detail view to the clicked award and passes its DItem property.
        this.GetCrtr("ItemDetailRO").Add(
            new object[] 
            {
                "TargetTransform", go.transform,
                "Data", go.GetProp("DItem")
            }
        );
    }

    private void ChargingItem_Button_Click(DChargingCombo data)
    {
        dChargingCombo = data;

        var dCreateChargingOrder = new DCreateChargingOrder
        {
            ComboID = data.ID
        };

        // The stored RefreshToken is copied into the order's key-value list.
        GameDataHelper.SetKVValue(dCreateChargingOrder.Values, "RefreshToken", GameDataHelper.GetKVValue(GameData.KeyValueList, "RefreshToken"));

        GameService.Instance.PostGame(
            "C_CCO",
            dCreateChargingOrder
        );
    }

    //################################
    //۞۞۞ GameMessageResponse Function

    private void C_GCL(SocketCommand command)
    {
        List<DChargingCombo> dChargingComboList = ZGCJSONConverter.Instance.ConvertTo<List<DChargingCombo>>(command.Data);

        StopCoroutine("CreateChargingCombo");
        StartCoroutine("CreateChargingCombo", dChargingComboList);
    }

    private void C_CCO(SocketCommand command)
    {
        DCreateChargingOrderResult dCreateChargingOrderResult = ZGCJSONConverter.Instance.ConvertTo<DCreateChargingOrderResult>(command.Data);

        if (dCreateChargingOrderResult.IsSuccess)
        {
            // On the Gameseed platform a successful order stops here without any SDK call.
            if(GameData.PlatForm == "Gameseed") return;
            CallAndroidPay(dCreateChargingOrderResult);
        }
    }

    private void CallAndroidPay(DCreateChargingOrderResult dCreateChargingOrderResult)
    {
        // The token returned with the order replaces the stored one before the SDK is called.
        GameDataHelper.SetKVValue(GameData.KeyValueList, "RefreshToken", GameDataHelper.GetKVValue(dCreateChargingOrderResult.Values, "RefreshToken"));

        // The arguments form one positional array, and the SDK reads them by position.
        GameAndroidSdk.Instance.CallAndroidSdk(
            "CallSdk",
            new object[]
            {
                3,
                dChargingCombo.Name,
                dChargingCombo.Money.ToString(),
                GameDataHelper.GetKVValue(dCreateChargingOrderResult.Values, "RedirectURL"),
                dChargingCombo.ID,
                GameData.DPlayer.Name,
                GameData.DPlayer.ID,
                GameData.PID,
                GameDataHelper.GetKVValue(dCreateChargingOrderResult.Values, "AccessToken"),
                dCreateChargingOrderResult.OrderID,
                "10",
                GameData.DServer.ID
            }
        );
    }
}
