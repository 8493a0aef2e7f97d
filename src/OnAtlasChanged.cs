/// <summary>
/// Void delegate with no parameters, used as the signature for atlas-change notifications.
/// </summary>
public delegate void OnAtlasChanged();
