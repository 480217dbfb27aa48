/// <summary>
/// Three options, Source, Target and Current, with underlying values 0, 1 and 2.
/// </summary>
public enum FadeCancelOptions
{
    Source,
    Target,
    Current,
}
