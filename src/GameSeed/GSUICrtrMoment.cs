/// <summary>GamePRFCreator 何时填充自身：Manual（仅在要求时）或 AwakeOrStart（在其 Start 中）。</summary>
public enum GSUICrtrMoment
{
    Manual,
    AwakeOrStart
}
