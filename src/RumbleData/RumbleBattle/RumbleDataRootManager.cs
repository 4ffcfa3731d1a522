namespace RumbleData.RumbleBattle
{
	/// <summary>
	/// ランブルの進出度合いを表す
	/// </summary>
	public enum RumbleMainState {
		/// <summary>
		/// Stages in order of progress.
		/// </summary>
		NONE = 0,       // 初期化される前の状態

		LOBBY,      // ロビー画面
		MATCHING,   // マッチング画面
		PARTY_SELECT,   // パーティ選択画面
		GAME,       // 進行中の画面
	}

	/// <summary>
	/// ゲーム中の状態
	/// </summary>
	public enum RumbleGameState {
		/// <summary>
		/// NONE means not in game; the lobby state applies then.
		/// </summary>
		NONE = 0,       // ゲーム中じゃない時。LobbyのStateを返すように
		LOADING,        // 読み込み中
		LOAD_FINISH,    // 読み込み完了
	}

	/// <summary>
	/// ロビー画面中の状態
	/// </summary>
	public enum RumbleLobbyState {
		/// <summary>
		/// States in flow order.
		/// </summary>
		NONE = 0,       // ロビー中ではない状態
		PREPARE_CREATE_LOBBY,   // ロビー作成中
		PREPARE_ENTRY,  // エントリー申請中
		WAIT_MATCHING,  // マッチング待機中
		SELECT_PARTY,   // パーティ選択中
		BATTLE_READY,   // 開戦準備中
		FINISH_LOBBY,   // ロビー終了状態
	}

	/// <summary>
	/// ゲーム中のユーザータイプ
	/// </summary>
	public enum RumbleUserType {
		/// <summary>
		/// NONE means not in a team.
		/// </summary>
		NONE = 0,   // 未所属

		LEADER,     // リーダー
		MEMBER,     // メンバー
	}

	/// <summary>
	/// RumbleDataで使用するデータ系のインターフェイス
	/// </summary>
	public interface RumbleDataCommon {
		// RetryAPIで叩くときに元に戻す。
		void ResetData();
	}
}
