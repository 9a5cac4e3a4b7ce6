// Stand-in for NGUI 2's UICamera: only the touch being processed, which whoever delivers NGUI's input messages sets.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        /// <summary>The object under the touch.</summary>
        public GameObject current;
    }

    public static MouseOrTouch currentTouch;
}
