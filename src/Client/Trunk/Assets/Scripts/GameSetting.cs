/*
 * Holds game-wide settings in static state. Read-only tables are filled by Init methods that
 * deserialize a string into a list, and Get methods search those lists. Login and user preference
 * objects are loaded from and saved to GSPrefs. Each Init must run before its matching lookup,
 * because every table starts out null. Both Load methods fall back to a default object when
 * loading fails or returns nothing, and LoadUserSetting also passes the music and sound flags to
 * GameAudio. The remaining members turn job names into codes, turn text length into animation
 * times and build tutorial formations from the player's characters.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ZGC.Business.Core.Helper;
using ZGC.Data.Main;
using ZGC.Data.Base;

using GameSeed.Communication.Core;

// GameSetting 静态类的全局性的游戏设置。
// 主要用来保存用户设置，单机配置信息
public static class GameSetting
{
    #region Animation Time

    /// <summary>
    /// The suffix is the value in hundredths, so AnimTime_125 holds 1.25 and AnimTime_005 holds
    /// 0.05.
    /// </summary>
    public const float AnimTime_005 = 0.05f;
    public const float AnimTime_010 = 0.10f;
    public const float AnimTime_015 = 0.15f;
    public const float AnimTime_020 = 0.20f;
    public const float AnimTime_025 = 0.25f;
    public const float AnimTime_030 = 0.30f;
    public const float AnimTime_050 = 0.50f;
    public const float AnimTime_075 = 0.75f;
    public const float AnimTime_100 = 1.00f;
    public const float AnimTime_125 = 1.25f;
    public const float AnimTime_150 = 1.50f;
    public const float AnimTime_175 = 1.75f;
    public const float AnimTime_200 = 2.00f;

    public static Vector3 AnimVect_0 = new Vector3(0.00f, 0.00f, 0.00f);
    public static Vector3 AnimVect_1 = new Vector3(1.00f, 1.00f, 1.00f);

    #endregion

    #region Level

    /// <summary>
    /// Only InitLevelSetting fills this list, so calling GetLevelSetting before it throws a
    /// NullReferenceException.
    /// </summary>
    private static List<SLevel> _LevelSetting;

    public static void InitLevelSetting(string data)
    {
        // Each call replaces the whole table rather than merging with the previous one.
        _LevelSetting = GSExtends.String2Object<List<SLevel>>(data);
    }

    public static SLevel GetLevelSetting(int level)
    {
        // Returns the first entry whose Level equals the argument, or the default value when no
        // entry matches.
        return _LevelSetting.Find(ls => ls.Level == level);
    }

    public static SSubLevel GetSubLevelSetting(SLevel level, string subLevel)
    {
        // Searches only the SubLevelList of the level passed in, so that level must be a found
        // entry and not the default from a failed lookup.
        return level.SubLevelList.Find(sls => sls.Name == subLevel);
    }

    #endregion

    #region Login 登录相关

    // 保存最近消息的登录参数
    public static SLogin LoginSetting { get; private set; }

    // 获取保存的登录数据
    public static void LoadLSetting()
    {
        try
        {
            // Reads from the fixed key "LoginSetting", which is the same key SaveLSetting writes.
            LoginSetting = GSPrefs.LoadObject<SLogin>("LoginSetting");
        }
        catch (System.Xml.XmlException xe)
        {
            // A save file that is not valid XML is deleted, so the next load does not fail on the
            // same file; the defaults below then take its place.
            System.IO.File.Delete(GSPrefs.SaveFilePath("LoginSetting"));
            LoginSetting = null;
        }
        catch (Exception)
        {
            LoginSetting = null;
        }

        // Covers both failure paths and a null result, so callers always receive a non-null
        // LoginSetting with empty strings.
        if (LoginSetting == null)
            LoginSetting = new SLogin() { UserName = string.Empty, Password = string.Empty, LastServer = string.Empty };
    }
    // 保存游戏登录数据
    public static void SaveLSetting()
    {
        try
        {
            GSPrefs.SaveObject<SLogin>("LoginSetting", LoginSetting);
        }
        catch { }
    }

    #endregion

    #region User 用户相关

    public static SUser UserSetting { get; private set; }
    
    /// <summary>
    /// User settings are stored under a key the caller supplies, so each key keeps its own
    /// preferences; SaveUserSetting must be given the same key.
    /// </summary>
    public static void LoadUserSetting(string key)
    {
        try
        {
            UserSetting = GSPrefs.LoadObject<SUser>(key);
        }
        catch (System.Xml.XmlException xe)
        {
            System.IO.File.Delete(GSPrefs.SaveFilePath(key));
            UserSetting = null;
        }
        catch (Exception) {
            UserSetting = null;
        }

        // The defaults turn music, sound and tips on, opponent info off, set scroll positions to
        // zero and use empty key lists, so later code can add to the lists directly.
        if (UserSetting == null)
            UserSetting = new SUser {
                Music = true,
                Sound = true,
                BoxTips = true,
                CharacterTips = true,
                LastFormation = new List<SFormation>(),
                LastExplore = new List<SFormation>(),
                Dialog = true,
                OppInfo = false,
                LastLevelLarge = 0,
                LevelLargeScroll = 0.00f,
                LevelSmallScroll = 0.00f,
                TutorialKeys = new List<string>(),
                StoryKeys = new List<string>(),
                ActivityKeys = new List<string>()
            };

        // This runs on every path, so audio always follows the loaded or default flags;
        // GameAudio.Instance must already exist at this point.
        GameAudio.Instance.AllowPlayMusic = UserSetting.Music;
        GameAudio.Instance.AllowPlaySound = UserSetting.Sound;
    }

    public static void SaveUserSetting(string key)
    {
        try
        {
            GSPrefs.SaveObject<SUser>(key, UserSetting);
        }
        catch { }
    }

    #endregion

    #region Item 物品相关

    private static List<SItem> _ItemSetting;

    public static void InitItemSetting(string data)
    {
        _ItemSetting = GSExtends.String2Object<List<SItem>>(data);
    }
    public static SItem GetItemSetting(string imageID)
    {
        // Matches on ImageID and returns the first hit, or the default value when nothing matches.
        return _ItemSetting.Find(i => i.ImageID == imageID);
    }
    #endregion

    #region Character 角色相关

    private static List<SCharacter> _CharacterSetting;

    public static void InitCharacterSetting(string data)
    {
        _CharacterSetting = GSExtends.String2Object<List<SCharacter>>(data);
    }
    public static SCharacter GetCharacterSetting(string imageID)
    {
        return _CharacterSetting.Find(cs => cs.ImageID == imageID);
    }

    #endregion

    #region CCParticleSystem 相关

    private static List<SEffect> _EffectSetting;

    public static void InitEffectSetting(string data)
    {
        _EffectSetting = GSExtends.String2Object<List<SEffect>>(data);
    }

    public static SEffect GetEffectSetting(string key)
    {
        return _EffectSetting.Find(es => es.Key == key);
    }

    #endregion

    #region Tutorial 教程相关

    private static List<STutorial> _TutorialSetting;

    public static void InitTutorialSetting(string data)
    {
        _TutorialSetting = GSExtends.String2Object<List<STutorial>>(data);
    }

    public static List<STutorial> GetTutorialSettingByKeys(string key1, string key2, string key3, string key4)
    {
        // Returns every row whose four keys all match exactly; when nothing matches, FindAll gives
        // an empty list, not null.
        return  _TutorialSetting.FindAll(ts => ts.Key1 == key1 && ts.Key2 == key2 && ts.Key3 == key3 && ts.Key4 == key4);
    }

    #endregion

    #region Skill 技能相关

    private static List<SSkill> _SkillSetting;

    public static void InitSkillSetting(string data)
    {
        _SkillSetting = GSExtends.String2Object<List<SSkill>>(data);
    }

    public static SSkill GetSkillSetting(string job)
    {
        return _SkillSetting.Find(ss => ss.Job == job);
    }

    public static SSkillItem GetSkillItemSetting(SSkill skill, string name)
    {
        // Compares each skill tree entry's Skill field with name.
        return skill.SkillTreeList.Find(sis => sis.Skill == name);
    }

    #endregion

    #region LoginServer 登录服务器相关

    private static List<SLoginServer> _LoginServerSetting;

    public static void InitLServerSetting(string data)
    {
        _LoginServerSetting = GSExtends.String2Object<List<SLoginServer>>(data);
    }

    public static SLoginServer GetLoginServerSetting()
    {
        // Always returns the second entry, so the table must hold at least two entries or this
        // throws ArgumentOutOfRangeException.
        return _LoginServerSetting[1];
    }


    #endregion

    #region CMD 相关

    //后台接口动态配置
    private static List<SCMD> _CMDSetting;

    public static void InitCMDSetting(string data)
    {
        _CMDSetting = GSExtends.String2Object<List<SCMD>>(data);
    }

    public static SCMD GetCMDSettingByKey(string key)
    {
        // A null or empty key returns a new SCMD without searching, while an unknown key returns
        // Find's default value; GetCMDSettingByValue behaves the same way for Value.
        if (string.IsNullOrEmpty(key))
            return new SCMD();
        return _CMDSetting.Find(cmd => cmd.Key == key);
    }
    public static SCMD GetCMDSettingByValue(string value)
    {
        if (string.IsNullOrEmpty(value))
            return new SCMD();
        return _CMDSetting.Find(cmd => cmd.Value == value);
    }
    #endregion

    #region 取得兵种相关

    //比较兵种
    public static string GetJobSetting(DJob dJob)
    {
        // Maps the job Name to a fixed code string: 剑士 gives "1" and 平民 gives "14", and any name
        // not listed falls through to "15".
        switch (dJob.Name)
        {
            case "剑士":
                return "1";
            case "步卒":
                return "2";
            case "骑兵":
                return "3";
            case "弓兵":
                return "4";
            case "刺客":
                return "5";
            case "说客":
                return "6";
            case "战车":
                return "7";
            case "投石车":
                return "8";
            case "巫师":
                return "9";
            case "军乐队":
                return "10";
            case "策士":
                return "11";
            case "军师":
                return "12";
            case "山贼":
                return "13";
            case "平民":
                return "14";
            default:
                break;
        }
        return "15";
    }

    #endregion
    
    #region 动画时间
    
    public static float GetBattleDialogAnimWaitTime(string text)
    {
        // Allows 0.075 per character, so a 20-character line waits 1.5; a null text throws.
        return text.Length * 0.075f;
    }

    public static float GetStoryDialogAnimTime(string text)
    {
        // Allows AnimTime_010 per character, so the same 20 characters take 2.0.
        return text.Length * AnimTime_010;
    }

    #endregion

    #region 新手教程位置设置

    /// <summary>
    /// Every formation getter builds a new list on each read, so a caller can change the list it
    /// receives without affecting later reads.
    /// </summary>
    public static List<SFormation> Tutorial_0_1_Formation
    {
        get
        {
            return new List<SFormation>();
        }
    }

    public static List<SFormation> Tutorial_0_2_Formation
    {
        get
        {
            // Reads GameData.DPlayer.CharacterList at the moment the getter runs, so the player
            // must already hold the characters with these tutorial numbers.
            return new List<SFormation>
            {
                new SFormation { CharacterID = GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1).ID, Position = 1 }
            };
        }
    }

    public static List<SFormation> Tutorial_0_3_Formation
    {
        get
        {
            return new List<SFormation>
            {
                new SFormation { CharacterID = GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1).ID, Position = 1 },
                new SFormation { CharacterID = GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_2).ID, Position = 4 }
            };
        }
    }

    public static List<SFormation> Tutorial_0_4_Formation
    {
        get
        {
            // Characters NR_1, NR_2 and NR_3 take positions 1, 4 and 2; the earlier steps use the
            // leading part of this same layout.
            return new List<SFormation>
            {
                new SFormation { CharacterID = GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1).ID, Position = 1 },
                new SFormation { CharacterID = GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_2).ID, Position = 4 },
                new SFormation { CharacterID = GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_3).ID, Position = 2 }
            };
        }
    }

    #endregion

    /// <summary>
    /// Like the formations, these lists grow by one character per step, but they put the newest
    /// tutorial character first: step 0_3 returns NR_3, NR_2, NR_1.
    /// </summary>
    public static List<DPlayerCharacter> Tutorial_0_1_Characters
    {
        get
        {
            return new List<DPlayerCharacter>
            {
                GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1)
            };
        }
    }

    public static List<DPlayerCharacter> Tutorial_0_2_Characters
    {
        get
        {
            return new List<DPlayerCharacter>
            {
                GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_2), 
                GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1)
            };
        }
    }

    public static List<DPlayerCharacter> Tutorial_0_3_Characters
    {
        get
        {
            return new List<DPlayerCharacter>
            {
                GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_3),
                GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_2),
                GameData.DPlayer.CharacterList.Find(i => i.Nr == GameData.TUTORIAL_ITEM_NR_1)
            };
        }
    }
}
