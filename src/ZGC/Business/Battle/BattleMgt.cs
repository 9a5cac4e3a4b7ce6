using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.PC;

namespace ZGC.Business.Battle
{
    /// <summary>
    /// 战斗管理：按回合进行一场 DBattle，队伍 1（玩家）对队伍 2。每回合存活角色按速度行动，每个行动者由 Team1ActionEvent
    /// 通知；队伍 1 的角色非自动时等待 Action 或 AutoFight，其余由 AI 行动。每次行动后 Team1ActionResultEvent 送出
    /// 队伍状态并等待 Ready。Team1WarEndEvent 只发一次。伤害、断准备有随机成分，每场战斗各自取随机数。
    /// </summary>
    public class BattleMgt
    {
        private const string _Team1ID = "1";
        /// <summary>
        /// After this round the battle is decided by remaining troops. A tie counts as a loss, e.g.
        /// 500 against 500 → Lose.
        /// </summary>
        private const int _MaxRound = 10;
        private const string _WaitSkillName = "待机";
        /// <summary>
        /// Matched as attacker.Job + "&gt;" + target.Job for ×1.2 damage. 骑兵 hitting 弓兵 gets the
        /// bonus; the reverse does not.
        /// </summary>
        private static readonly string[] _JobCounters = { "骑兵>弓兵", "弓兵>步卒", "步卒>骑兵", "刺客>军师", "投石车>战车" };

        private readonly DBattle _Battle;
        private readonly List<DBattleRole> _Team1;
        private readonly List<DBattleRole> _Team2;
        /// <summary>
        /// Roles still to act this round. Index 0 acts next.
        /// </summary>
        private readonly List<DBattleRole> _Queue = new List<DBattleRole>();
        private readonly Dictionary<string, DSkill> _Skills = new Dictionary<string, DSkill>();
        /// <summary>
        /// Key "roleID|skillName" → round in which the skill was last used, for cooldown.
        /// </summary>
        private readonly Dictionary<string, int> _LastUsed = new Dictionary<string, int>();
        /// <summary>
        /// Role ID → the prepared action that fires on that role's next turn.
        /// </summary>
        private readonly Dictionary<string, DBattleAction> _Charging = new Dictionary<string, DBattleAction>();
        private readonly Random _Random = new Random();
        private int _Round = 1;
        private bool _Auto;
        private bool _Started;
        private bool _Running;
        private bool _Ended;
        private bool _WaitReady;
        private bool _WaitAction;
        private DBattleCoreResult? _Result;
        private DBattleRole _Actor;
        private List<DBattleSkill> _ActorSkills;

        public event EventHandler<ActionEventArgs> Team1ActionEvent;
        public event EventHandler<ActionResultEventArgs> Team1ActionResultEvent;
        public event EventHandler<WarEndEventArgs> Team1WarEndEvent;

        public BattleMgt(DBattle battle)
        {
            // 复制一份：调用者的 DBattle 保持不变（探索把同一场战斗打十次）
            _Battle = JsonConvert.DeserializeObject<DBattle>(JsonConvert.SerializeObject(battle));
            // A missing team becomes empty, so CheckEnd in Init ends the battle at once.
            _Team1 = _Battle.Team1 != null && _Battle.Team1.List != null ? _Battle.Team1.List : new List<DBattleRole>();
            _Team2 = _Battle.Team2 != null && _Battle.Team2.List != null ? _Battle.Team2.List : new List<DBattleRole>();
            foreach (var role in _Team1.Concat(_Team2))
            {
                // Every role starts at full action points. A role with Amount ≤ 0 starts defeated.
                role.MaxActionPoint = Math.Max(role.MaxActionPoint, role.ActionPoint);
                role.ActionPoint = role.MaxActionPoint;
                role.MaxAmount = Math.Max(role.MaxAmount, role.Amount);
                role.IsLose = role.Amount <= 0;
                // Defaults must exist before the passive Buff below, which writes into these
                // states.
                role.AttackState = role.AttackState ?? new DBattlePropertyState { State = "None" };
                role.DefenseState = role.DefenseState ?? new DBattlePropertyState { State = "None" };
                role.WitState = role.WitState ?? new DBattlePropertyState { State = "None" };
                role.SpeedState = role.SpeedState ?? new DBattlePropertyState { State = "None" };
                // 被动技能：开战起即对自身生效
                foreach (var skill in SkillsOf(role).Where(k => k.Type == "Passive"))
                {
                    Buff(role, skill);
                }
            }
        }

