/*
 * Parses the gacha list response. CreateBaseGachaData fills the per-gacha dictionaries, headers,
 * event data and top-monster lists, collecting asset bundle entries along the way. The JSON
 * constructor then adds the background bundle and many display and timing settings, each with a
 * default. The Create methods afterward convert the stored response items into fresh dictionaries
 * of GachaList, GachaEventData, GachaHeader and AssetBundleVersionInfo. The parameterless
 * constructor lets a subclass such as response_GACHA_GET_ARCHIVE_GACHA_INFO parse only the base
 * data.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// ガチャ情報
/// </summary>
public class response_GACHA_GET_LIST : responseBase
{
	public int LoginForceThemeId { get; private set; }
    public bool ShowMonsterExchangeTicketBanner { get; private set; }
    public string MonsterExchangeProductID { get; private set; }
    public float GachaTapTimeList { get; private set; }
    public float GachaTapTimeStar { get; private set; }
    public float GachaTapTimeTips { get; private set; }
    public float GachaTapTimeDetail { get; private set; }
    public int GachaTapLimitRare { get; private set; }
    public float GachaTapTimeAnim { get; private set; }
    
    public int loginForceMonsterId { get; private set; }
    /// <summary>
    /// loginForceViewAssetId is read from the loginForceAssetId key.
    /// </summary>
    public int loginForceViewAssetId {  get; private set; }
    public bool GoldCardPopup { get; private set; }
    public bool SilverCardPopup { get; private set; }
    public string GoldCardBanner { get; private set; }

    public string SilverCardBanner { get; private set; }
    public string AirtifactBanner {get;private set;}
    public int AirtifactFree { get; private set; }
    public int GachaRemainingBlinkSeconds { get; private set; }
    public int GachaRemainingDisableSeconds { get; private set; }
    public int GachaSpExchangeDisableSeconds { get; private set; }
    public string WorldFooterBalloon { get; private set; }
    public string WorldFooterRibbon { get; private set; }
    public int WorldFooterHeaderId { get; private set; }
    public bool WorldFooterSPExpirationAlert { get; private set; }
    public bool ForceExchangeSp { get; private set; }

    /// <summary>
    /// Filled from loadThemes in the JSON constructor; the parameterless path leaves it null.
    /// </summary>
    public int[] loadingGachaThemeList;

    // キーがガチャID
    public Dictionary<int, response_GACHA_GET_LIST_ITEM> gachaData = new Dictionary<int, response_GACHA_GET_LIST_ITEM>();

    // キーがガチャID
    public Dictionary<int, List<GachaTopMonster>> gcachaTopMonsterList = new Dictionary<int, List<GachaTopMonster>>();

    // アセットバンドル情報
    public List<response_GET_ASSET_BUNDLE_INFO_ITEM> assetBundleVersionList = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();

    // ガチャイベントデータ
    protected Dictionary<int, response_GACHA_EVENT> gachaEventData = new Dictionary<int, response_GACHA_EVENT>();

    /// <summary>
    /// Starts as an empty GachaExchangeData and is replaced only when the response has
    /// exchangeData.
    /// </summary>
    public GachaExchangeData m_exchangeData = new GachaExchangeData();
	
    // イベント関連交換所 情報
    public informationListItem m_info = new informationListItem();
	
    //ガチャのヘッダー情報
	public Dictionary<int, GachaHeader> m_gachaHeader = new Dictionary<int, GachaHeader>();


    /// <summary>
    /// Leaves every dictionary and list empty; callers then run CreateBaseGachaData, as
    /// response_GACHA_GET_ARCHIVE_GACHA_INFO does.
    /// </summary>
    public response_GACHA_GET_LIST()
	{
	}

    public response_GACHA_GET_LIST(JSONObject json)
    {
        // Base data is parsed first, so the bgAsset bundle is appended after any top-monster
        // bundles. CreateAssetBundleVersionInfoDict keeps the first entry per file name, so a
        // top-monster bundle with the same name wins.
        CreateBaseGachaData(json);
        JSONObject assetJson = json.GetJSONObject("bgAsset");
        if (null != assetJson)
        {
            var asset = new response_GET_ASSET_BUNDLE_INFO_ITEM(assetJson, false, 0);
            assetBundleVersionList.Add(asset);
        }

		// These three default to -1 when absent, unlike the 0 defaults elsewhere.
		this.LoginForceThemeId = json.GetInt("loginForceThemeId", -1);
		this.loginForceMonsterId = json.GetInt("loginForceMonsterId", -1);
        this.loginForceViewAssetId = json.GetInt("loginForceAssetId", -1);
        this.AirtifactBanner = json.GetString("artifactBanner", string.Empty);
        this.AirtifactFree = json.GetInt("artifactFree", 0);

        this.loadingGachaThemeList = json.GetIntArray("loadThemes");

        JSONObject exlistJson = json.GetJSONObject("exchangeData");
        if (null != exlistJson)
        {
            m_exchangeData = new GachaExchangeData(exlistJson);
        }

        // Only a value of exactly 1 turns the banner on; 2 or more gives false.
        this.ShowMonsterExchangeTicketBanner = (json.GetInt("monsterExchangeTicket",0) == 1);
        this.MonsterExchangeProductID = json.GetString("monsterExchangeProductId", string.Empty);

        // Tap timings and the rare tap limit fall back to these built-in values when the server
        // sends none.
        this.GachaTapTimeList   = json.GetFloat("gachaTapTimeList", 0.7f);
        this.GachaTapTimeStar   = json.GetFloat("gachaTapTimeStar", 1.2f);
        this.GachaTapTimeTips   = json.GetFloat("gachaTapTimeTips", 0.8f);
        this.GachaTapTimeDetail = json.GetFloat("gachaTapTimeDetail", 1f);
        this.GachaTapLimitRare  = json.GetInt("gachaTapLimitRare", 5);
        this.GachaTapTimeAnim   = json.GetFloat("gachaTapTimeAnim", 0.6f);

        // Any positive popup value enables the popup, while the two banner names fall back to
        // fixed asset names.
        this.GoldCardPopup = json.GetInt("goldCardPopUp", 0) > 0;
        this.GoldCardBanner = json.GetString("goldCardBanner", "Bnr_ShopItem_013");

        this.SilverCardPopup = json.GetInt("silverCardPopUp", 0) > 0;
        this.SilverCardBanner = json.GetString("silverCardBanner", "Bnr_ShopItem_014");

        // Property names differ from keys: efTimeRemainingSecond feeds the blink seconds and
        // emptyTimeRemainingSecond the disable seconds.
        this.GachaRemainingBlinkSeconds = json.GetInt("efTimeRemainingSecond", 0);
        this.GachaRemainingDisableSeconds = json.GetInt("emptyTimeRemainingSecond", 0);

        this.WorldFooterBalloon = json.GetString("worldFooterBalloon", string.Empty);
        this.WorldFooterRibbon = json.GetString("worldFooterRibbon", string.Empty);
        this.WorldFooterHeaderId = json.GetInt("worldFooterHeaderId", -1);
        // Like ForceExchangeSp below, only exactly 1 is true.
        this.WorldFooterSPExpirationAlert = json.GetInt("worldFooterSPExpirationAlert", 0) == 1;

        this.ForceExchangeSp = json.GetInt("forceExchangeSp", 0) == 1;
        // spTimeRemainingSecond feeds the exchange disable seconds.
        this.GachaSpExchangeDisableSeconds = json.GetInt("spTimeRemainingSecond", 0);
    }

    /// <summary>
    /// ベースのガチャ情報をJSONから作成.
    /// </summary>
    public void CreateBaseGachaData(JSONObject json)
    {
        // Each of the four sections is skipped when missing, JSON null or keyless. The first three
        // write through the indexer, so a repeated key overwrites. The top-monster lists use Add,
        // so a second call with the same monsterList keys throws ArgumentException there.
        JSONObject gachaEventList = json.GetJSONObject("gachaEventData");
        if (gachaEventList != null)
        {
            if (gachaEventList != null && !gachaEventList.IsNull && gachaEventList.keys != null)
            {
                foreach (string key in gachaEventList.keys)
                {
                    // Keys are gacha ids; a non-numeric key makes int.Parse throw FormatException.
                    gachaEventData[int.Parse(key)] = new response_GACHA_EVENT(gachaEventList.GetJSONObject(key));
                }
            }
        }
        //ガチャ情報一覧
        JSONObject gachaList = json.GetJSONObject("gachaData");
        // Values are response_GACHA_GET_LIST_ITEM objects keyed by gacha id, which
        // CreateGachaLists later converts.
        if (gachaList != null)
        {
            if (gachaList != null && !gachaList.IsNull && gachaList.keys != null)
            {
                foreach (string key in gachaList.keys)
                {
                    gachaData[int.Parse(key)] = new response_GACHA_GET_LIST_ITEM(gachaList.GetJSONObject(key));
                }
            }
        }
        //ガチャ表示情報
        JSONObject gachaHeader = json.GetJSONObject("gachaHeader");
        if( gachaHeader != null )
        {
            if (gachaHeader != null && !gachaHeader.IsNull && gachaHeader.keys != null)
            {
                // Writes the whole header object to the Unity log on every parse.
                Debug.Log("#=#=# gachaHeader Json = " + gachaHeader.ToString());
                foreach (string key in gachaHeader.keys)
                {
                    // The parsed key is also handed to GachaHeader as its id.
                    m_gachaHeader[int.Parse(key)] = new GachaHeader(int.Parse(key), gachaHeader.GetJSONObject(key));
                }
            }
        }
        
        

        //ガチャ最上位モンスター一覧
        JSONObject gachaTopMonsterJson = json.GetJSONObject("monsterList");
        if (gachaTopMonsterJson != null)
        {
            if (gachaTopMonsterJson != null && !gachaTopMonsterJson.IsNull && gachaTopMonsterJson.keys != null)
            {
                foreach (string key in gachaTopMonsterJson.keys)
                {
                    List<GachaTopMonster> listGacha = new List<GachaTopMonster>();
                    JSONObject tmpListJson = gachaTopMonsterJson.GetJSONObject(key);
                    // Entries whose assetbundle object is missing or JSON null are skipped whole,
                    // so they never appear in the list.
                    for (int i = 0; i < tmpListJson.Count; ++i)
                    {
                        var gachaTopMonsterData = new GachaTopMonster();
                        var assetJson = tmpListJson[i].GetJSONObject("assetbundle");
                        if (assetJson == null) continue;
                        if (assetJson.IsNull) continue;

                        gachaTopMonsterData.monsterId = tmpListJson[i].GetInt("monsterId", 0);
                        gachaTopMonsterData.assetCategory = (AssetData.CATEGORY)tmpListJson[i].GetInt("assetCategoryId", 1);
                        gachaTopMonsterData.limitType = tmpListJson[i].GetInt("limitType", 0);

                        // Only MONSTER and WEAPON entries add bundle info: MONSTER from the
                        // assetbundle object with its monster id, and WEAPON from a hash and
                        // version. Other categories add none.
                        if (gachaTopMonsterData.assetCategory == AssetData.CATEGORY.MONSTER)
                        {
                            assetBundleVersionList.Add(new response_GET_ASSET_BUNDLE_INFO_ITEM(assetJson, true, gachaTopMonsterData.monsterId));
                        }
                        else if (gachaTopMonsterData.assetCategory == AssetData.CATEGORY.WEAPON)
                        {
                            if (json.HasField("hashMedium") || json.HasField("hashHigh"))
                            {
                                Debug.LogError("Weapon asset info using OLD hash.  Use hashAndroid and hashIos");
                                Debug.LogError(assetJson.ToString());
                            }
                            // The hash key comes from DeviceBridge.JsonHashName; a missing hash
                            // gives an empty string, and a missing version gives 0.
                            string hash = assetJson.GetString(DeviceBridge.JsonHashName, string.Empty);
                            int version = assetJson.GetInt("version", 0);
                            assetBundleVersionList.Add(response_GET_ASSET_BUNDLE_INFO_ITEM.CreateWeapon(hash, version, gachaTopMonsterData.monsterId));
                        }
                        //#2023拡張点トップビジュアルリプレイスに関して：pickup対応
                        gachaTopMonsterData.pickup = GachaMonster.PICKUP_STATUS.PICKUO_DELETED;
                        // Same pickup rule as the monster list response: PICKUO_DELETED unless a
                        // pickup field exists.
                        if (tmpListJson[i].HasField("pickup"))
                        {
                            gachaTopMonsterData.pickup = (GachaMonster.PICKUP_STATUS)tmpListJson[i].GetInt("pickup", 3);
                        }
                        //#2045バトル引きバトルパートニードトストーリーパートVSモードのノットトップビジュアル可能化：nemesis対応
						var nemesisData = tmpListJson[i].GetJSONObject("nemesis");
						// Without a nemesis object, vsMonsterId, areaName and description keep
						// their GachaTopMonster defaults.
						if (nemesisData !=null && !nemesisData.IsNull)
						{
							gachaTopMonsterData.vsMonsterId	    = nemesisData.GetInt	("monsterId", 0);
							gachaTopMonsterData.areaName		= nemesisData.GetString	("areaName", string.Empty);
							gachaTopMonsterData.description	= nemesisData.GetString ("description", string.Empty);
						}

                       
                        //#3506シーン演出：湧かない個体のガチャ画面トップに引かないとあいつは出ないよの文言を表示する。
						var skillDescriptionData = tmpListJson[i].GetJSONObject("skillDescription");
						// Both skill descriptions and their colours are set only when a
						// skillDescription object is present.
						if (skillDescriptionData !=null && !skillDescriptionData.IsNull)
						{
							gachaTopMonsterData.skillDescription1	            = skillDescriptionData.GetString("description1", string.Empty);
							gachaTopMonsterData.skillDescriptionColor1	        = skillDescriptionData.GetInt   ("color1", 0);
							gachaTopMonsterData.skillDescription2	            = skillDescriptionData.GetString("description2", string.Empty);
							gachaTopMonsterData.skillDescriptionColor2	        = skillDescriptionData.GetInt   ("color2", 0);
						}

                        //PV
						gachaTopMonsterData.movieUrl = tmpListJson[i].GetString("movieUrl", string.Empty);
                        //流れてくる文章
						var marqueeListJson = tmpListJson[i].GetJSONObject("marqueeList");
						// marqueeData is left unset when the entry has no marqueeList.
						if(marqueeListJson != null)
						{
							gachaTopMonsterData.marqueeData = new MarqueeData(marqueeListJson);
						}

                        // ---=== #4354 [Supporting for 348:#4354 セットアイテム・モンスター
                        gachaTopMonsterData.setAssetList = new List<GachaMonster.GachaSetAsset>();
                        var setAssetJsonList = tmpListJson[i].GetJSONObject("setAsset");
                        // setAssetList is always a list, empty when setAsset is absent or null.
                        // Items default to category 27 and take their id from monsterId.
                        if( !UIUtil.JSON_IsNull(setAssetJsonList) )
                        {
                            for( int j = 0; j < setAssetJsonList.Count;j++ ){
                                var setAssetData = new GachaMonster.GachaSetAsset();
                                setAssetData.assetCategory = (AssetData.CATEGORY)setAssetJsonList[j].GetInt("assetCategoryId", 27);
                                setAssetData.assetId = setAssetJsonList[j].GetInt("monsterId", 0);

                                gachaTopMonsterData.setAssetList.Add( setAssetData );
                            }
                        }

                        // ---=== #4349 求魔リミット：三種類持ちたい
                        gachaTopMonsterData.settings = tmpListJson[i].GetInt("monsterSettings",  0);
                        // ---=== #4354 ]Supporting for 348:#4354 セットアイテム・モンスター

                        listGacha.Add(gachaTopMonsterData);
                    }
                    // Add throws ArgumentException when this gacha id already has a list, for
                    // example on a second parse into the same instance.
                    gcachaTopMonsterList.Add(int.Parse(key), listGacha);
                }
            }
        }
    }

    /// <summary>
    /// ガチャ内容再作成
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, GachaList> CreateGachaLists()
    {
        // Builds a new dictionary on each call, with each GachaList produced by the stored item's
        // CreateGachaList; the gachaData dictionary itself is not changed.
        var gacha = new Dictionary<int, GachaList>();
        foreach (int key in gachaData.Keys)
        {
            gacha[key] = gachaData[key].CreateGachaList();
        }
        return gacha;
    }

    /// <summary>
    /// 抽選イベント情報
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, GachaEventData> CreateGachaEventData()
    {
        // Same pattern for event data: a new dictionary keyed by gacha id on each call.
        var gacha = new Dictionary<int, GachaEventData>();
        foreach (int key in gachaEventData.Keys)
        {
            gacha[key] = gachaEventData[key].CreateGachaEventData();
        }
        return gacha;
    }

    /// <summary>
    /// アセットバンドル情報を全部つくります
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, AssetBundleVersionInfo> CreateAssetBundleVersionInfoDict()
    {
        // Null list entries are skipped, and the first bundle per FileName is kept. Example: two
        // MONSTER entries naming the same file yield one dictionary entry, built from the earlier
        // one.
        Dictionary<string, AssetBundleVersionInfo> dict = new Dictionary<string, AssetBundleVersionInfo>();
        for (int i = 0; i < this.assetBundleVersionList.Count; ++i)
        {
            if (this.assetBundleVersionList[i] != null)
            {
                AssetBundleVersionInfo bundleInfo = this.assetBundleVersionList[i].CreateAssetBundleVersionInfo();
                if (!dict.ContainsKey(bundleInfo.FileName))
                {
                    dict.Add(bundleInfo.FileName, bundleInfo);
                }
            }
        }
        return dict;
    }

    /// <summary>
    /// ガチャヘッダー情報.
    /// </summary>
    public Dictionary<int, GachaHeader> CreateGachaHeaderData()
    {
        // Each call returns a new dictionary keyed by header id, with values from
        // CreateGachaHeader.
        var gacha = new Dictionary<int, GachaHeader>();
        foreach (int key in m_gachaHeader.Keys)
        {
            gacha[key] = m_gachaHeader[key].CreateGachaHeader();
        }
        return gacha;
    }

}
