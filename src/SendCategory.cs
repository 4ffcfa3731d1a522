/// <summary>
/// 送信方法種類
/// </summary>
public enum SendCategory {
	/// <summary>
	/// Numeric send modes; do not renumber.
	/// </summary>
	VIA_SERVER				= 0,	// サーバーを介して送信
	FROM_SENDER				= 1,	// 送信者から送信
	FROM_RECEIVER			= 2,	// 受信者へ送信
	SEND_ONCE				= 3,	// 1度のみ送信
	CONTINUOUS				= 4,	// 送信し続ける
	CONTROL_COMMAND,
}
