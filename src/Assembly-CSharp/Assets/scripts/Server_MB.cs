/*
 * Shows the server list, remembers the chosen server and starts login to it. Start builds one item
 * per entry of GameData.DServerList, and a separate item shows the last server saved in
 * LoginSetting. A click stores the server in GameData.DServer, saves it, locks "EnterMain" and
 * posts to the game service. M_L shows the reason and unlocks on a failed login, and M_NCP or M_CP
 * then open the create or main view.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSeed.Client;
using GameSeed.Data;
using GameSeed.Communication.Common;
using ZGC.Data;
using ZGC.Data.Main;
using ZGC.Data.Login;

// 分服
public class Server_MB : MonoBehaviour
{
    GamePRFCreator _ItemCreator;
    #region System
    void Awake () 
    {
        this.GetOrAddC<GameCMDListener>();
		this.GetCrtr("BG").Get().GetComponent<BG_MB>().BG2.SetActive(true);
        _ItemCreator = this.GetCrtr("ServerItem");
    }

    void Start()
    {
        StopCoroutine("CreateServerItem");
        StartCoroutine("CreateServerItem", GameData.DServerList);
    }
    #endregion

    #region ResponseUI
    void OnServerItemCreate(GameObject go)
    {
        go.GetOrAddC<UIDragPanelContents>();
        go.GetComponent<GSUIClick>().MethodName = "ServerItem_Click";
    }

    /// <summary>
    /// 创建服务器
    /// </summary>
    /// <param name="list"></param>
    void CreateServerItem(List<DServer> list)
    {
        // Old items are cleared first so a rerun does not duplicate entries; each item gets its
        // DServer as Data, which ServerItem_Click reads back.
        _ItemCreator.RemoveAll();
        foreach (DServer s in list)
        {
            _ItemCreator.Add("Data", s);
            _ItemCreator.Parent.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    void OnLastServerItemCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(0, -360);
        go.GetComponent<GSUIClick>().MethodName = "ServerItem_Click";
        if (!string.IsNullOrEmpty(GameSetting.LoginSetting.LastServer))
        {
            // The saved ID is looked up in the current list; if it is not there, the item keeps no
            // Data and GameData.DServer is left unchanged.
            DServer ds = GameData.DServerList.Find((s) => { return s.ID == GameSetting.LoginSetting.LastServer; });
            if (ds == null)
            {
                return;
            }
            GameData.DServer = ds;
            go.SetProp("Data", GameData.DServer);
        }
    }

    void ServerItem_Click()
    {
        GameObject obj = this.GetSender();
        object item = obj.GetProp("Data");
        // Items without Data, such as a last-server item whose server was not found, ignore the
        // click.
        if (item == null)
        {
            return;
        }
        GameData.DServer = (DServer)item;
        SaveSetting();
        // The lock stays in place until M_L reports a failure and releases it.
        GameController.Controller.Lock("EnterMain");
        GameService.Instance.PostGame(null);
    }

    #endregion

    #region Private
    /// <summary>
    /// 保存设置
    /// </summary>
    void SaveSetting()
    {
        GameSetting.LoginSetting.LastServer = GameData.DServer.ID;
        GameSetting.SaveLSetting();
    }
    #endregion

    #region SocketCommand

    void M_L(SocketCommand command)
    {
        DLoginResult dlr = ZGCJSONConverter.Instance.ConvertTo<DLoginResult> (command.Data);
        if(!dlr.IsSuccess)
        {
            GameService.Instance.CloseGame();
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(dlr.FailReason));
            GameController.Controller.UnLock("EnterMain");
            return;
        }
    }

    void M_NCP(SocketCommand command)
    {
        this.Send("GoToView", GSSendType.Current, "CreateView");
    }

    void M_CP(SocketCommand command)
    {
        // User settings are loaded for this player's ID before the main view opens.
        GameSetting.LoadUserSetting(GameData.DPlayer.ID.ToString());
        this.Send("GoToView", GSSendType.Current, "MainView");
    }
    #endregion
}
