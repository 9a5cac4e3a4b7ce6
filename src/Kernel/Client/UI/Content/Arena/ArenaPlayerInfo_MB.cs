/*
 * Shows the player's standing in the current arena category. Start activates the panel and posts
 * "A_GPI" with GameData.ArenaCategory. The reply handler stores the result under the "Data"
 * property, and OnDataChange reads that same property to fill the labels and copy the award match
 * count into GameData.
 */
using UnityEngine;

using GameSeed.Communication.Common;

using ZGC.Data;
using ZGC.Data.Arena;
using GameSeed.Data;

public class ArenaPlayerInfo_MB : MonoBehaviour
{
    public GameObject Main;
    public UILabel Rank;
    public UILabel Name;
    public UILabel Point;
    public UILabel Honor;
    public UILabel WinRate;
    public UILabel Matches;
    public UILabel EscapeQty;

	void Awake () 
    {
        gameObject.GetOrAddC<GameCMDListener>();
	}

    private void Start()
    {
        Enter();
    }

    private void Enter()
    {
        Main.SetActive(true);

        GameService.Instance.PostGame("A_GPI", GameData.ArenaCategory);
    }

    private void Exit()
    {
        Main.SetActive(false);
    }

    private void OnDataChange()
    {
        var dArenaPlayerInfo = this.GetProp<DArenaPlayerInfo>("Data");

        // When there is no rank, the label shows "9999" and the scale falls to the smallest size
        // below.
        Rank.text = dArenaPlayerInfo.Rank.HasValue ? dArenaPlayerInfo.Rank.ToString() : "9999";

        // Ranks with fewer digits get a larger label scale: rank 5 uses 36, 42 uses 32, 500 uses
        // 24, and 1500 or no rank uses 20.
        if (dArenaPlayerInfo.Rank != null && dArenaPlayerInfo.Rank < 10)
        {
            Rank.transform.localScale = new Vector3(36f, 36f, 1f);
        }
        else if (dArenaPlayerInfo.Rank != null && dArenaPlayerInfo.Rank < 100)
        {
            Rank.transform.localScale = new Vector3(32f, 32f, 1f);
        }
        else if (dArenaPlayerInfo.Rank != null && dArenaPlayerInfo.Rank < 1000)
        {
            Rank.transform.localScale = new Vector3(24f, 24f, 1f);
        }
        else
        {
            Rank.transform.localScale = new Vector3(20f, 20f, 1f);
        }

        Name.text = string.Format("[2bba00]{0}[-] 兵力分场", GameData.ArenaCategory);

        Point.text = dArenaPlayerInfo.Point.ToString();
        
        WinRate.text = dArenaPlayerInfo.WinRate;
        Matches.text = dArenaPlayerInfo.Matches.ToString();
        EscapeQty.text = dArenaPlayerInfo.Escape.ToString();

        // The value is stored in GameData as well as shown, so other code can read the award match
        // count.
        GameData.ArenaAwardMatch = dArenaPlayerInfo.AwardMatch;
    }

    private void A_GPI(SocketCommand command)
    {
        var dArenaPlayerInfo = ZGCJSONConverter.Instance.ConvertTo<DArenaPlayerInfo>(command.Data);
        if (dArenaPlayerInfo.IsSuccess)
        {
            this.SetProp("Data", dArenaPlayerInfo);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dArenaPlayerInfo.FailReason));
        }
    }
}