        #region 接口

        public string Get队伍1ID()
        {
            return _Team1ID;
        }

        public void Init()
        {
            if (_Started)
            {
                return;
            }
            _Started = true;
            // Status is raised with hasStart false and sets _WaitReady. Nothing moves until
            // Ready("1") arrives.
            BuildQueue();
            CheckEnd();
            RaiseStatus(false);
        }

        /// <summary>
        /// 队伍 1 已显示上一个状态：继续
        /// </summary>
        public void Ready(string teamID)
        {
            // Ready is ignored unless a status is pending, so repeated Ready calls cannot run
            // extra steps.
            if (teamID != _Team1ID || !_WaitReady)
            {
                return;
            }
            _WaitReady = false;
            Run();
        }

        /// <summary>
        /// 队伍 1 此后由 AI 行动，正在等待的角色也是
        /// </summary>
        public void AutoFight(string teamID)
        {
            if (teamID != _Team1ID)
            {
                return;
            }
            _Auto = true;
            if (_WaitAction)
            {
                _WaitAction = false;
                // Play ends by raising a status, so the loop resumes only after the next Ready.
                Play(Choose(_Actor, _ActorSkills));
            }
        }

        /// <summary>
        /// 玩家为等待中的队伍 1 角色所选的行动
        /// </summary>
        public void Action(string roleID, string skillName, List<string> targetIDList, bool isAuto)
        {
            if (!_WaitAction || _Actor.ID != roleID)
            {
                return;
            }
            if (!isAuto && !_ActorSkills.Exists(s => s.Name == skillName && s.Effective))
            {
                return;
            }
            _WaitAction = false;
            // Targets that are dead or unknown are dropped. An empty result is re-chosen in Play.
            Play(isAuto ? Choose(_Actor, _ActorSkills) : new DBattleAction
            {
                RoleID = roleID,
                Skill = skillName,
                TargetIDList = targetIDList ?? new List<string>()
            });
        }

        #endregion

        #region 流程

        // 单一循环，不递归：事件处理中调用 Ready/AutoFight 只改标志
        private void Run()
        {
            // Guards against re-entry from event handlers. A nested call only returns, and the
            // running loop sees the changed flags.
            if (_Running)
            {
                return;
            }
            _Running = true;
            try
            {
                while (!_Ended && !_WaitReady && !_WaitAction)
                {
                    Step();
                }
            }
            finally
            {
                _Running = false;
            }
        }

        private void Step()
        {
            if (_Result.HasValue)
            {
                // _Ended stops Run, so the end event is raised only once.
                _Ended = true;
                var endHandler = Team1WarEndEvent;
                if (endHandler != null)
                {
                    endHandler(this, new WarEndEventArgs { Data战斗结果 = new DBattleCoreData { Result = _Result.Value } });
                }
                return;
            }

            // The queue is never empty here while _Result is unset, because Play rebuilds it when
            // it empties.
            _Actor = _Queue[0];
            _Queue.RemoveAt(0);
            DBattleAction charged;
            bool isCharged = _Charging.TryGetValue(_Actor.ID, out charged);
            bool isSelf = _Team1.Contains(_Actor);
            // A prepared action always fires automatically, even for team 1 in manual mode, and it
            // is the only skill offered.
            bool isAuto = !isSelf || _Auto || isCharged;
            _ActorSkills = isCharged
                ? new List<DBattleSkill> { ToBattleSkill(_Actor, GetSkill(charged.Skill)) }
                : GetSkillList(_Actor);
            _WaitAction = !isAuto;

            var handler = Team1ActionEvent;
            if (handler != null)
            {
                // The handler gets a JSON copy, so it cannot change live state.
                handler(this, new ActionEventArgs { 角色 = Clone(_Actor), 技能List = _ActorSkills, IsSelf = isSelf, IsAuto = isAuto });
            }
            if (isAuto)
            {
                Play(isCharged ? charged : Choose(_Actor, _ActorSkills));
            }
        }

