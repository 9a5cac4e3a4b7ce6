/*
 * Drives an explore screen where the player places characters into six card boxes and spends
 * resources to explore once or ten times. Awake looks up three creators, and Start waits one frame
 * before restoring the last saved formation into the boxes. Every change to the boxes ends in
 * SetEnabled, which writes the formation's summed MaxAmount into GameData.FormationUsedAmount and
 * uses it to enable the two explore buttons. A single explore posts E_OT; its reply either offers
 * a battle, fought in the battle view or simulated locally with the win flag posted as E_BR, or
 * lists found items. A ten-time explore posts E_GB, whose reply runs ten local battles and posts
 * their tally as E_MT. Item results then lead through box draws to CheckBoss.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using GameSeed.Data;
using GameSeed.Communication.Common;


using ZGC.Data;
using ZGC.Data.Main;



/// <summary>
/// The six boxes are the only formation state: every card query re-reads them through the Card_1 to
/// Card_6 properties, not through a cached list.
/// </summary>
public class Explore_MB : MonoBehaviour
{
    /// <summary>
    /// Shown by OnExploreButtonCreate when the Multi button is built, with a sprite chosen by the
    /// player's IsVIP flag.
    /// </summary>
    public UISprite Vip;
    /// <summary>
    /// Builds the Clear, One and Multi buttons; SetEnabled later looks up One and Multi by name
    /// through it.
    /// </summary>
    private GamePRFCreator _ButtonCreator;
    /// <summary>
    /// Holds the six boxes named "1" to "6"; their names are the positions used when saving,
    /// loading and building the battle list.
    /// </summary>
    private GamePRFCreator _CardBoxCreator;
    /// <summary>
    /// One creator shared by all six boxes, so its Parent must be set to a box's container right
    /// before each GetCache.
    /// </summary>
    private GamePRFCreator _CardCreator;

    #region *.Awake()
    /// <summary>
    /// Runs before Start, so all three creators exist by the time LoadSetting and SetEnabled use
    /// them.
    /// </summary>
    void Awake()
    {
        gameObject.GetOrAddC<GameCMDListener>();

        _ButtonCreator = this.GetCrtr("ExploreButton");
        _CardBoxCreator = this.GetCrtr("ExploreCardBox");
        _CardCreator = this.GetCrtr("CardLite");
    }
    #endregion
    #region *.Start()
    /// <summary>
    /// Start is a coroutine here, which lets it wait before restoring the formation.
    /// </summary>
    IEnumerator Start()
    {
        // Waits until the end of the first frame, so the boxes and buttons made by the creators
        // exist when LoadSetting looks them up.
        yield return new WaitForEndOfFrame();

        LoadSetting();
    }
    #endregion
    #region *.OnDestroy()
    /// <summary>
    /// Returns every card made for the boxes to its creator's cache when this screen goes away.
    /// </summary>
    void OnDestroy()
    {
        _CardCreator.CacheAll();
    }
    #endregion

    #region ExploreButton
    /// <summary>
    /// Lays out each button by its object name; an unknown name gets no setup.
    /// </summary>
    void OnExploreButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Clear":
                go.transform.localPosition = new Vector3(-255, 330);
                go.SetProp("Text", "清空武将");
                go.SetProp("TextSize", new Vector3(24, 24));

                // Clicks are routed by method name, so Clear_Click, One_Click and Multi_Click must
                // keep these exact names.
                go.GetComponent<GSUIClick>().MethodName = "Clear_Click";
                break;
            case "One":
                go.transform.localPosition = new Vector3(-140, -190);
                go.SetProp("Text", "探索1次");
                go.GetComponent<GSUIClick>().MethodName = "One_Click";
                // Both explore buttons start disabled; only SetEnabled turns them on, once a
                // formation is placed and resources suffice.
                go.SetProp("Enabled", false);
                go.SetProp("Size", new Vector3(200, 60));
                break;
            case "Multi":
                go.transform.localPosition = new Vector3(110, -190);
                go.SetProp("Text", "探索10次");
                go.GetComponent<GSUIClick>().MethodName = "Multi_Click";
                go.SetProp("Enabled", false);
                go.SetProp("Size", new Vector3(260, 60));
                go.SetProp("TextOffset", new Vector3(25, 0));

                // The Vip sprite is shown only next to the ten-time button, and SetEnabled also
                // requires IsVIP for that button.
                this.SetActive(Vip, true);

                Vip.spriteName = !GameData.DPlayer.IsVIP ? "PI_I_6" : "PI_I_1";

                break;
        }
    }

    /// <summary>
    /// Caches every placed card, emptying all six boxes; SetEnabled then sums to zero and disables
    /// both explore buttons.
    /// </summary>
    void Clear_Click()
    {
        if (Card_1 != null) { _CardCreator.Cache(Card_1.name); }
        if (Card_2 != null) { _CardCreator.Cache(Card_2.name); }
        if (Card_3 != null) { _CardCreator.Cache(Card_3.name); }
        if (Card_4 != null) { _CardCreator.Cache(Card_4.name); }
        if (Card_5 != null) { _CardCreator.Cache(Card_5.name); }
        if (Card_6 != null) { _CardCreator.Cache(Card_6.name); }

        this.SetEnabled();
    }
    /// <summary>
    /// Saves the formation before validating, so it is kept even when validation stops the explore.
    /// </summary>
    void One_Click()
    {
        this.SaveSetting();
        // A non-empty string from the validator is a message to show; only an empty or null result
        // lets the explore go on.
        var str = GameDataValidate.Val_Explore_One();
        if (!string.IsNullOrEmpty(str))
        {
            GameMsgMgt.Instance.MsgStringInfo(str);
            return;
        }
        // The confirm text shows FormationUsedAmount, the sum SetEnabled last computed, such as
        // 250 for two cards with MaxAmount 100 and 150.
        GameMsgMgt.Instance.MsgStringQuestion(
             string.Format("确定使用 [ff1919]{0}[-] 粮草探索 [ff1919]1[-] 次？"
             , GameData.FormationUsedAmount),
             delegate
             {
                 // The reply to this post is handled by the E_OT method below.
                 GameService.Instance.PostGame("E_OT",
                                            new ZGC.Data.Explore.DExploreFormation()
                                            {
                                                List = this.DBattleCharacterList
                                            });
             }
             );
    }
    /// <summary>
    /// Same flow as One_Click, but the cost shown is ten times the formation sum, and the post is
    /// E_GB, whose reply leads to E_MT.
    /// </summary>
    void Multi_Click()
    {
        this.SaveSetting();
        var str = GameDataValidate.Val_Explore_Multi();
        if (!string.IsNullOrEmpty(str))
        {
            GameMsgMgt.Instance.MsgStringInfo(str);
            return;
        }
        GameMsgMgt.Instance.MsgStringQuestion(
             string.Format("确定使用 [ff1919]{0}[-] 粮草探索 [ff1919]10[-] 次？"
             , GameData.FormationUsedAmount * 10),
             delegate
             {
                 // The reply to this post is handled by E_GB, which runs ten local battles before
                 // posting E_MT.
                 GameService.Instance.PostGame("E_GB",
                                            new ZGC.Data.Explore.DExploreFormation()
                                            {
                                                List = this.DBattleCharacterList
                                            });
             }
             );
    }
    /// <summary>
    /// Builds the battle formation from the six boxes in order: each filled box adds its
    /// character's ID with front-behind and left-middle-right values taken from PositionToLMRFB of
    /// the box number, and empty boxes add nothing.
    /// </summary>
    List<DBattleCharacter> DBattleCharacterList
    {
        get
        {
            List<DBattleCharacter> list = new List<DBattleCharacter>();

            // A box counts as filled only when a card exists and its "Data" property holds a
            // character.
            var c1 = Card_1 == null ? null : Card_1.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
            if (c1 != null)
            {
                list.Add(new DBattleCharacter()
                         {
                             ID = c1.ID,
                             FrontBehind = GameDataHelper.PositionToLMRFB(1).FrontBehind,
                             LeftMiddleRight = GameDataHelper.PositionToLMRFB(1).LeftMiddleRight,

                         });
            }
            var c2 = Card_2 == null ? null : Card_2.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
            if (c2 != null)
            {
                list.Add(new DBattleCharacter()
                         {
                             ID = c2.ID,
                             FrontBehind = GameDataHelper.PositionToLMRFB(2).FrontBehind,
                             LeftMiddleRight = GameDataHelper.PositionToLMRFB(2).LeftMiddleRight,
                         });
            }
            var c3 = Card_3 == null ? null : Card_3.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
            if (c3 != null)
            {
                list.Add(new DBattleCharacter()
                         {
                             ID = c3.ID,
                             FrontBehind = GameDataHelper.PositionToLMRFB(3).FrontBehind,
                             LeftMiddleRight = GameDataHelper.PositionToLMRFB(3).LeftMiddleRight
                         });
            }

            var c4 = Card_4 == null ? null : Card_4.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
            if (c4 != null)
            {
                list.Add(new DBattleCharacter()
                         {
                             ID = c4.ID,
                             FrontBehind = GameDataHelper.PositionToLMRFB(4).FrontBehind,
                             LeftMiddleRight = GameDataHelper.PositionToLMRFB(4).LeftMiddleRight
                         });
            }

            var c5 = Card_5 == null ? null : Card_5.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
            if (c5 != null)
            {
                list.Add(new DBattleCharacter()
                         {
                             ID = c5.ID,
                             FrontBehind = GameDataHelper.PositionToLMRFB(5).FrontBehind,
                             LeftMiddleRight = GameDataHelper.PositionToLMRFB(5).LeftMiddleRight
                         });
            }

            var c6 = Card_6 == null ? null : Card_6.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
            if (c6 != null)
            {
                list.Add(new DBattleCharacter()
                         {
                             ID = c6.ID,
                             FrontBehind = GameDataHelper.PositionToLMRFB(6).FrontBehind,
                             LeftMiddleRight = GameDataHelper.PositionToLMRFB(6).LeftMiddleRight
                         });
            }
            return list;
        }
    }
    #endregion

    #region ExploreCardBox
    /// <summary>
    /// Boxes 1 to 3 sit in the upper row at y 160 marked IsFront, and boxes 4 to 6 in the lower row
    /// at y -40 marked IsBehind, each row at x -180, 0 and 180.
    /// </summary>
    void OnExploreCardBoxCreate(GameObject go)
    {
        switch (go.name)
        {
            case "1":
                go.transform.localPosition = new Vector3(-180, 160);

                go.SetProp("IsFront", true);
                go.SetProp("IsClick", true);
                break;
            case "2":
                go.transform.localPosition = new Vector3(0, 160);

                go.SetProp("IsFront", true);
                go.SetProp("IsClick", true);
                break;
            case "3":
                go.transform.localPosition = new Vector3(180, 160);

                go.SetProp("IsFront", true);
                go.SetProp("IsClick", true);
                break;
            case "4":
                go.transform.localPosition = new Vector3(-180, -40);

                go.SetProp("IsBehind", true);
                go.SetProp("IsClick", true);
                break;
            case "5":
                go.transform.localPosition = new Vector3(0, -40);

                go.SetProp("IsBehind", true);
                go.SetProp("IsClick", true);
                break;
            case "6":
                go.transform.localPosition = new Vector3(180, -40);

                go.SetProp("IsBehind", true);
                go.SetProp("IsClick", true);
                break;
        }

        // Set for every box, including one whose name matched no case.
        go.GetComponent<GSUIClick>().MethodName = "CardBox_Click";
    }
    /// <summary>
    /// Opens a character popup for the clicked box; on confirm the chosen character replaces any
    /// card already in that box.
    /// </summary>
    void CardBox_Click()
    {
        // The clicked box's name, "1" to "6", picks which box the confirm delegate fills.
        var cardBox = this.GetSender();
        var key = cardBox.name;

        var caption = "选择探索武将";
        // The popup lists only characters not already placed in any of the six boxes.
        var list = this.GetCharacterSelectList(key);

        // Arguments go to the popup as name and value pairs; the confirm delegate captures key and
        // cardBox from this click.
        this.GetCrtr("CardPopup").Add("Caption", caption,
                                      "Data", list,
                                      "Comfirm_Click", (System.Action)delegate
                        {
                            // Closes the popup before changing the boxes.
                            GameController.Controller.GetCrtr("CardPopup").Get().Send("Close_Click");

                            // Each case caches the box's old card first, so a box never holds two
                            // cards, then sets the shared creator's Parent to this box's container
                            // and makes a card from GameData.DPlayerCharacter.
                            switch (key)
                            {
                                case "1":
                                    if (this.Card_1 != null)
                                    {
                                        this._CardCreator.Cache(Card_1.name);
                                    }
                                    this._CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                                    this._CardCreator.GetCache("Data", GameData.DPlayerCharacter);
                                    break;
                                case "2":
                                    if (this.Card_2 != null)
                                    {
                                        this._CardCreator.Cache(Card_2.name);
                                    }
                                    this._CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                                    this._CardCreator.GetCache("Data", GameData.DPlayerCharacter);
                                    break;
                                case "3":
                                    if (this.Card_3 != null)
                                    {
                                        this._CardCreator.Cache(Card_3.name);
                                    }
                                    this._CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                                    this._CardCreator.GetCache("Data", GameData.DPlayerCharacter);
                                    break;
                                case "4":
                                    if (this.Card_4 != null)
                                    {
                                        this._CardCreator.Cache(Card_4.name);
                                    }
                                    this._CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                                    this._CardCreator.GetCache("Data", GameData.DPlayerCharacter);
                                    break;
                                case "5":
                                    if (this.Card_5 != null)
                                    {
                                        this._CardCreator.Cache(Card_5.name);
                                    }
                                    this._CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                                    this._CardCreator.GetCache("Data", GameData.DPlayerCharacter);
                                    break;
                                case "6":
                                    if (this.Card_6 != null)
                                    {
                                        this._CardCreator.Cache(Card_6.name);
                                    }
                                    this._CardCreator.Parent = cardBox.GetComponent<CardBox_MB>().CardSmallContain;
                                    this._CardCreator.GetCache("Data", GameData.DPlayerCharacter);
                                    break;
                            }
                            // Resets the scale of every card from the creator, not only the new
                            // one.
                            foreach(var x in this._CardCreator.GetAll())
                            {
                                x.transform.localScale = GameSetting.AnimVect_1;
                            }
                            // Recomputes the formation cost and button states after the change.
                            this.SetEnabled();
                        });
    }

    /// <summary>
    /// Reads the character in each of the six boxes once, then walks the player's whole character
    /// list.
    /// </summary>
    List<ZGC.Data.Main.DPlayerCharacter> GetCharacterSelectList(string key)
    {
        List<ZGC.Data.Main.DPlayerCharacter> list = new List<ZGC.Data.Main.DPlayerCharacter>();

        var c1 = Card_1 == null ? null : Card_1.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        var c2 = Card_2 == null ? null : Card_2.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        var c3 = Card_3 == null ? null : Card_3.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        var c4 = Card_4 == null ? null : Card_4.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
       

        var c5 = Card_5 == null ? null : Card_5.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
       

        var c6 = Card_6 == null ? null : Card_6.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
       
        

        // Skips any character whose ID matches a placed card; e.g. with IDs 5 and 9 placed, a list
        // of 5, 7, 9 and 12 yields 7 and 12.
        foreach (var x in GameData.DPlayer.CharacterList)
        {
            if (c1 != null && x.ID == c1.ID)
                continue;
            if (c2 != null && x.ID == c2.ID)
                continue;
            if (c3 != null && x.ID == c3.ID)
                continue;
            if (c4 != null && x.ID == c4.ID)
                continue;
            if (c5 != null && x.ID == c5.ID)
                continue;
            if (c6 != null && x.ID == c6.ID)
                continue;

            list.Add(x);
        }

        return list;
    }

    /// <summary>
    /// Each box property returns the first active CardLite_MB under its box, or null when the box
    /// holds none; GetComponentInChildren without arguments ignores inactive objects.
    /// </summary>
    CardLite_MB Card_1
    {
        get { return _CardBoxCreator.Get("1").GetComponentInChildren<CardLite_MB>(); }
    }
    CardLite_MB Card_2
    {
        get { return _CardBoxCreator.Get("2").GetComponentInChildren<CardLite_MB>(); }
    }
    CardLite_MB Card_3
    {
        get { return _CardBoxCreator.Get("3").GetComponentInChildren<CardLite_MB>(); }
    }
    CardLite_MB Card_4
    {
        get { return _CardBoxCreator.Get("4").GetComponentInChildren<CardLite_MB>(); }
    }
    CardLite_MB Card_5
    {
        get { return _CardBoxCreator.Get("5").GetComponentInChildren<CardLite_MB>(); }
    }
    CardLite_MB Card_6
    {
        get { return _CardBoxCreator.Get("6").GetComponentInChildren<CardLite_MB>(); }
    }
    /// <summary>
    /// Sets GameData.FormationUsedAmount and both explore button states from the current boxes.
    /// </summary>
    void SetEnabled()
    {
        // True when at least one box holds a card.
        bool enable =
            Card_1 != null ||
            Card_2 != null ||
            Card_3 != null ||
            Card_4 != null ||
            Card_5 != null ||
            Card_6 != null;

        // Reset before summing, so the total reflects only the cards placed now.
        GameData.FormationUsedAmount = 0;

        var c1 = Card_1 == null ? null : Card_1.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c1 != null)
        {
            GameData.FormationUsedAmount += c1.MaxAmount;
        }

        var c2 = Card_2 == null ? null : Card_2.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c2 != null)
        {
            GameData.FormationUsedAmount += c2.MaxAmount;
        }

        var c3 = Card_3 == null ? null : Card_3.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c3 != null)
        {
            GameData.FormationUsedAmount += c3.MaxAmount;
        }

        var c4 = Card_4 == null ? null : Card_4.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c4 != null)
        {
            GameData.FormationUsedAmount += c4.MaxAmount;
        }

        var c5 = Card_5 == null ? null : Card_5.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c5 != null)
        {
            GameData.FormationUsedAmount += c5.MaxAmount;
        }

        var c6 = Card_6 == null ? null : Card_6.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c6 != null)
        {
            GameData.FormationUsedAmount += c6.MaxAmount;
        }

        // Example: MaxAmount 100 and 150 give 250, so One is enabled when SoldierAmount is at
        // least 250.
        _ButtonCreator.Get("One").SetProp("Enabled",
                                       enable && GameData.DPlayer.SoldierAmount >= GameData.FormationUsedAmount);

        // With the same 250, Multi needs SoldierAmount of at least 2500 and a VIP player.
        _ButtonCreator.Get("Multi").SetProp("Enabled", enable &&
                                       GameData.DPlayer.SoldierAmount >= GameData.FormationUsedAmount * 10 && GameData.DPlayer.IsVIP);
    }



    /// <summary>
    /// Restores the saved formation: for each box, finds the saved entry for its position and
    /// places that character if the player still has it.
    /// </summary>
    void LoadSetting()
    {
        foreach (var x in _CardBoxCreator.GetAll())
        {
            // Box names must parse as integers; a non-numeric name throws here.
            var position = Convert.ToInt32(x.name);
            // A position with no saved entry stays empty.
            var sf = GameSetting.UserSetting.LastExplore.Find(f => f.Position == position);
            if (sf == null)
                continue;

            // A saved character ID no longer in the player's list is skipped, leaving that box
            // empty.
            var pc = GameData.DPlayer.CharacterList.Find(c => c.ID == sf.CharacterID);
            if (pc == null)
                continue;

            // Parent is set per box because the one creator serves all six boxes.
            _CardCreator.Parent = x.GetComponent<CardBox_MB>().CardSmallContain;
            _CardCreator.GetCache("Data", pc);
        }
        // Every created card gets the same scale once all boxes are filled.
        foreach (var x in _CardCreator.GetAll())
        {
            x.transform.localScale = GameSetting.AnimVect_1;
        }
        this.SetEnabled();
    }

    /// <summary>
    /// Writes one entry for each filled box, with its position 1 to 6 and character ID, replacing
    /// the stored LastExplore list, and then saves the user setting; LoadSetting reads this list
    /// back.
    /// </summary>
    void SaveSetting()
    {
        List<SFormation> list = new List<SFormation>();

        var c1 = Card_1 == null ? null : Card_1.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c1 != null)
        {
            list.Add(new SFormation()
            {
                Position = 1,
                CharacterID = c1.ID
            });
        }
        var c2 = Card_2 == null ? null : Card_2.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c2 != null)
        {
            list.Add(new SFormation()
            {
                Position = 2,
                CharacterID = c2.ID
            });
        }
        var c3 = Card_3 == null ? null : Card_3.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c3 != null)
        {
            list.Add(new SFormation()
            {
                Position = 3,
                CharacterID = c3.ID
            });
        }

        var c4 = Card_4 == null ? null : Card_4.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c4 != null)
        {
            list.Add(new SFormation()
            {
                Position = 4,
                CharacterID = c4.ID
            });
        }

        var c5 = Card_5 == null ? null : Card_5.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c5 != null)
        {
            list.Add(new SFormation()
            {
                Position = 5,
                CharacterID = c5.ID
            });
        }

        var c6 = Card_6 == null ? null : Card_6.GetProp<ZGC.Data.Main.DPlayerCharacter>("Data");
        if (c6 != null)
        {
            list.Add(new SFormation()
            {
                Position = 6,
                CharacterID = c6.ID
            });
        }

        GameSetting.UserSetting.LastExplore = list;
        GameController.Controller.SaveUserSetting();
    }

    #endregion

    #region SOCKET COMMAND

    /// <summary>
    /// Handles the single-explore reply: a battle in the reply offers three choices, and no battle
    /// shows the found items.
    /// </summary>
    void E_OT(SocketCommand command)
    {
        var result = 
                     ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<ZGC.Data.Explore.DExploreResult>(command.Data);
        // On failure the reason is parsed and shown, and no state is changed.
        if (result.IsSuccess)
        {
            // Stored even when null; a non-null battle is what selects the battle branch.
            GameData.DBattle = result.Battle;
            if (GameData.DBattle != null)
            {
                GameMsgMgt.Instance.MsgStringSQuestion("遇到敌人啦！解决他们会有奖励呀！",
                                                       "开始战斗",
                        delegate
                        {
                            // Clears every other battle-mode flag, so only the explore flag is set
                            // when the battle view opens.
                            GameData.BattleForLevel = false;
                            GameData.BattleForChallenge = false;
                            GameData.BattleForArena = false;
                            GameData.BattleForBoss = false;
                            GameData.BattleForExplore = true;

                            // Locked before switching to the battle view.
                            GameController.Controller.Lock("EnterBattle");

                            this.Send("GoToView", GSSendType.Upwards, "BattleView");
                        },
                        "快速战斗",
                        delegate
                        {
                            GameController.Controller.Lock("FastBattle");

                           // Fast battle runs locally: on each team-one action it auto-fights, on
                           // each action result it readies again, and at war end it records the
                           // outcome.
                           var battleMgt = new ZGC.Business.Battle.BattleMgt(GameData.DBattle);
                            battleMgt.Team1ActionEvent += new EventHandler<ZGC.Business.Battle.ActionEventArgs>(
                (s, e) =>
                {
                    battleMgt.AutoFight(battleMgt.Get队伍1ID());
                });
                            battleMgt.Team1ActionResultEvent += new EventHandler<ZGC.Business.Battle.ActionResultEventArgs>(
                (s, e) =>
                {
                    battleMgt.Ready(battleMgt.Get队伍1ID());
                });

                            battleMgt.Team1WarEndEvent += new EventHandler<ZGC.Business.Battle.WarEndEventArgs>(
                        (s, e) =>
                        {
                            // IsFast is set on the new result so later screens can tell a fast
                            // battle; E_BR reads IsWin from this object.
                            GameData.DPCBattleResult = new ZGC.Data.PC.DPCBattleResult() { IsWin = e.Data战斗结果.Result == ZGC.Data.DBattleCoreResult.Win };
                            GameData.DPCBattleResult.IsFast = true;

                            // Sends the win flag; the reply arrives in E_BR, which picks the win
                            // or lose view.
                            GameService.Instance.PostGame("E_BR", GameData.DPCBattleResult.IsWin);

                            // Released only at war end, pairing with the lock taken before the
                            // battle manager started.
                            GameController.Controller.UnLock("FastBattle");
                        });

                            battleMgt.Init();
                        },
                        "回避",
                        delegate
                        {
                        });
            }
            else
            {
                // No battle: shows the found items, and their close leads either to box draws or
                // to the boss check.
                this.GetCrtr("ExploreResult").Add(
                                           
                                            "Data", result.List,
                                            "Close",(System.Action) delegate
                                            {
                                                // Box draws are offered only when the BoxTips
                                                // setting is on and the list is non-empty; otherwise
                                                // the boss check runs directly.
                                                if (GameSetting.UserSetting.BoxTips &&
                                                result.List.Count > 0)
                                                {
                                                    this.CheckBox(result.List);
                                                }
                                                else
                                                {
                                                    this.CheckBoss();
                                                }
                                            });
            }
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(result.FailReason));
        }
    }

    /// <summary>
    /// Handles the reply to the fast battle result, routing to the win or lose view.
    /// </summary>
    IEnumerator E_BR(SocketCommand command)
    {
        //等待视图跳转
        yield return new WaitForEndOfFrame();

        // Kept in GameData for the views opened next.
        GameData.DExploreBattleResult =
            ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<ZGC.Data.Explore.DExploreBattleResult>(command.Data);

        if (GameData.DExploreBattleResult.IsSuccess)
        {
            // Uses the outcome stored before E_BR was posted, so GameData.DPCBattleResult must be
            // set by then.
            if (GameData.DPCBattleResult.IsWin)
            {
                this.Send("GoToView", GSSendType.Upwards, "BattleWinView");
            }
            else
            {
                this.Send("GoToView", GSSendType.Upwards, "BattleLoseView");
            }
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(GameData.DExploreBattleResult.FailReason));
        }
    }

    /// <summary>
    /// Handles the ten-time explore result with the same item list and close path as the no-battle
    /// branch of E_OT.
    /// </summary>
    void E_MT(SocketCommand command)
    {
        var result =
            ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<ZGC.Data.Explore.DExploreMulitiTimeResult>(command.Data);

        if (result.IsSuccess)
        {
            // Items from all ten runs arrive as one list and are shown in one result view.
            this.GetCrtr("ExploreResult").Add(

                 "Data", result.List,
                 "Close", (System.Action)delegate
                 {
                     if (GameSetting.UserSetting.BoxTips &&
                     result.List.Count > 0)
                     {
                         this.CheckBox(result.List);
                     }
                     else
                     {
                         this.CheckBoss();
                     }
                 }
                 );
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(result.FailReason));
        }
    }

    /// <summary>
    /// Handles the E_GB reply by fighting its battle ten times locally and posting the tally as
    /// E_MT.
    /// </summary>
    IEnumerator E_GB(SocketCommand command)
    {
        var result =
            ZGC.Data.ZGCJSONConverter.Instance.ConvertTo<ZGC.Data.Explore.DExploreGetBattleResult>(command.Data);
        if (result.IsSuccess)
        {
            // All ten runs start from this same battle data, each with its own BattleMgt.
            GameData.DBattle = result.Battle;
            int count = 10;
            List<bool> battleResult = new List<bool>();

            // Each run's war-end handler appends one win flag to battleResult.
            for (int i = 0; i < count; i++)
            {
                ///战斗逻辑
                var battleMgt = new ZGC.Business.Battle.BattleMgt(GameData.DBattle);
                battleMgt.Team1ActionEvent += new EventHandler<ZGC.Business.Battle.ActionEventArgs>(
                    (s, e) =>
                    {
                        battleMgt.AutoFight(battleMgt.Get队伍1ID());
                    });
                battleMgt.Team1ActionResultEvent += new EventHandler<ZGC.Business.Battle.ActionResultEventArgs>(
                    (s, e) =>
                    {
                        battleMgt.Ready(battleMgt.Get队伍1ID());
                    });

                battleMgt.Team1WarEndEvent += new EventHandler<ZGC.Business.Battle.WarEndEventArgs>(
                    (s, e) =>
                    {
                        battleResult.Add(e.Data战斗结果.Result == ZGC.Data.DBattleCoreResult.Win);
                    });

                // Starting each manager before the next is built; results may arrive in any order,
                // since only the win count is used.
                battleMgt.Init();
            }

            // Yields frame by frame until exactly ten results are recorded.
            while (battleResult.Count != count)
            {
                yield return new WaitForEndOfFrame();
            }
            // Example: seven true entries give win 7.
            int win = 0;
            foreach (var x in battleResult)
            {
                if (x)
                {
                    win += 1;
                }
            }

            // Amount is ten times the formation sum, e.g. 250 gives 2500, and Players is the size
            // of team one in the battle data.
            GameService.Instance.PostGame("E_MT",
                                          new ZGC.Data.Explore.DExploreMulitiTime()
                                          {
                                              Amount = GameData.FormationUsedAmount * count,
                                              Times = count,
                                              Players = GameData.DBattle.Team1.List.Count,
                                              Wins = win,
                                          });
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(result.FailReason));
        }
    }

    /// <summary>
    /// Refreshes the buttons, since their states depend on values in GameData.DPlayer.
    /// </summary>
    void M_PI(SocketCommand command)
    {
        this.SetEnabled();
    }

    /// <summary>
    /// Only marks the boss info as pending; CheckBoss shows it at the end of the next result flow.
    /// </summary>
    void BS_I(SocketCommand command)
    {
        GameData.NeedShowBossInfo = true;
    }
    #endregion

    #region Custom Func
    /// <summary>
    /// Scans the items for box items; when several are boxes, the last one's Nr and Qty are the
    /// ones kept.
    /// </summary>
    void CheckBox(List<ZGC.Data.PC.DBattleItem> itemList)
    {
        // Reset so a box from an earlier result does not carry over.
        _HasBox = false;
        // Items that are not boxes are skipped.
        foreach (var x in itemList)
        {
            var box = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(x.Nr) as ZGC.Data.Base.DBox;
            if (box == null)
            {
                continue;
            }
            // The draw counter restarts at zero for the found box.
            _Count = x.Qty;
            _Index = 0;
            _DBoxNr = x.Nr;
            _HasBox = true;
        }
        // No box goes straight to the boss check; otherwise draws begin.
        if (!_HasBox)
        {
            this.CheckBoss();
        }
        else
        {
            ShowDrawBox();
        }
    }

    /// <summary>
    /// Draw state shared by CheckBox and ShowDrawBox: _Count draws of box _DBoxNr, of which _Index
    /// are done.
    /// </summary>
    int _Count;
    int _Index;
    string _DBoxNr;
    bool _HasBox;
    /// <summary>
    /// Offers one draw per call and calls itself again when the draw view closes, ending in
    /// CheckBoss.
    /// </summary>
    void ShowDrawBox()
    {
        // Example with _Count 3: calls raise _Index to 1, 2 and 3, and the fourth call sees 3
        // equal 3 and runs the boss check; a Qty of 0 ends at once.
        if (_Index == _Count)
        {
            this.CheckBoss();
            return;
        }

        // Counted before the dialog, so a draw offer counts even if declined.
        _Index += 1;

        var box = ZGC.Business.Core.Helper.BaseDataHelper.GetItem(_DBoxNr) as ZGC.Data.Base.DBox;
        GameMsgMgt.Instance.MsgItemQuestion(
             box,
             string.Format("恭喜您获得 [2bba00]{0}[-] ，需要马上使用吗？", box.Name),
             delegate
             {
                 // Accepting opens the draw view, and its close offers the next draw.
                 this.GetCrtr("DrawBox").Add(
                                "Data", box,
                                "Close", (System.Action)delegate
                    {
                        this.ShowDrawBox();
                    }
                 );
             },
             delegate
             {
                 // Declining ends the draws at once and moves to the boss check.
                 this.CheckBoss();
             });
    }

    /// <summary>
    /// Shows boss info only when it is pending, exists and is not defeated.
    /// </summary>
    void CheckBoss()
    {
        if (GameData.NeedShowBossInfo && GameData.DBossInfo != null && !GameData.DBossInfo.IsDefeat)
        {
            this.GetCrtr("BossInfoLarge").Add("Data", GameData.DBossInfo);
            // Cleared after showing, so the info appears once per pending flag set by BS_I.
            GameData.NeedShowBossInfo = false;
        }
    }
    #endregion
}
