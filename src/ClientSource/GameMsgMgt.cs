/*
 * Queues player-facing messages and shows them one at a time through prefab creators fetched with
 * GetCrtr. Short info toasts use one queue; yes/no, three-button, number and item prompts use
 * another. Each entry point enqueues a GameMsgItem and sends the name of the matching coroutine
 * through GSSenderExtend. Each coroutine waits for the end of the frame and then shows at most one
 * item. Questions appear only when no string or item question box is open, and toasts only when
 * none is showing. GameMsgInfoItem keeps the last toast dequeued so that duplicates can be
 * dropped.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ZGC.Business.Core.Enum;

public class GameMsgMgt : MonoBehaviour
{
    /// <summary>
    /// The instance is resolved through GSSingletion on every access rather than being cached here.
    /// </summary>
    public static GameMsgMgt Instance { get { return GSSingletion.GetSingletion<GameMsgMgt>(); } }

    /// <summary>
    /// This queue holds the yes/no, three-button, number and item prompts waiting for display.
    /// </summary>
    private Queue<GameMsgItem> _GameMsgQuestionItems = new Queue<GameMsgItem>();

    private Queue<GameMsgItem> _GameMsgInfoItems = new Queue<GameMsgItem>();

    #region MsgInfoForString

    public void MsgStringInfo(string text)
    {
		// This exact text is dropped before any queuing.
		if (text == "用户已登出") return;

		// 上次的内容没有显示完
		bool repeated = false;
        
		// Text equal to the last dequeued toast, or to any toast still queued, is ignored, so two
		// identical messages in a row show once. GameMsgInfoItem is cleared only when NextInfoMsg
		// finds the queue empty.
		if (GameMsgInfoItem != null && GameMsgInfoItem.Text == text) { repeated = true; }

		foreach (GameMsgItem msgItem in _GameMsgInfoItems)
		{
			if (msgItem.Text == text) { repeated = true; }
		}
		
		if (repeated) { return; }

        _GameMsgInfoItems.Enqueue(new GameMsgItem() { MsgType = GameMsgType.MsgStringInfo, Text = text });
        NextInfo();
    }

    #endregion

    #region MsgQuestionForString

    public void MsgStringQuestion(string text, Action yes)
    {
        MsgStringQuestion(text, yes, null);
    }

    public void MsgStringQuestion(string text, Action yes, Action no)
    {
        _GameMsgQuestionItems.Enqueue(new GameMsgItem() { MsgType = GameMsgType.MsgStringQuestion, Text = text, Yes1 = yes, No = no });
        NextQuestion();
    }


    /// <summary>
    /// The three callbacks reuse GameMsgItem's slots: left goes in Yes1, middle in No and right in
    /// Other. NextQuestionMsg maps them back to Left, Middle and Right.
    /// </summary>
    public void MsgStringSQuestion(string text,      string leftText,    Action left,    string middleText,  Action middle,      string rightText,   Action right)
    {
        _GameMsgQuestionItems.Enqueue(new GameMsgItem() { MsgType = GameMsgType.MsgStringSQuestion, Text = text, LeftText = leftText, Yes1 = left, MiddleText = middleText, No = middle, RightText = rightText, Other = right });
        NextQuestion();
    }

    #endregion

    #region MsgQuestionForNumber

    public void MsgNumberQuestion(string text, int max, Func<int, string> changing, Action<int> yes)
    {
        MsgNumberQuestion(text, max, changing, yes, null);
    }

    /// <summary>
    /// max and changing are passed to the number prompt, and yes takes an int.
    /// </summary>
    public void MsgNumberQuestion(string text, int max, Func<int, string> changing, Action<int> yes, Action no)
    {
        _GameMsgQuestionItems.Enqueue(new GameMsgItem() { MsgType = GameMsgType.MsgNumberQuestion, Max = max, Changing = changing, Text = text, Yes2 = yes, No = no });
        NextQuestion();
    }

    #endregion

    #region MsgInfoForItem

    public void MsgItemInfo()
    {
    }

    #endregion

    #region MsgQuestionForItem
    public void MsgItemQuestion(object data, string text, Action yes)
    {
        MsgItemQuestion(data, text, yes, null);
    }

    public void MsgItemQuestion(object data, string text, Action yes, Action no)
    {
        _GameMsgQuestionItems.Enqueue(new GameMsgItem() { MsgType = GameMsgType.MsgItemQuestion, Data = data, Text = text, Yes1 = yes, No = no });
        NextQuestion();
    }

    #endregion

    #region 对话提示处理

    public bool HasMsgQuestion
    {
        get
        {
            // Only the string and item question boxes count here; an open three-button or number
            // prompt is not reported.
            return this.GetCrtr("MsgStringQuestion").Get() != null || this.GetCrtr("MsgItemQuestion").Get() != null;
        }
    }

    public void NextQuestion()
    {
        GSSenderExtend.Send(this, "NextQuestionMsg");
    }

    System.Collections.IEnumerator NextQuestionMsg()
    {
        yield return new WaitForEndOfFrame();
        GamePRFCreator msgStringQuestion = this.GetCrtr("MsgStringQuestion");
        GamePRFCreator msgStringSQuestion = this.GetCrtr("MsgStringSQuestion");
        GamePRFCreator msgItemQuestion = this.GetCrtr("MsgItemQuestion");
        GamePRFCreator msgNumberQuestion = this.GetCrtr("MsgNumberQuestion");

        // At most one queued question is shown per run, and only while neither the string nor the
        // item question box exists; otherwise the item stays queued.
        if (msgStringQuestion.Get() == null && msgItemQuestion.Get() == null && _GameMsgQuestionItems.Count > 0)
        {
            GameMsgItem item = _GameMsgQuestionItems.Dequeue();
            switch (item.MsgType)
            {
                // The info types are never enqueued by the question methods, and they would be
                // dequeued without display.
                case GameMsgType.MsgStringInfo:
                    break;
                case GameMsgType.MsgStringQuestion:
                    msgStringQuestion.Add("Text", item.Text,
                                        "Yes", item.Yes1,
                                        "No", item.No);
                    break;
                case GameMsgType.MsgStringSQuestion:
                    msgStringSQuestion.Add("Text", item.Text,
                                        "LeftText", item.LeftText,
                                        "MiddleText", item.MiddleText,
                                        "RightText", item.RightText,
                                        "Left", item.Yes1,
                                        "Middle", item.No,
                                        "Right", item.Other);
                    break;
                case GameMsgType.MsgNumberQuestion:
                    msgNumberQuestion.Add("Text", item.Text,
                                        "Max", item.Max,
                                        "Changing", item.Changing,
                                        "Yes", item.Yes2,
                                        "No", item.No);
                    break;
                case GameMsgType.MsgItemInfo:
                    break;
                case GameMsgType.MsgItemQuestion:
                    msgItemQuestion.Add("Data", item.Data,
                                        "Text", item.Text,
                                        "Yes", item.Yes1,
                                        "No", item.No);
                    break;
            }
        }
    }

    #endregion

    #region 一句话提示处理

    public bool HasMsgInfo
    {
        get
        {
            return this.GetCrtr("MsgStringInfo").Get() != null;
        }
    }

    public void NextInfo()
    {
        GSSenderExtend.Send(this, "NextInfoMsg");
    }

    private GameMsgItem GameMsgInfoItem { get; set; }

    System.Collections.IEnumerator NextInfoMsg()
    {
        yield return new WaitForEndOfFrame();
        GamePRFCreator msgStringInfo = this.GetCrtr("MsgStringInfo");
        // 提示的数量不能大于1条
        if (msgStringInfo.Get() != null)
        {
            // An open toast is asked to close, and the run ends after 0.25 s without dequeuing, so
            // the next toast waits for a later NextInfo.
            GSSenderExtend.Send(msgStringInfo.Get(), "Close");
            yield return new WaitForSeconds(0.25f);
        }
        else
        {
            if (_GameMsgInfoItems.Count > 0)
            {
                // This is remembered for the duplicate check in MsgStringInfo.
                GameMsgInfoItem = _GameMsgInfoItems.Dequeue();
                switch (GameMsgInfoItem.MsgType)
                {
                    case GameMsgType.MsgStringInfo:
                        this.GetCrtr("MsgStringInfo").Add("Text", GameMsgInfoItem.Text);
                        break;
                    case GameMsgType.MsgStringQuestion:
                        break;
                    case GameMsgType.MsgItemInfo:
                        break;
                    case GameMsgType.MsgItemQuestion:
                        break;
                }
            }
            else
            {
                GameMsgInfoItem = null;
            }
        }
    }

    #endregion

    private enum GameMsgType
    {
        MsgStringInfo, MsgStringQuestion, MsgStringSQuestion,MsgNumberQuestion, MsgItemInfo, MsgItemQuestion
    }

    /// <summary>
    /// One queued message. Which fields are filled depends on MsgType, and the callback slots are
    /// shared between prompt kinds as set by the enqueuing methods.
    /// </summary>
    private class GameMsgItem
    {
        public GameMsgType MsgType { get; set; }

        public object Data { get; set; }
        public string Text { get; set; }
        public Action Yes1 { get; set; }
        public Action No { get; set; }
        public string LeftText { get; set; }
        public string MiddleText { get; set; }
        public string RightText { get; set; }
        public Action Other { get; set; }

        /// <summary>
        /// Max, Changing and Yes2 are read only for number prompts.
        /// </summary>
        public int Max { get; set; }
        public Func<int, string> Changing { get; set; }
        public Action<int> Yes2 { get; set; }
    }
}
