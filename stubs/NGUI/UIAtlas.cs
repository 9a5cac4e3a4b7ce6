// Stand-in for NGUI 2's UIAtlas and UIFont: components loaded from prefabs; no textures, no glyph tables.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement;
    [SerializeField]
    private Font _DynamicFont;

    /// <summary>As NGUI: the replacement's font when there is one; otherwise this font's own (made on first use).</summary>
    public Font dynamicFont
    {
        get
        {
            if (replacement != null)
            {
                return replacement.dynamicFont;
            }
            if (_DynamicFont == null)
            {
                _DynamicFont = new Font(name);
            }
            return _DynamicFont;
        }
    }
}
