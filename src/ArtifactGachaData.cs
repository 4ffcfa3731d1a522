/*
 * Carries one artifact gacha entry parsed from a JSON object. The constructor reads each field
 * with a default for missing keys, and IsValid treats a positive theme id as the mark of a usable
 * entry. IsNeedCountDown and GetRemainingSecUntilEnd both measure the time left until EndUnixTime,
 * where zero or less means the gacha has no end. Order is the only settable property; the
 * collection that holds the entries fills it in.
 */
using System.Diagnostics;
using System;


//---------------------------------------------------------------------------------------------------
// Arifact Gacha
//---------------------------------------------------------------------------------------------------
/// <summary>
/// Artifactガチャ用データ クラス
/// </summary>
public class ArtifactGachaData {
    public enum PRICE_TYPE
    {
        CRYSTAL,
        ARTIFACT_STONE,
    }

    //---------------------------------------------------------------------------------------------------
    // PUBLIC
    //---------------------------------------------------------------------------------------------------
	public enum TOP_VIEW_TYPE {
		SIZE_S = 1,
		SIZE_M = 2,
		SIZE_L = 3,
	}

	public enum BOX_VIEW_TYPE {
		MANA = 1,
		CRYSTAL = 2,
		STATUSUP = 3,
		FOR_GIMMICK = 4,
		FOR_ARENA = 5,
		LEAGUE = 6,
	}

    //---------------------------------------------------------------------------------------------------
    // PUBLIC Property
    //---------------------------------------------------------------------------------------------------
    public int ThemeId { get; private set; }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public int PriceType { get; private set; }
    public int Price { get; private set; }
    public int EndUnixTime { get; private set; }
    public int TopViewType { get; private set; }
    public int BoxViewType { get; private set; }
    public int[] Counts { get; private set; }
    public int Version { get; private set; }
    public int Order { get; set; }
    /// <summary>
    /// A null JSON object or a missing gachaThemeId leaves ThemeId at 0, so IsValid is false.
    /// </summary>
    public bool IsValid { get { return ThemeId > 0; } }
    public int FreeCount { get; private set; }
    public int NextFreeTime { get; private set; }
    public string ConfirmTexture { get; private set; }
    public string GachaTexture { get; private set; }
    public string BadgeText { get; private set; }

    //---------------------------------------------------------------------------------------------------
    // PUBLIC Method
    //---------------------------------------------------------------------------------------------------
    public bool IsNeedCountDown() {
        if( EndUnixTime <= 0 ) return false;
        int borderSec = masterDataManager.Instance.GetConstNumber( masterDataManager.CONST_ID.ARTIFACT_GACHA_COUNTDOWN_BORDER_MINUTE ) * 60;
        if( borderSec <= 0 ) return false;
        int sec = UIUtil.CalcRemainingSec(EndUnixTime );
        if( sec <= borderSec) return true;
        return false;
    }

    /// <summary>
    /// Only meaningful for entries that have an end time. The result is clamped so that a past end
    /// gives 0 rather than a negative count.
    /// </summary>
    public int GetRemainingSecUntilEnd() {
        if( EndUnixTime <= 0 ) {
            UnityEngine.Debug.LogError("DONT CALL at EndUnixTime 0");
            return 0;
        }

        int sec = UIUtil.CalcRemainingSec( EndUnixTime );
        if ( sec < 0 ) sec = 0;
        return sec;
    }

    /// <summary>
    /// use debug only
    /// </summary>
    [Conditional("DEBUG_ARTIFACT_GACHA_DATA")]
    static void _DebugLog(object message) {
        UnityEngine.Debug.Log("<color=lightblue>[AfGachaData]" + message + "</color>");
    }

    //---------------------------------------------------------------------------------------------------
    // PRIVATE Method
    //---------------------------------------------------------------------------------------------------
    private ArtifactGachaData() {}

    /// <summary>
    /// Each field falls back to 0 or an empty string when its key is missing. Counts is taken
    /// directly from GetIntArray and has no default given here.
    /// </summary>
    public ArtifactGachaData(JSONObject json) {
        if( json == null ) { ThemeId = 0; return; }

        ThemeId = json.GetInt("gachaThemeId", 0);
        Name = json.GetString("gachaName", string.Empty);
        Description = json.GetString("gachaDescription", string.Empty);
        PriceType = json.GetInt("priceType", 0);
        Price = json.GetInt("price", 0);
        Version = json.GetInt("ver", 0);

        EndUnixTime = json.GetInt("endUnixTime", 0);
        FreeCount = json.GetInt("free", 0);
        NextFreeTime = json.GetInt("remainingSecond", 0);
		TopViewType = json.GetInt ("topViewType", 0);
		BoxViewType = json.GetInt ("boxViewType", 0);
        Counts = json.GetIntArray( "counts" );
        ConfirmTexture = json.GetString("gachaConfirmBannerName", string.Empty);
        GachaTexture = json.GetString("gachaBannerName", string.Empty);
        BadgeText = json.GetString("badgeText", string.Empty);
    }
}
