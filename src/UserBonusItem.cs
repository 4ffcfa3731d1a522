/*
 * Represents one purchasable bonus card item and the player's current state for it. The JSON
 * constructor fills the catalogue fields, while the expiry, resale and reuse times arrive
 * separately through SetUserCardInfo and stay 0 until it is called. Most classification properties
 * run the same test on category 25 with asset value 1 or 2, which drives the card type, the sprite
 * and banner names and the sold-out constant lookup. Time checks compare stored Unix-second values
 * against the current UTC clock, and isActiveGacha combines them with per-gacha settings from
 * masterDataManager.
 */
using System;

public class UserBonusItem
{
	/// <summary>
	/// Both enums list the same members, but the getters below only ever produce NONE, GOLD_CARD or
	/// SILVER_CARD.
	/// </summary>
	public enum BONUS_ITEM
	{
		NONE = 0,
		ELEMENTAL_CARD,
		GOLD_CARD,
		SILVER_CARD,
	};
	public enum BONUS_TYPE
	{
		NONE = 0,
		ELEMENTAL_CARD,
		GOLD_CARD,
		SILVER_CARD,
	};

	/// <summary>
	/// 購入ID(DB)
	/// </summary>
	private int m_purchaseId = 0;

	/// <summary>
	/// カテゴリId
	/// </summary>
	private int m_AssetCategoryId = 0;

	/// <summary>
	/// アイテムID
	/// </summary>
	private int m_AssetValue = 0;

	/// <summary>
	/// 名前
	/// </summary>
	private string m_name = string.Empty;

	/// <summary>
	/// 有効期限
	/// </summary>
	private int m_expireDays = 0;

	/// <summary>
	/// 説明
	/// </summary>
	private string m_discription = string.Empty;

	/// <summary>
	/// 失効日
	/// </summary>
	private int m_expireTime = 0;

	/// <summary>
	/// 再販売日
	/// </summary>
	private int m_resaleTime = 0;

	/// <summary>
	/// 次回購入可能日
	/// </summary>
	private int m_reuseTime = 0;


	/// <summary>
	/// デフォルトコンストラクタ
	/// </summary>
	public UserBonusItem(){}


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">json</param>
	public UserBonusItem(JSONObject json)
	{
		// Missing keys fall back to 0 or an empty string, so an item parsed from sparse JSON
		// reports BonusItem NONE and IsInStore false.
		m_purchaseId = json.GetInt ("purchaseId", 0);
		m_AssetCategoryId = json.GetInt ("category", 0);
		m_AssetValue = json.GetInt ("value", 0);
		m_name = json.GetString ("name", string.Empty);
		m_expireDays = json.GetInt ("expire", 0);
		m_discription = json.GetString ("description", string.Empty);
	}

	#region --- プロパティ篇

	public int PurchaseId { get{return m_purchaseId;} }
	public int AssetCategoryId { get{return m_AssetCategoryId;} }
	public int AssetValue { get{return m_AssetValue;} }
	public string Name { get{return m_name;} }
	public int ExpireDays { get{return m_expireDays;} }
	public string Discription { get{return m_discription;} }
	public int ExpireTime { get{return m_expireTime;}}
	public int ResaleTime { get{ return m_resaleTime;}}
	public int ReuseTime { get{ return m_reuseTime;}}
	
	/// <summary>
	/// バナー、アイコンなどで使用する一時的なカード情報を更新する
	/// </summary>
	/// <param name="json">json</param>
	public void	SetUserCardInfo(JSONObject json) {
		// Overwrites only the three time fields, all in Unix seconds. A missing key resets that
		// field to 0, which makes IsAlive false for expireTime and lets IsReuse skip its wait for
		// reuseTime.
		m_expireTime 		= json.GetInt("expireTime", 0);
		m_resaleTime 		= json.GetInt("resaleTime", 0);
		m_reuseTime 		= json.GetInt("reuseTime", 0);
	}


