using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GachaDataのガチャリスト格納クラス
/// </summary>
public class GachaList
{
	/// <summary>
	/// Every string starts empty and both indicator dictionaries start non-null, so readers need no
	/// null checks on a fresh listing.
	/// </summary>
	public GachaList()
	{
		this.gachaThemeId = 0;
		this.gachaCategory = 0;
		this.gachaName = string.Empty;
		this.gachaDetail = string.Empty;
		this.gachaDescription = string.Empty;
		this.priceType = 0;
		this.price = 0;
		this.gachaOpen = 0;
		this.ItemId = 0;
		this.hitMonsterNum = 0;
		this.start_date_time = string.Empty;
		this.end_date_time = string.Empty;
		this.close_date_time = string.Empty;
		this.remainingSecond = 0;
		this.freeSpecial = 0;
		this.freeSpecialMax = 0;
		this.gachaBannerId = 0;
		this.indicator = new Dictionary<int, int>();
		this.boxIndicator = new Dictionary<int, int>();
		this.m_bgm = new DungeonBgmData();
		// A listing defaults to a 10-draw play count until the server data sets it.
		PlayCount = 10;
		ReplayGachaCount = string.Empty;

		BannerPath = string.Empty;
		BannerUrlPath = string.Empty;
		SlotIndex = 0;

		GachaHeaderId = 0;
        // -1 means the draw counter is not shown. The SummonPoint rule shows it only at 1 or
        // above.
        SummonPoint = -1;   // いらないときは-1だというコードがあったので最初は-1に
    }

    /// <summary>
    /// ガチャータブID
    /// </summary>
    public int GachaThemeId
	{
		get { return this.gachaThemeId; }
		set { this.gachaThemeId = value; }
	}

	/// <summary>
	/// ガチャバナーID
	/// </summary>
	public int GachaBannerId
	{
		get { return this.gachaBannerId; }
		set { this.gachaBannerId = value; }
	}

	/// <summary>
	/// <para>対象ID</para>
	/// <para>0：ガシャ</para> 
	/// <para>20：成長素材ガシャ</para>
	/// <para>21：モンスター売却ガシャ</para>
	/// <para>22：ウェポン売却ガシャ</para>
	/// </summary>
	public int GachaCategory
	{
		get { return this.gachaCategory; }
		set { this.gachaCategory = value; }
	}

	/// <summary>
	/// タブ上部タイトル
	/// </summary>
	public string GachaTitle
	{
		get { return this.gachaTitle; }
		set { this.gachaTitle = value; }
	}

	/// <summary>
	/// ガシャ 対象URL
	/// </summary>
	public string GachaNavigate
	{
		get { return this.gachaNavigate; }
		set { this.gachaNavigate = value; }
	}

	/// <summary>
	/// ガシャ名
	/// </summary>
	public string GachaName
	{
		get { return this.gachaName; }
		set { this.gachaName = value; }
	}

	/// <summary>
	/// 説明文
	/// </summary>
	public string GachaDetail
	{
		get { return this.gachaDetail; }
		set { this.gachaDetail = value; }
	}

	/// <summary>
	/// 始め方の本文
	/// </summary>
	public string GachaDescription
	{
		get { return this.gachaDescription; }
		set { this.gachaDescription = value; }
	}


    /// <summary>
	/// 期間ID
	/// </summary>
    public int TermId
	{
		get { return this.termId; }
		set { this.termId = value; }
	}

	/// <summary>
	/// 確認ラベル
	/// </summary>
	public string GachaConfirmLabel
	{
		get { return this.gachaConfirmLabel; }
		set { this.gachaConfirmLabel = value; }
	}


	/// <summary>
	/// 必ずポップアップの情報ID
	/// </summary>
	public int ForcePopInfoId
	{
		get { return forcePopInfoId; }
		set { forcePopInfoId = value; }
	}

	/// <summary>
	/// ターゲット情報画面に合わせて専用説明画面を表示
	/// </summary>
	public int HelpInfoId
	{
		get { return helpInfoId; }
		set { helpInfoId = value; }
	}

