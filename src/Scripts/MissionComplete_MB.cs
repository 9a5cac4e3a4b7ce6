/*
 * Mission complete popup that lists the reward items and has a confirm button. Start scales Main
 * to full size and runs CreateMissionCompleteItem with the "Data" result. That method sets the
 * title and adds one item per reward, carrying its item number, quantity, index and list count,
 * and OnMissionCompleteItemCreate uses the count and index to space the items horizontally.
 * OK_Click sends Close_Click and then runs the optional "Close" action, and clicking an item opens
 * an item detail popup anchored to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Data.Base;
using ZGC.Data.Main;

public class MissionComplete_MB : MonoBehaviour{

    public GameObject Main;
    public UILabel Title;
    GamePRFCreator _ItemCreator;

    void Awake(){

        this.GetOrAddC<GameCMDListener>();
        _ItemCreator = this.GetCrtr("MissionCompleteItem");

    }
    
    void Start(){       

        Main.transform.localScale = GameSetting.AnimVect_1;
        StopCoroutine("CreateMissionCompleteItem");
        StartCoroutine("CreateMissionCompleteItem", this.GetProp<DMissionCompleteResult>("Data"));

    }
    
    //关闭界面
    IEnumerator Close_Click(){

        GSTweenExtends.ScaleTo(Main, new object[] { "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack" });
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("MissionComplete").RemoveAll();
    }
        
    void OK_Click(){

        this.Send("Close_Click");
        System.Action Close = this.GetProp<System.Action>("Close");
        // The "Close" action is optional; when it is null, nothing further runs.
        if (Close != null) { Close(); }

    }

    void OnMissionCompleteSButtonCreate(GameObject go){
        switch (go.name) {
            case "Next":
                go.SetProp("Text", "确定");
                go.transform.localPosition = new Vector3(0, -152.5f, 0);
                go.SetProp("Size", new Vector3(150f, 50f));
                go.GetComponent<GSUIClick>().MethodName = "OK_Click";
                break;
            default:
                break;
        }

    }

    void CreateMissionCompleteItem(DMissionCompleteResult dMissionCompleteResult){

        Title.text = dMissionCompleteResult.Mission;

        // Existing items are cleared first, so rebuilding the list never duplicates entries.
        _ItemCreator.RemoveAll();
        for (int i = 0; i < dMissionCompleteResult.List.Count; i++) {
            _ItemCreator.Add(new object[] {
                "Data", dMissionCompleteResult.List[i].ItemNr,
                "ListCount", dMissionCompleteResult.List.Count,
                "Index", i,
                "Qty", dMissionCompleteResult.List[i].Qty
            });
        }

    }

    void OnMissionCompleteItemCreate(GameObject go){

        int ListCount = go.GetProp<int>("ListCount");
        int Index = go.GetProp<int>("Index");
        
        // Handles lists of 1 to 3 items, placed 70 or 120 units from the centre. With 2 items,
        // index 0 goes to x = -70 and index 1 to x = 70; any other count keeps the position the
        // item was created with.
        switch (ListCount) {
            case 1:
                go.transform.localPosition = new Vector3(0f, 0f);
                break;
            case 2:
                if (Index == 0) {
                    go.transform.localPosition = new Vector3(-70f, 0f);
                    
                }else {
                    go.transform.localPosition = new Vector3(70f, 0f);
                }
                break;
            case 3:
                if (Index == 0) {
                    go.transform.localPosition = new Vector3(-120, 0f);
                    
                } else if (Index == 1) {
                    go.transform.localPosition = new Vector3(0f, 0f);
                    
                } else {
                    go.transform.localPosition = new Vector3(120f, 0f);
                    
                }
                break;

        }

        go.GetComponent<GSUIClick>().MethodName = "Item_Click";

    }

    void Item_Click() {

        var Sender = this.GetSender();
        // The detail popup is anchored at the clicked item's transform and shows the DItem stored
        // on it.
        this.GetCrtr("ItemDetailRO").Add(new object[] {
            "TargetTransform", Sender.transform,
            "Data", Sender.GetProp("DItem")
        });


    }
    
}
