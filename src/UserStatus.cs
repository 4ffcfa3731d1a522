using UnityEngine;

/// <summary>
/// ユーザーステータス
/// </summary>
public struct UserStatus
{
	#region  距離定義
	/// <summary>
	/// 滞在する回数超えてる時
	/// </summary>
	public const int DISTANCE_VALUE_OVER_COUNT = 0;
	/// <summary>
	/// 未設定値
	/// </summary>
	public const int DISTANCE_VALUE_NONE = -1;
	/// <summary>
	/// GPS取得エラー
	/// </summary>
	public const int DISTANCE_VALUE_GPS_ERROR = -2;
	#endregion
	
	/// <summary>
	/// BF = BOOLEAN FLAG
	/// </summary>
	public enum USER_STAT_DISP_BF{
		/// <summary>
		/// Bits of UserStatus.userStatDispBf; test with &amp;, e.g. 3 means clearable and beginner.
		/// </summary>
		MISSION_CLEARABLE = (1<<0),	// だれかチャレンジミッションをクリアできる状態か
		IS_BEGINNER = (1<<1),		// 初級者
		IS_KILLER = (1<<2),			// 上級者
	};
	
	/// <summary>
	/// 入室した順の ID (配列添え字に使ってはならないので注意!)
	/// </summary>
	public int	userId;

	/// <summary>
	/// アリーナクラスID
	/// </summary>
	public int arenaClassId;

	/// <summary>
	/// ニックネーム
	/// </summary>
	public string	nickName;

	/// <summary>
	/// 枠ID
	/// </summary>
	public int		frameId;

	/// <summary>
	/// 称号ID
	/// </summary>
	public int		titleId;

	/// <summary>
	/// ブラザーが居るか
	/// </summary>
	public bool IsExistBrother;

	/// <summary>
	/// ブラザーモンスタのIDリスト
	/// </summary>
	public int[] BrotherIDList;

	/// <summary>
	/// ユーザーごとにサーバーが情報を運んでくるフラグ（ビットフラグ）
	/// </summary>
	public int userStatDispBf;
}