	/// <summary>
	/// チーケット以外のノーマルコスト
	/// </summary>
	public int OriginalPrice
	{
		// A negative value means "derive from Price". The first read caches Price, so a later
		// Price change is not picked up.
		get
		{
			// The field starts at 0, so this fallback applies only after a negative value has been
			// assigned.
			if (originalPrice < 0)
			{
				originalPrice = Price;
			}

			return this.originalPrice;
		}
		set
		{
			originalPrice = value;
		}
	}

	/// <summary>
	/// 10回コスト（デフォルトは単価×10)
	/// </summary>
	public int Price10
	{
		// A negative value means "ten single draws". For example, Price 300 gives 3000, which is
		// then cached.
		get
		{
			if (price10 < 0)
			{
				price10 = Price * 10;
			}

			return this.price10;
		}
		set
		{
			price10 = value;
		}
	}

	/// <summary>
	/// チーケット以外のノーマルコストの10回使用した場合
	/// </summary>
	public int OriginalPrice10
	{
		// This builds on OriginalPrice, so a negative OriginalPrice is resolved first. For
		// example, OriginalPrice 500 gives 5000.
		get
		{
			if (originalPrice10 < 0)
			{
				originalPrice10 = OriginalPrice * 10;
			}

			return this.originalPrice10;
		}
		set
		{
			originalPrice10 = value;
		}
	}

	/// <summary>
	/// 次回のガチャ回数表示
	/// </summary>
	public string NextReplayText
	{
		get { return this.nextReplayText; }
		set { this.nextReplayText = value; }
	}

	/// <summary>
	/// 設定フラグビット値
	/// </summary>
	public int GachaSettingFlags
	{
		get { return this.gachaSettingFlags; }
		set { this.gachaSettingFlags = value; }
	}

	/// <summary>
	/// 設定フラグを調べる
	/// gachaMan.GachaSettingFlags の値を確認する
	/// </summary>
	/// <param name="s">設定フラグ値</param>
	/// <returns>結果</returns>
	public bool IsSetting(GachaSettings s)
	{
		return (gachaSettingFlags & (int)s) > 0;
	}

	/// <summary>
	/// Bit positions must match the server's flag integer. Bit 7 is not assigned here.
	/// </summary>
	public enum GachaSettings : int
	{
		IS_GOLD_CARD = 1 << 0,
		IS_SILVER_CARD = 1 << 1,
		IS_WEAPON_GACHA = 1 << 2,
		IS_NO_DUPLICATE = 1 << 3,
		IS_MARQUEE = 1 << 4,
		IS_ONE_GACHA = 1 << 5,
		IS_TEN_GACHA = 1 << 6,
		IS_FORCE_GACHA = 1 << 8,
		IS_SPOTLIGHT = 1 << 9,
		IS_NO_CLEAR = 1 << 10,
		IS_MOVIE_GACHA = 1 << 11,
		IS_STEPUP_GACHA = 1 << 12,
		IS_ADVERTISE_GACHA_CARD = 1 << 13,
		// 封入ガチャを実行後に立てる
		IS_GACHA_PLAY_END_FLG = 1 << 14,
		IS_SPOTLIGHT_RAINBOW = 1 << 15,
		IS_WEAPON_ONLY_GACHA = 1 << 16,
		IS_ANYTHING_GACHA = 1 << 17,
	}

	/// <summary>
	/// 通貨の種類
	/// 1:銅貨
	/// 2:金貨
	/// 3:HG
	/// </summary>
	public GachaData.GachaCategory GachaType
	{
		get { return this.gachaType; }
		// An undefined numeric value falls back to None instead of being stored as-is.
		set
		{
			if (Enum.IsDefined(typeof(GachaData.GachaCategory), value))
			{
				this.gachaType = value;
			}
			else
			{
				this.gachaType = GachaData.GachaCategory.None;
			}
		 }
	}


	/// <summary>
	/// <para>ガチャ画面の表示タイプ</para>
	/// <para>1：モンスターガシャ用</para>
	/// <para>21：モンスター売却ガシャ用</para>
	/// <para>22：ウェポン売却ガシャ用</para>
	/// </summary>
	public int DisplayType
	{
		get { return this.displayType; }
		set { this.displayType = value; }
	}

	/// <summary>
	/// 1：銅貨
	/// </summary>
	public int PriceType
	{
		get { return this.priceType; }
		set { this.priceType = value; }
	}

	/// <summary>
	/// コイン
	/// </summary>
	public int Price
	{
		get { return this.price; }
		set { this.price = value; }
	}

