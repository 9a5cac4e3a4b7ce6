using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZGC.Business.Battle;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.PC;
using Xunit;

/// <summary>The battle engine's rules, driven as Formation_MB (fast) and Battle_MB (by the player) drive it.</summary>
public class BattleMgtTests
{
    public BattleMgtTests()
    {
        BaseDataHelper.InitSkill(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "TextFile", "Skill.json")));
    }

    private static DBattleTeam Team(string name, int strength, int count)
    {
        DBattleTeam team = new DBattleTeam { Name = name, List = new List<DBattleRole>() };
        for (int i = 0; i < count; i++)
        {
            team.List.Add(new DBattleRole
            {
                ID = name + i, Name = name + i, Job = "剑士", Level = 5, Amount = 10 * strength, MaxAmount = 10 * strength,
                Attack = strength, Defense = strength, Wit = strength, Speed = 30, ActionPoint = 3, MaxActionPoint = 3,
                FrontBehind = 1, LeftMiddleRight = i + 1, Skill1 = "斩击"
            });
        }
        return team;
    }

    private static DBattle Battle(int strength1, int strength2)
    {
        return new DBattle { BattlefieldType = DBattlefieldType.Normal, Team1 = Team("甲", strength1, 2), Team2 = Team("乙", strength2, 2) };
    }

    /// <summary>A fast battle as Formation_MB runs it: auto fight at every action, ready at every result.</summary>
    private static List<DBattleCoreResult> Fast(DBattle battle)
    {
        List<DBattleCoreResult> ends = new List<DBattleCoreResult>();
        BattleMgt mgt = new BattleMgt(battle);
        mgt.Team1ActionEvent += (s, e) => mgt.AutoFight(mgt.Get队伍1ID());
        mgt.Team1ActionResultEvent += (s, e) => mgt.Ready(mgt.Get队伍1ID());
        mgt.Team1WarEndEvent += (s, e) => ends.Add(e.Data战斗结果.Result);
        mgt.Init();
        return ends;
    }

    [Fact]
    public void TheStrongerTeamWinsAndTheWarEndsOnce()
    {
        Assert.Equal(new[] { DBattleCoreResult.Win }, Fast(Battle(60, 20)));
        Assert.NotEqual(new[] { DBattleCoreResult.Win }, Fast(Battle(20, 60)));
        Assert.Single(Fast(Battle(20, 60)));
    }

    [Fact]
    public void TheBattleWaitsForThePlayersActionsAndEnds()
    {
        DBattle battle = Battle(60, 20);
        BattleMgt mgt = new BattleMgt(battle);
        ActionEventArgs waiting = null;
        DBattleTeamStatus status = null;
        int ends = 0;
        mgt.Team1ActionEvent += (s, e) => waiting = e.IsSelf && !e.IsAuto ? e : null;
        mgt.Team1ActionResultEvent += (s, e) => status = e.队伍状态;
        mgt.Team1WarEndEvent += (s, e) => ends++;
        mgt.Init();
        for (int turn = 0; turn < 200 && ends == 0; turn++)
        {
            if (status != null)
            {
                status = null;
                mgt.Ready(mgt.Get队伍1ID());
            }
            else if (waiting != null)
            {
                ActionEventArgs acting = waiting;
                waiting = null;
                DBattleSkill skill = acting.技能List.First(k => k.Name == "斩击");
                mgt.Action(acting.角色.ID, skill.Name, skill.TargetList[0].ChainRoleList.Select(r => r.ID).ToList(), false);
            }
        }
        Assert.Equal(1, ends);
        Assert.Equal(20 * 10, battle.Team2.List[0].Amount);
    }
}
