/// <summary>
/// Byte-sized item codes grouped in ranges: ground variants run from 0x01 to 0x0B, platforms from
/// 0x14 to 0x17, spikes from 0x18 to 0x1B, further obstacles from 0x28 to 0x30, pickups and markers
/// from 0x50 to 0x5A, then 0x64 and 0x65. Null is 0 and ChildItem takes 255, the byte maximum.
/// Because of the gaps, casting an arbitrary byte such as 0x0C gives a value that matches no named
/// member.
/// </summary>
public enum ItemType : byte {
	Null	= 0x00,

	Ground	= 0x01,

	GroundWithTopSpikes		= 0x02,
	GroundWithBottomSpikes	= 0x03,
	GroundWithBoothSpikes	= 0x04,

	Jelly	= 0x05,

	GroundWithBothSpikesMoving		= 0x06,
	GroundWithTopSpikesMoving		= 0x07,
	GroundWithBottomSpikesMoving	= 0x08,

	GroundBothElectrick		= 0x09,
	GroundTopElectrick		= 0x0A,
	GroundBottomElectrick	= 0x0B,

	Platform				= 0x14,
	PlatformMoveUp			= 0x15,
	PlatformMoveUpInverse	= 0x16,
	PlatformInverse			= 0x17,

	Spike				= 0x18,
	SpikeInverse		= 0x19,
	SpikeFloating		= 0x1A,
	SpikeFloatingInverse =0x1B,

	Pipe					= 0x28,
	FloatingPlatform		= 0x29,
	FloatingPlatformInverse	= 0x2A,
	GlassPlatform			= 0x2B,
	GlassPlatformInverse	= 0x2C,

	PlatformThrowUp			= 0x2D,
	PlatformThrowUpInverse	= 0x2E,

	CircuralSaw				= 0x2F,
	CircuralSawBig			= 0x30,

	PickupAntiGravity	= 0x50,
	PickupJetPack		= 0x51,
	PickupCoin			= 0x52,
	PickupVial0			= 0x53,
	PickupVial1			= 0x54,
	PickupVial2			= 0x55,
	PickupVial3			= 0x56,
	PickupVial4			= 0x57,
	RecipeSnippet		= 0x58,
	RythmIndicator		= 0x59,

	Blueprint		= 0x5A,

	Checkpoint	= 0x64,

	SpikeBlobEater	= 0x65,

	ChildItem	= 0xFF
}
