/// <summary>
/// Ball ranks run from 0 to 8, so BALL_TYPE_COUNT is 9. The Rainbow3, Rainbow6 and Rainbow7 names
/// are aliases of existing members.
/// </summary>
public enum GachaBallType : int {
	Normal = 0,
	Silver,
	Gold,
	Rainbow,
	RareRainbow,
	SuperRainbow,
	Etc,
	None,
	Random,
	BALL_TYPE_COUNT,	// 終端の識別用
	Rainbow7 = SuperRainbow,
	Rainbow6 = RareRainbow,
	Rainbow3 = Rainbow,
};
