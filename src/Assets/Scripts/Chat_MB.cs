/*
 * Drives a chat panel that shows either a one-line small view or a large list of recent messages.
 * Enter slides Main into view in small mode and writes the newest message. Tapping the small panel
 * slides Main aside, switches to large mode and clicks the tab for the current channel, which
 * rebuilds the list. NavToMain and NavToArena move the panels and clip range between two layouts
 * with different row counts. Sending posts MS_S on the global channel, or as personal when a
 * Receiver is set; each MS_R refreshes both views.
 */
using UnityEngine;
using ZGC.Business.Core.Helper;
using ZGC.Data;
using ZGC.Data.Friend;
using ZGC.Data.Main;
using ZGC.Data.Msg;
using GameSeed.Communication.Common;
using System.Linq;
using System.Collections.Generic;

public class Chat_MB : MonoBehaviour
{
    /// <summary>
    /// Slid sideways to switch views: x 0 in small mode (Enter), -720 in large mode and 720 on
    /// Exit.
    /// </summary>
    public GameObject Main;
    public GameObject Small;
    public GameObject Large;
    public UIPanel Contain;
    public GameObject InputContain;
    public UILabel Text;
    public UILabel Receiver;
    public UILabel Description;

    private GamePRFCreator _ButtonCreator;
    private GamePRFCreator _LargeItemCreator;
    private GamePRFCreator _TabItemCreator;

    /// <summary>
    /// Gates the builders: CreateSmallChatItem runs only in Small mode and CreateLargeChatItem only
    /// in Large mode.
    /// </summary>
    private ChatType _ChatType;
    /// <summary>
    /// Chooses how many rows the large list fills, 24 in the main layout or 28 in the arena layout.
    /// </summary>
    private ChatViewType _ChatViewType;

    private Vector3 _MainSendPosition = new Vector3(270f, -345f);
    private Vector3 _MainInputPosition = new Vector3(0f, -345f);
    private Vector3 _MainSmallPosition = new Vector3(0f, 0f);
    private Vector3 _MainContainPosition = new Vector3(-310f, -305f, -0.1f);
    private Vector4 _MainContainClipRange = new Vector4(300f, 300f, 600f, 600f);
    private const int _MainContainCount = 24;

    private Vector3 _ArenaSendPosition = new Vector3(270f, -450f);
    private Vector3 _ArenaInputPosition = new Vector3(0f, -450f);
    private Vector3 _ArenaSmallPosition = new Vector3(0f, -105f);
    private Vector3 _ArenaContainPosition = new Vector3(-310f, -410f, -0.1f);
    private Vector4 _ArenaContainClipRange = new Vector4(300f, 350f, 600f, 700f);
    private const int _ArenaContainCount = 28;

    /// <summary>
    /// A tab name; for every tab except All it is also matched against DReceiveMessage.Channel when
    /// the large list is filtered.
    /// </summary>
    private string _Channel = "All";

    private UIInput _Input;

    private void Awake()
    {
        this.GetOrAddC<GameCMDListener>();

        _ButtonCreator = this.GetCrtr("ChatButton");
        _LargeItemCreator = this.GetCrtr("LargeChatItem");
        _TabItemCreator = this.GetCrtr("ChatTabItem");
    }

    private void Start()
    {
        Enter();
    }

    private void Enter()
    {
        Main.transform.localPosition = new Vector3(0f, 0f);
        
        _ChatType = ChatType.Small;
        // Sent as a message by name so the small text refreshes through the same path MS_R uses.
        gameObject.Send("CreateSmallChatItem");
    }

    private void Exit()
    {
        Main.transform.localPosition = new Vector3(720f, 0f);
    }

    private void NavToMain()
    {
        _ChatViewType = ChatViewType.Main;

        Small.transform.localPosition = _MainSmallPosition;
        Contain.transform.localPosition = _MainContainPosition;
        Contain.clipRange = _MainContainClipRange;

        // The Send button may not exist yet when the layout changes, so it is only moved when
        // found.
        GameObject SendButton = _ButtonCreator.Get("Send");
        if (SendButton != null)
        {
            SendButton.transform.localPosition = _MainSendPosition;
        }

        InputContain.transform.localPosition = _MainInputPosition;
    }

