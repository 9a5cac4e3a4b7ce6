// Stand-in for NGUI 2's UIPanel, UIDraggablePanel and UIDragPanelContents: they hold what the game sets and reads;
// no clipping, no dragging.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
    public float alpha = 1f;
}

public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;
    public OnDragFinished onDragFinished;
}

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}
