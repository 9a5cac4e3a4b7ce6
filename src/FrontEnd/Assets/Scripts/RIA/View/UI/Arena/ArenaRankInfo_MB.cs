/*
 * Fills the rank row's labels from Data, which may be a DArenaRank entry or a DArenaMatch, whose
 * opponent fields are used. Any other type leaves the labels unchanged.
 */
using UnityEngine;

public class ArenaRankInfo_MB : MonoBehaviour {

    public UILabel Rank;
    public UILabel Name;
    public UILabel Point;
    public UILabel Level;
    public UILabel WinRate;
    public UILabel Matches;

    void OnDataChange() {
        object rank = this.GetProp<object>("Data");
        if (rank is ZGC.Data.Arena.DArenaRank) {
            ZGC.Data.Arena.DArenaRank data = (ZGC.Data.Arena.DArenaRank)rank;
            // Only ranks 1 to 9999 are printed. Zero, negatives and 10000 or more show "9999".
            this.Rank.text = (data.Rank < 10000 && data.Rank > 0) ? data.Rank.ToString() : "9999";
            // Fewer digits get a larger label scale: 36 below 10, 32 below 100, 24 below 1000,
            // else 20. For example, rank 250 uses 24.
            if (data.Rank < 10) {
                this.Rank.transform.localScale = new Vector3(36, 36, 1);
            }
            else if (data.Rank < 100) {
                this.Rank.transform.localScale = new Vector3(32, 32, 1);
            }else if (data.Rank < 1000) {
                this.Rank.transform.localScale = new Vector3(24, 24, 1);
            }else {
                this.Rank.transform.localScale = new Vector3(20, 20, 1);
            }
            this.Name.text = data.Name;
            this.Point.text = data.Point.ToString();
            this.WinRate.text = data.WinRate;
            this.Matches.text = data.Matches.ToString();
        } else if (rank is ZGC.Data.Arena.DArenaMatch) {
            ZGC.Data.Arena.DArenaMatch data = (ZGC.Data.Arena.DArenaMatch)rank;
            this.Rank.text = (data.OppYesterdayRank < 10000) ? data.OppYesterdayRank.ToString() : "9999";
            if (data.OppYesterdayRank < 10) {
                this.Rank.transform.localScale = new Vector3(36, 36, 1);
            } else if (data.OppYesterdayRank < 100) {
                this.Rank.transform.localScale = new Vector3(32, 32, 1);
            } else if (data.OppYesterdayRank < 1000) {
                this.Rank.transform.localScale = new Vector3(24, 24, 1);
            } else {
                this.Rank.transform.localScale = new Vector3(20, 20, 1);
            }
            this.Name.text = data.OppName;
            this.Point.text = data.OppPoint.ToString();
            this.Level.text = data.OppLevel.ToString();
            this.WinRate.text = data.OppWinRate;
            this.Matches.text = data.OppMatches.ToString();
        }
    }
}