	public int Free { get; set; }

	/// <summary>
	/// 0：使用不可
	/// 1：使用可
	/// </summary>
	public int GachaOpen
	{
		get { return this.gachaOpen; }
		set { this.gachaOpen = value; }
	}

	public int ItemId { get; set; }

    /// <summary>
    /// ミューテーション(突然変異ガチャ)かの判定
    /// </summary>
    public bool burstable { get; set; }

    public int priority { get; set; }


    public int HitMonsterNum {
		get { return this.hitMonsterNum; }
		set{ this.hitMonsterNum = value; }
	}

    /// <summary>
    /// 対象出現レア度最小値
    /// ガチャの対象レア度に存在しなかった場合は、遷移時にメッセージを表示する
    /// </summary>
    public int MinRare
    {
        get { return this.minRare; }
        set { this.minRare = value; }
    }

    /// <summary>
    /// 対象出現レア度最大値
    /// ガチャの対象レア度に存在しなかった場合は、遷移時にメッセージを表示する
    /// </summary>
    public int MaxRare
    {
        get { return this.maxRare; }
        set { this.maxRare = value; }
    }

    /// <summary>
    /// ガチャ中止可否
    /// 1:中止不可(トグル不可ガチャ)
    /// 2:中止可能
    /// </summary>
    public int Overwrite
    {
        get { return this.overwrite; }
        set { this.overwrite = value; }
    }

    /// <summary>
    /// ガチャリンクボタン説
    /// </summary>
    public int LinkPositionId
	{
		get { return this.linkPositionId; }
		set { this.linkPositionId = value; }
	}

	/// <summary>
	/// ガチャリンクボタンテキスト（未設定時は基本メッセージを使用）
	/// </summary>
	public string LinkLabel
	{
		get { return this.linkLabel; }
		set { this.linkLabel = value; }
	}

	/// <summary>
	/// インジケータ
	/// 1:星4以上ガチャ辞書
	///	デッキid,1を8個
	/// </summary>
	public Dictionary<int, int> Indicator
	{
		get { return this.indicator; }
		set { this.indicator = value; }
	}

	public Dictionary<int, int> BoxIndicator
	{
		get { return this.boxIndicator; }
		set { this.boxIndicator = value; }
	}

    /// <summary>
    /// 背景ID
    /// </summary>
    public int BgId
    {
        get { return this.bgId; }
        set { this.bgId = value; }
    }

    /// <summary>
    /// BGM
    /// </summary>
    public DungeonBgmData BGM
    {
        get { return this.m_bgm; }
        set { this.m_bgm = value; }
    }

	/// <summary>
	/// 掲載開始日時
	/// </summary>
	public string StartDateTime
	{
		get { return this.start_date_time; }
		set { this.start_date_time = value; }
	}

	/// <summary>
	/// 掲載終了日時
	/// </summary>
	public string EndDateTime
	{
		get { return this.end_date_time; }
		set { this.end_date_time = value; }
	}

	/// <summary>
	/// 開催中日時
	/// </summary>
	public string CloseDateTime
	{
		get { return this.close_date_time; }
		set { this.close_date_time = value; }
	}

	/// <summary>
	/// 残り時間
	/// </summary>
	public int remainingSecond { get; set; }

	/// <summary>
	/// 週替券動画の使用可能回数_spcelal
	/// </summary>
	public int FreeSpecial
	{
		get { return freeSpecial; }
		set { freeSpecial = value; }
	}

	/// <summary>
	/// 週替券動画の使用可能　最大回数
	/// </summary>
	public int FreeSpecialMax
	{
		get { return freeSpecialMax; }
		set { freeSpecialMax = value; }
	}

	/// <summary>
	/// 表示フラグ
	/// </summary>
	public bool visibility { get; set; }

	/// <summary>
	/// キャンペーン対象ガチャ
	/// </summary>
	public int[] campaignIds { get; set; }

	/// <summary>
	/// ガチャ画像横に表示するテキスト
	/// </summary>
	public string campaignTextMap { get; set; }

	/// <summary>
	/// パスワードガチャ上部テキスト
	/// </summary>
	public string campaignTextTop { get; set; }

	/// <summary>
	/// ボタン横1回テキスト
	/// </summary>
	public string campaignText1 { get; set; }

