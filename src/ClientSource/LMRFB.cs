/// <summary>
/// Pairs two integer positions, FrontBehind and LeftMiddleRight, in one value type.
/// </summary>
public struct LMRFB
{
    public int FrontBehind { get; set; }

    public int LeftMiddleRight { get; set; }
}
