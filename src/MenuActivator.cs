/// <summary>
/// Single-method contract in which OnActivate receives an ActivatorCallback from its caller.
/// </summary>
public interface MenuActivator{
	void OnActivate (ActivatorCallback callback);
}
