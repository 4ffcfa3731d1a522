/// <summary>
/// スクロールの状態
/// </summary>
enum ScrollState
{
	Idle,				// 停止してる
	SpeedUp,			// 加速中
	Constant,			// 等速中
	SlowDown,			// 減速中
	Stop,				// 停止する
}

/// <summary>
/// スクロールをストップするリクエストを段階的に持っておく
/// </summary>
enum StopScrollRequest
{
	/// <summary>
	/// The later values ask for a harder stop.
	/// </summary>
	None,				// リクエスト無し
	Stop,				// 止まれ
	SuddenStop,			// 急停止しろ
}
