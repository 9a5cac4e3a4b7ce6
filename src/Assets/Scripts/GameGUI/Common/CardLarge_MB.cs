/*
 * Renders a large character card from whichever of several game data types is stored under the
 * "Data" key, using a keyed property store accessed through SetProp and GetProp. OnDataChange
 * copies that value to a key named after its type. The method named after that key writes a common
 * set of display keys: name, image, star, level, job, skills, stats and amounts. Each per-key
 * method reads its key back and updates NGUI widgets. Several methods depend on state left by
 * others: OnMaxAmountChange checks the bar background sprite, OnAmountChange divides by the stored
 * MaxAmount, and the click coroutines read the Job, Nr, Name and skill keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.PC;
using ZGC.Data.Arena;
using ZGC.Business.Core.Helper;

/// <summary>
/// Public fields are serialized by Unity and used directly by every method without null checks, so
/// each widget has to be assigned in the inspector before any property is set.
/// </summary>
public class CardLarge_MB : MonoBehaviour
{
	#region Define GUI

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
	/// <summary>
	/// Holds the text of the Amount key, written by OnAmountChange; the value of the MaxAmount key
	/// goes to MaxGrowAmount instead.
	/// </summary>
	public UILabel MaxAmount;
	/// <summary>
	/// Shows the MaxAmount key; OnMaxAmountChange also moves it and toggles MaxGrowAmountLabel
	/// depending on the bar background.
	/// </summary>
	public UILabel MaxGrowAmount;
	public UILabel MaxGrowAmountLabel;
	public UISlider AmountPB;
	public UISprite AmountPBBG;
	/// <summary>
	/// The two background sprites double as a mode flag: OnMaxAmountChange picks its layout by
	/// comparing AmountPBBG.spriteName with AmountPBBGSpriteName2.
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
	/// OnActionPointChange uses ActionPointSpriteName1 for a filled pip and ActionPointSpriteName3
	/// for an empty one; OnMaxActionPointChange resets all six pips to the first.
	/// </summary>
	public string ActionPointSpriteName1;
	public string ActionPointSpriteName2;
	public string ActionPointSpriteName3;

	public GameObject AttackContain;
	public UISprite AttackBG;
	public UILabel Attack;
	
	public GameObject DefenseContain;
	public UISprite DefenseBG;
	public UILabel Defense;

	public GameObject WitContain;
	public UISprite WitBG;
	public UILabel Wit;

	public GameObject SpeedContain;
	public UISprite SpeedBG;
	public UILabel Speed;
	
	public GameObject Skill1Contain;
	public UISprite Skill1BG;
	public UILabel Skill1;
	
	public GameObject Skill2Contain;
	public UISprite Skill2BG;
	public UILabel Skill2;
	
	public GameObject Skill3Contain;
	public UISprite Skill3BG;
	public UILabel Skill3;
	
	public GameObject Skill4Contain;
	public UISprite Skill4BG;
	public UILabel Skill4;

	/// <summary>
	/// SkillChange chooses among these by skill type: 1 for Passive, 2 for Attack, 4 for
	/// PowerAttack and Assist, and 3 when the slot has no skill.
	/// </summary>
	public string SkillSpriteName1;
	public string SkillSpriteName2;
	public string SkillSpriteName3;
	public string SkillSpriteName4;

	/// <summary>
	/// Each click coroutine that opens a popup activates this, and CardLargeChatBoxTrigger_Click
	/// deactivates it together with every popup.
	/// </summary>
	public GameObject ChatBoxTrigger;

	public GameObject JobChatBoxContain;
	public UISprite JobChatBoxBG;
	public UILabel JobChatBoxName;
	public UILabel JobChatBoxDescription;
	
	public GameObject Skill1ChatBoxContain;
	public UISprite Skill1ChatBoxBG;
	public UILabel Skill1ChatBoxDescription;
	
	public GameObject Skill2ChatBoxContain;
	public UISprite Skill2ChatBoxBG;
	public UILabel Skill2ChatBoxDescription;
	
	public GameObject Skill3ChatBoxContain;
	public UISprite Skill3ChatBoxBG;
	public UILabel Skill3ChatBoxDescription;
	
	public GameObject Skill4ChatBoxContain;
	public UISprite Skill4ChatBoxBG;
	public UILabel Skill4ChatBoxDescription;
	
	public GameObject CharacterChatBoxContain;
	public UISprite CharacterChatBoxBG;
	public UILabel CharacterChatBoxName;
	public UILabel CharacterChatBoxDescription;

	#endregion
	
	#region Helper Method

	/// <summary>
	/// Branches are tested from top to bottom and the first match wins, so a value that matches
	/// several listed types goes to the earliest one. Null or an unlisted type sets no key, and
	/// only the bar background is reset.
	/// </summary>
	private void OnDataChange()
	{
		object data = this.GetProp("Data");
		// The background is reset before any routing, so a type whose method never assigns
		// AmountPBBG keeps the first sprite and gets the plain layout in OnMaxAmountChange. DCard
		// and DPlayerCharacter switch it to the second sprite.
		this.AmountPBBG.spriteName = AmountPBBGSpriteName1;
		if (data is DCard)
		{
			this.SetProp("DCard", data);
		}
		else if (data is DPlayerCharacter)
		{
			this.SetProp("DPlayerCharacter", data);
		}
		else if (data is DLevelNPC)
		{
			this.SetProp("DLevelNPC", data);
		}
		else if (data is DLevelCharacter)
		{
			this.SetProp("DLevelCharacter", data);
		}
		else if (data is DChallengeEnemyCharacter)
		{
			this.SetProp("DChallengeEnemyCharacter", data);
		}
		else if(data is DPlayerArenaBattleRole)
		{
			this.SetProp("DPlayerArenaBattleRole", data);
		}
		else if (data is DBossRole)
		{
			this.SetProp("DBossRole", data);
		}
		else if (data is DBattleRole)
		{
			this.SetProp("DBattleRole", data);
		}
	}
	
	/// <summary>
	/// Maps a catalogue card. Level is fixed at 1 and revival at 0. MaxAmount comes from
	/// MaxGrowAmount and Amount from the card's Amount, so the bar shows Amount out of
	/// MaxGrowAmount.
	/// </summary>
	private void OnDCardChange()
	{
		DCard data = this.GetProp<DCard>("DCard");
		
		this.SetProp("Nr", data.Nr);
		this.SetProp("Name", data.Name);
		this.SetProp("Special", data.Special);
		this.SetProp("ImageID", data.HeadImageID);
		this.SetProp("Star", data.StarText);
		this.SetProp("Level", 1);
		this.SetProp("Revival", 0);
		this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
		this.SetProp("MaxActionPoint", data.ActionPoint);
		// This has to come before the MaxAmount key, because OnMaxAmountChange reads this sprite
		// name to choose the grow layout.
		this.AmountPBBG.spriteName = AmountPBBGSpriteName2;
		// MaxAmount is written before Amount because OnAmountChange divides by the stored
		// MaxAmount. In the reverse order it would divide by the previous card's value.
		this.SetProp("MaxAmount", data.MaxGrowAmount);
		this.SetProp("Amount", data.Amount);
		
		this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
		this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
		this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
		this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));
		
		this.SetProp("Attack", data.Attack);
		this.SetProp("Defense", data.Defense);
		this.SetProp("Wit", data.Wit);
		this.SetProp("Speed", data.Speed);
	}
	
	/// <summary>
	/// Works like OnDCardChange, but level and revival come from the character and the image is
	/// looked up in the card catalogue by Nr. The bar shows MaxAmount out of MaxGrowAmount.
	/// </summary>
	private void OnDPlayerCharacterChange()
	{
		DPlayerCharacter data = this.GetProp<DPlayerCharacter>("DPlayerCharacter");
		
		this.SetProp("Nr", data.Nr);
		this.SetProp("Name", data.Name);
		this.SetProp("Special", data.Special);
		// GetCard can return null, as CardLargeCharacter_Click checks, but here the result is used
		// directly, so the character's Nr has to resolve to a card.
		this.SetProp("ImageID", BaseDataHelper.GetCard(data.Nr).HeadImageID);
		this.SetProp("Star", data.StarText);
		this.SetProp("Level", data.Level);
		this.SetProp("Revival", data.Revival);
		this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
		this.SetProp("MaxActionPoint", data.ActionPoint);
		this.AmountPBBG.spriteName = AmountPBBGSpriteName2;
		this.SetProp("MaxAmount", data.MaxGrowAmount);
		this.SetProp("Amount", data.MaxAmount);
		
		this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
		this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
		this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
		this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));
		
		this.SetProp("Attack", data.Attack);
		this.SetProp("Defense", data.Defense);
		this.SetProp("Wit", data.Wit);
		this.SetProp("Speed", data.Speed);
	}
	
	/// <summary>
	/// NPC entries have no card number, so Nr is set empty, which keeps CardLargeCharacter_Click
	/// from opening a memoir. MaxAmount and Amount both come from Amount, so the bar is always
	/// full: 500 of 500 gives 1.
	/// </summary>
	private void OnDLevelNPCChange()
	{
		DLevelNPC data = this.GetProp<DLevelNPC>("DLevelNPC");

		this.SetProp("Nr", string.Empty);
		this.SetProp("Name", data.Name);
		this.SetProp("Special", data.Special);
		this.SetProp("ImageID", data.ImageID);
		this.SetProp("Star", data.StarText);
		this.SetProp("Level", data.Level);
		this.SetProp("Revival", 0);
		this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
		this.SetProp("MaxActionPoint", data.ActionPoint);
		this.SetProp("MaxAmount", data.Amount);
		this.SetProp("Amount", data.Amount);
		
		this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
		this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
		this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
		this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));
		
		this.SetProp("Attack", data.Attack);
		this.SetProp("Defense", data.Defense);
		this.SetProp("Wit", data.Wit);
		this.SetProp("Speed", data.Speed);
	}
	
	/// <summary>
	/// Same mapping as OnDLevelNPCChange: empty Nr, revival 0, and a full bar taken from Amount
	/// alone.
	/// </summary>
	private void OnDLevelCharacterChange()
	{
		DLevelCharacter data = this.GetProp<DLevelCharacter>("DLevelCharacter");
		
		this.SetProp("Nr", string.Empty);
		this.SetProp("Name", data.Name);
		this.SetProp("Special", data.Special);
		this.SetProp("ImageID", data.ImageID);
		this.SetProp("Star", data.StarText);
		this.SetProp("Level", data.Level);
		this.SetProp("Revival", 0);
		this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
		this.SetProp("MaxActionPoint", data.ActionPoint);
		this.SetProp("MaxAmount", data.Amount);
		this.SetProp("Amount", data.Amount);
		
		this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
		this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
		this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
		this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));
		
		this.SetProp("Attack", data.Attack);
		this.SetProp("Defense", data.Defense);
		this.SetProp("Wit", data.Wit);
		this.SetProp("Speed", data.Speed);
	}

    /// <summary>
    /// Arena roles carry their own Revival and separate MaxAmount and Amount, so the bar can be
    /// partly filled; for example, 300 of 1200 gives 0.25.
    /// </summary>
    private void OnDPlayerArenaBattleRoleChange()
    {
        DPlayerArenaBattleRole data = this.GetProp<DPlayerArenaBattleRole>("DPlayerArenaBattleRole");

        this.SetProp("Nr", string.Empty);
        this.SetProp("Name", data.Name);
        this.SetProp("Special", data.Special);
        this.SetProp("ImageID", data.ImageID);
        this.SetProp("Star", data.StarText);
        this.SetProp("Level", data.Level);
        this.SetProp("Revival", data.Revival);
        this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
        this.SetProp("MaxActionPoint", data.ActionPoint);
        this.SetProp("MaxAmount", data.MaxAmount);
        this.SetProp("Amount", data.Amount);

        this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
        this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
        this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
        this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));

        this.SetProp("Attack", data.Attack);
        this.SetProp("Defense", data.Defense);
        this.SetProp("Wit", data.Wit);
        this.SetProp("Speed", data.Speed);
    }

    /// <summary>
    /// Maps like the level-character method: empty Nr, revival 0, and both amounts taken from
    /// Amount.
    /// </summary>
    private void OnDChallengeEnemyCharacterChange()
    {
        DChallengeEnemyCharacter data = this.GetProp<DChallengeEnemyCharacter>("DChallengeEnemyCharacter");

        this.SetProp("Nr", string.Empty);
        this.SetProp("Name", data.Name);
        this.SetProp("Special", data.Special);
        this.SetProp("ImageID", data.ImageID);
        this.SetProp("Star", data.StarText);
        this.SetProp("Level", data.Level);
        this.SetProp("Revival", 0);
        this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
        this.SetProp("MaxActionPoint", data.ActionPoint);
        this.SetProp("MaxAmount", data.Amount);
        this.SetProp("Amount", data.Amount);

        this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
        this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
        this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
        this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));

        this.SetProp("Attack", data.Attack);
        this.SetProp("Defense", data.Defense);
        this.SetProp("Wit", data.Wit);
        this.SetProp("Speed", data.Speed);
    }

	/// <summary>
	/// Boss roles get an empty Nr, revival 0 and both amounts from Amount, so the bar is full.
	/// </summary>
	private void OnDBossRoleChange()
	{
		DBossRole data = this.GetProp<DBossRole>("DBossRole");

		this.SetProp("Nr", string.Empty);
		this.SetProp("Name", data.Name);
		this.SetProp("Special", data.Special);
		this.SetProp("ImageID", data.ImageID);
		this.SetProp("Star", data.StarText);
		this.SetProp("Level", data.Level);
		this.SetProp("Revival", 0);
		this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
		this.SetProp("MaxActionPoint", data.ActionPoint);
		this.SetProp("MaxAmount", data.Amount);
		this.SetProp("Amount", data.Amount);

		this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
		this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
		this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
		this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));

		this.SetProp("Attack", data.Attack);
		this.SetProp("Defense", data.Defense);
		this.SetProp("Wit", data.Wit);
		this.SetProp("Speed", data.Speed);
	}
	
	/// <summary>
	/// This is the only mapping that writes ActionPoint, so only battle roles show spent action
	/// points. Every other type leaves all visible pips filled.
	/// </summary>
	private void OnDBattleRoleChange()
	{
		DBattleRole data = this.GetProp<DBattleRole>("DBattleRole");
		
		this.SetProp("Nr", string.Empty);
		this.SetProp("Name", data.Name);
		this.SetProp("Special", data.Special);
		this.SetProp("ImageID", data.ImageID);
		this.SetProp("Star", data.StarText);
		this.SetProp("Level", data.Level);
		this.SetProp("Revival", data.Revival);
		this.SetProp("Job", BaseDataHelper.GetJob(data.Job));
		// MaxActionPoint has to come before ActionPoint, because OnMaxActionPointChange resets
		// every pip to the filled sprite and would wipe the spent markers if it ran second.
		this.SetProp("MaxActionPoint", data.MaxActionPoint);
		this.SetProp("ActionPoint", data.ActionPoint);
		this.SetProp("MaxAmount", data.MaxAmount);
		this.SetProp("Amount", data.Amount);
		
		this.SetProp("Skill1", BaseDataHelper.GetSkill(data.Skill1));
		this.SetProp("Skill2", BaseDataHelper.GetSkill(data.Skill2));
		this.SetProp("Skill3", BaseDataHelper.GetSkill(data.Skill3));
		this.SetProp("Skill4", BaseDataHelper.GetSkill(data.Skill4));
		
		this.SetProp("Attack", data.Attack);
		this.SetProp("Defense", data.Defense);
		this.SetProp("Wit", data.Wit);
		this.SetProp("Speed", data.Speed);
	}

	private void OnNameChange()
	{
		string nameValue = this.GetProp<string>("Name");
		
		Name.text = nameValue;
	}
	
	/// <summary>
	/// Resolves the image id to a character setting and loads the atlas at its AtlasPath before
	/// setting the sprite name, because the name is looked up within that atlas.
	/// </summary>
	private void OnImageIDChange()
	{
		string imageId = this.GetProp<string>("ImageID");
		
		SCharacter setting = GameSetting.GetCharacterSetting(imageId);
		Character.atlas = GameResource.GetPrefab<UIAtlas>(setting.AtlasPath);
		Character.spriteName = setting.SpriteName;
	}
	
	/// <summary>
	/// The Special flag switches the border frame between two fixed sprites: CL_BG2 when set and
	/// CL_BG otherwise.
	/// </summary>
	private void OnSpecialChange()
	{
		CharacterBR.spriteName = this.GetProp<bool>("Special") ? "CL_BG2" : "CL_BG";
	}
	
	/// <summary>
	/// The star text serves as both the label text and the background sprite name, so every Star
	/// value needs a sprite of that name in the CharacterBG atlas.
	/// </summary>
	private void OnStarChange()
	{
		string starValue = this.GetProp<string>("Star");
		
		Star.text = starValue;
		CharacterBG.spriteName = starValue;
	}
	
	/// <summary>
	/// A level of 0 is shown as "?"; DCard data always sets 1, so only other types can produce it.
	/// </summary>
	private void OnLevelChange()
	{
		int levelValue = this.GetProp<int>("Level");
		
		Level.text = levelValue == 0 ? "?" : levelValue.ToString();
	}
	
	/// <summary>
	/// The revival badge and its background are visible only for values above 0; the number is
	/// still written while they are hidden.
	/// </summary>
	private void OnRevivalChange()
	{
		int revivalValue = this.GetProp<int>("Revival");
		RevivalContain.SetActive(revivalValue > 0);
		RevivalBG.SetActive(revivalValue > 0);
		Revival.text = revivalValue.ToString();
	}
	
	private void OnJobChange()
	{
		DJob jobValue = this.GetProp<DJob>("Job");
		
		Job.spriteName = GameSetting.GetJobSetting(jobValue);
	}

	/// <summary>
	/// Shows one filled pip per point, up to six widgets. A value of 4 shows pips 1 to 4 and hides
	/// 5 and 6; 0 or less hides all of them, and values above 6 show all six.
	/// </summary>
	private void OnMaxActionPointChange()
	{
		int maxActionPointValue = this.GetProp<int>("MaxActionPoint");
		
		ActionPoint1.spriteName = ActionPointSpriteName1;
		ActionPoint2.spriteName = ActionPointSpriteName1;
		ActionPoint3.spriteName = ActionPointSpriteName1;
		ActionPoint4.spriteName = ActionPointSpriteName1;
		ActionPoint5.spriteName = ActionPointSpriteName1;
		ActionPoint6.spriteName = ActionPointSpriteName1;
		ActionPoint1.SetActive(maxActionPointValue >= 1);
		ActionPoint2.SetActive(maxActionPointValue >= 2);
		ActionPoint3.SetActive(maxActionPointValue >= 3);
		ActionPoint4.SetActive(maxActionPointValue >= 4);
		ActionPoint5.SetActive(maxActionPointValue >= 5);
		ActionPoint6.SetActive(maxActionPointValue >= 6);
	}
	
	/// <summary>
	/// Changes sprites only, not visibility. With MaxActionPoint 4 and ActionPoint 2, pips 1 and 2
	/// get the filled sprite and pips 3 and 4 the empty one, while 5 and 6 stay hidden.
	/// </summary>
	private void OnActionPointChange()
	{
		int actionPointValue = this.GetProp<int>("ActionPoint");
		
		ActionPoint1.spriteName = actionPointValue >= 1 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint2.spriteName = actionPointValue >= 2 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint3.spriteName = actionPointValue >= 3 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint4.spriteName = actionPointValue >= 4 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint5.spriteName = actionPointValue >= 5 ? ActionPointSpriteName1 : ActionPointSpriteName3;
		ActionPoint6.spriteName = actionPointValue >= 6 ? ActionPointSpriteName1 : ActionPointSpriteName3;
	}
	
	/// <summary>
	/// Both branches write the same text and differ only in layout. With the second background
	/// sprite the number sits at x 45 beside its caption; otherwise it sits at x -40 and the
	/// caption is hidden.
	/// </summary>
	private void OnMaxAmountChange()
	{
		int maxAmountValue = this.GetProp<int>("MaxAmount");
		
		if (AmountPBBG.spriteName == AmountPBBGSpriteName2)
		{
			MaxGrowAmount.text = maxAmountValue.ToString();
			MaxGrowAmount.transform.localPosition = new Vector3(45, MaxGrowAmount.transform.localPosition.y, MaxGrowAmount.transform.localPosition.z);
			MaxGrowAmountLabel.SetActive(true);
		}
		else
		{
			MaxGrowAmount.text = maxAmountValue.ToString();
			MaxGrowAmount.transform.localPosition = new Vector3(-40, MaxGrowAmount.transform.localPosition.y, MaxGrowAmount.transform.localPosition.z);
			MaxGrowAmountLabel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Converting to float forces floating-point division, so Amount 300 with MaxAmount 1200 gives
	/// 0.25 instead of integer 0. A MaxAmount of 0 gives a non-finite value rather than an
	/// exception.
	/// </summary>
	private void OnAmountChange()
	{
		int maxAmountValue = this.GetProp<int>("MaxAmount");
		int amountValue = this.GetProp<int>("Amount");
		
		MaxAmount.text = amountValue.ToString();
		AmountPB.sliderValue = System.Convert.ToSingle(amountValue) / maxAmountValue;
	}
	
	private void OnAttackChange()
	{
		int attackValue = this.GetProp<int>("Attack");
		
		Attack.text = attackValue.ToString();
	}
	
	private void OnDefenseChange()
	{
		int defenseValue = this.GetProp<int>("Defense");
		
		Defense.text = defenseValue.ToString();
	}
	
	private void OnWitChange()
	{
		int witValue = this.GetProp<int>("Wit");
		
		Wit.text = witValue.ToString();
	}
	
	private void OnSpeedChange()
	{
		int speedValue = this.GetProp<int>("Speed");
		
		Speed.text = speedValue.ToString();
	}
	
	private void OnSkill1Change()
	{
		DSkill skill1 = this.GetProp<DSkill>("Skill1");
		
		SkillChange(skill1, Skill1, Skill1BG);
	}
	
	private void OnSkill2Change()
	{
		DSkill skill2 = this.GetProp<DSkill>("Skill2");
		
		SkillChange(skill2, Skill2, Skill2BG);
	}
	
	private void OnSkill3Change()
	{
		DSkill skill3 = this.GetProp<DSkill>("Skill3");
		
		SkillChange(skill3, Skill3, Skill3BG);
	}
	
	private void OnSkill4Change()
	{
		DSkill skill4 = this.GetProp<DSkill>("Skill4");
		
		SkillChange(skill4, Skill4, Skill4BG);
	}

	/// <summary>
	/// A null skill clears the text and gets the empty-slot background. A type string outside the
	/// four listed cases leaves whatever background the slot had from its previous skill.
	/// </summary>
	private void SkillChange(DSkill dSkill, UILabel skill, UISprite skillBG)
	{
		if (dSkill == null)
		{
			skill.text = string.Empty;
			skillBG.spriteName = SkillSpriteName3;
		}
		else
		{
			skill.text = dSkill.Name;
			switch (dSkill.Type)
			{
				case "Attack":
					skillBG.spriteName = SkillSpriteName2;
					break;
				case "PowerAttack":
				case "Assist":
					skillBG.spriteName = SkillSpriteName4;
					break;
				case "Passive":
					skillBG.spriteName = SkillSpriteName1;
					break;
			}
		}
	}

	/// <summary>
	/// Shrinks only the popups that are currently active, waits as long as the animation runs, and
	/// only then deactivates the trigger and all six popups, so the closing animation is not cut
	/// off.
	/// </summary>
	private IEnumerator CardLargeChatBoxTrigger_Click()
	{
		if (JobChatBoxContain.activeSelf)
		{
			JobChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_0, 
				"time", 0.25f, 
				"easetype", "easeInBack");
		}
		
		if (CharacterChatBoxContain.activeSelf)
		{
			CharacterChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_0, 
				"time", 0.25f, 
				"easetype", "easeInBack");
		}
		
		if (Skill1ChatBoxContain.activeSelf)
		{
			Skill1ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_0, 
				"time", 0.25f, 
				"easetype", "easeInBack");
		}
		
		if (Skill2ChatBoxContain.activeSelf)
		{
			Skill2ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_0, 
				"time", 0.25f, 
				"easetype", "easeInBack");
		}
		
		if (Skill3ChatBoxContain.activeSelf)
		{
			Skill3ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_0, 
				"time", 0.25f, 
				"easetype", "easeInBack");
		}
		
		if (Skill4ChatBoxContain.activeSelf)
		{
			Skill4ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_0, 
				"time", 0.25f, 
				"easetype", "easeInBack");
		}
		
		// This wait matches the 0.25 second ScaleTo duration; a shorter one would hide the boxes
		// mid-animation.
		yield return new WaitForSeconds(0.25f);
		
		ChatBoxTrigger.SetActive(false);
		JobChatBoxContain.SetActive(false);
		CharacterChatBoxContain.SetActive(false);
		Skill1ChatBoxContain.SetActive(false);
		Skill2ChatBoxContain.SetActive(false);
		Skill3ChatBoxContain.SetActive(false);
		Skill4ChatBoxContain.SetActive(false);
	}
	
	/// <summary>
	/// Fills the job popup from the stored Job, resizes its background to the text and scales it
	/// in.
	/// </summary>
	private IEnumerator CardLargeJob_Click()
	{
		ChatBoxTrigger.SetActive(true);
		
		DJob job = this.GetProp<DJob>("Job");
		
		JobChatBoxName.text = job.Name;
		JobChatBoxDescription.text = job.Description;
		
		// The height is the description's relative height times its y scale plus 92 of padding; a
		// relative height of 3 at scale 20 gives 3 * 20 + 92 = 152.
		JobChatBoxBG.transform.localScale = new Vector3(
			JobChatBoxBG.transform.localScale.x, 
			JobChatBoxDescription.relativeSize.y * JobChatBoxDescription.transform.localScale.y + 92);

		JobChatBoxContain.SetActive(true);
		JobChatBoxContain.ScaleTo(
			"scale", GameSetting.AnimVect_1, 
			"time", 0.25f, 
			"easetype", "easeOutBack");
		
		yield return new WaitForSeconds(0.25f);
	}
	
	/// <summary>
	/// Opens the memoir popup only when Nr is non-empty and the card has a memoir. Only DCard and
	/// DPlayerCharacter data set a non-empty Nr, so other types never open it and the trigger stays
	/// inactive.
	/// </summary>
	private IEnumerator CardLargeCharacter_Click()
	{
		string nr = this.GetProp<string>("Nr");
		
		if (!string.IsNullOrEmpty(nr))
		{
			var dCard = BaseDataHelper.GetCard(nr);
			
			if (dCard != null && !string.IsNullOrEmpty(dCard.Memoir))
			{
				ChatBoxTrigger.SetActive(true);
				
				CharacterChatBoxName.text = this.GetProp<string>("Name");
				CharacterChatBoxDescription.text = dCard.Memoir;
				
				CharacterChatBoxBG.transform.localScale = new Vector3(
					CharacterChatBoxBG.transform.localScale.x, 
					CharacterChatBoxDescription.relativeSize.y * CharacterChatBoxDescription.transform.localScale.y + 92);
				
				CharacterChatBoxContain.SetActive(true);
				CharacterChatBoxContain.ScaleTo(
					"scale", GameSetting.AnimVect_1, 
					"time", 0.25f, 
					"easetype", "easeOutBack");
				
				yield return new WaitForSeconds(0.25f);
			}
		}
	}
	
	/// <summary>
	/// Activates the trigger first, even when all four skills are null, then opens one popup for
	/// each non-null skill; all of them animate at the same time.
	/// </summary>
	private IEnumerator CardLargeSkill_Click()
	{
		ChatBoxTrigger.SetActive(true);
		
		DSkill skill1 = this.GetProp<DSkill>("Skill1");
		if (skill1 != null)
		{
			Skill1ChatBoxDescription.text = GameDataHelper.CardLargeSkillDescription(skill1.Name);
			
			// Fitted height plus padding, which differs by slot: slots 1 and 4 add 52, slots 2 and
			// 3 add 34.
			Skill1ChatBoxBG.transform.localScale = new Vector3(
				Skill1ChatBoxBG.transform.localScale.x, 
				Skill1ChatBoxDescription.relativeSize.y * Skill1ChatBoxDescription.transform.localScale.y + 52);
			
			Skill1ChatBoxContain.SetActive(true);
			Skill1ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_1, 
				"time", 0.25f, 
				"easetype", "easeOutBack");
		}
		
		DSkill skill2 = this.GetProp<DSkill>("Skill2");
		if (skill2 != null)
		{
			Skill2ChatBoxDescription.text = GameDataHelper.CardLargeSkillDescription(skill2.Name);
			
			Skill2ChatBoxBG.transform.localScale = new Vector3(
				Skill2ChatBoxBG.transform.localScale.x, 
				Skill2ChatBoxDescription.relativeSize.y * Skill2ChatBoxDescription.transform.localScale.y + 34);
			
			Skill2ChatBoxContain.SetActive(true);
			Skill2ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_1, 
				"time", 0.25f, 
				"easetype", "easeOutBack");
		}
		
		DSkill skill3 = this.GetProp<DSkill>("Skill3");
		if (skill3 != null)
		{
			Skill3ChatBoxDescription.text = GameDataHelper.CardLargeSkillDescription(skill3.Name);
			
			Skill3ChatBoxBG.transform.localScale = new Vector3(
				Skill3ChatBoxBG.transform.localScale.x, 
				Skill3ChatBoxDescription.relativeSize.y * Skill3ChatBoxDescription.transform.localScale.y + 34);
			
			Skill3ChatBoxContain.SetActive(true);
			Skill3ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_1, 
				"time", 0.25f, 
				"easetype", "easeOutBack");
		}
		
		DSkill skill4 = this.GetProp<DSkill>("Skill4");
		if (skill4 != null)
		{
			Skill4ChatBoxDescription.text = GameDataHelper.CardLargeSkillDescription(skill4.Name);
			
			Skill4ChatBoxBG.transform.localScale = new Vector3(
				Skill4ChatBoxBG.transform.localScale.x, 
				Skill4ChatBoxDescription.relativeSize.y * Skill4ChatBoxDescription.transform.localScale.y + 52);
			
			Skill4ChatBoxContain.SetActive(true);
			Skill4ChatBoxContain.ScaleTo(
				"scale", GameSetting.AnimVect_1, 
				"time", 0.25f, 
				"easetype", "easeOutBack");
		}
		
		// Keeps the coroutine running for the length of the opening animation.
		yield return new WaitForSeconds(0.25f);
	}

	#endregion
}
