/*
 * Shows a popup grid of player character boxes. OnDataChange fills CardPopupCardBox items from a
 * list and pads the grid with empty boxes. Each filled box gets a CardLite placed inside it and
 * flagged IsCardPopup. Clicking a filled box stores its character in GameData.DPlayerCharacter and
 * invokes the Action kept in the Comfirm_Click property. Close shrinks the popup and removes it;
 * on destroy, the flagged CardLite objects are unflagged and returned to their creator's cache.
 */
using System.Collections;
using System.Collections.Generic;
using ZGC.Data.Main;
using UnityEngine;
using System;

public class CardPopup_MB : MonoBehaviour
{
    #region InspectorField

    public GameObject Main;
    public UILabel Label;

    #endregion

    #region Field

    private GamePRFCreator _CardBoxCreator;
    private GamePRFCreator _CardCreator;

    #endregion

    #region UnityMethod (+)

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        this._CardBoxCreator = this.GetCrtr("CardPopupCardBox");
        this._CardCreator = this.GetCrtr("CardLite");
    }

    void Start()
    {
        this.Main.transform.localScale = GameSetting.AnimVect_1;
    }

    void OnDestroy()
    {
        // Only cards created for this popup carry IsCardPopup, so CardLite objects used elsewhere
        // are not cached here.
        List<GameObject> SmallCardList = this._CardCreator.GetAll().FindAll(item => item.GetProp<bool>("IsCardPopup"));

        foreach (GameObject Item in SmallCardList)
        {
            Item.RemoveProp("IsCardPopup");
            this._CardCreator.Cache(Item.name);
        }
    }

    #endregion

    #region UIEvents (+)

    private IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");

        // The wait matches the 0.25 s scale animation, so the popup is removed only after it has
        // shrunk.
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("CardPopup").RemoveAll();
    }

    #endregion

    #region Events

    void OnCardPopupButtonCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(240f, 190f);
        go.SetProp("Text", "X");
        go.SetProp("Size", new Vector3(80f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "Close_Click";
    }

    #endregion

    #region OnPropertyChange

    IEnumerator OnDataChange()
    {
        List<DPlayerCharacter> PlayerCharacterList = this.GetProp<List<DPlayerCharacter>>("Data");

        // The box count is at least 8 and is otherwise rounded up to a multiple of 4: 3 characters
        // give 8, and 9 give ceil(2.25)*4 = 12.
        int Count = PlayerCharacterList.Count;
        if (Count < 8) { Count = 8; }
        else { Count = Mathf.CeilToInt(PlayerCharacterList.Count / 4f) * 4; }

        this._CardBoxCreator.RemoveAll();

        yield return new WaitForEndOfFrame();

        for (int i = 0; i < Count; i++)
        {
            // Boxes past the end of the list are added without Data and stay empty.
            if (i < PlayerCharacterList.Count) { this._CardBoxCreator.Add("Data", PlayerCharacterList[i]); }
            else { this._CardBoxCreator.Add(); }
        }

        this._CardBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;

        foreach (GameObject CardItem in this._CardCreator.GetAll())
        {
            CardItem.transform.localScale = GameSetting.AnimVect_1;
        }
    }

    void OnCaptionChange()
    {
        this.Label.text = this.GetProp<string>("Caption");
    }

    void OnCardPopupCardBoxCreate(GameObject go)
    {
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
        go.GetOrAddC<UIDragPanelContents>();

        object Data = go.GetProp("Data");

        if (Data != null)
        {
            // The creator's Parent is switched to this box before GetCache, so the CardLite is
            // placed inside the box it belongs to.
            this._CardCreator.Parent = go.GetComponent<CardBox_MB>().CardSmallContain;
            this._CardCreator.GetCache("Data", Data, "IsCardPopup", true);
        }
    }

    private void CardBox_Click()
    {
        GameObject Sender = this.GetSender();
        DPlayerCharacter Data = Sender.GetProp<DPlayerCharacter>("Data");

        // Padding boxes have no Data, so clicks on them do nothing.
        if (Data == null) { return; }

        GameData.DPlayerCharacter = Data;
        this.GetProp<Action>("Comfirm_Click").Invoke();
    }

    #endregion
}
