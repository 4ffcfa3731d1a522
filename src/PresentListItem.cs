/**
 * プレゼント一覧アイテム
 */
public class PresentListItem
{
	private int recieve_id;
	private int sender_type;
	private int user_id;
	private int asset_category;
	private int asset_value;
	private int asset_num;
	/// <summary>
	/// Kept as the raw string; nothing here parses it into a time.
	/// </summary>
	private string limit_time;
	private int recieve_status;
	private string update_time;
	private string title;
	/// <summary>
	/// Not set in the constructor, so AssetTitle is null until assigned, while the other strings
	/// start empty.
	/// </summary>
	private string assetTitle;
	private string message;
	private bool is_new;
	private bool is_blocked;
	private int level_limit_plus;

	/// <summary>
	/// Sets every field except assetTitle to zero, false or an empty string.
	/// </summary>
	public PresentListItem()
	{
		this.recieve_id = 0;
		this.sender_type = 0;
		this.user_id = 0;
		this.asset_category = 0;
		this.asset_value = 0;
		this.asset_num = 0;
		this.limit_time = string.Empty;
		this.recieve_status = 0;
		this.update_time = string.Empty;
		this.title = string.Empty;
		this.message = string.Empty;
		this.is_new = false;
		this.is_blocked = false;
		this.level_limit_plus = 0;
	}

	/**
	 * 受取ＩＤ
	 */
	public int RecieveId
	{
		set { this.recieve_id = value; }
		get { return this.recieve_id; }
	}
	
	/**
	 * 送信者区分
	 */
	public int SenderType
	{
		set { this.sender_type = value; }
		get { return this.sender_type; }
	}
	
	/**
	 * プレゼントが紐づくユーザーＩＤ
	 */
	public int UserId
	{
		set { this.user_id = value; }
		get { return this.user_id; }
	}
	
	/**
	 * 資産カテゴリＩＤ
	 */
	public int AssetCategory
	{
		set { this.asset_category = value; }
		get { return this.asset_category; }
	}
	
	/**
	 * 資産値
	 */
	public int AssetValue
	{
		set { this.asset_value = value; }
		get { return this.asset_value; }
	}
	
	/**
	 * 資産数
	 */
	public int AssetNum
	{
		set { this.asset_num = value; }
		get { return this.asset_num; }
	}
	
	/**
	 * 受取期限日時
	 */
	public string LimitTime
	{
		set { this.limit_time = value; }
		get { return this.limit_time; }
	}
	
	/**
	 * 受取状態
	 */
	public int RecieveStatus
	{
		set { this.recieve_status = value; }
		get { return this.recieve_status; }
	}
	
	/**
	 * プレゼント更新日時
	 */
	public string UpdateTime
	{
		set { this.update_time = value; }
		get { return this.update_time; }
	}
	
	/**
	 * タイトル
	 */
	public string Title
	{
		set { this.title = value; }
		get { return this.title; }
	}
	
	/**
	 * アセットのタイトル
	 */
	public string AssetTitle
	{
		set { this.assetTitle = value; }
		get { return this.assetTitle; }
	}

	/**
	 * メッセージ
	 */
	public string Message
	{
		set { this.message = value; }
		get { return this.message; }
	}

	/**
	 * 新着フラグ
	 */
	public bool IsNew
	{
		set { this.is_new = value; }
		get { return this.is_new; }
	}
	
	/**
	 * 処理対象外フラグ
	 */
	public bool IsBlocked
	{
		set { this.is_blocked = value; }
		get { return this.is_blocked; }
	}
	
	/**
	 * 受取時のレベル制限（＋加算値）
	 */
	public int LevelLimitPlus
	{
		set { this.level_limit_plus = value; }
		get { return this.level_limit_plus; }
	}

	/**
	 * 受取状態区分
	 */
	public enum RECIEVE_STATUS
	{
		NONE = 0,
		ENABLE = 1,
		RECIEVED = 2,
	}
	
	/**
	 * プレゼントの送受信者区分
	 */
	public enum SENDER_TYPE
	{
		NONE = 0,
		ADMINISTER = 1,
		USER = 2,
	}

	public void DumpLog(int id)
	{
	}
}
