/// <summary>
/// 追加チャレンジワールドのゲート情報のスーパークラス
/// </summary>
public abstract class AdditionalWorldGateInfo
{
	/// <summary>
	/// 情報のステータス変数
	/// 追加するなら2のべき乗
	/// </summary>
	private enum GateStatus : int
	{
		/// <summary>
		/// Status is a bit set with one bit per flag, so a status of 5 (1 | 4) reads as open and
		/// cleared but not new. A new flag needs an unused power of two.
		/// </summary>
		None = 0,
		Open = 1 << 0,
		New = 1 << 1,
		Cleared = 1 << 2,
	}

	private int _stageId;
	private int _requiredRank;
	private int _nowLayerId;

	public abstract AdditionalWorldUtil.EventType EventType { get; }

	public AdditionalWorldGateInfo(JSONObject json)
	{
		// With null json the constructor returns early and every value keeps its type default.
		// ConfirmType is then 0, not the 1 used when only the key is missing.
		if (json == null)
		{
			return;
		}
		// The raw status is kept whole and decoded bit by bit in IsOpen, IsNew and IsCleared;
		// other set bits are stored but ignored.
		Status = json.GetInt("status", 0);
		_stageId = json.GetInt("gateStageId", 0);
		_requiredRank = json.GetInt("playableUserLevel", 0);
		_nowLayerId = json.GetInt("nowLayerId", 0);

		EventId = json.GetInt("eventId", 0);
		CloseTime = json.GetInt("closeTime", 0);
		ListPartType = json.GetInt("listType", 0);
		ConfirmType = json.GetInt("confirmType", 1);
		ModalType = json.GetInt("modalType", 0);

		// Any positive layerOpenFlg sets IsLayerOpen, while 0 or a negative value leaves it false.
		IsLayerOpen = json.GetInt("layerOpenFlg", 0) > 0;
	}

	private int Status { get; set; }

	/// <summary>
	/// ステータスが開放されているかどうか
	/// </summary>
	public bool IsOpen
	{
		get { return (this.Status & (int) GateStatus.Open) > 0; }
	}

	/// <summary>
	/// 新規オープンしているかどうか
	/// </summary>
	public bool IsNew
	{
		get { return (this.Status & (int) GateStatus.New) > 0; }
	}

	/// <summary>
	/// クリア状態かどうか
	/// </summary>
	public bool IsCleared
	{
		get { return (this.Status & (int)GateStatus.Cleared) > 0; }
	}

	/// <summary>
	/// layer開放状態
	/// </summary>
	public bool IsLayerOpen
	{
		get;
		set;
	}

	/// <summary>
	/// 有効なゲートかどうか
	/// </summary>
	public bool IsValid
	{
		get
		{
			// NowTime is cast to int and must be strictly below CloseTime. With CloseTime 0, as
			// from a missing closeTime key, any nonnegative time makes the gate invalid.
			var time = (int)masterDataManager.Instance.NowTime;
			return time < this.CloseTime;
		}
	}

	public int StageId
	{
		get { return _stageId; }
	}

	public int RequiredRank
	{
		get { return _requiredRank; }
	}

	public int NowLayerId
	{
		get { return _nowLayerId; }
	}

	public int EventId
	{
		get;
		private set;
	}

	public int CloseTime
	{
		get;
		private set;
	}

	/// <summary>
	/// リストの種類
	/// 1.通常
	/// 2.FieldEvent
	/// </summary>
	public int ListPartType
	{
		get;
		private set;
	}

	/// <summary>
	///遷移確認種別
	///1.なし
	///2.スタミナ少モーダル
	/// </summary>
	public int ConfirmType
	{
		get;
		private set;
	}

	/// <summary>
	///遷移モーダル種別
	///0.なし
	///1.現地限定ガチャ
	///2.チャレンジワールドタイムアップ
	///3.チャレンジワールド期間限定
	///4.ダンジョン決戦開始前
	///5.ダンジョン決戦終了後
	/// </summary>
	public int ModalType
	{
		get;
		private set;
	}
}
