/// <summary>
/// Void delegate with no parameters, used as the signature for coin-change notifications.
/// </summary>
public delegate void OnCoinChanged();
