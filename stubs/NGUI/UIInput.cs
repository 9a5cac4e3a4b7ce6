// Stand-in for NGUI 2's UIInput: holds the typed text and shows it on its label (the label's own text when empty); no keyboard.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    /// <summary>
    /// Unused here; NGUI stops typing at this many characters.
    /// </summary>
    public int maxChars;
    public bool isPassword;

    private bool _DoInit = true;
    private string _Text = "";
    private string _DefaultText = "";

    public string text
    {
        get
        {
            Init();
            return _Text;
        }
        set
        {
            Init();
            _Text = value;
            if (label != null)
            {
                label.text = string.IsNullOrEmpty(value) ? _DefaultText : value;
            }
        }
    }

    // as NGUI: the label is found on first use; its text at that moment is the default text shown while the input is empty
    private void Init()
    {
        if (!_DoInit)
        {
            return;
        }
        _DoInit = false;
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
        }
        if (label != null)
        {
            _DefaultText = label.text;
            label.password = isPassword;
        }
    }
}