        private void Play(DBattleAction action)
        {
            var actor = _Actor;
            var skill = GetSkill(action.Skill);
            var targets = FindLiving(action.TargetIDList);
            // Prepared targets may have died meanwhile. In that case targets are chosen again.
            if (skill != null && skill.Type != "Wait" && targets.Count == 0)
            {
                targets = FindLiving(ChooseTargets(ToBattleSkill(actor, skill)));
            }

            // Firing a prepared skill costs nothing more, since points were paid when it started.
            // Waiting or an unknown skill regains 1 point up to the maximum, and nothing resolves.
            if (_Charging.Remove(actor.ID))
            {
                actor.IsReady = false;
            }
            else if (skill == null || skill.Type == "Wait")
            {
                actor.ActionPoint = Math.Min(actor.MaxActionPoint, actor.ActionPoint + 1);
                skill = null;
            }
            else
            {
                // E.g. 3 points with a cost of 2 → 1. The cost never goes below 0.
                actor.ActionPoint = Math.Max(0, actor.ActionPoint - skill.Point);
                // Cooldown: used in round 2 with Speed 1, the skill is usable again from round 4
                // (4−2=2>1).
                _LastUsed[actor.ID + "|" + skill.Name] = _Round;
                if (!string.IsNullOrEmpty(skill.Ready))
                {
                    // 准备：技能在该角色下一次行动时发动
                    actor.IsReady = true;
                    _Charging[actor.ID] = new DBattleAction { RoleID = actor.ID, Skill = skill.Name, TargetIDList = targets.ConvertAll(r => r.ID) };
                    skill = null;
                }
            }

            if (skill != null)
            {
                foreach (var target in targets)
                {
                    // Targets are skipped if they or the actor fell earlier in this loop; a
                    // counter can kill the actor.
                    if (target.IsLose || actor.IsLose)
                    {
                        continue;
                    }
                    if (skill.Type != "Assist")
                    {
                        Damage(actor, target, skill);
                        Interrupt(target, skill);
                        Counter(actor, target, skill);
                    }
                    else if (IsHeal(skill))
                    {
                        // Heal = Hurt × (2×Wit + Amount/5) / 2, capped at MaxAmount. E.g. Hurt 1,
                        // Wit 50, Amount 500 → 100.
                        target.Amount = Math.Min(target.MaxAmount, target.Amount + (int)Math.Round(Hurt(skill) * (2 * actor.Wit + actor.Amount / 5.0) / 2));
                    }
                    else
                    {
                        Buff(target, skill);
                    }
                }
            }

            // Status is raised even after the battle is decided. The end event follows only after
            // the next Ready, so the last state is shown first.
            _Queue.RemoveAll(r => r.IsLose);
            CheckEnd();
            if (!_Result.HasValue && _Queue.Count == 0)
            {
                NextRound();
            }
            RaiseStatus(true);
        }

        private void NextRound()
        {
            _Round++;
            if (_Round > _MaxRound)
            {
                // 回合用尽：剩余兵力多者胜
                _Result = _Team1.Sum(r => r.Amount) > _Team2.Sum(r => r.Amount) ? DBattleCoreResult.Win : DBattleCoreResult.Lose;
                return;
            }
            foreach (var role in _Team1.Concat(_Team2).Where(r => !r.IsLose))
            {
                role.ActionPoint = Math.Min(role.MaxActionPoint, role.ActionPoint + 1);
            }
            BuildQueue();
        }