    private void NavToArena()
    {
        _ChatViewType = ChatViewType.Arena;

        Small.transform.localPosition = _ArenaSmallPosition;
        Contain.transform.localPosition = _ArenaContainPosition;
        Contain.clipRange = _ArenaContainClipRange;

        GameObject SendButton = _ButtonCreator.Get("Send");
        if (SendButton != null)
        {
            SendButton.transform.localPosition = _ArenaSendPosition;
        }

        InputContain.transform.localPosition = _ArenaInputPosition;
    }


    #region Char 
    #region UIEvent 

    #region ChatButton
    private void OnChatButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Close":
                go.transform.localPosition = new Vector3(280f, 333f);
                go.SetProp("Size", new Vector3(80f, 60f));
                go.SetProp("Text", "X");
                go.GetComponent<GSUIClick>().MethodName = "Close_Click";
                break;
            case "Send":
                // Same spot as _MainSendPosition; NavToArena moves it to the arena position.
                go.transform.localPosition = new Vector3(270f, -345f);
                go.SetProp("Text", "发送");
                go.SetProp("Size", new Vector3(100f, 60f));
                go.GetComponent<GSUIClick>().MethodName = "Send_Click";
                break;
            default:
                break;
        }
    }
    #endregion 

    #region ChatInput 
    private void OnChatInputCreate(GameObject go)
    {
        go.SetProp("Size", new Vector3(540f, 60f));
        go.transform.localPosition = new Vector3(-320f, 0f);

        _Input = go.GetComponent<UIInput>();
        // Caps typed messages at 50 characters.
        _Input.maxChars = 50;
    }
    #endregion

    #region ChatTabItem 
    private void OnChatTabItemCreate(GameObject go)
    {
        switch (go.name)
        {
            case "All":
                go.transform.localPosition = new Vector3(-250f, 333f);
                go.SetProp("Text", "综合");
                break;
            case "Global":
                go.transform.localPosition = new Vector3(-110f, 333f);
                go.SetProp("Text", "世界");
                break;
            case "Personal":
                go.transform.localPosition = new Vector3(30f, 333f);
                go.SetProp("Text", "私聊");
                break;
            case "Notice":
                go.transform.localPosition = new Vector3(170f, 333f);
                go.SetProp("Text", "系统");
                break;
            default:
                break;
        }
        // Every tab gets the same size and click handler, including names the switch does not
        // place.
        go.SetProp("Size", new Vector3(140f, 60f));
        go.GetComponent<GSUIClick>().MethodName = "ChatTabItem_Click";
    }
    #endregion
    #endregion
    #region SendToServer

    private void Close_Click()
    {
        Enter();
    }

    private void Send_Click()
    {
        // An empty input sends nothing.
        if (_Input.text.Length <= 0) return;

        var dSendMessage = new DSendMessage
        {
            Channel = "Global"
        };

        // A non-empty Receiver property turns the message into a personal one addressed to that
        // player.
        string receiver = GSPropExtend.GetProp<string>(gameObject, "Receiver");
        if (!string.IsNullOrEmpty(receiver))
        {
            dSendMessage.Receiver = receiver;
            dSendMessage.Channel = "Personal";
        }   

        // The typed text goes through MessageHelper.TransferTo before it is placed in the message.
        dSendMessage.Message = MessageHelper.TransferTo(_Input.text);

        GameService.Instance.PostGame("MS_S", dSendMessage);

        // Clears the input after posting.
        GSPropExtend.SetProp(_Input, "Text", string.Empty);
    }

    #endregion
    #region LogicEvent

    #region LargePanel 
    private void ChatTabItem_Click()
    {
        var go = this.GetSender();

        // The tapped tab's name becomes the channel used by CreateLargeChatItem.
        _Channel = go.name;

        foreach (var item in _TabItemCreator.GetAll())
        {
            item.SetProp("Selected", false);
        }
        // Clears the Selected state on every tab, then sets it on the tapped one only.
        go.SetProp("Selected", true);

        gameObject.Send("CreateLargeChatItem");
    }
    #endregion

    #region SmallPanel 
    private void Char_SmallPanel_Click()
    {
        Main.transform.localPosition = new Vector3(-720f, 0f);

        _ChatType = ChatType.Large;

        // Simulates a tap on the remembered channel's tab, so ChatTabItem_Click selects it and
        // rebuilds the list; All is used until another tab is chosen.
        _TabItemCreator.Get(_Channel).GetComponent<GSUIClick>().Click();
    }
    #endregion

    #endregion
    #region Creation 
    private System.Collections.IEnumerator CreateLargeChatItem()
    {
        // Does nothing in small mode or when no messages exist, leaving any old rows as they were.
        if (_ChatType == ChatType.Large && GameData.DReceiveMessageList.Count > 0)
        {
            DReceiveMessage[] itemList;
            switch (_Channel)
            {
                case "All":
                    itemList = GameData.DReceiveMessageList.ToArray();
                    break;
                case "Notice":
                    // Notice, and every other channel under default, also include System messages.
                    itemList = GameData.DReceiveMessageList.FindAll(rm => rm.Channel == _Channel || rm.Channel == "System").ToArray();
                    break;
                default:
                    itemList = GameData.DReceiveMessageList.FindAll(rm => rm.Channel == _Channel || rm.Channel == "System").ToArray();
                    break;
            }

            int containCount = (_ChatViewType == ChatViewType.Main ? _MainContainCount : _ArenaContainCount); 
            // Capped by the number of messages; e.g. the main layout's 24 with 10 messages gives
            // 10 rows.
            containCount = (containCount > itemList.Length ? itemList.Length : containCount);

            List<GameObject> largeItemList = _LargeItemCreator.GetAll();
            largeItemList.Sort(new System.Comparison<GameObject>(GamePRFCreator.SortByName));

            int largeItemIndex = 0;
            for (int i = 1; i <= containCount; i++)  
            {
                // Counting i from 1 fills newest first: row 0 gets the last message, row 1 the one
                // before it, and so on.
                int itemIndex = itemList.Length - i;

                // Existing rows are reused in name order, and rows are added only when the
                // existing ones run out.
                if (largeItemList.Count > largeItemIndex)
                {
                    largeItemList[largeItemIndex].SetProp("Data", itemList[itemIndex]);
                }
                else
                {
                    _LargeItemCreator.Add("Data", itemList[itemIndex]);
                }

                largeItemIndex++;
            }
            
            // Rows past containCount are cleared; e.g. 24 rows and 10 messages nulls rows 10 to
            // 23.
            if (largeItemList.Count > containCount)
            {
                for (int i = containCount; i < largeItemList.Count; i++)    
                {
                    largeItemList[i].SetProp("Data", null);    
                }

            }

            // The table is repositioned a frame after the data changes, and a further frame passes
            // before positions are read below.
            yield return new WaitForEndOfFrame(); 
            _LargeItemCreator.Parent.GetComponent<UITable>().repositionNow = true;

             
            yield return new WaitForEndOfFrame();

            var lastHasDataLargeItem = largeItemList.FindLast(go => go.GetProp("Data") != null);

            // Description is shown when no row holds data, or when the last filled row's local y
            // is below 525.
            Description.SetActive(lastHasDataLargeItem == null ? true : lastHasDataLargeItem.transform.localPosition.y < 525f);
        }
    }

    private void ChatItem_Click(string type)
    {
        GameObject go = this.GetSender();
        DReceiveMessage dReceiveMessage = go.GetProp<DReceiveMessage>("Data");
        switch (type)
        {
            case "Sender":

                // Messages with no player, or sent by the local player, open no popup.
                if (string.IsNullOrEmpty(dReceiveMessage.Player) || dReceiveMessage.Player == GameData.DPlayer.Name) return;

                this.GetCrtr("ChatItemPopup").Add(
                    new object[] 
                    {
                        "TargetTransform", go.GetComponent<ChatItem_MB>().Content2.transform,
                        "Chat_Click", new System.Action(() => 
                        {
                            // Sets the Receiver property that Send_Click reads, so the next
                            // message goes to this player as personal.
                            gameObject.SetProp("Receiver", dReceiveMessage.Player);
                        }),
                        "Add_Click", new System.Action(() => 
                        {
                            // Posts F_M with the player's name; the F_M response below reports the
                            // result.
                            GameService.Instance.PostGame("F_M", dReceiveMessage.Player);
                        })
                     });

                break;
            case "Content":

                // Taps on the message content do nothing.
                break;
        }
    }

    private void CreateSmallChatItem()
    {
        if (_ChatType != ChatType.Small) return;

        if (GameData.DReceiveMessageList.Count <= 0) return;

        // Shows only the newest message, formatted by ChatItem_MB.ConvertMsgText2.
        Text.text = ChatItem_MB.ConvertMsgText2(GameData.DReceiveMessageList.Last());
    }

    #endregion
    #region Receiver 

    private void OnReceiverChange()
    {
        string receiver = GSPropExtend.GetProp<string>(gameObject, "Receiver"); 
        // An empty receiver passes through unchanged, so ReceiverText stays empty; otherwise the
        // name is wrapped in a color-tagged prefix.
        GSPropExtend.SetProp(gameObject, "ReceiverText", string.IsNullOrEmpty(receiver) ? receiver :
            "[ffc74a]我对 " + receiver + " 说：[-]");        
    }

    private void OnReceiverTextChange()
    {
        Receiver.text = GSPropExtend.GetProp<string>(gameObject, "ReceiverText");

        bool receiverExist = !string.IsNullOrEmpty(Receiver.text);
        Receiver.SetActive(receiverExist);
        if (receiverExist)
        {
            // The collider is sized to the label's width and centred on its middle, so the whole
            // label can be tapped.
            Receiver.GetComponent<BoxCollider>().size = new Vector3(Receiver.relativeSize.x, 2.5f);
            Receiver.GetComponent<BoxCollider>().center = new Vector3(Receiver.relativeSize.x / 2, 0f);

            // The input starts right after the label's scaled width and shrinks by that width plus
            // 10; e.g. a label 100 wide at scale 1 leaves an input size of 430.
            _Input.transform.localPosition = new Vector3(Receiver.transform.localPosition.x + Receiver.relativeSize.x * Receiver.transform.localScale.x, _Input.transform.localPosition.y);
            _Input.SetProp("Size", new Vector3(540 - Receiver.relativeSize.x * Receiver.transform.localScale.x - 10, 60f));  
        }
        else
        {
            // Without a receiver the input returns to the position and size set in
            // OnChatInputCreate.
            _Input.transform.localPosition = new Vector3(-320f, 0f);
            _Input.SetProp("Size", new Vector3(540, 60f)); 
        }
    }

    private void ChatRecevie_Click()
    {
        // Clearing Receiver makes the next message go to the Global channel again.
        gameObject.SetProp("Receiver", string.Empty);
    }

    #endregion 
    #endregion 


    //################################
    //۞۞۞ GameMessageResponse Function

    private void MS_R(SocketCommand command)
    {
        // A new message refreshes both views; each builder returns early unless its own mode is
        // active.
        gameObject.Send("CreateSmallChatItem");
        gameObject.Send("CreateLargeChatItem");
    }

    private void F_M(SocketCommand command)
    {
        // The friend result is stored in GameData as well as used here.
        GameData.DFriendResult = ZGCJSONConverter.Instance.ConvertTo<DFriendResult>(command.Data);

        if (GameData.DFriendResult.IsSuccess)
        {
            GameMsgMgt.Instance.MsgStringInfo("添加好友成功");
			
			// Sends Close_Click, which runs Enter and returns to the small view.
			gameObject.Send("Close_Click");
        }
        else
        {
            GameMsgMgt.Instance.MsgStringInfo(MsgCore.Parse(GameData.DFriendResult.FailReason));
        }

    }
}
