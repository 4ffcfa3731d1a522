public enum SOCKET_INDEX_TYPE
{
	/// <summary>
	/// -1 means no socket; the others are socket slot indexes starting at 0.
	/// </summary>
	NONE = -1,
	FOR_MULTI = 0 ,						// マルチゲームのSOCKET INDEX
	FOR_PVP,							// PVPゲームのSOCKET INDEX
	FOR_RUMBLE,							// ランブルゲームのSOCKET INDEX
	FOR_CHAMPIONSHIP,					// チャンピオンシップゲームのSOCKET INDEX
}