        private void BuildQueue()
        {
            _Queue.Clear();
            // Speed includes its state at build time, so buffs gained mid-round reorder only from
            // the next round. Ties go to team 1, then front row, then LeftMiddleRight.
            _Queue.AddRange(_Team1.Concat(_Team2).Where(r => !r.IsLose)
                .OrderByDescending(r => Stat(r.Speed, r.SpeedState))
                .ThenBy(r => _Team1.Contains(r) ? 0 : 1)
                .ThenBy(r => r.FrontBehind)
                .ThenBy(r => r.LeftMiddleRight));
        }

        private void CheckEnd()
        {
            if (!_Team1.Exists(r => !r.IsLose))
            {
                _Result = DBattleCoreResult.Lose;
            }
            else if (!_Team2.Exists(r => !r.IsLose))
            {
                _Result = DBattleCoreResult.Win;
            }
        }

        private void RaiseStatus(bool hasStart)
        {
            foreach (var role in _Team1.Concat(_Team2))
            {
                // 1-based position in the remaining queue. Roles that have acted or are defeated
                // get 0.
                role.Sequence = _Queue.IndexOf(role) + 1;
                // Guards are recomputed only here, and Damage uses these values.
                role.GuardState = GuardOf(role);
            }
            double ratio1 = Ratio(_Team1);
            double ratio2 = Ratio(_Team2);
            var status = new DBattleTeamStatus
            {
                Name = _Battle.Team1 != null && _Battle.Team1.Name != null ? _Battle.Team1.Name : "我军",
                OpponentName = _Battle.Team2 != null && _Battle.Team2.Name != null ? _Battle.Team2.Name : "敌军",
                SelfList = Clone(_Team1),
                OpponentList = Clone(_Team2),
                ActionQueue = _Queue.ConvertAll(r => r.ID),
                CurrentRound = _Round,
                MaxRound = _MaxRound,
                Score = (int)Math.Round((ratio1 - ratio2) * 1000),
                HasStart = hasStart,
                BattlefieldAmend = Amend()
            };
            // Set before raising so that a Ready call made inside the handler is accepted.
            _WaitReady = true;
            var handler = Team1ActionResultEvent;
            if (handler != null)
            {
                handler(this, new ActionResultEventArgs { 队伍状态 = status });
            }
        }

        #endregion

        #region 技能

        private DSkill GetSkill(string name)
        {
            // Empty names and "待机" mean waiting. Lookups are cached per battle, misses included.
            if (string.IsNullOrEmpty(name) || name == _WaitSkillName)
            {
                return null;
            }
            DSkill skill;
            if (!_Skills.TryGetValue(name, out skill))
            {
                skill = BaseDataHelper.GetSkill(name);
                _Skills[name] = skill;
            }
            return skill;
        }

        // 角色的技能 1–4（空位略过）
        private IEnumerable<DSkill> SkillsOf(DBattleRole role)
        {
            return new[] { role.Skill1, role.Skill2, role.Skill3, role.Skill4 }.Select(GetSkill).Where(s => s != null);
        }

        private List<DBattleSkill> GetSkillList(DBattleRole role)
        {
            var list = new List<DBattleSkill>();
            foreach (var skill in SkillsOf(role).Where(k => k.Type != "Passive"))
            {
                list.Add(ToBattleSkill(role, skill));
            }
            if (!list.Exists(s => s.Type == "Wait"))
            {
                // 待机总是有；只有其他技能都不能用时才占第 4 个按钮
                var wait = new DBattleSkill { Name = _WaitSkillName, Type = "Wait", Effective = true };
                if (list.Count >= 4 && !list.Exists(s => s.Effective))
                {
                    list[3] = wait;
                }
                else
                {
                    list.Add(wait);
                }
            }
            return list;
        }

