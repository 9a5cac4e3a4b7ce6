/*
 * Fills one arena log row with NGUI colour-tagged text: the result, the opponent, the point and
 * honour changes, and the time, whenever its "Data" property changes.
 */
using ZGC.Data.Arena;
using GameSeed.Client.Core;
using UnityEngine;

public class ArenaLogInfo_MB : MonoBehaviour
{
    public UILabel Result;
    public UILabel Name;
    public UILabel Point;
    public UILabel Date;
    public UILabel Honor;

    void OnDataChange()
    {
        var data = this.GetProp("Data");
        // Data that is not a DPlayerArenaLog leaves every label as it was.
        if (data is DPlayerArenaLog)
        {
            DPlayerArenaLog log = (DPlayerArenaLog)data;

            // A win is shown in [ffc74a] and any other result in [2bba00]; the "[-]" closes the
            // colour tag.
            this.Result.text = (log.Result == "胜利" ? string.Format("[ffc74a]{0}[-]", log.Result) : string.Format("[2bba00]{0}[-]", log.Result));
            this.Name.text = log.Opponent;
            // Only positive values get a "+" and green. Zero and negative values are red, so 5
            // shows "+5" in green, while 0 shows "0" and −3 shows "−3", both in red.
            this.Point.text = (log.Point > 0 ? string.Format("[2bba00]+{0}[-]", log.Point) : string.Format("[ff1919]{0}[-]", log.Point));
            this.Date.text = log.Date.ToString("MM/dd HH:mm");
            this.Honor.text = (log.Honor > 0 ? string.Format("[2bba00]+{0}[-]", log.Honor) : string.Format("[ff1919]{0}[-]", log.Honor));
        }
    }
}
