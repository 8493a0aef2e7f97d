/// <summary>
/// Unlockable item kinds: None is 0, then 24 members numbered 1 to 24 in declaration order,
/// independently of ItemType's byte codes.
/// </summary>
public enum UnlockableItems{
	None,
	GroundWithTopSpike,
	GroundWithBottomSpike,
	GroundWithBothSpike,
	Pipeline,
	Jelly,
	RythmIndicator,
	Gravity,
	JetPack,
	Spike,
	SpikeInverse,
	FloatingSpike,
	FloatingSpikeInverse,
	CircuralSaw,
	CircuralSawBog,
	SimplePlatform,
	InversePlatform,
	MoveUp,
	MoveUpInverse,
	Floating,
	FloatingInverse,
	Glass,
	GlassInverse,
	ThrowUp,
	ThrowUpInverse
}
