/// <summary>
/// Callback a MenuActivator runs once it has activated.
/// </summary>
public delegate void ActivatorCallback();
