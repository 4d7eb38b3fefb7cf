/// <summary>
/// How a rewarded video ended, as Manager reports it.
/// </summary>
public enum VideoResult
{
    NotReady,
    Failed,
    Skipped,
    Finished,
}
