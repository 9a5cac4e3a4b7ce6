/*
 * Tests the battle engine BattleMgt without the UI: DBattle values are built in code, handlers on
 * the Team1 events answer actions and results, and outcomes are read from the events' arguments.
 * Fast and Statuses answer inside the handlers, so a whole battle, or the steps asked for, runs
 * within mgt.Init. The player-driven test stores the events and answers them from a loop instead.
 * Some tests repeat a battle many times because outcomes vary between runs.
 */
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
        // xUnit makes a new instance for each test, so Skill.json is read from the output folder
        // before every test. The skill names used below must be in it.
        BaseDataHelper.InitSkill(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "TextFile", "Skill.json")));
    }

    private static DBattleTeam Team(string name, int strength, int count)
    {
        // Each role has 10 × strength health, strength for attack, defense and wit, speed 30 and 3
        // action points. Each stands in the front row at column i + 1 and knows 斩击. Strength 20
        // gives the 200 health that later asserts expect.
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
        // Team 1 fights automatically at each of its actions and is made ready after each result,
        // so the battle runs on by itself.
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
        // The weaker side must not win, and the war end event must fire exactly once.
        Assert.NotEqual(new[] { DBattleCoreResult.Win }, Fast(Battle(20, 60)));
        Assert.Single(Fast(Battle(20, 60)));
    }

    /// <summary>The team status after each action (the first is the opening one); the player plays skill on the first target.</summary>
    private static List<DBattleTeamStatus> Statuses(DBattle battle, string skill, int actions)
    {
        List<DBattleTeamStatus> statuses = new List<DBattleTeamStatus>();
        BattleMgt mgt = new BattleMgt(battle);
        mgt.Team1ActionEvent += (s, e) =>
        {
            if (e.IsSelf && !e.IsAuto)
            {
                DBattleSkill chosen = e.技能List.First(k => k.Name == skill);
                mgt.Action(e.角色.ID, skill, chosen.TargetList[0].ChainRoleList.Select(r => r.ID).ToList(), false);
            }
        };
        mgt.Team1ActionResultEvent += (s, e) =>
        {
            statuses.Add(e.队伍状态);
            // With actions = 4, the first four results call Ready and the fifth does not, so the
            // battle stops there with five statuses: index 0 from the opening, then one per
            // action. With actions = 0, only the opening one is kept.
            if (statuses.Count <= actions)
            {
                mgt.Ready(mgt.Get队伍1ID());
            }
        };
        mgt.Init();
        return statuses;
    }

    /// <summary>甲0 with the skill against 乙0, an archer (射击, 连射) of speed 40 that charges 连射 at its first turn.</summary>
    private static DBattle Duel(string skill, int speed)
    {
        DBattle battle = Battle(20, 20);
        battle.Team1.List.RemoveAt(1);
        battle.Team2.List.RemoveAt(1);
        battle.Team1.List[0].Skill1 = skill;
        battle.Team1.List[0].Speed = speed;
        DBattleRole archer = battle.Team2.List[0];
        archer.Job = "弓兵";
        archer.Speed = 40;
        archer.Skill1 = "射击";
        archer.Skill2 = "连射";
        return battle;
    }

    [Fact]
    public void TheBattleWaitsForThePlayersActionsAndEnds()
    {
        DBattle battle = Battle(60, 20);
        BattleMgt mgt = new BattleMgt(battle);
        ActionEventArgs waiting = null;
        DBattleTeamStatus status = null;
        DBattleTeamStatus afterFirstAction = null;
        int ends = 0;
        mgt.Team1ActionEvent += (s, e) => waiting = e.IsSelf && !e.IsAuto ? e : null;
        mgt.Team1ActionResultEvent += (s, e) => status = e.队伍状态;
        mgt.Team1WarEndEvent += (s, e) => ends++;
        mgt.Init();
        // The loop is capped at 200 steps. A pending result is answered with Ready first, and only
        // otherwise a waiting action, until the war end event is seen.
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
                // 乙1, not the first target that the AI would take
                DBattleSkill skill = acting.技能List.First(k => k.Name == "斩击");
                mgt.Action(acting.角色.ID, skill.Name, skill.TargetList.Last().ChainRoleList.Select(r => r.ID).ToList(), false);
                // The else branch runs only when status is null, so a non-null status here was set
                // by the result event inside mgt.Action; ?? keeps the first one.
                afterFirstAction = afterFirstAction ?? status;
            }
        }
        Assert.Equal(1, ends);
        Assert.NotNull(afterFirstAction);
        // The chosen 乙1 was hit while 乙0 still has its 200, so the given target list was used.
        Assert.True(afterFirstAction.OpponentList[1].Amount < 200);
        Assert.Equal(200, afterFirstAction.OpponentList[0].Amount);
        Assert.Equal(20 * 10, battle.Team2.List[0].Amount);
    }

    [Fact]
    public void OneCloseBattlePlayedAgainDoesNotAlwaysEndAlike()
    {
        DBattle battle = Battle(20, 20);
        // Team 2 gets 207 health per role against Team 1's 200, so 40 runs of the same DBattle
        // must give at least one win and one loss.
        battle.Team2.List.ForEach(r => r.Amount = r.MaxAmount = 207);
        List<DBattleCoreResult> results = Enumerable.Range(0, 40).Select(i => Fast(battle).Single()).ToList();
        Assert.Contains(DBattleCoreResult.Win, results);
        Assert.Contains(DBattleCoreResult.Lose, results);
    }

    [Fact]
    public void AChargingRoleHitByFireAttackLosesItsChargeAtItsRate()
    {
        int interrupted = 0;
        for (int i = 0; i < 60; i++)
        {
            // 甲0 charges 火攻, 乙0 charges 连射; 火攻 goes off first in round 2, then 乙0 acts
            List<DBattleTeamStatus> statuses = Statuses(Duel("火攻", 50), "火攻", 4);
            Assert.True(statuses[2].OpponentList[0].IsReady);
            // The archer must be charged after the second action. After 火攻 (index 3) it may have
            // lost that charge, and the health 甲0 loses at the next action must be under 45
            // exactly when it did.
            bool broken = !statuses[3].OpponentList[0].IsReady;
            int lost = statuses[3].SelfList[0].Amount - statuses[4].SelfList[0].Amount;
            // a dropped 连射 (2×70%) leaves 乙0 a plain 射击 (90%)
            Assert.Equal(broken, lost < 45);
            interrupted += broken ? 1 : 0;
        }
        // The charge must be lost in some of the 60 runs but not in all.
        Assert.InRange(interrupted, 1, 59);
    }

    [Fact]
    public void ACounterSkillsTargetStrikesBack()
    {
        // Index 2 follows the second action. With the melee 斩击, 甲0 must have lost health by then;
        // with 射击, it must still have 200.
        Assert.True(Statuses(Duel("斩击", 30), "斩击", 2)[2].SelfList[0].Amount < 200);
        Assert.Equal(200, Statuses(Duel("射击", 30), "射击", 2)[2].SelfList[0].Amount);
    }

    [Fact]
    public void APassiveSkillWorksFromTheStart()
    {
        DBattle battle = Battle(20, 20);
        battle.Team1.List[0].Skill2 = "坚守";
        // With actions = 0 only the opening status is taken, so 坚守's defense Up at level 10 must
        // be there before any action; without it the state is None.
        DBattleRole role = Statuses(battle, "斩击", 0)[0].SelfList[0];
        Assert.Equal("Up", role.DefenseState.State);
        Assert.Equal(10, role.DefenseState.Level);
        Assert.Equal("None", Statuses(Battle(20, 20), "斩击", 0)[0].SelfList[0].DefenseState.State);
    }
}
