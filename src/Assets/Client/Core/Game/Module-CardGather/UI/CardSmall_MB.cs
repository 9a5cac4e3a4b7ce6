/*
 * Renders one small character card with NGUI widgets, driven by a keyed property store reached
 * through GetProp and SetProp. A value stored under "Data" is routed by its runtime type to one of
 * eight typed keys. The handler for that key copies fields into shared display keys such as
 * "Name", "Level" and "Amount", and each display key's handler updates its widgets. Battle-only
 * keys (state flags, property buffs, guard, shield and the like, action-point changes) keep the
 * previously shown value in _Old/_New field pairs, so a change can be animated as show, count,
 * hide or swap. These animations are coroutine steps passed in order to StartFlow, with
 * iTween-style ScaleTo and ValueTo tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Arena;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.PC;

/// <summary>
/// Widget references and sprite-name strings are public so they can be assigned on the prefab; the
/// private _Old/_New pairs remember what is currently displayed so each state handler can choose an
/// animation from the transition.
/// </summary>
public class CardSmall_MB : MonoBehaviour
{
	public UISprite CharacterBG;
	
	public UISprite CharacterBR;
	
	public UISprite Character;
	
	public GameObject NameContain;
	public UILabel Name;
	public UISprite NameBG;
	
	public GameObject JobContain;
	public UISprite Job;
	public UISprite JobBG;
	
	public UILabel Star;
	
	public UILabel Level;
	
	public GameObject AmountContain;
	public UILabel Amount;
	public UISlider AmountPB;
	public UISprite AmountPBBG;
	/// <summary>
	/// The bar background gets AmountPBBGSpriteName2 only in the DCard and DPlayerCharacter
	/// handlers; no shown code assigns AmountPBBGSpriteName1, and the other data handlers leave the
	/// background as it was.
	/// </summary>
	public string AmountPBBGSpriteName1;
	public string AmountPBBGSpriteName2;
	
	public GameObject RevivalContain;
	public UILabel Revival;
	public UISprite RevivalBG;
	
	public GameObject ActionPointContain;
	public UISprite ActionPoint1;
	public UISprite ActionPoint2;
	public UISprite ActionPoint3;
	public UISprite ActionPoint4;
	public UISprite ActionPoint5;
	public UISprite ActionPoint6;
	/// <summary>
	/// In the pip code, sprite 1 marks a pip within the current action points, sprite 3 a pip
	/// beyond them, and sprite 2 a pip marked by a "UseAPState" value.
	/// </summary>
	public string ActionPointSpriteName1;
	public string ActionPointSpriteName2;
	public string ActionPointSpriteName3;
	
	public UITable CharacterStateContain;
	public GameObject CS_Lose;
	public GameObject CS_ActionEnd;
	public GameObject CS_Ready;
	public GameObject CS_Chaos;
	public GameObject CS_PAttack;
	public GameObject CS_DefyGuard;
	public GameObject CS_SpecGuard;
	
	public GameObject AttackStateContain;
	public UISprite AttackStateBG;
	public UILabel AttackState;
	public string AttackStateSpriteName1;
	public string AttackStateSpriteName2;
	
	public GameObject DefenseStateContain;
	public UISprite DefenseStateBG;
	public UILabel DefenseState;
	public string DefenseStateSpriteName1;
	public string DefenseStateSpriteName2;
	
	public GameObject WitStateContain;
	public UISprite WitStateBG;
	public UILabel WitState;
	public string WitStateSpriteName1;
	public string WitStateSpriteName2;
	
	public GameObject SpeedStateContain;
	public UISprite SpeedStateBG;
	public UILabel SpeedState;
	public string SpeedStateSpriteName1;
	public string SpeedStateSpriteName2;
	
	public GameObject ShieldContain;
	public UISprite Shield;
	
	public GameObject StealContain;
	public UISprite Steal;
	
	public GameObject ARContain;
	public UISprite AR;
	
	public GameObject BloodContain;
	public UISprite Blood;
	
	public GameObject TextStateContain;
	public UISprite TextStateBG;
	public UILabel TextState;
	
	/// <summary>
	/// The last image ID whose atlas was loaded; a repeat of the same ID skips the atlas lookup.
	/// </summary>
	private string _OldImageID;
	private string _NewImageID;
	
	/// <summary>
	/// For each property, Old is the state currently displayed and New the one just read; the
	/// coroutine steps read these fields rather than parameters, so both must be set before
	/// StartFlow is called.
	/// </summary>
	private DBattlePropertyState _OldAttackState = null;
	private DBattlePropertyState _NewAttackState = null;
	
	private DBattlePropertyState _OldDefenseState = null;
	private DBattlePropertyState _NewDefenseState = null;
	
	private DBattlePropertyState _OldWitState = null;
	private DBattlePropertyState _NewWitState = null;
	
	private DBattlePropertyState _OldSpeedState = null;
	private DBattlePropertyState _NewSpeedState = null;
	
	private GuardState _OldGuardState = null;
	private GuardState _NewGuardState = null;
	
	private bool _OldShieldState = false;
	private bool _NewShieldState = false;
	
	private bool _OldStealState = false;
	private bool _NewStealState = false;
	
	private bool _OldARState = false;
	private bool _NewARState = false;
	
	private bool _OldBloodState = false;
	private bool _NewBloodState = false;
	
	/// <summary>
	/// Number of action points the pip animation last showed; it starts at 0, so the first
	/// "APState" value animates every pip up to that count.
	/// </summary>
	private int _OldAPState = 0;
	private int _NewAPState = 0;
	
	/// <summary>
	/// The first matching type check wins, so if any of these types derives from a later one, the
	/// earlier check takes it. A null value or any other type sets nothing.
	/// </summary>
	private void OnDataChange ()
	{
		var data = this.GetProp ("Data");
		if (data is DCard) {
			this.SetProp ("DCard", data);
		} else if (data is DPlayerCharacter) {
			this.SetProp ("DPlayerCharacter", data);
		} else if (data is DLevelNPC) {
			this.SetProp ("DLevelNPC", data);
		} else if (data is DLevelCharacter) {
			this.SetProp ("DLevelCharacter", data);
		} else if (data is DChallengeEnemyCharacter) {
			this.SetProp ("DChallengeEnemyCharacter", data);
		} else if (data is DPlayerArenaBattleRole) {
			this.SetProp ("DPlayerArenaBattleRole", data);
		} else if (data is DBossRole) {
			this.SetProp ("DBossRole", data);
		} else if (data is DBattleRole) {
			this.SetProp ("DBattleRole", data);
		}
	}
	
	/// <summary>
	/// MaxAmount is set before Amount because the Amount handler divides by MaxAmount, and this
	/// order makes the bar use the new maximum. A plain card always shows level 1 and revival 0,
	/// which hides the revival badge.
	/// </summary>
	private void OnDCardChange ()
	{
		var dCard = this.GetProp<DCard> ("DCard");
		this.SetProp ("Name", dCard.Name);
		this.SetProp ("Special", dCard.Special);
		this.SetProp ("ImageID", dCard.HeadImageID);
		this.SetProp ("Star", dCard.StarText);
		this.SetProp ("Level", 1);
		this.SetProp ("Revival", 0);
		this.SetProp ("Job", BaseDataHelper.GetJob (dCard.Job));
		this.SetProp ("MaxActionPoint", dCard.ActionPoint);
		AmountPBBG.spriteName = AmountPBBGSpriteName2;
		this.SetProp ("MaxAmount", dCard.MaxGrowAmount);
		this.SetProp ("Amount", dCard.Amount);
	}
	
	private void OnDPlayerCharacterChange ()
	{
		var dPlayerCharacter = this.GetProp<DPlayerCharacter> ("DPlayerCharacter");
		this.SetProp ("Name", dPlayerCharacter.Name);
		this.SetProp ("Special", dPlayerCharacter.Special);
		// The portrait comes from the base card looked up by Nr, not from a field on the character
		// itself.
		this.SetProp ("ImageID", BaseDataHelper.GetCard (dPlayerCharacter.Nr).HeadImageID);
		this.SetProp ("Star", dPlayerCharacter.StarText);
		this.SetProp ("Level", dPlayerCharacter.Level);
		this.SetProp ("Revival", dPlayerCharacter.Revival);
		this.SetProp ("Job", BaseDataHelper.GetJob (dPlayerCharacter.Job));
		this.SetProp ("MaxActionPoint", dPlayerCharacter.ActionPoint);
		AmountPBBG.spriteName = AmountPBBGSpriteName2;
		this.SetProp ("MaxAmount", dPlayerCharacter.MaxGrowAmount);
		this.SetProp ("Amount", dPlayerCharacter.MaxAmount);
	}
	
	private void OnDLevelNPCChange ()
	{
		var dLevelNPC = this.GetProp<DLevelNPC> ("DLevelNPC");
		this.SetProp ("Name", dLevelNPC.Name);
		this.SetProp ("Special", dLevelNPC.Special);
		this.SetProp ("ImageID", dLevelNPC.ImageID);
		this.SetProp ("Star", dLevelNPC.StarText);
		this.SetProp ("Level", dLevelNPC.Level);
		this.SetProp ("Revival", 0);
		this.SetProp ("Job", BaseDataHelper.GetJob (dLevelNPC.Job));
		this.SetProp ("MaxActionPoint", dLevelNPC.ActionPoint);
		// NPC-type sources have a single Amount, used here as both maximum and current value, so
		// their bar starts full.
		this.SetProp ("MaxAmount", dLevelNPC.Amount);
		this.SetProp ("Amount", dLevelNPC.Amount);
	}
	
	private void OnDLevelCharacterChange ()
	{
		var dLevelCharacter = this.GetProp<DLevelCharacter> ("DLevelCharacter");
		this.SetProp ("Name", dLevelCharacter.Name);
		this.SetProp ("Special", dLevelCharacter.Special);
		this.SetProp ("ImageID", dLevelCharacter.ImageID);
		this.SetProp ("Star", dLevelCharacter.StarText);
		this.SetProp ("Level", dLevelCharacter.Level);
		this.SetProp ("Revival", 0);
		this.SetProp ("Job", BaseDataHelper.GetJob (dLevelCharacter.Job));
		this.SetProp ("MaxActionPoint", dLevelCharacter.ActionPoint);
		this.SetProp ("MaxAmount", dLevelCharacter.Amount);
		this.SetProp ("Amount", dLevelCharacter.Amount);
	}
	
	private void OnDPlayerArenaBattleRoleChange ()
	{
		var dPlayerArenaBattleRole = this.GetProp<DPlayerArenaBattleRole> ("DPlayerArenaBattleRole");
		this.SetProp ("Name", dPlayerArenaBattleRole.Name);
		this.SetProp ("Special", dPlayerArenaBattleRole.Special);
		this.SetProp ("ImageID", dPlayerArenaBattleRole.ImageID);
		this.SetProp ("Star", dPlayerArenaBattleRole.StarText);
		this.SetProp ("Level", dPlayerArenaBattleRole.Level);
		this.SetProp ("Revival", dPlayerArenaBattleRole.Revival);
		this.SetProp ("Job", BaseDataHelper.GetJob (dPlayerArenaBattleRole.Job));
		this.SetProp ("MaxActionPoint", dPlayerArenaBattleRole.ActionPoint);
		this.SetProp ("MaxAmount", dPlayerArenaBattleRole.MaxAmount);
		this.SetProp ("Amount", dPlayerArenaBattleRole.Amount);
	}
	
	private void OnDChallengeEnemyCharacterChange ()
	{
		var dChallengeEnemy = this.GetProp<DChallengeEnemyCharacter> ("DChallengeEnemyCharacter");
		this.SetProp ("Name", dChallengeEnemy.Name);
		this.SetProp ("Special", dChallengeEnemy.Special);
		this.SetProp ("ImageID", dChallengeEnemy.ImageID);
		this.SetProp ("Star", dChallengeEnemy.StarText);
		this.SetProp ("Level", dChallengeEnemy.Level);
		this.SetProp ("Revival", 0);
		this.SetProp ("Job", BaseDataHelper.GetJob (dChallengeEnemy.Job));
		this.SetProp ("MaxActionPoint", dChallengeEnemy.ActionPoint);
		this.SetProp ("MaxAmount", dChallengeEnemy.Amount);
		this.SetProp ("Amount", dChallengeEnemy.Amount);
	}
	
	private void OnDBossRoleChange ()
	{
		var dBossEnemy = this.GetProp<DBossRole> ("DBossRole");
		this.SetProp ("Name", dBossEnemy.Name);
		this.SetProp ("Special", dBossEnemy.Special);
		this.SetProp ("ImageID", dBossEnemy.ImageID);
		this.SetProp ("Star", dBossEnemy.StarText);
		this.SetProp ("Level", dBossEnemy.Level);
		this.SetProp ("Revival", 0);
		this.SetProp ("Job", BaseDataHelper.GetJob (dBossEnemy.Job));
		this.SetProp ("MaxActionPoint", dBossEnemy.ActionPoint);
		this.SetProp ("MaxAmount", dBossEnemy.Amount);
		this.SetProp ("Amount", dBossEnemy.Amount);
	}
	
	/// <summary>
	/// Only battle roles fill the live battle keys. Order matters: MaxActionPoint resets every pip
	/// to sprite 1 before ActionPoint grays out the ones past the current count. IsLose comes
	/// before the other flags, whose handlers hide their icons while IsLose is true. IsReady comes
	/// before IsActionEnd because the end-of-action icon is suppressed while ready.
	/// </summary>
	private void OnDBattleRoleChange ()
	{
		var dBattleRole = this.GetProp<DBattleRole> ("DBattleRole");
		this.SetProp ("Name", dBattleRole.Name);
		this.SetProp ("Special", dBattleRole.Special);
		this.SetProp ("ImageID", dBattleRole.ImageID);
		this.SetProp ("Star", dBattleRole.StarText);
		this.SetProp ("Level", dBattleRole.Level);
		this.SetProp ("Revival", dBattleRole.Revival);
		this.SetProp ("Job", BaseDataHelper.GetJob (dBattleRole.Job));
		this.SetProp ("MaxActionPoint", dBattleRole.MaxActionPoint);
		this.SetProp ("ActionPoint", dBattleRole.ActionPoint);
		this.SetProp ("MaxAmount", dBattleRole.MaxAmount);
		this.SetProp ("Amount", dBattleRole.Amount);
		this.SetProp ("IsLose", dBattleRole.IsLose);
		this.SetProp ("IsReady", dBattleRole.IsReady);
		// Action is treated as finished exactly when no action points remain.
		this.SetProp ("IsActionEnd", dBattleRole.ActionPoint == 0);
		this.SetProp ("IsChaos", dBattleRole.IsChaos);
		this.SetProp ("IsPAttack", dBattleRole.IsPAttack);
		this.SetProp ("IsDefyGuard", dBattleRole.IsDefyGuard);
		this.SetProp ("IsSpecGuard", dBattleRole.IsSpecGuard);
		this.SetProp ("AttackState", dBattleRole.AttackState);
		this.SetProp ("DefenseState", dBattleRole.DefenseState);
		this.SetProp ("WitState", dBattleRole.WitState);
		this.SetProp ("SpeedState", dBattleRole.SpeedState);
		this.SetProp ("ShieldState", dBattleRole.Shield);
		this.SetProp ("StealState", dBattleRole.IsSteal);
		this.SetProp ("ARState", dBattleRole.IsAR);
		this.SetProp ("BloodState", dBattleRole.IsBlood);
		this.SetProp ("GuardState", dBattleRole.GuardState);
		// The same action-point count also feeds the pip animation, which compares it with the
		// last count it showed.
		this.SetProp ("APState", dBattleRole.ActionPoint);
	}
	
	private void OnNameChange ()
	{
		var name = this.GetProp<string> ("Name");
		Name.text = name;
	}
	
	/// <summary>
	/// Compares with the cached ID so the atlas is fetched again only when the portrait actually
	/// changes.
	/// </summary>
	private void OnImageIDChange ()
	{
		_NewImageID = this.GetProp<string> ("ImageID");
		if (_NewImageID != _OldImageID) {
			var character = GameSetting.GetCharacterSetting (_NewImageID);
			Character.atlas = GameResource.GetPrefab<UIAtlas> (character.AtlasPath);
			Character.spriteName = character.SpriteName;
			_OldImageID = _NewImageID;
		}
	}
	
	private void OnSpecialChange ()
	{
		var special = this.GetProp<bool> ("Special");
		CharacterBR.spriteName = special ? "CS_BG2" : "CS_BG";
	}
	
	/// <summary>
	/// The star text is also used as the background sprite name, so every possible StarText value
	/// needs a sprite of that name in the atlas.
	/// </summary>
	private void OnStarChange ()
	{
		var star = this.GetProp<string> ("Star");
		Star.text = star;
		CharacterBG.spriteName = star;
	}
	
	private void OnLevelChange ()
	{
		var level = this.GetProp<int> ("Level");
		// A level of 0 displays "?" instead of a number.
		Level.text = level == 0 ? "?" : level.ToString ();
	}
	
	private void OnRevivalChange ()
	{
		var revival = this.GetProp<int> ("Revival");
		
		// The badge is shown only for a positive count; its text is still updated when hidden.
		RevivalContain.SetActive (revival > 0);
		RevivalBG.SetActive (revival > 0);
		Revival.text = revival.ToString ();
	}
	
	private void OnJobChange ()
	{
		var job = this.GetProp<DJob> ("Job");
		Job.spriteName = GameSetting.GetJobSetting (job);
	}
	
	/// <summary>
	/// Shows pips 1 to maxActionPoint, all as sprite 1, and hides the rest; six pips exist, so any
	/// value of 6 or more shows all of them. Example: 4 activates pips 1-4 and hides 5 and 6.
	/// </summary>
	private void OnMaxActionPointChange ()
	{
		var maxActionPoint = this.GetProp<int> ("MaxActionPoint");
		ActionPoint1.spriteName = ActionPointSpriteName1;
		ActionPoint2.spriteName = ActionPointSpriteName1;
		ActionPoint3.spriteName = ActionPointSpriteName1;
		ActionPoint4.spriteName = ActionPointSpriteName1;
		ActionPoint5.spriteName = ActionPointSpriteName1;
		ActionPoint6.spriteName = ActionPointSpriteName1;
		
		ActionPoint1.SetActive (maxActionPoint >= 1);
		ActionPoint2.SetActive (maxActionPoint >= 2);
		ActionPoint3.SetActive (maxActionPoint >= 3);
		ActionPoint4.SetActive (maxActionPoint >= 4);
		ActionPoint5.SetActive (maxActionPoint >= 5);
		ActionPoint6.SetActive (maxActionPoint >= 6);
	}
	
	/// <summary>
	/// Pips up to the current count keep sprite 1 and the others get sprite 3; hidden pips are
	/// restyled too. Example: maximum 4, current 2 gives pips 1-2 as sprite 1 and pips 3-4 as
	/// sprite 3.
	/// </summary>
	private void OnActionPointChange ()
	{
		var actionPoint = this.GetProp<int> ("ActionPoint");
		ActionPoint1.spriteName = actionPoint >= 1 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint2.spriteName = actionPoint >= 2 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint3.spriteName = actionPoint >= 3 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint4.spriteName = actionPoint >= 4 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint5.spriteName = actionPoint >= 5 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint6.spriteName = actionPoint >= 6 ? ActionPointSpriteName1 : ActionPointSpriteName3;
	}
	
	/// <summary>
	/// The text is capped at "9999", but the bar uses the raw value. Example: amount 12000 of 15000
	/// shows "9999" with the slider at 0.8. The float conversion keeps the division from truncating
	/// to 0 or 1.
	/// </summary>
	private void OnAmountChange ()
	{
		var maxAmount = this.GetProp<int> ("MaxAmount");
		var amount = this.GetProp<int> ("Amount");
		
		Amount.text = amount > 9999 ? "9999" : amount.ToString ();
		AmountPB.sliderValue = System.Convert.ToSingle (amount) / maxAmount;
	}
	
	#region 角色状态
	
	/// <summary>
	/// Sets repositionNow so the table re-lays out its visible children, then moves the table up by
	/// 12.5 units per active state icon. Example: three active icons place it at y = 37.5; none
	/// places it at y = 0.
	/// </summary>
	void AdjustCharacterStateContain ()
	{
		CharacterStateContain.repositionNow = true;
		var valid = 0;
		if (CS_Lose.activeSelf) {
			valid++;
		}
		if (CS_ActionEnd.activeSelf) {
			valid++;
		}
		if (CS_Ready.activeSelf) {
			valid++;
		}
		if (CS_Chaos.activeSelf) {
			valid++;
		}
		if (CS_PAttack.activeSelf) {
			valid++;
		}
		if (CS_DefyGuard.activeSelf) {
			valid++;
		}
		if (CS_SpecGuard.activeSelf) {
			valid++;
		}
		
		CharacterStateContain.transform.localPosition = new Vector3 (-60, valid * 25 / 2f, -2);
	}
	
	/// <summary>
	/// Losing clears every other state flag, so a defeated card shows only the lose icon. Clearing
	/// IsLose does not restore those flags; they return only when they are set again.
	/// </summary>
	void OnIsLoseChange ()
	{
		var state = this.GetProp<bool> ("IsLose");
		
		CS_Lose.SetActive (state);
		if (state) {
			this.SetProp ("IsActionEnd", false);
			this.SetProp ("IsReady", false);
			this.SetProp ("IsChaos", false);
			this.SetProp ("IsPAttack", false);
			this.SetProp ("IsDefyGuard", false);
			this.SetProp ("IsSpecGuard", false);
		}
		AdjustCharacterStateContain ();
	}
	
	void OnIsReadyChange ()
	{
		// Each flag icon is shown only while its flag is set and the card has not lost, and each
		// change re-centers the icon table.
		CS_Ready.SetActive (this.GetProp<bool> ("IsReady") && !this.GetProp<bool> ("IsLose"));
		AdjustCharacterStateContain ();
	}
	
	void OnIsActionEndChange ()
	{
		// End-of-action is also hidden while ready. Because a change to IsReady does not
		// re-evaluate this icon, it depends on IsReady being set before IsActionEnd.
		CS_ActionEnd.SetActive (this.GetProp<bool> ("IsActionEnd") && !this.GetProp<bool> ("IsLose") && !this.GetProp<bool> ("IsReady"));
		AdjustCharacterStateContain ();
	}
	
	void OnIsChaosChange ()
	{
		CS_Chaos.SetActive (this.GetProp<bool> ("IsChaos") && !this.GetProp<bool> ("IsLose"));
		AdjustCharacterStateContain ();
	}
	
	void OnIsPAttackChange ()
	{
		CS_PAttack.SetActive (this.GetProp<bool> ("IsPAttack") && !this.GetProp<bool> ("IsLose"));
		AdjustCharacterStateContain ();
	}
	void OnIsDefyGuardChange ()
	{
		CS_DefyGuard.SetActive (this.GetProp<bool> ("IsDefyGuard") && !this.GetProp<bool> ("IsLose"));
		AdjustCharacterStateContain ();
	}
	void OnIsSpecGuardChange ()
	{
		CS_SpecGuard.SetActive (this.GetProp<bool> ("IsSpecGuard") && !this.GetProp<bool> ("IsLose"));
		AdjustCharacterStateContain ();
	}
	
	#endregion
	
	#region 属性状态
	
	/// <summary>
	/// Each of the four property handlers stores the new state, animates from the stored old one,
	/// then records the new one as displayed, so the next change animates from here.
	/// </summary>
	void OnAttackStateChange ()
	{
		_NewAttackState = this.GetProp<DBattlePropertyState> ("AttackState");
		PropertyStateChange (_OldAttackState, _NewAttackState, PropertyStateType.Attack);
		_OldAttackState = _NewAttackState;
	}
	
	void OnDefenseStateChange ()
	{
		_NewDefenseState = this.GetProp<DBattlePropertyState> ("DefenseState");
		PropertyStateChange (_OldDefenseState, _NewDefenseState, PropertyStateType.Defense);
		_OldDefenseState = _NewDefenseState;
	}
	
	void OnWitStateChange ()
	{
		_NewWitState = this.GetProp<DBattlePropertyState> ("WitState");
		PropertyStateChange (_OldWitState, _NewWitState, PropertyStateType.Wit);
		_OldWitState = _NewWitState;
	}
	
	void OnSpeedStateChange ()
	{
		_NewSpeedState = this.GetProp<DBattlePropertyState> ("SpeedState");
		PropertyStateChange (_OldSpeedState, _NewSpeedState, PropertyStateType.Speed);
		_OldSpeedState = _NewSpeedState;
	}
	
	/// <summary>
	/// Chooses the animation from the transition. Absent (null or "None") to absent does nothing.
	/// Absent to present sets the value instantly, then grows the badge over 0.5s. Present to
	/// absent shrinks it over 0.5s, then counts to 0. The same direction counts old to new over
	/// 0.5s. A changed direction shrinks (0.25s), swaps the value instantly, then grows (0.25s).
	/// Only the new state's "None" counts as absent; an old non-null state is always treated as
	/// present.
	/// </summary>
	void PropertyStateChange (DBattlePropertyState oldPropertyState,
		                        DBattlePropertyState newPropertyState,
		                        PropertyStateType stateType)
	{
		if (oldPropertyState == null) {
			if (newPropertyState == null || newPropertyState.State == "None") {
			
			} else {
				this.StartFlow (ChangePropertyState (0, stateType),
						  ShowPropertyState (0.5f, stateType));
			}
		} else {
			if (newPropertyState == null || newPropertyState.State == "None") {
				this.StartFlow (HidePropertyState (0.5f, stateType),
						  ChangePropertyState (0, stateType));
			} else {
				if (newPropertyState.State == oldPropertyState.State) {
					this.StartFlow (ChangePropertyState (0.5f, stateType));
				} else {
					this.StartFlow (HidePropertyState (0.25f, stateType),
							 ChangePropertyState (0, stateType),
							 ShowPropertyState (0.25f, stateType));
				}
			}
		}
	}
	
	/// <summary>
	/// The badge is activated before it scales up, because a scale tween on an inactive object
	/// would not be seen.
	/// </summary>
	IEnumerator ShowPropertyState (float time, PropertyStateType stateType)
	{
		GameObject propertyStateContain = null;
		switch (stateType) {
		case PropertyStateType.Attack:
			propertyStateContain = AttackStateContain;
			break;
		case PropertyStateType.Defense:
			propertyStateContain = DefenseStateContain;
			break;
		case PropertyStateType.Wit:
			propertyStateContain = WitStateContain;
			break;
		case PropertyStateType.Speed:
			propertyStateContain = SpeedStateContain;
			break;
		}
		propertyStateContain.SetActive (true);
		propertyStateContain.ScaleTo ("scale", GameSetting.AnimVect_1, "time", time, "easetype", "easeOutBack");
		yield return new WaitForSeconds (time);
	}
	
	/// <summary>
	/// Tweens the displayed level from the stored old state to the new one, treating a null state
	/// as level 0. The per-frame value goes to the matching Changing...PropertyState method. With
	/// time 0 the text jumps straight to the target.
	/// </summary>
	IEnumerator ChangePropertyState (float time, PropertyStateType stateType)
	{
		var from = 0;
		var to = 0;
		switch (stateType) {
		case PropertyStateType.Attack:
			from = _OldAttackState == null ? 0 : _OldAttackState.Level;
			to = _NewAttackState == null ? 0 : _NewAttackState.Level;
			this.ValueTo ("from", from, "to", to, "time", time, "onupdate", "ChangingAttackPropertyState");
			break;
		case PropertyStateType.Defense:
			from = _OldDefenseState == null ? 0 : _OldDefenseState.Level;
			to = _NewDefenseState == null ? 0 : _NewDefenseState.Level;
			this.ValueTo ("from", from, "to", to, "time", time, "onupdate", "ChangingDefensePropertyState");
			break;
		case PropertyStateType.Wit:
			from = _OldWitState == null ? 0 : _OldWitState.Level;
			to = _NewWitState == null ? 0 : _NewWitState.Level;
			this.ValueTo ("from", from, "to", to, "time", time, "onupdate", "ChangingWitPropertyState");
			break;
		case PropertyStateType.Speed:
			from = _OldSpeedState == null ? 0 : _OldSpeedState.Level;
			to = _NewSpeedState == null ? 0 : _NewSpeedState.Level;
			this.ValueTo ("from", from, "to", to, "time", time, "onupdate", "ChangingSpeedPropertyState");
			break;
		}
		yield return new WaitForSeconds (time);
	}
	
	/// <summary>
	/// The badge is deactivated only after the wait, so the shrink tween can play out first.
	/// </summary>
	IEnumerator HidePropertyState (float time, PropertyStateType stateType)
	{
		GameObject propertyStateContain = null;
		switch (stateType) {
		case PropertyStateType.Attack:
			propertyStateContain = AttackStateContain;
			break;
		case PropertyStateType.Defense:
			propertyStateContain = DefenseStateContain;
			break;
		case PropertyStateType.Wit:
			propertyStateContain = WitStateContain;
			break;
		case PropertyStateType.Speed:
			propertyStateContain = SpeedStateContain;
			break;
		}
		propertyStateContain.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		yield return new WaitForSeconds (time);
		propertyStateContain.SetActive (false);
	}
	
	/// <summary>
	/// The background follows the direction of the new state: "Up" uses sprite 1 and "Down" sprite
	/// 2. Any other state, including null, leaves the background unchanged. The text is the current
	/// interpolated level. The Defense, Wit and Speed variants below work the same way.
	/// </summary>
	void ChangingAttackPropertyState (int property)
	{
		switch (_NewAttackState == null ? null : _NewAttackState.State) {
		case "Up":
			AttackStateBG.spriteName = AttackStateSpriteName1;
			break;
		case "Down":
			AttackStateBG.spriteName = AttackStateSpriteName2;
			break;
		}
		AttackState.text = property.ToString ();
	}
	
	void ChangingDefensePropertyState (int property)
	{
		switch (_NewDefenseState == null ? null : _NewDefenseState.State) {
		case "Up":
			DefenseStateBG.spriteName = DefenseStateSpriteName1;
			break;
		case "Down":
			DefenseStateBG.spriteName = DefenseStateSpriteName2;
			break;
		}
		DefenseState.text = property.ToString ();
	}
	
	void ChangingWitPropertyState (int property)
	{
		switch (_NewWitState == null ? null : _NewWitState.State) {
		case "Up":
			WitStateBG.spriteName = WitStateSpriteName1;
			break;
		case "Down":
			WitStateBG.spriteName = WitStateSpriteName2;
			break;
		}
		WitState.text = property.ToString ();
	}
	
	void ChangingSpeedPropertyState (int property)
	{
		switch (_NewSpeedState == null ? null : _NewSpeedState.State) {
		case "Up":
			SpeedStateBG.spriteName = SpeedStateSpriteName1;
			break;
		case "Down":
			SpeedStateBG.spriteName = SpeedStateSpriteName2;
			break;
		}
		SpeedState.text = property.ToString ();
	}
	
	#endregion
	
	#region 防御状态
	
	/// <summary>
	/// Guard uses the same transition table as the property states, except that an old state of
	/// "None" also counts as absent. The rate is what is animated, and all guard kinds share the
	/// single text badge.
	/// </summary>
	void OnGuardStateChange ()
	{
		_NewGuardState = this.GetProp<GuardState> ("GuardState");
		if (_OldGuardState == null || _OldGuardState.State == "None") {
			if (_NewGuardState == null || _NewGuardState.State == "None") {
			
			} else {
				this.StartFlow (ChangeGuardState (0),
						  ShowGuardState (0.5f));
			}
		} else {
			if (_NewGuardState == null || _NewGuardState.State == "None") {
				this.StartFlow (HideGuardState (0.5f),
						  ChangeGuardState (0));
			} else {
				if (_NewGuardState.State == _OldGuardState.State) {
					this.StartFlow (ChangeGuardState (0.5f));
				} else {
					this.StartFlow (HideGuardState (0.25f),
							 ChangeGuardState (0),
							 ShowGuardState (0.25f));
				}
			}
		}
		_OldGuardState = _NewGuardState;
	}
	
	IEnumerator ShowGuardState (float time)
	{
		TextStateContain.SetActive (true);
		TextStateContain.ScaleTo ("scale", GameSetting.AnimVect_1, "time", time, "easetype", "easeOutBack");
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator ChangeGuardState (float time)
	{
		// A missing guard state counts as rate 0 at either end of the count.
		var from = _OldGuardState == null ? 0 : _OldGuardState.Rate;
		var to = _NewGuardState == null ? 0 : _NewGuardState.Rate;
		this.ValueTo ("from", from, "to", to, "time", time, "onupdate", "ChangingGuardState");
		yield return new WaitForSeconds (time);
	}
	
	/// <summary>
	/// After hiding, the text is cleared so a later show does not briefly flash the previous guard
	/// text.
	/// </summary>
	IEnumerator HideGuardState (float time)
	{
		TextStateContain.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		yield return new WaitForSeconds (time);
		TextStateContain.SetActive (false);
		TextState.text = string.Empty;
	}
	
	/// <summary>
	/// Only "All" and "Row" get a prefix character, and both append "%". Example: State "Row" with
	/// rate 30 shows "排30%". Any other state shows the bare number.
	/// </summary>
	void ChangingGuardState (int guardRate)
	{
		var text = guardRate.ToString ();
		switch (_NewGuardState == null ? null : _NewGuardState.State) {
		case "All":
			text = string.Format ("全{0}%", text);
			break;
		case "Row":
			text = string.Format ("排{0}%", text);
			break;
		}
		TextState.text = text;
	}
	
	#endregion
	
	#region 状态显示
	
	/// <summary>
	/// Only a change animates: false to true grows the icon and true to false shrinks it. A
	/// repeated value does nothing. The steal, AR and blood handlers below follow the same pattern
	/// with their own containers.
	/// </summary>
	void OnShieldStateChange ()
	{
		_NewShieldState = this.GetProp<bool> ("ShieldState");
		if (_OldShieldState == false) {
			if (_NewShieldState) {
				this.StartFlow (ShowShieldState (0.5f));
			} else {
	
			}
		} else {
			if (_NewShieldState == false)
				this.StartFlow (HideShieldState (0.5f));
		}
		_OldShieldState = _NewShieldState;
	}
	
	IEnumerator ShowShieldState (float time)
	{
		ShieldContain.SetActive (true);
		ShieldContain.ScaleTo ("scale", GameSetting.AnimVect_1, "time", time, "easetype", "easeOutBack");
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator HideShieldState (float time)
	{
		ShieldContain.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		yield return new WaitForSeconds (time);
		ShieldContain.SetActive (false);
	}
	
	void OnStealStateChange ()
	{
		_NewStealState = this.GetProp<bool> ("StealState");
		if (_OldStealState == false) {
			if (_NewStealState) {
				this.StartFlow (ShowStealState (0.5f));
			} else {
	
			}
		} else {
			if (_NewStealState == false)
				this.StartFlow (HideStealState (0.5f));
		}
		_OldStealState = _NewStealState;
	}
	
	IEnumerator ShowStealState (float time)
	{
		StealContain.SetActive (true);
		StealContain.ScaleTo ("scale", GameSetting.AnimVect_1, "time", time, "easetype", "easeOutBack");
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator HideStealState (float time)
	{
		StealContain.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		yield return new WaitForSeconds (time);
		StealContain.SetActive (false);
	}

	void OnARStateChange ()
	{
		_NewARState = this.GetProp<bool> ("ARState");
		if (_OldARState == false) {
			if (_NewARState) {
				this.StartFlow (ShowARState (0.5f));
			} else {
	
			}
		} else {
			if (_NewARState == false)
				this.StartFlow (HideARState (0.5f));
		}
		_OldARState = _NewARState;
	}
	
	IEnumerator ShowARState (float time)
	{
		ARContain.SetActive (true);
		ARContain.ScaleTo ("scale", GameSetting.AnimVect_1, "time", time, "easetype", "easeOutBack");
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator HideARState (float time)
	{
		ARContain.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		yield return new WaitForSeconds (time);
		ARContain.SetActive (false);
	}
	
	void OnBloodStateChange ()
	{
		_NewBloodState = this.GetProp<bool> ("BloodState");
		if (_OldBloodState == false) {
			if (_NewBloodState) {
				this.StartFlow (ShowBloodState (0.5f));
			} else {
	
			}
		} else {
			if (_NewBloodState == false)
				this.StartFlow (HideBloodState (0.5f));
		}
		_OldBloodState = _NewBloodState;
	}
	
	IEnumerator ShowBloodState (float time)
	{
		BloodContain.SetActive (true);
		BloodContain.ScaleTo ("scale", GameSetting.AnimVect_1, "time", time, "easetype", "easeOutBack");
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator HideBloodState (float time)
	{
		BloodContain.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		yield return new WaitForSeconds (time);
		BloodContain.SetActive (false);
	}
	
	#endregion
	
	#region 突甲状态
	
	/// <summary>
	/// Counts the displayed amount from the committed "Amount" value to "AmountState" over 0.2s.
	/// When the tween completes, the target is written back into "Amount", and that handler redraws
	/// the final value.
	/// </summary>
	void OnAmountStateChange ()
	{
		this.ValueTo (
			"from", this.GetProp<int> ("Amount"),
			"to", this.GetProp<int> ("AmountState"),
			"time", 0.2f,
			"onupdate", "ChangingAmountState",
			"oncomplete", "ChangedAmountState");
	}
	
	/// <summary>
	/// Unlike the Amount handler, this intermediate text is not capped at 9999.
	/// </summary>
	void ChangingAmountState (int amount)
	{
		var maxAmount = this.GetProp<int> ("MaxAmount");
		Amount.text = amount.ToString ();
		AmountPB.sliderValue = System.Convert.ToSingle (amount) / maxAmount;
	}
	
	void ChangedAmountState ()
	{
		this.SetProp ("Amount", this.GetProp<int> ("AmountState"));
	}
	
	#endregion
	
	#region 行动点
	
	/// <summary>
	/// Animates only the pips between the old and new counts. Example: from 5 down to 2, pips 3, 4
	/// and 5 shrink over 0.25s, turn to sprite 3 and grow back. From 2 up to 5, the same pips turn
	/// to sprite 1. An equal count animates nothing but is still recorded.
	/// </summary>
	void OnAPStateChange ()
	{
		_NewAPState = this.GetProp<int> ("APState");
		var apList = new List<GameObject> ();
		
		if (_OldAPState > _NewAPState) {
			for (var i = _NewAPState; i < _OldAPState; i++) {
				apList.Add (FindAP (i + 1));
			}
			this.StartFlow (HideAPState (0.25f, apList), ChangeAPState (0, apList, true), ShowAPState (0.25f, apList));
		} else if (_OldAPState < _NewAPState) {
			for (var i = _OldAPState; i < _NewAPState; i++) {
				apList.Add (FindAP (i + 1));
			}
			this.StartFlow (HideAPState (0.25f, apList), ChangeAPState (0, apList, false), ShowAPState (0.25f, apList));
		}
		
		_OldAPState = _NewAPState;
	}
	
	/// <summary>
	/// A value of 0 restores sprite 1 on every pip up to the current action points. A positive
	/// value marks the last that many of those pips with sprite 2. Example: 4 action points and a
	/// value of 2 mark pips 3 and 4.
	/// </summary>
	void OnUseAPStateChange ()
	{
		var actionPoint = this.GetProp<int> ("ActionPoint");
		var useAPState = this.GetProp<int> ("UseAPState");
		var apList = new List<GameObject> ();
		
		if (useAPState == 0) {
			for (var i = 0; i < actionPoint; i++) {
				apList.Add (FindAP (i + 1));
			}
		} else {
			for (var i = actionPoint - useAPState; i < actionPoint; i++) {
				apList.Add (FindAP (i + 1));
			}
		}
		
		foreach (var ap in apList) {
			if (useAPState == 0) {
				ap.GetComponent<UISprite> ().spriteName = ActionPointSpriteName1;
			} else {
				ap.GetComponent<UISprite> ().spriteName = ActionPointSpriteName2;
			}
		}
	}
	
	/// <summary>
	/// Maps a 1-based pip number to its object and returns null for any other number.
	/// </summary>
	GameObject FindAP (int ap)
	{
		switch (ap) {
		case 1:
			return ActionPoint1.gameObject;
		case 2:
			return ActionPoint2.gameObject;
		case 3:
			return ActionPoint3.gameObject;
		case 4:
			return ActionPoint4.gameObject;
		case 5:
			return ActionPoint5.gameObject;
		case 6:
			return ActionPoint6.gameObject;
		default:
			return null;
		}
	}
	
	IEnumerator ShowAPState (float time, List<GameObject> apList)
	{
		foreach (var ap in apList) {
			// Pips grow back to this fixed size rather than to the shared show vector used by the
			// other badges.
			ap.ScaleTo ("scale", new Vector3 (15, 12.5f, 1), "time", time, "easetype", "easeOutBack");
		}
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator ChangeAPState (float time, List<GameObject> apList, bool isRemove)
	{
		foreach (var ap in apList) {
			ap.GetComponent<UISprite> ().spriteName = isRemove ? ActionPointSpriteName3 : ActionPointSpriteName1;
		}
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator HideAPState (float time, List<GameObject> apList)
	{
		foreach (var ap in apList) {
			ap.ScaleTo ("scale", GameSetting.AnimVect_0, "time", time, "easetype", "easeInBack");
		}
		yield return new WaitForSeconds (time);
	}
	
	#endregion
}
