/// <summary>
/// コラボのゲート情報
/// </summary>
public class CollaboGateInfo : AdditionalWorldGateInfo
{
	/// <summary>
	/// base(json) accepts null, but this line dereferences json, so a null json throws here.
	/// </summary>
	public CollaboGateInfo(JSONObject json) : base(json)
	{
		BalloonId = json.GetInt("balloonId", 0);
		CoinItemId = json.GetInt("coinItemId", 0);
		ExchangeType = json.GetInt("exchangeType", 0);
		// Falls back to the localized trade title when exchangeName is absent.
		ExchangeName = json.GetString("exchangeName", UIManager.LocalizeKey("PVP_TRADE_TITLE"));
		// The image defaults to 1, not 0.
		GateImage = json.GetInt("gateImage", 1);
	}

	public override AdditionalWorldUtil.EventType EventType
	{
		get
		{
			return AdditionalWorldUtil.EventType.Collabo;
		}
	}

	/// <summary>
	/// 吹き出しID
	/// </summary>
	public int BalloonId
	{
		get;
		private set;
	}

	/// <summary>
	/// コラボステージ用コインアイテムID
	/// </summary>
	public int CoinItemId
	{
		get;
		private set;
	}

	/// <summary>
	/// 交換所種別
	/// 0.交換所なし 1.交換所
	/// </summary>
	public int ExchangeType
	{
		get;
		private set;
	}

	/// <summary>
	/// 交換所名
	/// </summary>
	public string ExchangeName
	{
		get;
		private set;
	}

	/// <summary>
	/// 画像
	/// </summary>
	public int GateImage
	{
		get;
		private set;
	}
}