        private DBattleSkill ToBattleSkill(DBattleRole role, DSkill skill)
        {
            // A skill is usable only if the role is alive, can pay the cost, the cooldown has
            // passed, and it has at least one target.
            var targets = skill.Type == "Wait" ? null : Targets(role, skill);
            int last;
            bool cooled = !_LastUsed.TryGetValue(role.ID + "|" + skill.Name, out last) || _Round - last > skill.Speed;
            return new DBattleSkill
            {
                Name = skill.Name,
                Type = skill.Type,
                ActionPoint = skill.Point,
                TargetList = targets,
                Effective = !role.IsLose && role.ActionPoint >= skill.Point && cooled && (targets == null || targets.Count > 0)
            };
        }

        // 目标：自 = 自身，全 = 整方，排/横 = 目标所在排，列/纵 = 所在列，否则单体。
        // 近战（非计策，非弓兵、投石车、刺客）只有前排倒下后才能打到后排。
        private List<DBattleSkillTarget> Targets(DBattleRole role, DSkill skill)
        {
            bool assist = skill.Type == "Assist";
            // Assist skills target the actor's own team. All other skills target the other team.
            var side = (_Team1.Contains(role) == assist ? _Team1 : _Team2).FindAll(r => !r.IsLose);
            string range = skill.Target ?? string.Empty;
            var candidates = range.Contains("自") ? new List<DBattleRole> { role } : side;
            // Melee is held to the front row (FrontBehind 1) while anyone there lives. "全" skills
            // ignore this.
            if (!assist && !range.Contains("全") && IsMelee(role, skill) && side.Exists(r => r.FrontBehind == 1))
            {
                candidates = side.FindAll(r => r.FrontBehind == 1);
            }
            return candidates.ConvertAll(c => new DBattleSkillTarget
            {
                Role = c,
                ChainRoleList = range.Contains("全") ? side
                    : range.Contains("排") || range.Contains("横") ? side.FindAll(r => r.FrontBehind == c.FrontBehind)
                    : range.Contains("列") || range.Contains("纵") ? side.FindAll(r => r.LeftMiddleRight == c.LeftMiddleRight)
                    : new List<DBattleRole> { c }
            });
        }

        // AI：有友军兵力不足一半时治疗，否则用点数最高的攻击，否则增益，否则待机
        private DBattleAction Choose(DBattleRole actor, List<DBattleSkill> skills)
        {
            DBattleSkill best = null;
            int bestScore = 0;
            foreach (var battleSkill in skills)
            {
                var skill = GetSkill(battleSkill.Name);
                if (!battleSkill.Effective || skill == null || skill.Type == "Wait")
                {
                    continue;
                }
                // Attack scores 10+Point and a non-heal assist scores 5. A heal scores 20 only if
                // some target is below half; otherwise it scores 0 and is never picked. On ties
                // the earlier skill wins.
                int score = skill.Type != "Assist" ? 10 + skill.Point
                    : !IsHeal(skill) ? 5
                    : battleSkill.TargetList.Exists(t => t.Role.Amount * 2 < t.Role.MaxAmount) ? 20 : 0;
                if (score > bestScore)
                {
                    best = battleSkill;
                    bestScore = score;
                }
            }
            return new DBattleAction
            {
                RoleID = actor.ID,
                Skill = best == null ? _WaitSkillName : best.Name,
                TargetIDList = best == null ? new List<string>() : ChooseTargets(best)
            };
        }

        // 敌方取兵力最少者；友方取兵力比例最低者
        private List<string> ChooseTargets(DBattleSkill battleSkill)
        {
            if (battleSkill.TargetList == null || battleSkill.TargetList.Count == 0)
            {
                return new List<string>();
            }
            bool assist = battleSkill.Type == "Assist";
            var target = battleSkill.TargetList
                .OrderBy(t => assist ? (double)t.Role.Amount / Math.Max(1, t.Role.MaxAmount) : t.Role.Amount)
                .First();
            return target.ChainRoleList.ConvertAll(r => r.ID);
        }

