/*
 * Shows the player's items in a padded grid with a caption and a close button. Awake gets one
 * creator for boxes and one for the items inside them. OnDataChange clears both and adds a box for
 * each slot, and each box's creation callback puts an item into that box when the box carries
 * data. Clicking a filled box stores its item in GameData.DPlayerItem and calls the
 * "Comfirm_Click" action held in this object's properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Data.Main;

public class ItemPopup_MB : MonoBehaviour{

    //在Prefab上指定
    public GameObject Main;
    public UILabel Label;
    GamePRFCreator _ItemBoxCreator;
    GamePRFCreator _ItemCreator;
    
    void Awake(){
                
        this.GetOrAddC<GameCMDListener>();
        _ItemBoxCreator = this.GetCrtr("ItemPopupItemBox");
        _ItemCreator = this.GetCrtr("ItemPopupItem");
    }
        
    
    // Use this for initialization
    void Start(){
        
        Main.transform.localScale = GameSetting.AnimVect_1;
        
    }
    
    //关闭界面
    IEnumerator Close_Click(){
        
        Main.ScaleTo(new object[] { "scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack" });
        // The 0.25 s wait equals the tween time, so the popup is removed only once the shrink has
        // finished.
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("ItemPopup").RemoveAll();
    }

    void OnItemPopupButtonCreate(GameObject go){
        
        go.transform.localPosition = new Vector3(240f, 160f);
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80f, 60f));
        
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
        
    }

    //窗口数据发生变化    
    IEnumerator OnDataChange(){

        List<DPlayerItem> list = this.GetProp<List<DPlayerItem>>("Data");
        
        int count = list.Count;
        // Pads the grid: fewer than 10 items still gives 10 boxes, otherwise the count rounds up
        // to a multiple of 5; for example 12 items gives ceil(2.4) * 5 = 15 boxes, the last 3 of
        // them empty.
        if (count < 10) {
            count = 10;
        }else {
            count = Mathf.CeilToInt(list.Count / 5f) * 5;
        }
        _ItemBoxCreator.RemoveAll();
        _ItemCreator.RemoveAll();

        yield return new WaitForEndOfFrame();
        for (int i = 0; i < count; i++) {
            
            if (i < list.Count) {
                _ItemBoxCreator.Add(new object[] { "Data", list[i] });
            }else {
                _ItemBoxCreator.Add(new object[0]);
            }

        }
        
        _ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

    }

    //标题发生变化
    void OnCaptionChange(){
        
        Label.text = this.GetProp<string>("Caption");
        
    }
      
    void OnItemPopupItemBoxCreate(GameObject go){
        
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
        
        go.GetOrAddC<UIDragPanelContents>();


        var Data = go.GetProp("Data");
        if (Data != null) {

            // The single item creator is pointed at this box's container before each Add, so the
            // new item is parented inside the box just created.
            _ItemCreator.Parent = go.GetComponent<ItemBox_MB>().ItemContain;
            _ItemCreator.Add(new object[] { "Data", Data });

        }
        
        
    }

    void ItemBox_Click(){
        
        GameObject Sender = this.GetSender();
        DPlayerItem DData = Sender.GetProp<DPlayerItem>("Data");
        // Padding boxes were added without Data, so clicks on them are ignored.
        if (DData == null) { return; }
        
        GameData.DPlayerItem = DData;
        this.GetProp<System.Action>("Comfirm_Click")();
        
    }

}
