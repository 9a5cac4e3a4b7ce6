/*
 * Runs the login screen: places the username and password inputs and the register and login
 * buttons, and fills the inputs from saved login settings. Both button handlers build
 * GameData.DLoginUser, save its values, validate them, then post the register (R) or login (L)
 * request. The replies arrive in R and L. A successful register waits one second and runs
 * Login_Click with the same inputs. A successful login stores the player id and key values before
 * moving to the server view.
 */
using System.Collections;
using UnityEngine;
using GameSeed.Client.Core;
using ZGC.Data.Login;
using GameSeed.Communication.Common;

public class Login_MB : MonoBehaviour
{
    #region GameSeed

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        // Turns on BG2 of the BG object for this screen.
        this.GetCrtr("BG").Get().GetComponent<BG_MB>().BG2.SetActive(true);
    }

    private void Start()
    {
        LoadSetting();
    }

    #endregion

    #region GameSeed Callback

    private void OnLoginButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Regist":
                go.transform.localPosition = new Vector3(-125, -425);
                go.SetProp("Text", "注册");
                go.GetComponent<GSUIClick>().MethodName = "Regist_Click";
                break;
            case "Login":
                go.transform.localPosition = new Vector3(125, -425);
                go.SetProp("Text", "登录");
                go.GetComponent<GSUIClick>().MethodName = "Login_Click";
                break;
        }

        go.SetProp("Size", new Vector3(230, 60));
    }

    /// <summary>
    /// Only the password input gets IsPassword set; both inputs share the 350×60 size.
    /// </summary>
    private void OnLoginInputCreate(GameObject go)
    {
        switch (go.name)
        {
            case "UserName":
                go.transform.localPosition = new Vector3(-110, -285);
                break;
            case "Password":
                go.transform.localPosition = new Vector3(-110, -355);
                go.SetProp("IsPassword", true);
                break;
        }

        go.SetProp("Size", new Vector3(350, 60));
    }

    #endregion

    #region UI Callback

    /// <summary>
    /// Settings are saved before validation, so even rejected input is kept and LoadSetting fills
    /// it in next time.
    /// </summary>
    private void Regist_Click()
    {
        string userName = this.GetCrtr("LoginInput").Get("UserName").GetComponent<UIInput>().text;
        string password = this.GetCrtr("LoginInput").Get("Password").GetComponent<UIInput>().text;

        GameData.DLoginUser = new DLoginUser { Platform = GameData.PlatForm };

        GameDataHelper.SetKVValue(GameData.DLoginUser.Values, "Username", userName);
        GameDataHelper.SetKVValue(GameData.DLoginUser.Values, "Password", password);

        SaveSetting();

        string msg = GameDataValidate.Val_Login_UserName();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }

        msg = GameDataValidate.Val_Login_Password();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }

        GameService.Instance.PostLogin("R", GameData.DLoginUser);
    }

    /// <summary>
    /// Same steps as Regist_Click but posts L. R runs this again after a successful register, and
    /// it reads the current input text each time.
    /// </summary>
    private void Login_Click()
    {
        string userName = this.GetCrtr("LoginInput").Get("UserName").GetComponent<UIInput>().text;
        string password = this.GetCrtr("LoginInput").Get("Password").GetComponent<UIInput>().text;

        GameData.DLoginUser = new DLoginUser { Platform = GameData.PlatForm };

        GameDataHelper.SetKVValue(GameData.DLoginUser.Values, "Username", userName);
        GameDataHelper.SetKVValue(GameData.DLoginUser.Values, "Password", password);

        SaveSetting();

        string msg = GameDataValidate.Val_Login_UserName();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }

        msg = GameDataValidate.Val_Login_Password();
        if (!string.IsNullOrEmpty(msg))
        {
            GameMsgMgt.Instance.MsgStringInfo(msg);
            return;
        }

        GameService.Instance.PostLogin("L", GameData.DLoginUser);
    }

    #endregion

    #region Server Callback

    /// <summary>
    /// Register reply: on success it waits one second, then runs Login_Click; on failure it shows
    /// the parsed fail reason.
    /// </summary>
    private IEnumerator R(SocketCommand command)
    {
        var result = ZGCLoginJSONConverter.Instance.ConvertTo<DRegistResult>(command.Data);

        if (result.IsSuccess)
        {
            yield return new WaitForSeconds(1);
            this.Send("Login_Click");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgLogin.Parse(result.FailReason));
        }
    }

    private void L(SocketCommand command)
    {
        // CloseLogin runs before the result is read, on success and failure alike.
        GameService.Instance.CloseLogin();
        var result = ZGCLoginJSONConverter.Instance.ConvertTo<DLoginResult>(command.Data);

        if (result.IsSuccess)
        {
            GameData.PID = result.PID;
            GameData.KeyValueList = result.Values;

            this.Send("GoToView", GSSendType.Local, "ServerView");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgLogin.Parse(result.FailReason));
        }
    }
    #endregion

    /// <summary>
    /// Only non-empty saved values overwrite the inputs, so empty settings leave the inputs as they
    /// were.
    /// </summary>
    private void LoadSetting()
    {
        if (!string.IsNullOrEmpty(GameSetting.LoginSetting.UserName))
        {
            this.GetCrtr("LoginInput").Get("UserName").GetComponent<UIInput>().text = GameSetting.LoginSetting.UserName;
        }

        if (!string.IsNullOrEmpty(GameSetting.LoginSetting.Password))
        {
            this.GetCrtr("LoginInput").Get("Password").GetComponent<UIInput>().text = GameSetting.LoginSetting.Password;
        }
    }

    /// <summary>
    /// Reads both values back from DLoginUser's key-value list and writes them to the login
    /// settings before saving.
    /// </summary>
    private void SaveSetting()
    {
        GameSetting.LoginSetting.UserName = GameDataHelper.GetKVValue(GameData.DLoginUser.Values, "Username");
        GameSetting.LoginSetting.Password = GameDataHelper.GetKVValue(GameData.DLoginUser.Values, "Password");
        GameSetting.SaveLSetting();
    }
}
