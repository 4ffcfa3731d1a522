/// <summary>
/// フェーディングの状態
/// </summary>
enum FadingState
{
	/// <summary>
	/// Fade state of a fader.
	/// </summary>
	Idle,				// フェード処理を行っていない状態
	Fading,				// フェード処理中
}
