public enum GachaBallType : int {
	Normal = 0,
	Silver,
	Gold,
	Rainbow,
	RareRainbow,
	SuperRainbow,
	Etc,
	/// <summary>
	/// Count sentinel; add new types before it.
	/// </summary>
	Rainbow7 = SuperRainbow,
	Rainbow6 = RareRainbow,
	Rainbow3 = Rainbow,
	None,
	Random,
	BALL_TYPE_COUNT,	// 終端の識別用
};
