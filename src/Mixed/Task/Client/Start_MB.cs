/*
 * Runs the startup sequence up to the point where the player can log in. Awake clears GameData,
 * attaches the command listener and turns on the second background. Start then loads every data
 * table and setting file, one per frame, and posts a version check. The G_RD reply either shows a
 * notice or goes straight to the version check. From there control goes to UpdateView, to
 * LoginView, or to an Android SDK login whose L reply loads ServerView.
 */
using System.Collections;
using System.Collections.Generic;
using GameSeed.Client.Core;
using GameSeed.Client.Core.UIController;
using GameSeed.Communication.Common;
using GameSeed.Collections;
using GameSeed.Data;
using UnityEngine;
using ZGC.Data.Login;
using ZGC.Data.Main;

public class Start_MB : MonoBehaviour
{
    void Awake()
    {
        // Reset runs first because every later step writes into GameData (contact data, server
        // list, PID and so on), so nothing from an earlier pass through this scene is carried
        // over.
        GameData.Reset();

        this.GetOrAddC<GameCMDListener>();

        GamePRFCreatorExtend.GetCrtr(this, "BG").Get().GetComponent<BG_MB>().BG2.SetActive(true);

    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Each load waits for the end of a frame first. The 16 data tables and 8 setting files
        // below are therefore parsed across 24 separate frames rather than in one long frame.
        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitBox(GameResource.GetTextFile("TextFile/Box"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitCard(GameResource.GetTextFile("TextFile/Card"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitChallengeAward(GameResource.GetTextFile("TextFile/ChallengeAward"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitDialog(GameResource.GetTextFile("TextFile/Dialog"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitEquim(GameResource.GetTextFile("TextFile/Equim"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitItem(GameResource.GetTextFile("TextFile/Item"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitJob(GameResource.GetTextFile("TextFile/Job"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitLevel(GameResource.GetTextFile("TextFile/Level"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitLevelupAmount(GameResource.GetTextFile("TextFile/LevelUpAmount"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitPlayerLevel(GameResource.GetTextFile("TextFile/PlayerLevel"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitScroll(GameResource.GetTextFile("TextFile/Scroll"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitSkill(GameResource.GetTextFile("TextFile/Skill"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitSkillDialog(GameResource.GetTextFile("TextFile/SkillDialog"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitSkillTree(GameResource.GetTextFile("TextFile/SkillTree"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitStory(GameResource.GetTextFile("TextFile/Story"));

        yield return new WaitForEndOfFrame();
        ZGC.Business.Core.Helper.BaseDataHelper.InitName(GameResource.GetTextFile("TextFile/Name"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitLevelSetting(GameResource.GetTextFile("TextFile/LevelSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitItemSetting(GameResource.GetTextFile("TextFile/ItemSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitCharacterSetting(GameResource.GetTextFile("TextFile/CharacterSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitEffectSetting(GameResource.GetTextFile("TextFile/EffectSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitTutorialSetting(GameResource.GetTextFile("TextFile/TutorialSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitSkillSetting(GameResource.GetTextFile("TextFile/SkillSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitLServerSetting(GameResource.GetTextFile("TextFile/LoginServerSetting"));

        yield return new WaitForEndOfFrame();
        GameSetting.InitCMDSetting(GameResource.GetTextFile("TextFile/CMDSetting"));

        yield return new WaitForEndOfFrame();
        // LoadLSetting runs only after all 24 files above have been initialised.
        GameSetting.LoadLSetting();

        yield return new WaitForEndOfFrame();
        // The version check is posted only once loading has finished. G_RD below has the same
        // command name and handles the reply.
        GameService.Instance.PostMain("G_RD", new DCheckVersion()
        {
            InnerVersion = GameData.INNER_VERSION,
            Platform = GameData.PlatForm
        });

        yield return new WaitForEndOfFrame();
    }


    void G_RD(SocketCommand command)
    {
        // The main connection is closed as soon as its reply arrives; nothing in this class posts
        // to it again.
        GameService.Instance.CloseMain();

        DRuntData dRuntData = ZGC.Data.Main.ZGCMainJSONConverter.Instance.ConvertTo<ZGC.Data.Main.DRuntData>(command.Data);

        GameData.ContactData = dRuntData.ContactData;
        GameData.ImformationLink = dRuntData.ImformationLink;

        // A null or empty Notice skips the popup. Otherwise CheckVersion runs only from the
        // notice's Close callback, so the player must dismiss the notice before any navigation
        // happens.
        if (string.IsNullOrEmpty(dRuntData.Notice))
        {
            CheckVersion(dRuntData);
        }
        else
        {
            GamePRFCreatorExtend.GetCrtr(this, "Notice").Add("Data", dRuntData.Notice, "Close",
                new System.Action(() =>
                {
                    CheckVersion(dRuntData);
                }));
        }
    }

    void CheckVersion(DRuntData dRuntData)
    {
        // Only the first entry of VersionList is kept. Any non-empty list sends the player to
        // UpdateView, and the server list is not stored on that path.
        if (dRuntData.VersionList.Count > 0)
        {
            GameData.DCheckVersionResult = dRuntData.VersionList[0];
            this.Send("GoToView", GSSendType.LoadView, "UpdateView");
        }
        else
        {
            CheckServerList(dRuntData);
        }
    }

    void CheckServerList(DRuntData dRunData)
    {
        GameData.DServerList = dRunData.ServerList;

        // Only the exact platform string "Gameseed" gets the in-game LoginView; every other
        // platform value goes through the Android SDK login.
        if ("Gameseed" == GameData.PlatForm)
            this.Send("GoToView", GSSendType.LoadView, "LoginView");
        else
        {
            CallAndroidLogin();
        }
    }

    void CallAndroidLogin()
    {
        // The SDK is called with "CallSdk" and the argument 2, and the callback then asks it for
        // "GetLoginData". An empty token starts the whole SDK call again, so this repeats until a
        // non-empty token comes back.
        GameAndroidSdk.Instance.CallAndroidSdk(new System.Action(() =>
        {
            string token = GameAndroidSdk.Instance.CallAndroidSdk<string>("GetLoginData");
            if (string.IsNullOrEmpty(token))
            {
                CallAndroidLogin();
            }
            else
            {
                // A fresh DLoginUser replaces any earlier one and carries the token as its single
                // AuthorizationCode value. The L reply handler below receives the result.
                GameData.DLoginUser = new DLoginUser() { Platform = GameData.PlatForm };
                GameData.DLoginUser.Values.Add(new KeyValue()
                {
                    Key = "AuthorizationCode",
                    Value = token
                });
                GameService.Instance.PostLogin("L", GameData.DLoginUser);
            }
        }),
            "CallSdk",
            new object[] { 2 }
            );
    }

    void L(SocketCommand command)
    {
        GameService.Instance.CloseLogin();
        DLoginResult dLoginResult = ZGC.Data.Login.ZGCLoginJSONConverter.Instance.ConvertTo<DLoginResult>(command.Data);

        // On success, PID and the returned key values are kept for later views and ServerView is
        // loaded. On failure, the reason code is turned into a message and the player stays on
        // this view.
        if (dLoginResult.IsSuccess)
        {
            GameData.PID = dLoginResult.PID;
            GameData.KeyValueList = dLoginResult.Values;
            this.Send("GoToView", GSSendType.LoadView, "ServerView");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgLogin.Parse(dLoginResult.FailReason));
        }
    }
}
