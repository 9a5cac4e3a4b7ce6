/*
 * Runs the window for retiring a character. It lists the items the character may leave behind,
 * then shows what was actually received. Init builds one tile and one empty item box for each
 * possible result of the character's Star, and it lays them out by count. Confirming posts IW_CC
 * with the character's ID. On success, the returned items fill the boxes in order. The handler
 * then waits for M_PI to report refreshed player info before it animates to the result panel.
 * After that, the Next button only returns to the previous view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.IW;

public class CharacterChange_MB : MonoBehaviour
{

    public GameObject Main;
    public GameObject Result;

    public UILabel MainDescription;
    public UISprite MainBG;

    public UILabel ResultDescription;

    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _CardLargeCreator;
    private GamePRFCreator _TileItemCreator;
    private GamePRFCreator _ItemBoxCreator;
    private GamePRFCreator _ItemCreator;

    /// <summary>
    /// Set by M_PI once the player-info update has finished. IW_CC waits on this flag before it
    /// switches panels.
    /// </summary>
    private bool _M_PI;

    /// <summary>
    /// Filled by OnCharacterChangeItemBoxCreate in creation order. IW_CC indexes it by result
    /// position, so it must hold at least as many boxes as the server returns items.
    /// </summary>
    private List<GameObject> _ItemBoxList = new List<GameObject>();

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
        _ButtonCreator = this.GetCrtr("CharacterChangeButton");
        _CardLargeCreator = this.GetCrtr("CharacterChangeCardLarge");
        _TileItemCreator = this.GetCrtr("CharacterChangeTileItem");
        _ItemBoxCreator = this.GetCrtr("CharacterChangeItemBox");
        _ItemCreator = this.GetCrtr("CharacterChangeItem");
    }

    private void Start()
    {
        Init();
        NavToMain();
    }

    private void OnCharacterChangeButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Prev":
                go.transform.localPosition = new Vector3(-255, 330);
                go.SetProp("Text", "返回");
                go.GetComponent<GSUIClick>().MethodName = "Prev_Click";
                break;
            case "Next":
                go.transform.localPosition = new Vector3(255, 330);
                go.SetProp("Text", "确定");
                go.GetComponent<GSUIClick>().MethodName = "Next_Click";
                break;
        }
    }

    private void Prev_Click()
    {
        this.Send("GoToPreView", GSSendType.Bubble);
    }

    private void Next_Click()
    {
        GameObject go = this.GetSender();
        // NavToResult sets "NavToView", so after the retirement this button closes the window
        // instead of asking again.
        if (go.GetProp<bool>("NavToView"))
        {
            this.Send("GoToPreView", GSSendType.Bubble);
            return;
        }
        GameMsgMgt.Instance.MsgStringQuestion(string.Format("您确定退隐武将 [ff1919]{0}[-] 吗？", GameData.DPlayerCharacter.Name), () =>
        {
            GameService.Instance.PostGame("IW_CC", GameData.DPlayerCharacter.ID);
        });
    }

    private void OnCharacterChangeCardLargeCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(0, 100);
        go.SetProp("Data", GameData.DPlayerCharacter);
    }

    private void OnCharacterChangeTileItemCreate(GameObject go)
    {
        go.GetOrAddC<GSUIClick>().MethodName = "Item_Click";
    }

    private void Item_Click()
    {
        GameObject sender = this.GetSender();
        this.GetCrtr("ItemDetailRO").Add("TargetTransform", sender.transform, "Data", BaseDataHelper.GetItem(sender.GetProp<string>("Data")));
    }

    private void Init()
    {
        List<string> result = CharacterHelper.GetCharacterChangeResultList(GameData.DPlayerCharacter.Star);
        // CacheAll followed by one GetCache per entry rebuilds the tile set from the creator's
        // cache for this character's result list.
        _TileItemCreator.CacheAll();
        foreach (string one in result)
        {
            _TileItemCreator.GetCache("Data", one);
        }
        _TileItemCreator.Parent.GetComponent<UITable>().repositionNow = true;
        // More than five entries need a second row, so the tiles move up to -155 and the
        // background grows to 200 tall. Otherwise the values are -185 and 150.
        if (result.Count > 5)
        {
            _TileItemCreator.Parent.transform.localPosition = new Vector3(_TileItemCreator.Parent.transform.localPosition.x, -155, _TileItemCreator.Parent.transform.localPosition.z);
            MainBG.transform.localScale = new Vector3(MainBG.transform.localScale.x, 200, MainBG.transform.localScale.z);
            MainDescription.transform.localPosition = new Vector3(MainDescription.transform.localPosition.x, -120, MainDescription.transform.localPosition.z);
        }
        else
        {
            _TileItemCreator.Parent.transform.localPosition = new Vector3(_TileItemCreator.Parent.transform.localPosition.x, -185, _TileItemCreator.Parent.transform.localPosition.z);
            MainBG.transform.localScale = new Vector3(MainBG.transform.localScale.x, 150, MainBG.transform.localScale.z);
            MainDescription.transform.localPosition = new Vector3(MainDescription.transform.localPosition.x, -150, MainDescription.transform.localPosition.z);
        }
        _ItemBoxCreator.CacheAll();
        foreach (string one in result)
        {
            // One empty box is made per possible result. Each creation adds the box to
            // _ItemBoxList.
            _ItemBoxCreator.GetCache();
        }
        _ItemBoxCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        // Centers the rows horizontally. For example, with 4 entries the tiles start at x =
        // -(4/2)*65 = -130 and the boxes start at x = 50 - (4*120-20)/2 = -180. This runs after
        // the y change above, so both axes are kept.
        _TileItemCreator.Parent.transform.localPosition = new Vector3((0 - result.Count / 2f) * 65, _TileItemCreator.Parent.transform.localPosition.y, _TileItemCreator.Parent.transform.localPosition.z);
        _ItemBoxCreator.Parent.transform.localPosition = new Vector3(50 - (result.Count * 120 - 20) / 2f, _ItemBoxCreator.Parent.transform.localPosition.y, _ItemBoxCreator.Parent.transform.localPosition.z);
    }

    private void NavToMain()
    {
        Result.transform.localScale = GameSetting.AnimVect_0;
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    private void NavToResult()
    {
        _ButtonCreator.Get("Prev").SetActive(false);
        _ButtonCreator.Get("Next").SetProp("NavToView", true);
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f);
        Result.ScaleTo("scale", GameSetting.AnimVect_1, "time", 0.25f, "delay", 0.2f, "easetype", "easeOutBack");
    }

    private void OnCharacterChangeItemBoxCreate(GameObject go)
    {
        _ItemBoxList.Add(go);
        go.GetComponent<GSUIClick>().MethodName = "ItemBox_Click";
    }

    private void ItemBox_Click()
    {
        GameObject go = this.GetSender();
        ItemSmall_MB itemSmall_MB = go.GetComponentInChildren<ItemSmall_MB>();
        if (itemSmall_MB == null)
        {
            return;
        }
        this.GetCrtr("ItemDetailRO").Add("TargetTransform", go.transform, "Data", itemSmall_MB.GetProp("Data"));
    }

    private IEnumerator IW_CC(GameSeed.Communication.Common.SocketCommand command)
    {
        DCharacterChangeResult result = ZGCJSONConverter.Instance.ConvertTo<DCharacterChangeResult>(command.Data);
        if (result.IsSuccess)
        {
            //物品栏
            for (int i = 0; i < result.List.Count; i++)
            {
                // The shared creator's Parent is moved to box i before each GetCache, so item i
                // goes into box i.
                _ItemCreator.Parent = _ItemBoxList[i].GetComponent<ItemBox_MB>().ItemContain;
                _ItemCreator.GetCache("Data", result.List[i]);
            }
            ResultDescription.text = result.List.Count > 0 ? "嘿嘿，该武将留下了以下物品给您！" : "该武将很懒，没有留下任何物品！";

            //等待后续角色信息下拉回来，然后跳转界面
            while (!_M_PI)
            {
                yield return new WaitForEndOfFrame();
            }

            NavToResult();
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(result.FailReason));
        }
        // Both cached entries are cleared whether the request succeeded or failed.
        GameData.DPlayerItem = null;
        GameData.DPlayerCharacter = null;
    }

    private IEnumerator M_PI(GameSeed.Communication.Common.SocketCommand command)
    {
        // Polls once per frame until the controller's update finishes, then releases the wait in
        // IW_CC.
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }
        _M_PI = true;
    }

    private void M_FPI(GameSeed.Communication.Common.SocketCommand command)
    {
        this.Send("M_PI", GSSendType.Immediate, command);
    }
}
