/*
 * Shows a small character card with a portrait, job icon, name and level, plus a state badge.
 * Whatever is stored under Data is routed by its runtime type to a matching typed key. Each typed
 * handler reduces its record to the four common keys Name, ImageID, Level and Job, and the
 * handlers for those keys write the widgets. Null data blanks the card instead. The state badge is
 * driven separately by CharacterState and remembers the last state it applied.
 */
using UnityEngine;

using ZGC.Data;
using ZGC.Data.Base;
using ZGC.Data.Main;
using ZGC.Data.PC;
using ZGC.Data.Arena;
using ZGC.Business.Core.Helper;

public class SCardSmall_MB : MonoBehaviour
{
	public UISprite Character;
	public UISprite Job;
	public UILabel Name;
	public UILabel Level;

	public GameObject CharacterStateContain;
	public UISprite CharacterStateBG;
	public UISprite CharacterState_LevelUp;
	/// <summary>
	/// Last state applied to the badge. It starts at the enum's zero value, so a first
	/// CharacterState equal to that value changes nothing on screen.
	/// </summary>
	private CharacterStateType _OldCharacterState;
	private CharacterStateType _NewCharacterState;

	/// <summary>
	/// Checks run in order and the first matching type wins, so a record that passes more than one
	/// test lands under the earlier key. A non-null value of any other type is ignored and leaves
	/// the card as it was.
	/// </summary>
	private void OnDataChange()
	{
		object data = this.GetProp("Data");
		if (data == null)
		{
			this.ClearData();
		}
		else if (data is DCard)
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
		else if (data is DPlayerArenaBattleRole)
		{
			this.SetProp("DPlayerArenaBattleRole", data);
		}
        else if (data is DBattleRole)
        {
            this.SetProp("DBattleRole", data);
        }
	}

	private void OnDCardChange()
	{
		DCard dCard = this.GetProp<DCard>("DCard");
		this.SetProp("Name", dCard.Name);
		this.SetProp("ImageID", dCard.HeadImageID);
		// Card templates give no level here, so the card always shows level 1.
		this.SetProp("Level", 1);
		this.SetProp("Job", BaseDataHelper.GetJob(dCard.Job));
	}


	private void OnDPlayerCharacterChange()
	{
		DPlayerCharacter dPlayerCharacter = this.GetProp<DPlayerCharacter>("DPlayerCharacter");
		this.SetProp("Name", dPlayerCharacter.Name);
		// The portrait comes from the card template looked up by the character's Nr, not from the
		// character record itself.
		this.SetProp("ImageID", BaseDataHelper.GetCard(dPlayerCharacter.Nr).HeadImageID);
		this.SetProp("Level", dPlayerCharacter.Level);
		this.SetProp("Job", BaseDataHelper.GetJob(dPlayerCharacter.Job));
	}


	private void OnDLevelNPCChange()
	{
		DLevelNPC dLevelNPC = this.GetProp<DLevelNPC>("DLevelNPC");
		this.SetProp("Name", dLevelNPC.Name);
		this.SetProp("ImageID", dLevelNPC.ImageID);
		this.SetProp("Level", dLevelNPC.Level);
		this.SetProp("Job", BaseDataHelper.GetJob(dLevelNPC.Job));
	}


	private void OnDLevelCharacterChange()
	{
		DLevelCharacter dLevelCharacter = this.GetProp<DLevelCharacter>("DLevelCharacter");
		this.SetProp("Name", dLevelCharacter.Name);
		this.SetProp("ImageID", dLevelCharacter.ImageID);
		this.SetProp("Level", dLevelCharacter.Level);
		this.SetProp("Job", BaseDataHelper.GetJob(dLevelCharacter.Job));
	}
	
	
	private void OnDPlayerArenaBattleRoleChange()
	{
		DPlayerArenaBattleRole dPlayerArenaBattleRole = this.GetProp<DPlayerArenaBattleRole>("DPlayerArenaBattleRole");
		this.SetProp("Name", dPlayerArenaBattleRole.Name);
		this.SetProp("ImageID", dPlayerArenaBattleRole.ImageID);
		this.SetProp("Level", dPlayerArenaBattleRole.Level);
		this.SetProp("Job", BaseDataHelper.GetJob(dPlayerArenaBattleRole.Job));
	}


	private void OnDChallengeEnemyCharacterChange()
	{
		DChallengeEnemyCharacter dChallengeEnemyCharacter = this.GetProp<DChallengeEnemyCharacter>("DChallengeEnemyCharacter");
		this.SetProp("Name", dChallengeEnemyCharacter.Name);
		this.SetProp("ImageID", dChallengeEnemyCharacter.ImageID);
		this.SetProp("Level", dChallengeEnemyCharacter.Level);
		this.SetProp("Job", BaseDataHelper.GetJob(dChallengeEnemyCharacter.Job));
	}


    private void OnDBattleRoleChange()
    {
        DBattleRole dBattleRole = this.GetProp<DBattleRole>("DBattleRole");
        this.SetProp("Name", dBattleRole.Name);
        this.SetProp("ImageID", dBattleRole.ImageID);
        this.SetProp("Level", dBattleRole.Level);
        this.SetProp("Job", BaseDataHelper.GetJob(dBattleRole.Job));
    }



	private void OnNameChange()
	{
		string name = this.GetProp<string>("Name");
		this.Name.text = name;
	}


	private void OnImageIDChange()
	{
		string imageID = this.GetProp<string>("ImageID");
		SCharacter sCharacter = GameSetting.GetCharacterSetting(imageID);
		// Both atlas and sprite name come from the character setting for this image ID. The
		// portrait is shown again because ClearData hides it.
		this.Character.atlas = GameResource.GetPrefab<UIAtlas>(sCharacter.AtlasPath);
		this.Character.spriteName = sCharacter.SpriteName;
		GSExtends.SetActive(this.Character, true);
	}

	private void OnLevelChange()
	{
		int level = this.GetProp<int>("Level");
		this.Level.text = level.ToString();
	}


	private void OnJobChange()
	{
		DJob job = this.GetProp<DJob>("Job");
		this.Job.spriteName = GameSetting.GetJobSetting(job);
		GSExtends.SetActive(this.Job, true);
	}

	/// <summary>
	/// Hides the job icon and portrait and empties both labels. The state badge is left as it is.
	/// </summary>
	private void ClearData()
	{
		GSExtends.SetActive(this.Job, false);
		this.Level.text = string.Empty;
		GSExtends.SetActive(this.Character, false);
		this.Name.text = string.Empty;
	}

	private void OnCharacterStateChange()
	{
		this._NewCharacterState = this.GetProp<CharacterStateType>("CharacterState");

		if (this._NewCharacterState != this._OldCharacterState)// 状态发生改变时
		{
			// The container and background show for any state other than None, and the level-up
			// mark shows only for LevelUp.
			this.CharacterStateContain.SetActive(this._NewCharacterState != CharacterStateType.None);
			GSExtends.SetActive(this.CharacterStateBG, this._NewCharacterState != CharacterStateType.None);
			GSExtends.SetActive(this.CharacterState_LevelUp, this._NewCharacterState == CharacterStateType.LevelUp);
		}
		// Stored after the check so the next call compares against this value.
		this._OldCharacterState = this._NewCharacterState;
	}
}
