/// <summary>
/// WAVデータのヘッダを読み取った時に必要な項目をindexで表すEnum
/// </summary>
public enum WAV_HEADER_INFO
{
	/// <summary>
	/// Index into the values read from a WAV header.
	/// </summary>
	CHANNELS = 0	,		// チャンネル数
	SAMPLES			,		// サンプル数
}
