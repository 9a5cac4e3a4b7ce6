/*
 * Drives drag-and-drop for one UI object from its press, drag and drop callbacks, reporting each
 * phase by sending named messages through GSSenderExtend. The static DragDropTarget is shared by
 * all instances. While it is null, a drag gesture may start a drag or be treated as scrolling;
 * while it is non-null, drag events move it under the pointer and send enter and leave messages as
 * the hovered object changes. Releasing the press ends the drag and resets the hover and scroll
 * state.
 */
using UnityEngine;
using ZGC.Business.Core.Res;
using ZGC.Business.Core.Helper;
using ZGC.Data.Main;
using ZGC.Data.Event;
using ZGC.Data.Login;
using ZGC.Data.Plot;
using ZGC.Business.System;

using GSS;
using ZGC.Business.Core.Enum;
using System.Security.Cryptography;
using ZGC.Business.Core.Umobi.Pay.Alisdk;

using ZGC.Business.Core;
using ZGC.Business.Core.Umobi.Pay._91;
using ZGC.Business.Core.Umobi.Pay.IOS;
using ZGC.Business.Core.Umobi.Pay;

public class GameDragDrop : MonoBehaviour
{
    private const float DRAG_SLEEP_TIME = 0.2f;

    private const string BEGIN_DRAG = "BeginDrag";
    private const string END_DRAG = "EndDrag";
    private const string DROP = "Drop";
    private const string DRAG_ENTER = "DragEnter";
    private const string DRAG_LEAVE = "DragLeave";
    /// <summary>
    /// This holds the object last seen under the touch during a drag; it pairs DragLeave with
    /// DragEnter and detects a click on release.
    /// </summary>
    private GameObject _DragHoverTarget;
    /// <summary>
    /// This is set once a gesture is judged to be a scroll, and it blocks starting a drag until the
    /// press is released.
    /// </summary>
    private bool _Scrolling = false;

    public static GameObject DragDropTarget { get; set; }

    /// <summary>
    /// 允许拖动
    /// </summary>
    public bool AllowDrag { get; set; }
    /// <summary>
    /// 允许拖到
    /// </summary>
    public bool AllowDrop { get; set; }

    void OnPress(bool isDown)
    {
        if (isDown == false)
        {
            // 不允许任意对象拖放
            if (DragDropTarget != null) { GSSenderExtend.Send(this, END_DRAG); }
            // _DragHoverTarget is assigned only during a drag, so OnClick is sent when a drag ends
            // back over this same object.
            if (gameObject == _DragHoverTarget) { GSSenderExtend.Send(this, "OnClick"); }
            _DragHoverTarget = null;
            _Scrolling = false;
        }
    }

    void OnDrag(Vector2 delta)
    {
        // 开始拖动逻辑
        if (DragDropTarget == null)// 没有拖动对象
        {
            if (AllowDrag == false) { return; }

            // 切换卡牌的功能，从武将列表上拖放
            if (this.GetProp<int>("Position") > 0)
            {
                GSSenderExtend.Send(this, BEGIN_DRAG);
            }
            else if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x) && !_Scrolling)
            {
                GSSenderExtend.Send(this, BEGIN_DRAG);
            }
            else
            {
                _Scrolling = true;
            }
        }
        else// 已经拖动
        {
            // This keeps the dragged object under the pointer at its parent's z.
            DragDropTarget.transform.position = GetMousePosition(DragDropTarget.transform.parent.position);
            GameObject go = UICamera.currentTouch.current;
            // 拖到了这个对象上
            if (_DragHoverTarget != go)// 出了、进入 ？ 更换
            {
                // On a hover change, DragLeave goes to the old object before DragEnter goes to the
                // new one. A null current object sends only the leave.
                if (_DragHoverTarget != null) { GSSenderExtend.Send(this, DRAG_LEAVE, GSSendType.Component, _DragHoverTarget); }
                _DragHoverTarget = go;
                if (_DragHoverTarget != null) { GSSenderExtend.Send(this, DRAG_ENTER, GSSendType.Component, go); }
            }
        }
    }

    void OnDrop(GameObject go)
    {
        if (DragDropTarget == null) { return; }

        if (AllowDrop) { GSSenderExtend.Send(this, DROP, GSSendType.Component, go); }
    }

    public Vector3 GetMousePosition(Vector3 parentPosition)
    {
        // The mouse is projected through the main camera, and the ray origin's x and y are kept
        // with the caller's z.
        Vector3 position = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
        return new Vector3(position.x, position.y, parentPosition.z);
    }

    public Vector3 GetTargetPosition()
    {
        // This converts between world and viewport coordinates and keeps x and y; z becomes 0.
        Vector3 position = Camera.main.WorldToViewportPoint(Camera.main.ViewportToWorldPoint(transform.position));
        return new Vector3(position.x, position.y);
    }
}