        #endregion

        #region 结算

        private void Damage(DBattleRole attacker, DBattleRole target, DSkill skill)
        {
            bool wit = UsesWit(skill);
            double atk = wit ? Stat(attacker.Wit, attacker.WitState) : Stat(attacker.Attack, attacker.AttackState);
            double def = (wit ? Stat(target.Wit, target.WitState) : Stat(target.Defense, target.DefenseState))
                * (100 + (_Team1.Contains(target) ? Math.Max(Amend(), 0) : Math.Max(-Amend(), 0))) / 100.0;
            // E.g. Hurt 1, atk 100, def 100, Amount 1000 → 400×0.5 = 200, then ×0.95–1.05 →
            // 190–210. At least 1 damage is always dealt.
            double hit = Hurt(skill) * (2 * atk + attacker.Amount / 5.0) * (atk + def > 0 ? atk / (atk + def) : 0.5)
                * (_JobCounters.Contains(attacker.Job + ">" + target.Job) ? 1.2 : 1.0)
                * (0.95 + 0.1 * _Random.NextDouble());
            int damage = Math.Max(1, (int)Math.Round(hit));

            // A null Protect counts as protected. The guard with the highest Rate takes its share.
            // A Row guard covers only targets outside its own row.
            if (skill.Protect != false)
            {
                // 守护：目标一方的守护者按其比例分担伤害
                var team = _Team1.Contains(target) ? _Team1 : _Team2;
                var guard = team
                    .Where(r => r != target && !r.IsLose && r.GuardState != null
                        && (r.GuardState.State == "All" || (r.GuardState.State == "Row" && r.FrontBehind != target.FrontBehind)))
                    .OrderByDescending(r => r.GuardState.Rate)
                    .FirstOrDefault();
                if (guard != null)
                {
                    // Integer share, e.g. 101 damage at 50% → 50 to the guard and 51 to the
                    // target.
                    int share = damage * guard.GuardState.Rate / 100;
                    LoseAmount(guard, share);
                    damage -= share;
                }
            }
            LoseAmount(target, damage);
        }

        // 断准备：按断准备率打断正在准备的目标，其准备的行动作废
        private void Interrupt(DBattleRole target, DSkill skill)
        {
            // "30%" gives a 30% chance. A text without a percentage never interrupts.
            if (!target.IsLose && _Charging.ContainsKey(target.ID) && _Random.NextDouble() < Percent(skill.Interrupt) / 100.0)
            {
                _Charging.Remove(target.ID);
                target.IsReady = false;
            }
        }

        // 能被反击：存活的目标以其普通攻击还击
        private void Counter(DBattleRole attacker, DBattleRole target, DSkill skill)
        {
            // A null Counter means no counter. The counter uses Damage only, so it can be guarded
            // but is never countered in turn.
            if (skill.Counter != true || target.IsLose || attacker.IsLose)
            {
                return;
            }
            var plain = SkillsOf(target).FirstOrDefault(s => s.Type == "Attack");
            if (plain != null)
            {
                Damage(target, attacker, plain);
            }
        }

        private void LoseAmount(DBattleRole role, int amount)
        {
            role.Amount -= amount;
            if (role.Amount > 0)
            {
                return;
            }
            // Each revival resets the role to half of MaxAmount, e.g. 1000 → 500. Overkill damage
            // is discarded.
            if (role.Revival > 0)
            {
                role.Revival--;
                role.Amount = Math.Max(1, role.MaxAmount / 2);
                return;
            }
            role.Amount = 0;
            role.IsLose = true;
            role.IsReady = false;
            // A defeated role's prepared action is dropped.
            _Charging.Remove(role.ID);
        }

