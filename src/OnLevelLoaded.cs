/// <summary>
/// Void delegate with no parameters, used as the signature for level-loaded notifications.
/// </summary>
public delegate void OnLevelLoaded();
