public class ChampionshipCalendarRewardItem : IRewardItem {
	public ChampionshipCalendarRewardItem( JSONObject _json ) {
		// Every missing key falls back to 0 or an empty string.
		EventID = _json.GetInt( "eId", 0 );
		
		//表示用のアイテム属性
		AssetCategoryId = _json.GetInt( "aCId", 0 ); 
		AssetValue = _json.GetInt( "aVal", 0 );
		AssetNum = _json.GetInt( "aNum", 0 );
		
		//完了アイテム属性
		RequiredAssetNum = _json.GetInt( "lCnt", 0 );
		DisplayRequiredNum = _json.GetString( "dNum", string.Empty );

		//表示文言
		Title = _json.GetString( "tit", string.Empty );
		Message = _json.GetString( "mes", string.Empty );
		//受取状態
		Status = ( EventCompletionRewardData.RewardStatus )_json.GetInt( "st", 0 );
		//最高報酬かどうか
		IsTopReward = _json.GetInt( "tRe", 0 ) == 1 ? true : false;
		//注釈文用の値
		ExValue = _json.GetInt( "exValue", 0 );

		// With no display text the required count is shown, for example 30 as "30".
		if( string.IsNullOrEmpty( DisplayRequiredNum ) ) {
			DisplayRequiredNum = RequiredAssetNum.ToString();
		}
	}
	/// <summary>
	/// 報酬タイトル
	/// </summary>
	public string Title { get; private set; }
	/// <summary>
	/// メッセージ
	/// </summary>
	public string Message { get; private set; }
	/// <summary>
	/// 報酬アイテム属性
	/// </summary>
	public int AssetCategoryId { get; private set; }
	/// <summary>
	/// 報酬アイテムID
	/// </summary>
	public int AssetValue { get; private set; }
	/// <summary>
	/// 報酬アイテム数
	/// </summary>
	public int AssetNum { get; private set; }
	/// <summary>
	/// 報酬の受取に必要なアイテム属性
	/// </summary>
	public int RequiredAssetCategory { get; private set; }
	/// <summary>
	/// 報酬の受取に必要なアイテムID
	/// </summary>
	public int RequiredAssetValue { get; private set; }
	/// <summary>
	/// 報酬の受取に必要なアイテム数
	/// </summary>
	public int RequiredAssetNum { get; private set; }
	/// <summary>
	/// 注釈用の値
	/// </summary>
	public int ExValue { get; private set; }
	/// <summary>
	/// 報酬の受取に必要なアイテム数の表示用文字
	/// </summary>
	public string DisplayRequiredNum { get; private set; }
	/// <summary>
	/// イベントId(報酬ID)
	/// </summary>
	public int EventID { get; private set; }
	/// <summary>
	/// 報酬の受取状態
	/// </summary>
	public EventCompletionRewardData.RewardStatus Status { get; private set; }
	/// <summary>
	/// 最高報酬かどうか
	/// </summary>
	public bool IsTopReward { get; private set; }
	/// <summary>
	/// 対象順位下限
	/// </summary>
	public int RankingLower { get; private set; }
	/// <summary>
	/// 対象順位上限
	/// </summary>
	public int RankingUpper { get; private set; }
}
