/**
	プレゼント受け取りレスポンス
*/
public class PresentRecieveResult
{
	private int recieve_id;
	/// <summary>
	/// Not set in the constructor, so it starts at 0.
	/// </summary>
	private int from_type;
	private int asset_category;
	private int asset_value;
	private int asset_num;
	private string title;
	private string message;
	/// <summary>
	/// Not set in the constructor, so UpdateTime is null until assigned, unlike Title and Message,
	/// which start empty.
	/// </summary>
	private string update_time;
	
	/// <summary>
	/// Sets id, asset fields, title and message to zero or empty. from_type and update_time keep
	/// the language defaults.
	/// </summary>
	public PresentRecieveResult()
	{
		this.recieve_id = 0;
		this.asset_category = 0;
		this.asset_value = 0;
		this.asset_num = 0;
		this.title = string.Empty;
		this.message = string.Empty;
	}
	
	/**
		受取ＩＤ
	*/
	public int RecieveId
	{
		set { this.recieve_id = value; }
		get { return this.recieve_id; }
	}
	
	/**
		送受信者区分
	*/
	public int FromType
	{
		set { this.from_type = value; }
		get { return this.from_type; }
	}
	
	/**
		資産カテゴリＩＤ
	*/
	public int AssetCategory
	{
		set { this.asset_category = value; }
		get { return this.asset_category; }
	}
	
	/**
		資産ＩＤ
	*/
	public int AssetValue
	{
		set { this.asset_value = value; }
		get { return this.asset_value; }
	}
	
	/**
		資産数
	*/
	public int AssetNum
	{
		set { this.asset_num = value; }
		get { return this.asset_num; }
	}
	
	/**
		タイトル
	*/
	public string Title
	{
		set { this.title = value; }
		get { return this.title; }
	}
	/**
		メッセージ
	*/
	public string Message
	{
		set { this.message = value; }
		get { return this.message; }
	}
	
	/**
		更新日時
	*/
	public string UpdateTime
	{
		set { this.update_time = value; }
		get { return this.update_time; }
	}

	public void DumpLog(int id)
	{
	}
}
