/*
 * Level-up popup: the DLevelUp in Data fills the title with the new level and the content with any
 * newly opened functions plus the MaxSoldierAmount and MinuteSoldierAmount values, coloured with
 * NGUI tags. The confirm button sends Close_Click and then runs the optional Close action.
 */
using UnityEngine;
using System.Collections;
using ZGC.Data.Main;
using GameSeed.Client.Core;
using System.Text;

public class PlayerLevelUp_MB : MonoBehaviour
{

    public GameObject Main;
    public UILabel Title;
    public UILabel Content;

    void Awake()
    {
        this.GetOrAddC<GameCMDListener>();
    }

    void Start()
    {  
        // The panel is shown by setting Main to AnimVect_1 scale, and Close_Click shrinks it back
        // to AnimVect_0.
        Main.transform.localScale = GameSetting.AnimVect_1;
    }

    IEnumerator Close_Click()
    {
        Main.ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f, "easetype", "easeInBack");

        // This wait matches the 0.25 s tween, so the PlayerLevelUp objects are removed after the
        // animation ends.
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("PlayerLevelUp").RemoveAll();
    }

    void OK_Click()
    {
        this.Send("Close_Click");
        // The Close action is optional; a null action is skipped.
        var action = this.GetProp<System.Action>("Close");
        if (action != null)
        {
            action();
        }
    }

    #region Create

    void OnPlayerLevelUpSButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Next":
                go.SetProp("Text", "确定");
                go.transform.localPosition = new Vector3(0, -152.5f);
                go.SetProp("Size", new Vector3(150, 50));
                go.GetComponent<GSUIClick>().MethodName = "OK_Click";
                break;
            default:
                break;
        }
    }

    #endregion

    void OnDataChange()
    {
        DLevelUp dLevelUp = this.GetProp<DLevelUp>("Data");
        Title.text = string.Format("恭喜你，升到了 [2bba00]{0}[-] 级", dLevelUp.Level);

        StringBuilder sb = new StringBuilder();
        // The new-functions line and its two blank-line breaks appear only when the list is
        // non-empty. Names are separated by two spaces with none after the last, so ["A","B"]
        // gives "A  B".
        if (dLevelUp.NewFunction.Count > 0)
        {
            sb.Append("新开放功能      ");
            // [2bba00] starts an NGUI colour run and [-] ends it.
            sb.Append("[2bba00]");
            for (int i = 0; i < dLevelUp.NewFunction.Count; i++)
            {
                sb.Append(dLevelUp.NewFunction[i]);

                if (i != dLevelUp.NewFunction.Count - 1)
                {
                    sb.Append("  ");
                }
            }
            sb.Append("[-]");
            sb.AppendLine();
            sb.AppendLine();
        }
        sb.AppendFormat("粮草上限         [2bba00]增加至 {0}[-]", dLevelUp.MaxSoldierAmount);
        sb.AppendLine();
        sb.AppendLine();
        sb.AppendFormat("粮草恢复速度   [2bba00]增加至 {0}/分钟[-]", dLevelUp.MinuteSoldierAmount);

        Content.text = sb.ToString();
    }

}
