/*
 * Renders one chat message as two NGUI labels, a coloured sender prefix and the message body. It
 * sizes their box colliders so that a click on either label is reported to the parent as "Sender"
 * or "Content". The public static converters build the prefix and body strings from a
 * DReceiveMessage, so other code can format messages the same way, and ConvertMsgText2 joins the
 * two into one string. Awake must cache both colliders before OnDataChange runs.
 */
using System;
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data.Msg;

public class ChatItem_MB : MonoBehaviour
{
    public const string CHAT_ITEM_TYPE_SENDER = "Sender";
    public const string CHAT_ITEM_TYPE_CONTENT = "Content";
    public const string MESSAGE_CHANNEL_ALL = "All";
    public const string MESSAGE_CHANNEL_SYSTEM = "System";
    public const string MESSAGE_CHANNEL_PERSONAL = "Personal";
    public const string MESSAGE_CHANNEL_NOTICE = "Notice";
    public const string MESSAGE_CHANNEL_GLOBAL = "Global";
    public UILabel Content1;
    private BoxCollider Content1Collider;
    public UILabel Content2;
    private BoxCollider Content2Collider;

    private void Awake()
    {
        Content1Collider = Content1.GetComponent<BoxCollider>();
        Content2Collider = Content2.GetComponent<BoxCollider>();
    }

    private void OnDataChange()
    {
        DReceiveMessage _DReceiveMessage = this.GetProp<DReceiveMessage>("Data");
        // A null Data clears both labels and disables both colliders, so an empty row takes no
        // clicks.
        if (_DReceiveMessage == null)
        {
            Content1.text = string.Empty;
            Content2.text = string.Empty;
            Content1Collider.enabled = false;
            Content2Collider.enabled = false;
            return;
        }
        Content1Collider.enabled = true;
        Content2Collider.enabled = true;

        // The uncoloured prefix is kept separately because its Length sets the collider width
        // below, and the colour tags added by ConvertMsgName2 would inflate that count.
        string _MsgName = ConvertMsgName(_DReceiveMessage);
        Content1.text = ConvertMsgName2(_DReceiveMessage);
        Content2.text = ConvertMsgText(_DReceiveMessage);
        // The body wraps at 600 minus the rendered prefix width. For example, a prefix with
        // relativeSize.x 5 at scale 20 takes 100, so the body wraps at 500.
        Content2.lineWidth = 600 - Mathf.CeilToInt(Content1.relativeSize.x * Content1.transform.localScale.x); //世界聊天的正常宽度
        // Appends one newline to the prefix for each extra body line, so both labels have the same
        // height when the table stacks rows. A body with relativeSize.y of 3 adds two newlines.
        for (int i = 1; i < Content2.relativeSize.y; i++)
        {
            Content1.text += Environment.NewLine;
        }
        GetComponent<UITable>().repositionNow = true;
        // The box starts at the label origin: its centre is half its width to the right and half a
        // line down, so it spans x 0 to size and y 0 to -1.
        Content1Collider.size = new Vector3(_MsgName.Length, 1);
        Content1Collider.center = new Vector3(Content1Collider.size.x / 2, -.5f);
        // Converts the pixel line width back to label-local units by dividing by the scale. The
        // height is the body's line count.
        Content2Collider.size = new Vector3(Convert.ToSingle(Content2.lineWidth) / Content2.transform.localScale.x, Content2.relativeSize.y);
        Content2Collider.center = new Vector3(Content2Collider.size.x / 2, -.5f);
    }

    public static string ConvertMsgName(DReceiveMessage dReceiveMessage)
    {
        if (dReceiveMessage.Channel == MESSAGE_CHANNEL_PERSONAL)
        {
            if (dReceiveMessage.Sender == GameData.DPlayer.Name)
            {
                return string.Format("我对 {0} 说：", dReceiveMessage.Receiver);
            }
            else
            {
                return string.Format("{0} 对我说：", dReceiveMessage.Sender);
            }
        }
        else
        {
            if (dReceiveMessage.Sender == GameData.DPlayer.Name)
            {
                return "我：";
            }
            else
            {
                return string.Format("{0}：", dReceiveMessage.Sender);
            }
        }
    }

    public static string ConvertMsgName2(DReceiveMessage dReceiveMessage)
    {
        // Wraps the prefix in an NGUI colour tag: one colour for personal, one shared by system
        // and notice, and a third for all other channels.
        if (dReceiveMessage.Channel == MESSAGE_CHANNEL_PERSONAL)
        {
            return string.Format("[ffc74a]{0}[-]", ConvertMsgName(dReceiveMessage));
        }
        else if (dReceiveMessage.Channel == MESSAGE_CHANNEL_SYSTEM
            || dReceiveMessage.Channel == MESSAGE_CHANNEL_NOTICE)
        {
            return string.Format("[ff1919]{0}[-]", ConvertMsgName(dReceiveMessage));
        }
        else
        {
            return string.Format("[0087f5]{0}[-]", ConvertMsgName(dReceiveMessage));
        }
    }

    public static string ConvertMsgText(DReceiveMessage dReceiveMessage)
    {
        //消息解析
        string _Msg = MessageHelper.TransferFrom(dReceiveMessage.Message);
        // Marker characters in the decoded message become NGUI colour spans: ≌ opens and ∈ closes
        // a blue span, and ╀ opens and ╂ closes a green one.
        _Msg = _Msg.Replace("≌", "[0087f5]");
        _Msg = _Msg.Replace("∈", "[-]");
        _Msg = _Msg.Replace("╀", "[2bba00]");
        _Msg = _Msg.Replace("╂", "[-]");
        return _Msg;
    }

    public static string ConvertMsgText2(DReceiveMessage dReceiveMessage)
    {
        //消息解析
        string _Msg = MessageHelper.TransferFrom(dReceiveMessage.Message);
        _Msg = _Msg.Replace("≌", "[0087f5]");
        _Msg = _Msg.Replace("∈", "[-]");
        _Msg = _Msg.Replace("╀", "[2bba00]");
        _Msg = _Msg.Replace("╂", "[-]");
        // Produces the same body as ConvertMsgText with the coloured prefix in front, for display
        // in a single label.
        return string.Format("{0}{1}", ConvertMsgName2(dReceiveMessage), _Msg);
    }

    private void ChatItemContent1_Click()
    {
        // Both click handlers send the same ChatItem_Click message, and the parameter tells the
        // parent which label was hit.
        this.Send("ChatItem_Click", atype: GSSendType.Parent, pars: CHAT_ITEM_TYPE_SENDER);
    }

    private void ChatItemContent2_Click()
    {
        this.Send("ChatItem_Click", atype: GSSendType.Parent, pars: CHAT_ITEM_TYPE_CONTENT);
    }
}
