/*
 * Turns gacha-related server JSON into response objects, then into the client's own data types.
 * response_GACHA_GET_LIST_ITEM reads one gacha listing, filling in a default for each missing key.
 * CreateGachaList then copies those values into a GachaList and turns each literal backslash-n
 * into a real newline. response_GACHA_PLAY splits a play result into four monster lists, plus
 * bonus, result and exchange data. Its Create methods turn each list into display data and also
 * add the hit and evolution asset bundle infos to the shared assetInfo dictionary, keyed by file
 * name, where the first entry for a name is kept. response_GET_ASSET_BUNDLE_INFO builds a similar
 * dictionary from a bundle list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Holds one gacha entry read from the list response. Every value is read once in the constructor,
/// and CreateGachaList hands them on unchanged, except that text fields are converted and fix
/// campaign texts are filtered.
/// </summary>
public class response_GACHA_GET_LIST_ITEM : responseBase {
	private int gacha_theme_id;
	private int gacha_category;
	private string gachaTitle;
	private string gachaNavigate;
	private string gacha_name;
	private string gacha_detail;
	private string gacha_description;
	private int gacha_type;
	private int display_type;
	private int price_type;
	private int price;
	private int free;
	private int item_id;
	private bool burstable;
	private int priority;
	private string start_date_time;
	private string end_date_time;
	private string close_date_time;
	private int remainingSecond;
	private bool visibility;
	private int isOpen;
	private int hitMonsterNum;
	private int minRare;
	private int maxRare;
	private int overwrite;
	private int linkPositionId;
	private string linkLabel;	
    private int bgId;
	private int freeSpecial;
	private int freeSpecialMax;
	private int gachaBannerNo;
	private int termId;
	private string gachaConfirmLabel;
	private int forcePopInfoId;
	private int originalPrice;
	private int price10;
	private int originalPrice10;
	private string nextReplayText;
	private int helpInfoId;
	//キャンペーン
	private int[] campaignIds = new int[0];
	private string campaignTextMap = string.Empty;
	private string campaignTextTop = string.Empty;
	private string campaignText1 = string.Empty;
	private string campaignText10 = string.Empty;

	/// <summary>
	/// These keep their empty defaults when there is no fixCampaignData object. The loops in
	/// CreateGachaList then run zero times and produce empty lists.
	/// </summary>
	private string fixCampaignTextMap = string.Empty;
	private string fixCampaignTextTop = string.Empty;
	private string[] fixCampaignTextArray1 = new string[0];
	private string[] fixCampaignTextArray10 = new string[0];
	private int playCount;
	private string bgPath;
	private string replayGachaCount = string.Empty;
	private int gachaHeaderId;
	private int summonPoint;
	private int campaignRemainingSecond;
	/// <summary>
	/// Maps integer keys, parsed from the JSON object's key strings, to integer values. The
	/// constructor fills it and CreateGachaList hands over this same instance.
	/// </summary>
	private Dictionary<int, int> indicator = new Dictionary<int, int>();
	private Dictionary<int, int> boxIndicator = new Dictionary<int, int>();
	/// <summary>
	/// Only created here with the parameterless constructor and never reassigned in this class. The
	/// BGM that CreateGachaList builds therefore comes from a default instance.
	/// </summary>
	private response_WORLD_START_DUNGEON_BGM m_bgm = new response_WORLD_START_DUNGEON_BGM();
	private int gachaSettings;

	private int TW_Darts_round;
	private int TW_Darts_count;
	private int TW_Darts_MonsterID;

	private string TW_Darts_text1 = string.Empty;
	private string TW_Darts_text10 = string.Empty;
	private string TW_Darts_buttontext10 = string.Empty;
	/// <summary>
	/// These stay null unless dartsCampaignData is present and not a JSON null. When it is present,
	/// TW_CreateDartsDropList always assigns a list, which may be empty.
	/// </summary>
	private List<AssetData> TW_Darts_bonusItems;
	private List<AssetData> TW_Darts_itemList;

	/// <summary>
	/// These three stay null, null and 0 when the response has no assetbundle object, and GachaList
	/// receives those values as they are.
	/// </summary>
	private string bannerPath { get; set; }
	private string bannerUrlPath { get; set; }
	private int slotIndex { get; set; }


	//=================================================================================================================

	public response_GACHA_GET_LIST_ITEM(JSONObject json) {
		// Each key is read with a fallback value, so a missing key never stops parsing. Most
		// numbers fall back to 0, but several further down fall back to -1 or 1.
		gacha_theme_id = json.GetInt ("gachaThemeId", 0);
		gacha_category = json.GetInt ("gachaCategory", 0);
		gachaTitle = json.GetString ("gachaTitle", string.Empty);
		gachaNavigate = json.GetString ("gachaNavigate", string.Empty);
		gacha_name = json.GetString ("gachaName", string.Empty);
		gacha_detail = json.GetString ("gachaDetail", string.Empty);
		gacha_description = json.GetString ("gachaDescription", string.Empty);
		gacha_type = json.GetInt ("gachaType", 0);
		display_type = json.GetInt ("displayType", 0);
		price_type = json.GetInt ("priceType", 0);
		price = json.GetInt ("price", 0);
		free = json.GetInt ("free", 0);
		item_id = json.GetInt ("itemId", 0);
		// Any positive value turns the flag on. Zero, a negative value or a missing key leaves it
		// off.
		burstable = json.GetInt ("burstable", 0) > 0;
		priority = json.GetInt ("priority", 0);
		start_date_time = json.GetString("startDateTime", string.Empty);
		end_date_time = json.GetString("endDateTime", string.Empty);
		close_date_time = json.GetString("closeDateTime", string.Empty);
		remainingSecond = json.GetInt ("remainingSecond", 0);
		visibility = json.GetInt("visibility", 0) > 0;
		isOpen = json.GetInt("isOpen", 0);
		hitMonsterNum = json.GetInt("hitMonsterNum", 0);
		// Both rarity bounds fall back to 1 rather than 0 when the keys are absent.
		minRare = json.GetInt("minRare", 1);
		maxRare = json.GetInt("maxRare", 1);
		overwrite = json.GetInt("overwrite", 0);
		linkPositionId = json.GetInt("linkPositionId", 0);
		linkLabel = json.GetString ("linkLabel", string.Empty);
		freeSpecial = json.GetInt("freeSpecial", 0);
		freeSpecialMax = json.GetInt("freeSpecialMax", 0);
		gachaBannerNo = json.GetInt("gachaImgNo", 0);
		gachaSettings = json.GetInt("gachaSettings", 0);

		termId = json.GetInt("termId", 0);
		gachaConfirmLabel = json.GetString ("gachaConfirmLabel", string.Empty);
		// These use -1 as their fallback, so a key missing from the server is set apart from an
		// explicit 0.
		forcePopInfoId = json.GetInt("forcePopInfoId", -1);
		originalPrice = json.GetInt("originalPrice", -1);
        price10 = json.GetInt("price10", -1);
        originalPrice10 = json.GetInt("originalPrice10", -1);
        nextReplayText = json.GetString ("nextReplayText", string.Empty);
		helpInfoId = json.GetInt("helpInfoId", -1);
		replayGachaCount = json.GetString ("replayGachaCount", string.Empty);
		gachaHeaderId = json.GetInt("gachaHeaderId", -1);
		summonPoint = json.GetInt ("summonPoint", -1);
		JSONObject test = json.GetJSONObject ("indicator");
		// Each key string is converted with int.Parse, so a key that is not a whole number throws
		// FormatException. Assigning through the indexer means a repeated key keeps its last
		// value. For example, {"3":5,"7":1} gives indicator[3]=5 and indicator[7]=1.
		if (test != null && test.keys != null) {
			foreach (string key in test.keys) {
				indicator [int.Parse (key)] = test.GetInt (key, 0);
			}
		}
		JSONObject data = json.GetJSONObject ("dartsCampaignData");
		// The ToString comparison skips a key that is present but holds a JSON null, as well as a
		// missing object.
		if (data != null && data.ToString() != "null") {
			TW_Darts_text1 = data.GetString("text1", string.Empty);
			TW_Darts_text10 = data.GetString("text10", string.Empty);
			TW_Darts_buttontext10 = data.GetString("buttontext10", string.Empty);
			TW_Darts_round = data.GetInt ("round", 0);
			TW_Darts_count = data.GetInt ("count", 0);
			TW_Darts_MonsterID = data.GetInt ("monsterId", 0);
			JSONObject jsonBonusItems = data.GetJSONObject ("bonusItems");
			JSONObject jsonItemList = data.GetJSONObject ("itemList");
			// Both lists are built by the same helper. A missing bonusItems or itemList becomes an
			// empty list, not null.
			TW_Darts_bonusItems = this.TW_CreateDartsDropList (jsonBonusItems);
			TW_Darts_itemList = this.TW_CreateDartsDropList (jsonItemList);
		}
		JSONObject boxTest = json.GetJSONObject ("boxIndicator");
		if (boxTest != null && boxTest.keys != null) {
			foreach (string key in boxTest.keys) {
				boxIndicator [int.Parse (key)] = boxTest.GetInt (key, 0);
			}
		}
		// When the keys are absent, bgId falls back to 1 and playCount falls back to 10.
		bgId = json.GetInt ("bgId", 1);
		playCount = json.GetInt ("playCount", 10);
		// Reuses the data variable from the darts block. Each later block overwrites it before
		// use.
		data = json.GetJSONObject("campaignData");
		if (data != null && data.ToString() != "null") {
			// campaignIds keeps the empty array set at its declaration unless campaignData is
			// present and not a JSON null.
			campaignIds = data.GetIntArray("campaignIds");
			campaignTextMap = data.GetString("textMap", string.Empty);
			campaignTextTop = data.GetString("textTop", string.Empty);
			campaignText1 = data.GetString("text1", string.Empty);
			campaignText10 = data.GetString("text10", string.Empty);
			campaignRemainingSecond = data.GetInt("remainingSecond", 0);
		}
		data = json.GetJSONObject("fixCampaignData");
		// Only a missing object is skipped here. Whatever GetStringArray returns replaces the
		// empty default arrays.
		if (data != null) {
			fixCampaignTextMap = data.GetString("textMap", string.Empty);
			fixCampaignTextTop = data.GetString("textTop", string.Empty);
			fixCampaignTextArray1 = data.GetStringArray("text1");
			fixCampaignTextArray10 = data.GetStringArray("text10");
		}
		data = json.GetJSONObject ("assetbundle");
		if (data != null) {
			bannerPath = data.GetString ("assetbundlePath", string.Empty);
			bannerUrlPath = data.GetString ("accessPath", string.Empty);
			slotIndex = data.GetInt ("slotIndex", 0);
		}
	}

	/// <summary>
	/// Builds AssetData entries from a JSON array for the darts campaign lists. A null or JSON-null
	/// argument gives an empty list. Entries that are null or JSON null are skipped.
	/// assetCategoryId is cast to AssetData.CATEGORY without a range check. For example,
	/// [{"assetCategoryId":2,"assetValue":10,"assetNum":3,"name":"x"}] gives one entry with value
	/// 10, count 3 and display name "x", and ribbonType falls back to 0.
	/// </summary>
	private List<AssetData> TW_CreateDartsDropList(JSONObject json) {
		List<AssetData> dropList = new List<AssetData>();
		if (json != null && !json.IsNull) {
			for (int i = 0; i < json.Count; i++) {
				JSONObject itemData = json [i];
				if (itemData != null && !itemData.IsNull) {
					int assetCategory = itemData.GetInt ("assetCategoryId", 0);
					int assetValue = itemData.GetInt ("assetValue", 0);
					int num = itemData.GetInt ("assetNum", 0);
					string name = itemData.GetString ("name", string.Empty);
					int ribbonType =itemData.GetInt ("ribbonType", 0);

					AssetData data = new AssetData ((AssetData.CATEGORY)assetCategory, assetValue, num);
					data.AssetDisplayName = name;
					data.RibbonType = ribbonType;

					dropList.Add (data);
				}
			}
		}
		return dropList;
	}

	/// <summary>
	/// Copies the parsed values into a new GachaList. The C# literal "\\n" is the two characters
	/// backslash and n, so Replace turns escaped text such as "A\\nB" into "A", a newline and "B".
	/// Collections are passed by reference, so the GachaList shares the same indicator
	/// dictionaries, campaignIds array and darts lists as this response.
	/// </summary>
	public GachaList CreateGachaList() {
		GachaList gachaList = new GachaList ();
		gachaList.GachaThemeId = gacha_theme_id;
		gachaList.GachaCategory = gacha_category;
		gachaList.GachaTitle = gachaTitle;
		gachaList.GachaNavigate = gachaNavigate;
		gachaList.GachaName = gacha_name;
		gachaList.GachaDetail = gacha_detail;
        gachaList.GachaDescription = gacha_description.Replace("\\n", "\n");
		// gacha_type is cast straight to GachaData.GachaCategory, and no check is made that the
		// value is defined in that enum.
		gachaList.GachaType = (GachaData.GachaCategory)gacha_type;
		gachaList.DisplayType = display_type;
		gachaList.PriceType = price_type;
		gachaList.Price = price;
		gachaList.Free = free;
		gachaList.ItemId = item_id;
		gachaList.burstable = burstable;
		gachaList.priority = priority;
		gachaList.StartDateTime = start_date_time;
		gachaList.EndDateTime = end_date_time;
		gachaList.CloseDateTime = close_date_time;
		gachaList.remainingSecond = remainingSecond;
		gachaList.visibility = visibility;
		gachaList.GachaOpen = isOpen;
		gachaList.HitMonsterNum = hitMonsterNum;
		gachaList.MinRare = minRare;
		gachaList.MaxRare = maxRare;
		gachaList.Overwrite = overwrite;
		// GachaList receives this same dictionary instance, not a copy. A change made through
		// either object shows in the other.
		gachaList.Indicator = indicator;
		gachaList.BoxIndicator = boxIndicator;
		gachaList.BgId = bgId;
		// A new BGM data object is built from m_bgm each time this method runs.
		gachaList.BGM = m_bgm.CreateDungeonBgmData ();
		gachaList.LinkPositionId = linkPositionId;
		gachaList.LinkLabel = linkLabel;
		gachaList.FreeSpecial = freeSpecial;
		gachaList.FreeSpecialMax = freeSpecialMax;
		gachaList.GachaBannerId = gachaBannerNo;
		gachaList.GachaSettingFlags = gachaSettings;
		gachaList.TermId = termId;
		gachaList.GachaConfirmLabel = gachaConfirmLabel;
		gachaList.ForcePopInfoId = forcePopInfoId;
		gachaList.OriginalPrice = originalPrice;
		gachaList.Price10 = price10;
		gachaList.OriginalPrice10 = originalPrice10;
		gachaList.NextReplayText = nextReplayText;
		gachaList.HelpInfoId = helpInfoId;
		gachaList.campaignIds = campaignIds;
		gachaList.campaignTextMap = campaignTextMap.Replace("\\n", "\n");
		gachaList.campaignTextTop = campaignTextTop.Replace("\\n", "\n");
		gachaList.campaignText1 = campaignText1.Replace("\\n", "\n");
		gachaList.campaignText10 = campaignText10.Replace("\\n", "\n");
		gachaList.campaignRemainingSecond = campaignRemainingSecond;
		gachaList.fixCampaignTextMap = fixCampaignTextMap.Replace("\\n", "\n");
		gachaList.fixCampaignTextTop = fixCampaignTextTop.Replace("\\n", "\n");
		// Zero-length strings are dropped and the others get newline conversion. For example,
		// ["a\\nb", "", "c"] becomes the two entries "a", newline, "b" and "c".
		gachaList.fixCampaignTextList1 = new List<string>();
		for (int i = 0; i < fixCampaignTextArray1.Length; ++i) {
			if (fixCampaignTextArray1[i].Length > 0) {
				gachaList.fixCampaignTextList1.Add(fixCampaignTextArray1[i].Replace("\\n", "\n"));
			}
		}
		gachaList.fixCampaignTextList10 = new List<string>();
		for (int i = 0; i < fixCampaignTextArray10.Length; ++i) {
			if (fixCampaignTextArray10[i].Length > 0) {
				gachaList.fixCampaignTextList10.Add(fixCampaignTextArray10[i].Replace("\\n", "\n"));
			}
		}
		gachaList.PlayCount = playCount;
		gachaList.ReplayGachaCount = replayGachaCount;
		gachaList.GachaHeaderId = gachaHeaderId;
		// These can still be null here when the listing had no assetbundle object.
		gachaList.BannerPath = bannerPath;
		gachaList.BannerUrlPath = bannerUrlPath;
		gachaList.SlotIndex = slotIndex;

		gachaList.SummonPoint = summonPoint;

		gachaList.TW_Darts_text1 = TW_Darts_text1;
		gachaList.TW_Darts_text10 = TW_Darts_text10;
		gachaList.TW_Darts_buttontext10 = TW_Darts_buttontext10;
		gachaList.TW_Darts_round = TW_Darts_round;
		gachaList.TW_Darts_count = TW_Darts_count;
		gachaList.TW_Darts_MonsterID = TW_Darts_MonsterID;
		gachaList.TW_Darts_bonusItems = TW_Darts_bonusItems;
		gachaList.TW_Darts_itemList = TW_Darts_itemList;
		return gachaList;
	}
}

/// <summary>
/// Holds one gacha event read from JSON. CreateGachaEventData packs the fields into a
/// GachaEventData.
/// </summary>
public class response_GACHA_EVENT : responseBase {
	private string gachaRibbon;
	private int startDateTime;
	private int endDateTime;
	private int informationId;
	private string itemBalloon;

	private string assetbundlePath;
	private string accessPath;
	private int slotIndex;

	private informationListItem infomation;

	// 初期化.
	public response_GACHA_EVENT(JSONObject json) {
		gachaRibbon = json.GetString ("gachaRibbon", string.Empty);
		startDateTime = json.GetInt ("startDateTime", 0);
		endDateTime = json.GetInt ("endDateTime", 0);
		informationId = json.GetInt ("informationId", 0);
		itemBalloon = json.GetString ("itemBalloon", string.Empty);

		JSONObject data = json.GetJSONObject ("infoData");
		if (data != null) {
			infomation = new informationListItem ();
			infomation.Title = data.GetString ("title", string.Empty);
			infomation.CategoryType = data.GetInt ("categoryType", 0);
			infomation.InfoViewPath = data.GetString ("infoViewPath", string.Empty);
			// openTime is read as an integer and stored as its decimal string, so 0 becomes "0"
			// when the key is missing.
			infomation.OpenTime = data.GetInt ("openTime", 0).ToString ();
		}

		// The bundle fields stay null, null and 0 when the assetbundle object is missing.
		data = json.GetJSONObject ("assetbundle");
		if (data != null) {
			assetbundlePath = data.GetString ("assetbundlePath", string.Empty);
			accessPath = data.GetString ("accessPath", string.Empty);
			slotIndex = data.GetInt ("slotIndex", 0);
		}
	}

	public GachaEventData CreateGachaEventData() {
		// The constructor receives the values in this fixed order, with itemBalloon placed between
		// slotIndex and the information item.
		GachaEventData eventData = new GachaEventData (gachaRibbon, startDateTime, endDateTime, informationId, assetbundlePath,accessPath,slotIndex,itemBalloon ,infomation);
		return eventData;
	}
}

/// <summary>
/// Holds the result of one gacha play. The constructor fills the monster lists, bonus list, result
/// list and exchange data. Each Create method then turns one list into display data and fills
/// assetInfo as it goes.
/// </summary>
public class response_GACHA_PLAY : responseBase {
    public ExchangeData ExchangeData { get; set; }
	public int effect;
	public string movieGachaUrl = string.Empty;
    public bool movieTermEnd;
    public List<response_GACHA_PLAY_RESULT> hitMonster = new List<response_GACHA_PLAY_RESULT>();
	public List<response_GACHA_PLAY_LIMITE_BREAK> breakMonster = new List<response_GACHA_PLAY_LIMITE_BREAK> ();
	public List<response_GACHA_PLAY_LIMITE_BREAK> breakSoulsMonster = new List<response_GACHA_PLAY_LIMITE_BREAK> ();
	public List<response_GACHA_PLAY_GET_ORB> orbMonster = new List<response_GACHA_PLAY_GET_ORB>();
	/// <summary>
	/// Filled only by the Create methods, not by the constructor. Each file name is added once, and
	/// the first info seen for that name is kept.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> assetInfo = new Dictionary<string, AssetBundleVersionInfo>();
	public List<GachaBonus> m_gachaBonusList = new List<GachaBonus>();
	public List<GachaResult> m_gachaResultList = new List<GachaResult>();

	public response_GACHA_PLAY(JSONObject json) {
		// With a null response every list stays empty and ExchangeData stays null.
		if (json == null) return;
		hitMonster.Clear ();
		breakMonster.Clear ();
		orbMonster.Clear ();
		breakSoulsMonster.Clear ();

		// The numbered keys hold separate arrays. "1" fills hitMonster, "2" fills breakMonster,
		// "3" fills orbMonster and "4" fills breakSoulsMonster.
		JSONObject data = json.GetJSONObject ("1");
		JSONObject data2 = json.GetJSONObject ("2");
		JSONObject data3 = json.GetJSONObject ("3");
		JSONObject data4 = json.GetJSONObject ("4");
		effect = json.GetInt ("effect", 0);
		movieGachaUrl = json.GetString ("movieUrl", string.Empty);
        movieTermEnd = json.GetInt("movieTermEnd", 0) > 0;

		//ガチャの追加情報を取得
		JSONObject data5 = json.GetJSONObject ("bonusList");
		// The bonus list is only parsed when IsProperArray accepts it for the assetCategoryId key.
		// If not, m_gachaBonusList stays empty.
		if (data5 != null && data5.IsProperArray ("assetCategoryId")) {
			for (int i = 0; i < data5.Count; i++) {
				m_gachaBonusList.Add (new GachaBonus(data5 [i]));
			}
		}

		// A missing value, or one that is not an array, is ignored and leaves the matching list
		// empty. The same rule applies to the next three blocks.
		if (data != null && data.IsArray) {
			for (int i = 0; i < data.Count; i++) {
				hitMonster.Add (new response_GACHA_PLAY_RESULT (data[i]));
			}
		}

		if (data2 != null && data2.IsArray) {
			for (int i = 0; i < data2.Count; i++) {
				breakMonster.Add (new response_GACHA_PLAY_LIMITE_BREAK (data2 [i]));
			}
		}

		if (data3 != null && data3.IsArray) {
			for (int i = 0; i < data3.Count; i++) {
				orbMonster.Add (new response_GACHA_PLAY_GET_ORB (data3 [i]));
			}
		}

		if (data4 != null && data4.IsArray) {
			for (int i = 0; i < data4.Count; i++) {
				breakSoulsMonster.Add (new response_GACHA_PLAY_LIMITE_BREAK (data4 [i]));
			}
		}

		//ガチャ結果の取得
		JSONObject data6 = json.GetJSONObject ("result");
		// The result list is parsed only when IsProperArray accepts it for the actionType key.
		if (data6 != null && data6.IsProperArray ("actionType")) {
			for (int i = 0; i < data6.Count; i++) {
				m_gachaResultList.Add (new GachaResult (data6 [i]));
			}
		}

		//交換用データ
		this.ExchangeData = new ExchangeData ();
		// Each exchange entry is copied by id into the new ExchangeData. An id already present is
		// replaced rather than added twice.
		JSONObject exchangeList = json.GetJSONObject ("exchangeList");
		if (exchangeList != null) {
			response_EXCHANGE_TOP ExchangeListData = new response_EXCHANGE_TOP (exchangeList);
			foreach (int exchangeId in ExchangeListData.exchangeList.Keys) {
				if( this.ExchangeData.exchangeList.ContainsKey (exchangeId)) {
					//すでにあるデータなら上書き
					this.ExchangeData.exchangeList [exchangeId] = ExchangeListData.exchangeList [exchangeId];
				}
				else {
					this.ExchangeData.exchangeList.Add (exchangeId, ExchangeListData.exchangeList [exchangeId]);
				}
			}

		}

	}




	/// <summary>
	/// Produces one GachaResultData per hit monster, each holding exactly one GachaResultItem. It
	/// also records the bundle info of both the hit monster and its evolution monster in assetInfo.
	/// Calling this again adds nothing new, because names already stored are skipped.
	/// </summary>
	public GachaResultData[] CreateGachaResultData () {
		GachaResultData[] gachaResultData = new GachaResultData[hitMonster.Count];
		for (int i = 0; i < hitMonster.Count; ++i) {
			gachaResultData [i] = new GachaResultData ();
			gachaResultData[i].GachaResultItems = new GachaResultItem[1];
			gachaResultData[i].GachaResultItems[0] = new GachaResultItem();
			gachaResultData [i].GachaResultItems [0].UserMonsterId = hitMonster [i].user_monster_id;
			gachaResultData [i].GachaResultItems [0].MonsterMasterId = hitMonster [i].monster_id;
			gachaResultData [i].GachaResultItems [0].Souls = hitMonster [i].souls;

			gachaResultData [i].GachaResultItems [0].Feint = hitMonster [i].feint;
			gachaResultData [i].GachaResultItems [0].AssetCategory = hitMonster [i].assetCategory;
			// Keying by FileName removes duplicates across all the Create methods. For example,
			// two hits on the same monster file add one entry.
			AssetBundleVersionInfo key1 = hitMonster[i].assetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
			key1 = hitMonster[i].evolutionAssetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
		}
		return gachaResultData;
	}

	/// <summary>
	/// Builds one limit-break record per breakMonster entry. The base monster is converted to user
	/// monster data, and both bundle infos are recorded in assetInfo.
	/// </summary>
	public GachaLimiteBreakData[] CreateGachaLimiteBreakData() {
		GachaLimiteBreakData[] gachaBreakData = new GachaLimiteBreakData[breakMonster.Count];
		for (int i = 0; i < breakMonster.Count; ++i) {
			gachaBreakData [i] = new GachaLimiteBreakData ();
			gachaBreakData [i].BaseMonster = breakMonster [i].baseMonster.CreateUserMonsterData();
			gachaBreakData [i].HitMonsterId = breakMonster [i].hitMonster;
			gachaBreakData [i].HitSouls = breakMonster [i].souls;
			gachaBreakData [i].Feint = breakMonster [i].feint;
			gachaBreakData [i].AssetCategory = breakMonster [i].assetCategory;
			AssetBundleVersionInfo key1 = breakMonster[i].assetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
			key1 = breakMonster[i].evolutionAssetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
		}
		return gachaBreakData;
	}

    //「モンスターをもらった時」演出用
    public List<IMissionRewardMonster> CreateRewardMonsterList () {
        var result = new List<IMissionRewardMonster>();
        for (int i = 0; i < breakMonster.Count; ++i)
        {
            GachaLimiteBreakData tmpData = new GachaLimiteBreakData();
            tmpData.BaseMonster = breakMonster[i].baseMonster.CreateUserMonsterData();
            tmpData.HitMonsterId = breakMonster[i].hitMonster;
            tmpData.HitSouls = breakMonster[i].souls;
            tmpData.Feint = breakMonster[i].feint;
            tmpData.SoulOverItems = breakMonster[i].SoulOverItems;
		    tmpData.AssetCategory = breakMonster[i].assetCategory;
            result.Add(tmpData);
            AssetBundleVersionInfo key1 = breakMonster[i].assetBundleInfo.CreateAssetBundleVersionInfo();
            if(!assetInfo.ContainsKey(key1.FileName))
            {
				assetInfo.Add (key1.FileName, key1);
            }
            key1 = breakMonster[i].evolutionAssetBundleInfo.CreateAssetBundleVersionInfo();
            if(!assetInfo.ContainsKey(key1.FileName))
            {
				assetInfo.Add (key1.FileName, key1);
            }
        }
        return result;
    }

	/// <summary>
	/// Returns only the hit monster ids from the orb list, in list order, and records each entry's
	/// bundle infos in assetInfo.
	/// </summary>
	public int[] CreateGachaOrbData () {
		int[] gachaManaData = new int[orbMonster.Count];
		for (int i = 0; i < orbMonster.Count; ++i) {
			gachaManaData [i] = orbMonster [i].hitMonster;
			AssetBundleVersionInfo key1 = orbMonster[i].assetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
			key1 = orbMonster[i].evolutionAssetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
		}
		return gachaManaData;
	}

	/// <summary>
	/// Does the same as CreateGachaLimiteBreakData, but reads from the breakSoulsMonster list
	/// filled from key "4".
	/// </summary>
	public GachaLimiteBreakData[] CreateGachaLimiteBreakSoulsData() {
		GachaLimiteBreakData[] gachaBreakData = new GachaLimiteBreakData[breakSoulsMonster.Count];
		for (int i = 0; i < breakSoulsMonster.Count; ++i) {
			gachaBreakData [i] = new GachaLimiteBreakData ();
			gachaBreakData [i].BaseMonster = breakSoulsMonster [i].baseMonster.CreateUserMonsterData();
			gachaBreakData [i].HitMonsterId = breakSoulsMonster [i].hitMonster;
			gachaBreakData [i].HitSouls = breakSoulsMonster [i].souls;
			gachaBreakData [i].Feint = breakSoulsMonster [i].feint;
			gachaBreakData [i].AssetCategory = breakSoulsMonster [i].assetCategory;
			AssetBundleVersionInfo key1 = breakSoulsMonster[i].assetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
			key1 = breakSoulsMonster[i].evolutionAssetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
		}
		return gachaBreakData;
	}

	/// <summary>
	/// Builds GachaMonster entries from the orb list, carrying the monster id, the added souls and
	/// the feint flag. It records the bundle infos in the same way as CreateGachaOrbData.
	/// </summary>
	public GachaMonster[] CreateGachaManaData() {
		GachaMonster[] gachaManaData = new GachaMonster[orbMonster.Count];
		for (int i = 0; i < orbMonster.Count; ++i) {
			gachaManaData [i] = new GachaMonster ();
			gachaManaData [i].monsterId = orbMonster [i].hitMonster;
			gachaManaData [i].addSouls = orbMonster [i].souls;
			gachaManaData [i].feint = orbMonster [i].feint;
			AssetBundleVersionInfo key1 = orbMonster[i].assetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
			key1 = orbMonster[i].evolutionAssetBundleInfo.CreateAssetBundleVersionInfo();
			if(!assetInfo.ContainsKey(key1.FileName)){
				assetInfo.Add (key1.FileName, key1);
			}
		}
		return gachaManaData;
	}
}

//==================================================
public class response_GACHA_PLAY_RESULT : responseBase {
	public int user_monster_id;
	public int monster_id;
	public AssetData.CATEGORY assetCategory;
	public int souls;
	public int evolutionMonsterId;
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfo;
	public response_GET_ASSET_BUNDLE_INFO_ITEM evolutionAssetBundleInfo;
	public bool feint;

	/// <summary>
	/// Expects a hitMonster object, since its fields are read without a null check. The evolution
	/// fields stay 0 and null when evolutionMonster is absent.
	/// </summary>
	public response_GACHA_PLAY_RESULT(JSONObject json) {
		JSONObject hit = json.GetJSONObject ("hitMonster");
		user_monster_id = hit.GetInt ("userMonsterId", 0);
		monster_id = hit.GetInt ("monsterId", 0);
		souls = hit.GetInt ("souls", 0);
		feint = json.GetInt ("feint", 0) > 0; //演出のかわり演出を行うかどうか
		// The category is read from the outer object under assetCategoryId, not from hitMonster.
		// It falls back to MONSTER.
		assetCategory = (AssetData.CATEGORY)json.GetInt("assetCategoryId", (int)AssetData.CATEGORY.MONSTER);
		JSONObject data = hit.GetJSONObject ("assetbundle");
		assetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM (data, false, 0);
		JSONObject evolutionMonster = json.GetJSONObject("evolutionMonster");
		if(evolutionMonster != null) {
            evolutionMonsterId = evolutionMonster.GetInt("monsterId", 0);
			JSONObject data2 = evolutionMonster.GetJSONObject ("assetbundle");
			evolutionAssetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM (data2, false, 0);
		}


	}
}

public class response_GACHA_PLAY_LIMITE_BREAK : responseBase {
	public response_MONSTER_DATA baseMonster;
	public int hitMonster;
	public AssetData.CATEGORY assetCategory;
	public int souls;
	public int evolutionMonsterId;
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfo;
	public response_GET_ASSET_BUNDLE_INFO_ITEM evolutionAssetBundleInfo;
	public bool feint;
    public List<AssetData> SoulOverItems;

	/// <summary>
	/// Reads a limit-break hit. Here souls falls back to 1, and the category is read from the
	/// assetCategory key instead of assetCategoryId.
	/// </summary>
	public response_GACHA_PLAY_LIMITE_BREAK(JSONObject json) {
		baseMonster = new response_MONSTER_DATA (json.GetJSONObject("baseMonster"), true, false);
		JSONObject hit = json.GetJSONObject ("hitMonster");
		hitMonster = hit.GetInt ("monsterId", 0);
		souls = hit.GetInt ("souls", 1);
		feint = json.GetInt ("feint", 0) > 0; //演出のかわり演出を行うかどうか
		assetCategory = (AssetData.CATEGORY)json.GetInt ("assetCategory", (int)AssetData.CATEGORY.MONSTER);
		assetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM (hit.GetJSONObject ("assetbundle"), false, 0);
		JSONObject evolutionMonster = json.GetJSONObject("evolutionMonster");
		if(evolutionMonster != null) {
            evolutionMonsterId = evolutionMonster.GetInt("monsterId", 0);
			evolutionAssetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM (evolutionMonster.GetJSONObject ("assetbundle"), false, 0);
		}
        JSONObject soulOverList = json.GetJSONObject("soulOver");

        // SoulOverItems stays null, not empty, unless soulOver is present and is an array.
        SoulOverItems = null;
        if (soulOverList != null && soulOverList.IsArray)
        {
            SoulOverItems = new List<AssetData>();
            for (int i = 0; i < soulOverList.Count; i++)
            {
                // Each soulOver element is read as an integer array of category, value and count.
                // For example, [2,100,5] gives category 2, value 100 and count 5. An element with
                // fewer than three numbers throws IndexOutOfRangeException.
                int[] item = soulOverList.GetIntArray (i);
                int assetCategoryInt = item [0];
                int assetValue = item [1];
                int num = item [2];

                // Categories that are not defined in AssetData.CATEGORY are logged as errors and
                // skipped. Defined ones get a localized description built from the hit monster's
                // asset name.
                if (Enum.IsDefined (typeof(AssetData.CATEGORY), assetCategoryInt))
                {
                    SoulOverItems.Add (new AssetData ((AssetData.CATEGORY)assetCategoryInt, assetValue, num) {
                        Description = UIUtil.Format (UIManager.LocalizeKey ("PRIZE_SOULOVER_REASON_MONSTER", "{0}取得で獲得"), AssetData.GetAssetName ((int)assetCategory, hitMonster, 1))
                    });
                }
                else
                {
                    Debug.LogError ("GachaResult irregular aCategory=" + assetCategoryInt);
                }
            }
        }
	}
}

public class response_GACHA_PLAY_GET_ORB : responseBase {
	public int hitMonster;
	public int souls;
	public int evolutionMonsterId;
	public response_GET_ASSET_BUNDLE_INFO_ITEM assetBundleInfo;
	public response_GET_ASSET_BUNDLE_INFO_ITEM evolutionAssetBundleInfo;
	public bool feint;

	/// <summary>
	/// Reads an orb hit. Unlike the other two hit types, it has no asset category field.
	/// </summary>
	public response_GACHA_PLAY_GET_ORB(JSONObject json) {
		JSONObject hit = json.GetJSONObject ("hitMonster");
		hitMonster = hit.GetInt ("monsterId", 0);
		souls = hit.GetInt ("souls", 0);
		feint = json.GetInt ("feint", 0) > 0; //演出のかわり演出を行うかどうか

		assetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM (hit.GetJSONObject ("assetbundle"), false, 0);
		JSONObject evolutionMonster = json.GetJSONObject("evolutionMonster");
		if(evolutionMonster != null) {
			evolutionMonsterId = evolutionMonster.GetInt("monsterId", 0);
			evolutionAssetBundleInfo = new response_GET_ASSET_BUNDLE_INFO_ITEM (evolutionMonster.GetJSONObject ("assetbundle"), false, 0);
		}

	}
}

public class response_MONSTER_EVOLUTION : responseBase {

	public response_GET_ASSET_BUNDLE_INFO asset;

	/// <summary>
	/// Checks only that assetbundleList exists, then passes the whole response with is_version
	/// false. The inner constructor then reads assetbundleList itself. If the list is missing,
	/// asset is null.
	/// </summary>
	public response_MONSTER_EVOLUTION(JSONObject json) {
		JSONObject data_asset = json.GetJSONObject ("assetbundleList");
		if (data_asset == null) {
			asset = null;
			return;
		}
		asset = new response_GET_ASSET_BUNDLE_INFO (json, false);
	}
}

public class response_MONSTER_POWER_UP : responseBase {
	public int status;

	/// <summary>
	/// status comes from fusionType. It is 0 when the response or the key is missing.
	/// </summary>
	public response_MONSTER_POWER_UP(JSONObject json) {
		if (json != null) {
			status = json.GetInt ("fusionType", 0);
		}
		
	}
}
/// <summary>
/// Parses a list of asset bundle versions, with an optional version block. It can turn the list
/// into a dictionary keyed by file name.
/// </summary>
public class response_GET_ASSET_BUNDLE_INFO : responseBase {
	public response_VERSION_INFO version;
	public response_GET_ASSET_BUNDLE_INFO_ITEM[] assetBundleVersionList;

	/// <summary>
	/// A null response returns at once, leaving version and assetBundleVersionList null and
	/// DownloadBarCount at 0.
	/// </summary>
	public response_GET_ASSET_BUNDLE_INFO (JSONObject json, bool is_version = true) {
		if (json == null) {
			return;
		}

		// The new JSONObject is replaced in both branches below. Only the chosen key decides what
		// gets parsed.
		JSONObject data = new JSONObject ();
		// With is_version true, the version block and the list are read from versionManagerAsset
		// and assetBundleVersionList. With false, only assetbundleList is read.
		if (is_version) {
			version = new response_VERSION_INFO (json.GetJSONObject ("versionManagerAsset"));
			data = json.GetJSONObject ("assetBundleVersionList");
		} else {
			data = json.GetJSONObject ("assetbundleList");
		}
		// If the list does not pass IsProperArray for assetbundlePath, an empty array is stored
		// instead of null. That keeps the loop in CreateAssetBundleVersionInfoDict working on a
		// zero-length list.
		if (data.IsProperArray ("assetbundlePath")) {
			assetBundleVersionList = new response_GET_ASSET_BUNDLE_INFO_ITEM[data.Count];

			for (int i = 0; i < data.Count; ++i) {
				assetBundleVersionList [i] = new response_GET_ASSET_BUNDLE_INFO_ITEM (data [i], false, 0);
			}
		} else {
			assetBundleVersionList = new response_GET_ASSET_BUNDLE_INFO_ITEM[0];
		}
		// The download bar count falls back to 5 when barCount is missing.
		DownloadBarCount = json.GetInt ("barCount", 5);
	}

	public int DownloadBarCount{ get; set; }
	
	/// <summary>
	/// Builds a fresh dictionary on every call. For a repeated file name the first entry is kept
	/// and a warning is logged. For example, entries for files a, b and a give two keys and one
	/// warning.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict() {
		Dictionary<string, AssetBundleVersionInfo> ret = new Dictionary<string, AssetBundleVersionInfo> ();
		for (int i = 0; i < assetBundleVersionList.Length; ++i) {
			AssetBundleVersionInfo key1 = assetBundleVersionList [i].CreateAssetBundleVersionInfo ();
			if (!ret.ContainsKey (key1.FileName)) {
				ret.Add (key1.FileName, key1);
			} else {
                Debug.LogWarning ("An element with the same key already exists in the dictionary. " + key1.FileName);
			}
		}
		return ret;
	}
}
