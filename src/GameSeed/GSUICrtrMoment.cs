/// <summary>When a GamePRFCreator fills itself: Manual (only when asked) or AwakeOrStart (in its Start).</summary>
public enum GSUICrtrMoment
{
    Manual,
    AwakeOrStart
}