	/// <summary>
	/// ボタン横10回テキスト
	/// </summary>
	public string campaignText10 { get; set; }

	/// <summary>
	/// キャンペーンガチャ残り時間
	/// </summary>
	public int campaignRemainingSecond { get; set; }

	/// <summary>
	/// 毎週固定の特殊ガチャ説明文
	/// </summary>
	public string fixCampaignTextMap { get; set; }

	/// <summary>
	/// 毎週固定の特殊ガチャ、ガチャPateDetail用説明文
	/// </summary>
	public string fixCampaignTextTop { get; set; }

	/// <summary>
	/// 毎週固定の特殊ガチャ説明文、ボタン横1回
	/// </summary>
	public List<string> fixCampaignTextList1 { get; set; }

	/// <summary>
	/// 毎週固定の特殊ガチャ説明文、ボタン横10回
	/// </summary>
	public List<string> fixCampaignTextList10 { get; set; }

	/// <summary>
	/// ガチャ回数デフォルト
	/// </summary>
	public int PlayCount{ get; set; }

	/// <summary>
	/// ガチャ回数
	/// </summary>
	public string ReplayGachaCount{ get; set; }

    
    /// <summary>
    /// ガチャPAGEバナーの番号
    /// </summary>
	public int GachaHeaderId { get; set; }

	/// <summary>
	/// ガチャPAGEバナーの画像パス
	/// </summary>
	public string BannerPath { get; set; }

	/// <summary>
	/// ガチャPAGEバナーの配布パス
	/// </summary>
	public string BannerUrlPath { get; set; }

	/// <summary>
	/// ガチャスロットのボタンナンバー
	/// </summary>
	public int SlotIndex { get; set; }

	/// <summary>
	/// ガチャカウントを表示させるかどうかのフラグ。
	/// 1以上の場合は表示を行う。
	/// </summary>
	public int SummonPoint { get; set;}

	#region TW_Darts

	/// <summary>
	/// ガチャ1回時のテキスト
	/// </summary>
	public string TW_Darts_text1 { get; set; }

	/// <summary>
	/// ガチャ10回時のテキスト
	/// </summary>
	public string TW_Darts_text10 { get; set; }

	/// <summary>
	/// ガチャ10回時テキスト（ボタン横専用）
	/// </summary>
	public string TW_Darts_buttontext10 { get; set; }

	/// <summary>
	/// ダーツの残り回数
	/// </summary>
	public int TW_Darts_round { get; set; }

	/// <summary>
	/// ダーツ演出の回数
	/// </summary>
	public int TW_Darts_count { get; set; }

	/// <summary>
	/// ダーツ獲得モンスターのID
	/// </summary>
	public int TW_Darts_MonsterID { get; set; }

	/// <summary>
	/// ダーツ達成時のボーナスアイテムリスト
	/// </summary>
	public List<AssetData> TW_Darts_bonusItems { get; set; }

	/// <summary>
	/// ガチャボタンの上にあるダーツ用説明
	/// </summary>
	public List<AssetData> TW_Darts_itemList { get; set; }

	#endregion

	/// <summary>
	/// デバッグ用ログ出力
	/// </summary>
	/// <param name="id"></param>
	public void DumpLog(int id)
	{
	}

	private int gachaThemeId;
	private int gachaBannerId;
	private int gachaCategory;
	private string gachaTitle;
	private string gachaNavigate;
	private string gachaName;
	private string gachaDetail;
	private string gachaDescription;
	private int termId;
	private string gachaConfirmLabel;
	private int forcePopInfoId;
	private int helpInfoId;
	private int originalPrice;
	private int price10;
	private int originalPrice10;
	private string nextReplayText;
	private int gachaSettingFlags;
	private GachaData.GachaCategory gachaType;
	private int displayType;
	private int priceType;
	private int price;
	private int gachaOpen;
	private int hitMonsterNum;
	private int minRare;
	private int maxRare;
	private int overwrite;
	private int linkPositionId;
	private string linkLabel;
	private Dictionary<int, int> indicator;
	private Dictionary<int, int> boxIndicator;
	private int bgId;
	public DungeonBgmData m_bgm;
	private string start_date_time;
	private string end_date_time;
	private string close_date_time;
	private int freeSpecial;
	private int freeSpecialMax;

}
