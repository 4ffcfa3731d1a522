/*
 * 端末ゲームセーブデータ管理
 */
public class SaveDataMgr {
	public	const int DATA_VERSION = 1000;

	// ローカルデータセーブ用のキー
	// データバージョン
	public	const string	KEY_DATA_VERSION	= "ld_KeyDataVersion";		// 保存バージョン
	public	const string	KEY_CUR_UNIQUE_ID	= "ld_KeyCurUniqueVersion";	// 一意のIDを振る為の管理値

	/// <summary>
	/// Separates values inside a record; it must differ from s_cSepObj, which separates records.
	/// </summary>
	public	static	string	s_cSepVal = ",";
	public	static	string	s_cSepObj = "@";
}