	/// <summary>
	/// 商品カテゴリ
	/// </summary>
	public BONUS_ITEM BonusItem
	{
		get
		{
			// Example: category 25 with value 1 maps to GOLD_CARD and value 2 maps to SILVER_CARD;
			// category 25 with value 3, or any other category, gives NONE.
			if ( m_AssetCategoryId == 25 && m_AssetValue == 1 ) {
				return BONUS_ITEM.GOLD_CARD;
			}
			else if ( m_AssetCategoryId == 25 && m_AssetValue == 2 ) {
				return BONUS_ITEM.SILVER_CARD;
			}
			return BONUS_ITEM.NONE;
		}
	}

	/// <summary>
	/// ボーナス種別
	/// </summary>
	public BONUS_TYPE BonusType
	{
		get
		{
			if ( m_AssetCategoryId == 25 && m_AssetValue == 1 ) {
				return BONUS_TYPE.GOLD_CARD;
			}
			else if ( m_AssetCategoryId == 25 && m_AssetValue == 2 ) {
				return BONUS_TYPE.SILVER_CARD;
			}
			return BONUS_TYPE.NONE;
		}
	}

	/// <summary>
	/// 画像Idを返す
	/// </summary>
	/// <returns>画像Id</returns>
	public string SpriteName
	{
		get
		{
			// Sprite names follow the same category and value test as BonusItem; non-card items
			// get an empty name.
			if ( m_AssetCategoryId == 25 && m_AssetValue == 1 ) {
				return "Premium_Card";
			}
			else if ( m_AssetCategoryId == 25 && m_AssetValue == 2 ) {
				return "Silver_Card";
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// 購入するときのウインドウに出すバナー
	/// </summary>
	/// <returns>バナーテクスチャ名</returns>
	public string ConfirmTexture
	{
		get
		{
			if ( m_AssetCategoryId == 25 && m_AssetValue == 1 ) {
				return "Hdr_ShopItem_007";
			}
			else if ( m_AssetCategoryId == 25 && m_AssetValue == 2 ) {
				return "Hdr_ShopItem_008";
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// 失効日 文字列
	/// </summary>
	/// <value>失効日文字列</value>
	public string ExpirationDateString
	{
		get{ 
			// Converts the stored expiry through UIUtil and formats it as yyyy/MM/dd HH:mm; before
			// SetUserCardInfo runs, the value converted is 0.
			return UIUtil.ConvertUnixTimeToLocalDateTime( m_expireTime ).ToString ("yyyy/MM/dd HH:mm");
		}
	}

	/// <summary>
	/// 有効期限内かを返す
	/// </summary>
	/// <value><c>true</c> if this instance is alive; otherwise, <c>false</c>.</value>
	public bool IsAlive
	{
		get{ 
			// Subtracting the Unix epoch from UtcNow gives the current Unix time in whole seconds.
			// An expiry 1000 seconds ahead gives a positive difference and true, while an expiry
			// equal to now already counts as expired.
			TimeSpan timeSpan = DateTime.UtcNow - new DateTime (1970, 1, 1);
			int nowTime = (int)timeSpan.TotalSeconds;
			if ((m_expireTime - nowTime) > 0) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 残り時間を返す
	/// </summary>
	/// <value>残り時間</value>
	public TimeSpan TimeSpan
	{
		get {
			var exp = UIUtil.ConvertUnixTimeToUtcDateTime (m_expireTime);
			// The span turns negative once the expiry has passed; callers get the signed value
			// rather than zero.
			TimeSpan leftTime = exp - DateTime.UtcNow;
			return leftTime;
		}
	}
	/// <summary>
	/// 残り時間を返す
	/// </summary>
	/// <value>The time span.</value>
	public int RemainingSec
	{
		get
		{
			TimeSpan timeSpan = DateTime.UtcNow - new DateTime (1970, 1, 1);
			int nowTime = (int)timeSpan.TotalSeconds;

			// Uses the same epoch arithmetic as IsAlive, so a positive result matches IsAlive
			// being true and zero or below means expired.
			return m_expireTime - nowTime;
		}
	}

	/// <summary>
	/// 次回購入可能日を過ぎているかを返す
	/// </summary>
	/// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
	public bool IsReuse
	{
		get
		{
			// An expired card is never reusable, whatever ReuseTime says.
			if ( !IsAlive ) {
				return false;
			}

			// A ReuseTime of 0 skips the time comparison, so a live card counts as reusable.
			if (ReuseTime == 0) {
				return true;
			}

			TimeSpan timeSpan = DateTime.UtcNow - new DateTime (1970, 1, 1);
			int nowTime = (int)timeSpan.TotalSeconds;

			// Reusable from the second the current Unix time reaches ReuseTime; for example,
			// ReuseTime = now + 60 returns false for the next minute.
			if ((ReuseTime - nowTime) > 0) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// ガチャIdから、ゴールドガチャかどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is gold gacha the specified gacahaThemeId; otherwise, <c>false</c>.</returns>
	/// <param name="gacahaThemeId">Gacaha theme identifier.</param>
	public bool isActiveGacha(int gacahaThemeId)
	{
		// 設定されているカードのタイプがチェックするガチャのタイプと違っている場合はfalseにする
		if ( BonusType != BONUS_TYPE.GOLD_CARD && BonusType != BONUS_TYPE.SILVER_CARD ) {
			return false;
		}

		// Both time gates must pass before the gacha master data is consulted.
		if ( !IsAlive || !IsReuse ) {
			return false;
		}
		
		// The gacha theme must exist in the master list, and the card type then selects which flag
		// must be set on that gacha. A gold card checks only IS_GOLD_CARD and a silver card checks
		// only IS_SILVER_CARD.
		if ((BonusType == BONUS_TYPE.GOLD_CARD) && masterDataManager.Instance.gachaData.gachaLists.ContainsKey(gacahaThemeId) )
		{
			return masterDataManager.Instance.gachaData.gachaLists [gacahaThemeId].IsSetting (GachaList.GachaSettings.IS_GOLD_CARD);
		}
		else if ( (BonusType == BONUS_TYPE.SILVER_CARD) && masterDataManager.Instance.gachaData.gachaLists.ContainsKey(gacahaThemeId) )
		{
			return masterDataManager.Instance.gachaData.gachaLists [gacahaThemeId].IsSetting (GachaList.GachaSettings.IS_SILVER_CARD);
		}
		return false;
	}


	/// <summary>
	/// プロダクトIdプロパティ
	/// </summary>
	public string ProductId
	{
		get{
			// Resolved through the shop master data by purchase id on every read; nothing is
			// cached.
			return masterDataManager.Instance.shopData.getPruductId( PurchaseId );
		}
	}

	/// <summary>
	/// 再販売日を経過しているかを返す
	/// </summary>
	/// <value>true 再販売日経過済み</value>
	public bool IsAvailable
	{
		get
		{
			// Available once the remaining seconds until ResaleTime, as computed by UIUtil, drop
			// below zero; exactly zero still counts as unavailable.
			var remaining = UIUtil.CalcRemainingSec (ResaleTime);
			if (remaining < 0) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 課金されるアイテムかどうか(セーレ専用
	/// </summary>
	public bool IsInStore
	{
		get
		{
			// A purchase id of 0 returns false without reaching the shop lookup in ProductId.
			if ( m_purchaseId == 0 ) {
				return false;
			}

			// An empty product id from the shop master data also counts as not in store.
			if ( ProductId.Equals( string.Empty ) ) 
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// 売り切れかどうか
	/// </summary>
	/// <returns>true 売り切れ</returns>
	public bool isSoldOut
	{
		get
		{
			ConstantNumberTable.ConstantNumberData cntn = null;
			if( BonusItem == BONUS_ITEM.GOLD_CARD )
			{
				// Each card type reads its own constant, and the card is sold out when that
				// constant's value is positive.
				cntn = MasterDataAssets.GetConstantNumber( "PURCHASE_GOLD_CARD_SOLDOUT" );
			}
			else if( BonusItem == BONUS_ITEM.SILVER_CARD )
			{
				cntn = MasterDataAssets.GetConstantNumber( "PURCHASE_SILVER_CARD_SOLDOUT" );
			}
			else
			{
				// 何もしない
			}

			// Non-card items and constants missing from master data are both treated as not sold
			// out.
			if ( cntn == null ) {
				return false;
			}

			return cntn.Value > 0;
		}
	}
	#endregion
}