        // 辅助：治疗恢复兵力；其他辅助与被动提升说明所写的属性（说明中的百分比，未写为 10%，最多 50%）
        private static bool IsHeal(DSkill skill)
        {
            string text = skill.Name + skill.Description;
            return text.Contains("恢复") || text.Contains("治");
        }

        private static void Buff(DBattleRole role, DSkill skill)
        {
            string text = skill.Description ?? string.Empty;
            var state = text.Contains("防") || text.Contains("伤害减") ? role.DefenseState
                : text.Contains("智") || text.Contains("谋") ? role.WitState
                : text.Contains("速") ? role.SpeedState
                : role.AttackState;
            state.State = "Up";
            int percent = Percent(text);
            // Levels add up to a cap of 50, e.g. two 30% buffs → 50. The state becomes Up whatever
            // it was before.
            state.Level = Math.Min(50, state.Level + (percent > 0 ? percent : 10));
        }

        // 前排步卒守护后排（排 50%），前排战车守护全体（全 30%）
        private static GuardState GuardOf(DBattleRole role)
        {
            if (!role.IsLose && role.FrontBehind == 1 && role.Job == "步卒")
            {
                return new GuardState { State = "Row", Rate = 50 };
            }
            if (!role.IsLose && role.FrontBehind == 1 && role.Job == "战车")
            {
                return new GuardState { State = "All", Rate = 30 };
            }
            return new GuardState { State = "None", Rate = 0 };
        }

        private static bool UsesWit(DSkill skill)
        {
            string type = skill.AttackType ?? string.Empty;
            return type.Contains("计") || type.Contains("谋")
                || (skill.PropList != null && skill.PropList.Exists(p => p.Contains("谋") || p.Contains("智")));
        }

        private static bool IsMelee(DBattleRole role, DSkill skill)
        {
            return !UsesWit(skill) && !(skill.AttackType ?? string.Empty).Contains("远")
                && role.Job != "弓兵" && role.Job != "投石车" && role.Job != "刺客";
        }

        // "120%" → 1.2，"2×70%" → 1.4；未写为 1
        private static double Hurt(DSkill skill)
        {
            double hurt = 1.0;
            foreach (var part in (skill.Hurt ?? string.Empty).Split('×', 'x', '*'))
            {
                double value;
                if (double.TryParse(part.Trim().TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value > 0)
                {
                    hurt *= part.Contains("%") ? value / 100 : value;
                }
            }
            return hurt;
        }

        // 文字中的百分数："30%" → 30；没有为 0
        private static int Percent(string text)
        {
            // Only the first percentage counts, e.g. "10%, then 20%" → 10.
            var match = Regex.Match(text ?? string.Empty, @"(\d+)\s*%");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        private static double Stat(int value, DBattlePropertyState state)
        {
            // E.g. Speed 80 with Up 25 → 100, and with Down 25 → 60.
            int level = state == null ? 0 : state.State == "Up" ? state.Level : state.State == "Down" ? -state.Level : 0;
            return value * (100 + level) / 100.0;
        }

        // 地形修正，防御的百分比：> 0 利于队伍 1，< 0 利于队伍 2
        private int Amend()
        {
            switch (_Battle.BattlefieldType)
            {
                case DBattlefieldType.High1: return 10;
                case DBattlefieldType.High2: return -10;
                case DBattlefieldType.Great1: return 20;
                case DBattlefieldType.Great2: return -20;
                default: return 0;
            }
        }

        private static double Ratio(List<DBattleRole> team)
        {
            int max = team.Sum(r => r.MaxAmount);
            return max == 0 ? 0 : (double)team.Sum(r => r.Amount) / max;
        }

        private List<DBattleRole> FindLiving(List<string> idList)
        {
            // Results follow team order, not idList order. A null list gives no roles.
            return _Team1.Concat(_Team2).Where(r => !r.IsLose && idList != null && idList.Contains(r.ID)).ToList();
        }

        private static T Clone<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        #endregion
    }
}
