// Stand-in for NGUI 2's UIWidget, UILabel and UISprite: they hold what the game sets and reads; nothing is drawn.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Size in the widget's own units (NGUI scales a widget by its localScale): one unit for a sprite.</summary>
    public virtual Vector2 relativeSize
    {
        get { return new Vector2(1f, 1f); }
    }
}

public class UILabel : UIWidget
{
    /// <summary>Estimated width of one glyph in font-size units (the labels hold mostly CJK text, one em wide).</summary>
    public const float GlyphWidth = 1f;
    private static readonly Regex _ColorCode = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");

    [SerializeField]
    private string _Text = "";
    public UIFont font;
    /// <summary>Maximum line width in pixels (0 = no wrapping), like NGUI.</summary>
    public int lineWidth;
    public bool password;

    public string text
    {
        get { return _Text; }
        set { _Text = value ?? ""; }
    }

    /// <summary>
    /// An estimate of the printed size in font-size units: x = the widest line in glyphs × GlyphWidth, y = the line count.
    /// Lines split at '\n'; NGUI colour codes ([rrggbb], [-]) take no room; with lineWidth set, a line wraps after
    /// lineWidth / (localScale.x × GlyphWidth) glyphs.
    /// </summary>
    public override Vector2 relativeSize
    {
        get
        {
            // A fixed guess, unlike NGUI, which measures the font's glyphs: lineWidth 100 at
            // localScale.x 20 allows 5 glyphs per line.
            int perLine = lineWidth > 0 ? Math.Max(1, (int)Math.Floor(lineWidth / (transform.localScale.x * GlyphWidth))) : int.MaxValue;
            int lines = 0;
            int widest = 0;
            foreach (string line in _ColorCode.Replace(_Text, "").Split('\n'))
            {
                int length = line.TrimEnd('\r').Length;
                lines += length == 0 ? 1 : (length - 1) / perLine + 1;
                widest = Math.Max(widest, Math.Min(length, perLine));
            }
            return new Vector2(widest * GlyphWidth, lines);
        }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}
