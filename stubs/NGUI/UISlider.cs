// Stand-in for NGUI 2's UISlider and UIScrollBar: they hold their values; nothing is drawn or dragged.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float sliderValue = 1f;
}

public class UIScrollBar : MonoBehaviour
{
    public float scrollValue;
    public float barSize = 1f;
}
