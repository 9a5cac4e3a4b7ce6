/*
 * On every FixedUpdate, Content is hidden while this object's screen position lies outside a
 * margin around the screen and shown otherwise. The margin is _Size, which falls back to the
 * BoxCollider's size at Awake when left at zero.
 */
using UnityEngine;

public class GameDragPanelContents : MonoBehaviour
{
    public GameObject Content;

    public Vector3 _Size = Vector3.zero;

    void Awake()
    {
        if (_Size == Vector3.zero)
        {
            _Size = GetComponent<BoxCollider>().size;
        }
    }

    void FixedUpdate()
    {
        if (Content == null) { return; }
        Vector3 point = Camera.main.WorldToScreenPoint(transform.position);

        // The bounds are offset from the screen edges; for example, on a 1024-wide screen Content
        // hides when point.x - _Size.x > 512.
        if (point.x - _Size.x > Screen.width / 2) { Content.SetActive(false); }
        else if (point.x + _Size.x < 0 - Screen.width / 2) { Content.SetActive(false); }
        else if (point.y - _Size.y / 2 > Screen.height) { Content.SetActive(false); }
        else if (point.y + _Size.y / 2 < 0 - Screen.height) { Content.SetActive(false); }
        else { Content.SetActive(true); }
    }
}
