/// <summary>
/// 追加チャレンジワールドのレイヤー情報のスーパークラス
/// </summary>
public abstract class AdditionalWorldLayerInfo
{
	/// <summary>
	/// 情報のステータス変数
	/// 追加するなら2のべき乗
	/// </summary>
	private enum LayerStatus : int
	{
		/// <summary>
		/// These are bit flags in the same scheme as the gate status, with two extra bits. A status
		/// of 24 (8 | 16) means the stage name is used and save data exists, while open, new and
		/// cleared are all unset.
		/// </summary>
		None =			0,
		Open =			1 << 0,
		New =			1 << 1,
		Cleared =		1 << 2,
		UseStageName =	1 << 3, // true=ボス、false=ストーリー
		HasSave =		1 << 4, // 中断データを持っているかどうか
	}

	private string _LayerName;

	public AdditionalWorldLayerInfo(JSONObject json, int layerId)
	{
		// LayerId is set before the null check, so a layer built from null json still has its ID
		// and LayerName can fall back to the localized label.
		LayerId = layerId;

		if (json == null)
		{
			return;
		}
		LayerName = json.GetString("layerName");
		Status = json.GetInt("status", 0);
		NowStageId = json.GetInt("nowStageId", 0);
		// A missing nowHp reads as -1 rather than 0, which keeps an absent value distinct from an
		// HP of zero.
		NowHp = json.GetInt("nowHp", -1);
		NowBossMonsterId = json.GetInt("nowBossMonsterId", 0);
	}

	public abstract AdditionalWorldUtil.EventType EventType { get; }

	private int Status { get; set; }

	public int LayerId
	{
		get;
		private set;
	}

	public string LayerName
	{
		get
		{
			// An empty or missing name is replaced by the localized UNDERGROUND_LAYER_NAME
			// template formatted with LayerId as its first argument. The result is cached in the
			// field, so later reads skip the lookup.
			if (string.IsNullOrEmpty(this._LayerName))
			{
				_LayerName = string.Format(UIManager.LocalizeKey("UNDERGROUND_LAYER_NAME"), this.LayerId);
			}
			return this._LayerName ?? string.Empty;
		}
		private set
		{
			this._LayerName = value;
		}
	}

	/// <summary>
	/// 現在到達可能なステージのID
	/// </summary>
	public int NowStageId
	{
		get;
		private set;
	}

	public int NowHp
	{
		get;
		private set;
	}

	public int NowBossMonsterId
	{
		get;
		private set;
	}

	/// <summary>
	/// ステータスが開放されているかどうか
	/// </summary>
	public bool IsOpen
	{
		get { return (this.Status & (int)LayerStatus.Open) > 0; }
	}

	/// <summary>
	/// 新規オープンしているかどうか
	/// </summary>
	public bool IsNew
	{
		get { return (this.Status & (int)LayerStatus.New) > 0; }
	}

	/// <summary>
	/// クリア状態かどうか
	/// </summary>
	public bool IsCleared
	{
		get { return (this.Status & (int)LayerStatus.Cleared) > 0; }
	}

	/// <summary>
	/// 現在のステージをストーリーかボスのどちらで表現するか
	/// true:ボス false:ストーリー
	/// </summary>
	public bool IsUseStageName
	{
		get { return (this.Status & (int)LayerStatus.UseStageName) > 0; }
	}

	/// <summary>
	/// 中断データを持っているかどうか
	/// </summary>
	public bool HasSave
	{
		get { return (this.Status & (int)LayerStatus.HasSave) > 0; }
	}
}
