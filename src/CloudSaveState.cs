/// <summary>
/// State a CloudSave reports while saving or loading: Progress when a request starts, then Success
/// or Error. The menu's cloud indicator shows cyan, green or red for them.
/// </summary>
public enum CloudSaveState
{
    Progress,
    Success,
    Error
}
