/*
 * Shows the arena card exchange panel. On start it posts "A_EI" and, from the reply, fills a large
 * card and two text labels; the claim button posts "A_E". Each reply is handled by the method that
 * has the same name as the posted command. A failure shows its parsed reason in a message.
 */
using UnityEngine;

using GameSeed.Communication.Common;

using ZGC.Business.Core.Helper;
using GameSeed.Data;
using ZGC.Data;
using ZGC.Data.Arena;

public class ArenaExchange_MB : MonoBehaviour
{
    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _CardLargeCreator;

    public UILabel Description1;
    public UILabel Description2;

    private void Awake()
    {
        gameObject.GetOrAddC<GameCMDListener>();

        _ButtonCreator = this.GetCrtr("ArenaExchangeButton");

        _CardLargeCreator = this.GetCrtr("ArenaExchangeCardLarge");
    }

    private void Start()
    {
        GameService.Instance.PostGame("A_EI");
    }

    private void OnArenaExchangeButtonCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(150.00f, -50.00f);

        go.SetProp("Size", new Vector3(180.00f, 60.00f));
        go.SetProp("Text", "领取");

        // The click is bound by the method's name as a string, so renaming Exchange_Click breaks
        // this binding.
        go.GetComponent<GSUIClick>().MethodName = "Exchange_Click";
    }

    private void OnArenaExchangeCardLargeCreate(GameObject go)
    {
        go.transform.localPosition = new Vector3(-110f, 0f);
    }


    private void Exchange_Click()
    {
        GameService.Instance.PostGame("A_E");
    }

    private void A_EI(SocketCommand command)
    {
        var dExchangeInfoResult = ZGCJSONConverter.Instance.ConvertTo<DExchangeInfoResult>(command.Data);
        if (dExchangeInfoResult.IsSuccess)
        {
            var dCard = BaseDataHelper.GetCard(dExchangeInfoResult.CardNr);
            _CardLargeCreator.Get().SetProp("Data", dCard);

            // {0} is the line break, and {1} and {2} are the two required match counts;
            // [2bba00]…[-] colors the enclosed text, so with Qty1 = 3 the first line shows a
            // colored 3.
            Description1.text = string.Format("每天竞技场对战 [2bba00]{1}[-] 次可领取 1 张{0}每天竞技场对战 [2bba00]{2}[-] 次可领取 2 张", 
                System.Environment.NewLine, dExchangeInfoResult.Qty1, dExchangeInfoResult.Qty2);

            // Uses the same layout to show today's match count and today's claim count on two
            // lines.
            Description2.text = string.Format("今天对战次数：[2bba00]{1}[-]{0}今天领取次数：[2bba00]{2}[-]", 
                System.Environment.NewLine, dExchangeInfoResult.TodayMatch, dExchangeInfoResult.TodayExchange);
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dExchangeInfoResult.FailReason));
        }
    }

    private void A_E(SocketCommand command)
    {
        var dExchangeResult = ZGCJSONConverter.Instance.ConvertTo<DExchangeResult>(command.Data);
        if (dExchangeResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("领卡成功");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(ZGC.Data.MsgCore.Parse(dExchangeResult.FailReason));
        }
    }
}
