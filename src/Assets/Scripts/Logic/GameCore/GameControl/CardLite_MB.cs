/*
 * Shows one character card from whichever data object it is given. OnDataChange sorts the Data
 * property by runtime type into one typed property. That type's handler copies its fields into
 * shared display properties (Name, ImageID, Star, Level, Revival, Job, MaxActionPoint, MaxAmount,
 * Amount, Special), and each display property's handler, named On<Property>Change after the
 * property it reads, updates the sprites and labels. A DMemoir entry is drawn as a hidden card: a
 * black silhouette with a question mark and no level or amount bar. Two pairs of fields remember
 * the last image id and character state, so repeated values skip work.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Base;
using ZGC.Data.Main;

public class CardLite_MB : MonoBehaviour
{
    #region InspectorField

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
    /// The DCard and DPlayerCharacter handlers set the amount bar background to
    /// AmountPBBGSpriteName2.
    /// </summary>
    public string AmountPBBGSpriteName1;
    public string AmountPBBGSpriteName2;
    public GameObject RevivalContain;
    public UILabel Revival;
    public UISprite RevivalBG;
    /// <summary>
    /// Shown by OnDMemoirChange; OnDataChange hides it again for every new data object.
    /// </summary>
    public UISprite Question;
    public UISprite ActionPoint;
    public GameObject CharacterStateContain;
    public UISprite CharacterStateBG;
    public UISprite CharacterState_Bank;
    public UISprite CharacterState_LevelUp;
    public UISprite CharacterState_NPC;
    public UISprite CharacterState_Arranged;

    #endregion

    #region OnPropertyChange

    /// <summary>
    /// Resets the widgets that OnDMemoirChange alters (colour, amount bar, level, question mark),
    /// so a reused card does not keep the memoir look. It then routes Data to one typed property,
    /// and the first matching type in the chain wins. Data of any other type sets no typed property
    /// and leaves the previous display properties in place.
    /// </summary>
    private void OnDataChange()
    {
        object data = this.GetProp("Data");
        this.Character.color = Color.white;
        this.AmountPB.SetActive(true);
        this.Level.SetActive(true);
        this.Question.SetActive(false);

        if (data is DCard)
        {
            this.SetProp("DCard", data);
        }
        else if (data is DPlayerItem)
        {
            // An item is shown as its card: the card is looked up by the item's Nr and routed
            // through the DCard path.
            this.SetProp("DCard", BaseDataHelper.GetCard(((DPlayerItem)data).Nr));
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
        else if (data is ZGC.Data.PC.DChallengeEnemyCharacter)
        {
            this.SetProp("DChallengeEnemyCharacter", data);
        }
        else if (data is ZGC.Data.Arena.DPlayerArenaBattleRole)
        {
            this.SetProp("DPlayerArenaBattleRole", data);
        }
        else if (data is ZGC.Data.Main.DBossRole)
        {
            this.SetProp("DBossRole", data);
        }
        else if (data is DMemoir)
        {
            this.SetProp("DMemoir", data);
        }

        // The state badge is cleared on every data change, whatever the type.
        this.SetProp("CharacterState", CharacterStateType.None);
    }

    /// <summary>
    /// A catalogue card carries no player progress, so Level is fixed at 1 and Revival at 0.
    /// </summary>
    private void OnDCardChange()
    {
        var Card = this.GetProp<DCard>("DCard");

        this.SetProp("Name", Card.Name);
        this.SetProp("Special", Card.Special);
        this.SetProp("ImageID", Card.HeadImageID);
        this.SetProp("Star", Card.StarText);
        this.SetProp("Level", 1);
        this.SetProp("Revival", 0);
        this.SetProp("Job", BaseDataHelper.GetJob(Card.Job));
        this.SetProp("MaxActionPoint", Card.ActionPoint);
        this.AmountPBBG.spriteName = this.AmountPBBGSpriteName2;
        // MaxAmount is set before Amount because OnAmountChange reads both, so the bar ratio uses
        // the new maximum.
        this.SetProp("MaxAmount", Card.MaxGrowAmount);
        this.SetProp("Amount", Card.Amount);
    }

    /// <summary>
    /// Unlike the other types, the head image comes from the card looked up by Nr rather than from
    /// the character itself.
    /// </summary>
    private void OnDPlayerCharacterChange()
    {
        var PlayerCharacter = this.GetProp<DPlayerCharacter>("DPlayerCharacter");

        this.SetProp("Name", PlayerCharacter.Name);
        this.SetProp("Special", PlayerCharacter.Special);
        this.SetProp("ImageID", BaseDataHelper.GetCard(PlayerCharacter.Nr).HeadImageID);
        this.SetProp("Star", PlayerCharacter.StarText);
        this.SetProp("Level", PlayerCharacter.Level);
        this.SetProp("Revival", PlayerCharacter.Revival);
        this.SetProp("Job", BaseDataHelper.GetJob(PlayerCharacter.Job));
        this.SetProp("MaxActionPoint", PlayerCharacter.ActionPoint);
        this.AmountPBBG.spriteName = this.AmountPBBGSpriteName2;
        this.SetProp("MaxAmount", PlayerCharacter.MaxGrowAmount);
        this.SetProp("Amount", PlayerCharacter.MaxAmount);
    }

    /// <summary>
    /// Level data has no separate maximum, so MaxAmount and Amount both take Amount and the bar
    /// ratio is 1 whenever Amount is non-zero. The same holds for the DLevelCharacter,
    /// DChallengeEnemyCharacter and DBossRole handlers.
    /// </summary>
    private void OnDLevelNPCChange()
    {
        var LevelNpc = this.GetProp<DLevelNPC>("DLevelNPC");

        this.SetProp("Name", LevelNpc.Name);
        this.SetProp("Special", LevelNpc.Special);
        this.SetProp("ImageID", LevelNpc.ImageID);
        this.SetProp("Star", LevelNpc.StarText);
        this.SetProp("Level", LevelNpc.Level);
        this.SetProp("Revival", 0);
        this.SetProp("Job", BaseDataHelper.GetJob(LevelNpc.Job));
        this.SetProp("MaxActionPoint", LevelNpc.ActionPoint);
        this.SetProp("MaxAmount", LevelNpc.Amount);
        this.SetProp("Amount", LevelNpc.Amount);
    }

    private void OnDLevelCharacterChange()
    {
        var LevelCharacter = this.GetProp<DLevelCharacter>("DLevelCharacter");

        this.SetProp("Name", LevelCharacter.Name);
        this.SetProp("Special", LevelCharacter.Special);
        this.SetProp("ImageID", LevelCharacter.ImageID);
        this.SetProp("Star", LevelCharacter.StarText);
        this.SetProp("Level", LevelCharacter.Level);
        this.SetProp("Revival", 0);
        this.SetProp("Job", BaseDataHelper.GetJob(LevelCharacter.Job));
        this.SetProp("MaxActionPoint", LevelCharacter.ActionPoint);
        this.SetProp("MaxAmount", LevelCharacter.Amount);
        this.SetProp("Amount", LevelCharacter.Amount);
    }

    /// <summary>
    /// Arena roles and player characters are the only types whose own Revival value is shown; every
    /// other handler sets 0.
    /// </summary>
    private void OnDPlayerArenaBattleRoleChange()
    {

        var Role = this.GetProp<ZGC.Data.Arena.DPlayerArenaBattleRole>("DPlayerArenaBattleRole");

        this.SetProp("Name", Role.Name);
        this.SetProp("Special", Role.Special);
        this.SetProp("ImageID", Role.ImageID);
        this.SetProp("Star", Role.StarText);
        this.SetProp("Level", Role.Level);
        this.SetProp("Revival", Role.Revival);
        this.SetProp("Job", BaseDataHelper.GetJob(Role.Job));
        this.SetProp("MaxActionPoint", Role.ActionPoint);
        this.SetProp("MaxAmount", Role.MaxAmount);
        this.SetProp("Amount", Role.Amount);
    }

    private void OnDChallengeEnemyCharacterChange()
    {
        var Character = this.GetProp<ZGC.Data.PC.DChallengeEnemyCharacter>("DChallengeEnemyCharacter");

        this.SetProp("Name", Character.Name);
        this.SetProp("Special", Character.Special);
        this.SetProp("ImageID", Character.ImageID);
        this.SetProp("Star", Character.StarText);
        this.SetProp("Level", Character.Level);
        this.SetProp("Revival", 0);
        this.SetProp("Job", BaseDataHelper.GetJob(Character.Job));
        this.SetProp("MaxActionPoint", Character.ActionPoint);
        this.SetProp("MaxAmount", Character.Amount);
        this.SetProp("Amount", Character.Amount);
    }

    private void OnDBossRoleChange()
    {
        var Character = this.GetProp<ZGC.Data.Main.DBossRole>("DBossRole");

        this.SetProp("Name", Character.Name);
        this.SetProp("Special", Character.Special);
        this.SetProp("ImageID", Character.ImageID);
        this.SetProp("Star", Character.StarText);
        this.SetProp("Level", Character.Level);
        this.SetProp("Revival", 0);
        this.SetProp("Job", BaseDataHelper.GetJob(Character.Job));
        this.SetProp("MaxActionPoint", Character.ActionPoint);
        this.SetProp("MaxAmount", Character.Amount);
        this.SetProp("Amount", Character.Amount);
    }

    /// <summary>
    /// Draws a card whose character is hidden: no name or job icon, a fixed image id, a zero-width
    /// action point bar, an empty amount label, level hidden, question mark shown and the sprite
    /// tinted black. Level, MaxAmount and Amount are not set here, so OnAmountChange does not
    /// redraw the hidden bar.
    /// </summary>
    private void OnDMemoirChange()
    {
        var Memoir = this.GetProp<DMemoir>("DMemoir");

        this.SetProp("Name", string.Empty);
        this.SetProp("Job", null);
        this.SetProp("Special", false);
        this.SetProp("ImageID", "129");
        this.SetProp("Star", Memoir.StarText);
        this.SetProp("Revival", 0);
        this.SetProp("MaxActionPoint", 0);
        this.SetProp("ActionPoint", 0);
        this.Amount.text = string.Empty;
        this.AmountPB.SetActive(false);
        this.Level.SetActive(false);
        this.Question.SetActive(true);
        this.Character.color = Color.black;
    }

    /// <summary>
    /// An empty or null name hides both label and background; the old text stays in the label but
    /// is not visible.
    /// </summary>
    private void OnNameChange()
    {
        string Value = this.GetProp<string>("Name");

        this.NameBG.SetActive(!string.IsNullOrEmpty(Value));
        this.Name.SetActive(!string.IsNullOrEmpty(Value));

        if (!string.IsNullOrEmpty(Value))
        {
            this.Name.text = Value;
        }
    }

    /// <summary>
    /// The last image id that was loaded. It starts null, so the first ImageID always loads an
    /// atlas.
    /// </summary>
    private string _OldImageID, _NewImageID;
    private void OnImageIDChange()
    {
        this._NewImageID = this.GetProp<string>("ImageID");

        // Skips the setting lookup and atlas reload when the id is unchanged, for example when the
        // same character is shown again.
        if (this._NewImageID != this._OldImageID)
        {
            SCharacter CharacterSetting = GameSetting.GetCharacterSetting(this._NewImageID);

            this.Character.atlas = GameResource.GetPrefab<UIAtlas>(CharacterSetting.AtlasPath);
            this.Character.spriteName = CharacterSetting.SpriteName;

            this._OldImageID = this._NewImageID;
        }
    }

    private void OnSpecialChange()
    {
        // Special cards get the CS_BG2 border and all others get CS_BG.
        this.CharacterBR.spriteName = this.GetProp<bool>("Special") ? "CS_BG2" : "CS_BG";
    }

    private void OnStarChange()
    {
        string Value = this.GetProp<string>("Star");

        this.Star.text = Value;
        // The star string doubles as the background sprite name, so every star text value has to
        // match a sprite in CharacterBG's atlas.
        this.CharacterBG.spriteName = Value;
    }

    private void OnLevelChange()
    {
        int Value = this.GetProp<int>("Level");

        // A level of 0 shows as a question mark; 12 shows as 12.
        this.Level.text = Value == 0 ? "?" : Value.ToString();
    }

    private void OnRevivalChange()
    {
        int Value = this.GetProp<int>("Revival");

        // The badge is hidden for 0 or less, but the label text is still updated.
        this.RevivalContain.SetActive(Value > 0);
        this.RevivalBG.SetActive(Value > 0);
        this.Revival.text = Value.ToString();
    }

    private void OnJobChange()
    {
        DJob Value = this.GetProp<DJob>("Job");

        // A null job, as set for memoirs, hides the job icon and its background.
        this.JobBG.SetActive(Value != null);
        this.Job.SetActive(Value != null);

        if (Value != null)
        {
            this.Job.spriteName = GameSetting.GetJobSetting(Value);
        }
    }

    private void OnMaxActionPointChange()
    {
        int Value = this.GetProp<int>("MaxActionPoint");

        // The width is 15 units per action point, with y and z kept; 3 points give an x scale of
        // 45, and 0 collapses the bar.
        this.ActionPoint.transform.localScale = new Vector3(15f * Value, this.ActionPoint.transform.localScale.y, this.ActionPoint.transform.localScale.z);
    }

    private void OnAmountChange()
    {
        int MaxAmount = this.GetProp<int>("MaxAmount");
        int Amount = this.GetProp<int>("Amount");

        // The label is capped at 9999, so 12000 shows 9999, but the slider below uses the uncapped
        // amount.
        this.Amount.text = Amount > 9999 ? "9999" : Amount.ToString();
        // Converting to float makes this a float division: Amount 30 with MaxAmount 120 gives
        // 0.25.
        this.AmountPB.sliderValue = System.Convert.ToSingle(Amount) / MaxAmount;
    }

    /// <summary>
    /// The previous state, compared with the new one so the badge sprites are only toggled when the
    /// state changes.
    /// </summary>
    private CharacterStateType _OldCharacterState;
    private CharacterStateType _NewCharacterState;
    private void OnCharacterStateChange()
    {
        this._NewCharacterState = this.GetProp<CharacterStateType>("CharacterState");

        if (this._NewCharacterState != this._OldCharacterState)
        {
            // None hides the whole badge; any other state shows the container and at most one of
            // the four state sprites.
            this.CharacterStateContain.SetActive(this._NewCharacterState != CharacterStateType.None);
            this.CharacterStateBG.SetActive(this._NewCharacterState != CharacterStateType.None);
            this.CharacterState_NPC.SetActive(this._NewCharacterState == CharacterStateType.NPC);
            this.CharacterState_Bank.SetActive(this._NewCharacterState == CharacterStateType.Bank);
            this.CharacterState_LevelUp.SetActive(this._NewCharacterState == CharacterStateType.LevelUp);
            this.CharacterState_Arranged.SetActive(this._NewCharacterState == CharacterStateType.Arranged);
        }

        this._OldCharacterState = this._NewCharacterState;
    }

    #endregion
}
