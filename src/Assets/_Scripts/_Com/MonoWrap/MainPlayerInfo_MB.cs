/*
 * Keeps the main screen's player header in step with the shared player record. A repeating timer
 * and the M_PI/M_FPI handlers write GameData.DPlayer into the "Data" property. OnDataChange reads
 * it back and fills name, level, VIP sprite and character count. On each drawn update after the
 * first, it writes copper, gold, honor and soldier amount into their own properties, which
 * OnCopperChange and its siblings read to tween the shown number through the Changing methods. The
 * first drawn update skips the tween and writes the labels directly, since no earlier value exists
 * to count from.
 */
using System;
using System.Collections;
using GameSeed.Communication.Common;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Main;
using ZGC.Data.PC;

public class MainPlayerInfo_MB : MonoBehaviour
{
    #region Properties

    public GameObject Main;
    public UILabel Name;
    public UILabel Level;
    public UILabel Copper;
    public UILabel Gold;
    public UILabel Amount;
    public UISlider AmountPB;
    public UISprite VIP;
    public UILabel Character;
    public UILabel Honor;

    public string VIPSpriteName1;
    public string VIPSpriteName2;

    #region Data
    private DPlayer _OldDPlayer;
    private DPlayer _NewDPlayer;
    private int _OldAmount;
    private int _NewAmount;
    private int _OldCopper;
    private int _NewCopper;
    private int _OldGold;
    private int _NewGold;
    private int _OldHonor;
    private int _NewHonor;
    #endregion

    #endregion

    #region MonoBehaviour

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    private void Start()
    {
        Enter();
    }
    
    #endregion

    #region Private Methods

    private void Enter()
    {
        Main.SetActive(true);
        // Cancelling first stops a second Enter from stacking a second schedule; the update then
        // runs at once and every 10 seconds after that.
        CancelInvoke("SoldierAmountUpdate");
        InvokeRepeating("SoldierAmountUpdate", 0, 10);
    }

    private void Exit()
    {
        Main.SetActive(false);
        CancelInvoke("SoldierAmountUpdate");
    }

    private void SoldierAmountUpdate()
    {
        // Skipped while this object is inactive, so a hidden header is not refreshed.
        if (!this.gameObject.activeSelf) return;
        AmountHelper.Update(GameData.DPlayer);
        this.SetProp("Data", GameData.DPlayer);
    }
    #endregion

    #region Receive Msg

    private void OnDataChange ()
    {
		// Nothing is drawn while the panel is hidden, and _OldDPlayer is left as it was.
		if(!Main.activeSelf) return;
		_NewDPlayer = this.GetProp<DPlayer>("Data");
        Name.text = _NewDPlayer.Name;
        // Level 0 shows a fixed label instead of the formatted level number.
        Level.text =  _NewDPlayer.Level == 0 ? "新手" : string.Format("{0}级", _NewDPlayer.Level.ToString());
        VIP.spriteName = _NewDPlayer.IsVIP ? VIPSpriteName1 : VIPSpriteName2;
        Character.text = string.Format("{0}/{1}", _NewDPlayer.CharacterList.Count, _NewDPlayer.CharacterMaxQty);
        // _OldDPlayer is null only before the first drawn update. The else branch then sets the
        // labels straight away and seeds the _Old fields, so later tweens start from real values.
        if (_OldDPlayer != null)
        {
            this.SetProp("Copper", _NewDPlayer.CopperCoin);
            this.SetProp("Gold", _NewDPlayer.GoldCoin);
            this.SetProp("Honor", _NewDPlayer.ArenaHonor);
            this.SetProp("Amount", _NewDPlayer.SoldierAmount);
        }
        else
        {
            ChangingCopper(_NewDPlayer.CopperCoin);
            _OldCopper = _NewDPlayer.CopperCoin;
            ChangingGold(_NewDPlayer.GoldCoin);
            _OldGold = _NewDPlayer.GoldCoin;
            ChangingHonor(_NewDPlayer.ArenaHonor);
            _OldHonor = _NewDPlayer.ArenaHonor;
            ChangingAmount(_NewDPlayer.SoldierAmount);
            _OldAmount = _NewDPlayer.SoldierAmount;
        }
        // If the InfoAmount popup exists, it is told to refresh its content as well.
        if(this.GetCrtr("InfoAmount").Get() != null)
        {
            this.GetCrtr("InfoAmount").Get().Send("UpdateContent");
        }
		_OldDPlayer = _NewDPlayer;
	}

    private void OnAmountChange()
    {
        _NewAmount = this.GetProp<int>("Amount");
        // Tweens from the previous amount to the new one over 0.5 s after a 0.25 s delay, passing
        // each step to ChangingAmount. _OldAmount moves to the target at once, so a change that
        // arrives mid-tween starts from the target, not from the shown number.
        this.ValueTo("from", _OldAmount, "to", _NewAmount, "time", 0.5f, "delay", 0.25f, "onupdate", "ChangingAmount");
        _OldAmount = _NewAmount;
    }

    private void ChangingAmount(int amount)
    {
        Amount.text = string.Format("{0}/{1}", amount, _NewDPlayer.MaxSoldierAmount);
        // The bar is the fraction of the maximum; for example, 30 of 120 gives 0.25.
        AmountPB.sliderValue = Convert.ToSingle(amount) / _NewDPlayer.MaxSoldierAmount;
    }

    private void OnCopperChange()
    {
        _NewCopper = this.GetProp<int>("Copper");
        this.ValueTo("from", _OldCopper, "to", _NewCopper, "time", 0.5f, "delay", 0.25f, "onupdate", "ChangingCopper");
        _OldCopper = _NewCopper;
    }

    private void ChangingCopper(int copper)
    {
        // The label is capped, so 12345678 copper shows as 9999999.
        Copper.text = copper > 9999999 ? "9999999" :  copper.ToString();
    }

    private void OnGoldChange()
    {
        _NewGold = this.GetProp<int>("Gold");
        this.ValueTo("from", _OldGold, "to", _NewGold, "time", 0.5f, "delay", 0.25f, "onupdate", "ChangingGold");
        _OldGold = _NewGold;
    }

    private void ChangingGold(int gold)
    {
        // Gold and honor labels are capped at 99999.
        Gold.text = gold > 99999 ? "99999" : gold.ToString();
    }

    private void OnHonorChange()
    {
        _NewHonor = this.GetProp<int>("Honor");
        this.ValueTo("from", _OldHonor, "to", _NewHonor, "time", 0.5f, "delay", 0.25f, "onupdate", "ChangingHonor");
        _OldHonor = _NewHonor;
    }

    private void ChangingHonor(int honor)
    {
        Honor.text = honor > 99999 ? "99999" :  honor.ToString();
    }
    #endregion

    #region Send Msg

    private void PI_A_Click()
    {
        this.GetCrtr("InfoAmount").Add();
    }

    private void PI_V_Click()
    {
        this.GetCrtr("InfoVIP").Add();
    }

    private void PI_C_Click()
    {
        this.GetCrtr("InfoCurrency").Add();
    }
    #endregion
    private IEnumerator M_PI(SocketCommand command)
    {
        // Waits frame by frame while the controller is still updating player info, then
        // republishes GameData.DPlayer so the header redraws.
        while (GameController.Controller.UpdatingPlayerInfo)
        {
            yield return new WaitForEndOfFrame();
        }
        this.SetProp("Data", GameData.DPlayer);
    }
    private void M_FPI(SocketCommand command)
    {
        // Runs M_PI as a coroutine with the same command.
        this.Send("M_PI", GSSendType.Coroutine, command);
    }


}
