/*
 * Holds one gacha history record decoded from a JSON object that packs its values by position into
 * two arrays: "base" for integers and "strs" for strings. IDX_BASE and IDX_STRS give the index of
 * each value. Through MAX they also give the exact length each array must have.
 */
using System.Diagnostics;

//---------------------------------------------------------------------------------------------------
// Arifact Gacha
//---------------------------------------------------------------------------------------------------
/// <summary>
/// Artifactガチャ履歴用データ クラス
/// </summary>
public class ArtifactGachaHistoryData {
    //---------------------------------------------------------------------------------------------------
    // PUBLIC Method
    //---------------------------------------------------------------------------------------------------
    private enum IDX_BASE
    {
        AF_ID = 0,
        MAX,
    }
    private enum IDX_STRS
    {
        GACHA_NAME = 0,
        UNIXTIME,
        MAX,
    }

    public ArtifactGachaHistoryData() {
    }

    /// <summary>
    /// Fields are cleared first so that every early return leaves IsValid false. "base" must hold
    /// exactly one int, the artifact id. "strs" must hold exactly two strings, the gacha name and
    /// the creation time.
    /// </summary>
    public ArtifactGachaHistoryData(JSONObject json) {
        artifactId = 0;
        gachaThemeName = string.Empty;
        createUnixTime = string.Empty;

        if( json.IsEmpty ) return;

        int[] bases = json.GetIntArray("base");
        string[] strs = json.GetStringArray("strs");
        if( bases.Length != (int)IDX_BASE.MAX ) { 
            UnityEngine.Debug.LogError("irregular format base "+ bases.Length);
            return;
        }
        artifactId = bases[(int)IDX_BASE.AF_ID];

        if( strs.Length != (int)IDX_STRS.MAX ) {
            // The id was already copied above, so it is set back to 0 to keep a record with a
            // malformed strs array invalid.
            artifactId = 0;
            UnityEngine.Debug.LogError("irregular format strs "+ strs.Length);
            return;
        }
        gachaThemeName = strs[(int)IDX_STRS.GACHA_NAME];
        createUnixTime = strs[(int)IDX_STRS.UNIXTIME];
    }

    //---------------------------------------------------------------------------------------------------
    // PUBLIC Property
    //---------------------------------------------------------------------------------------------------
    public int artifactId { get; private set; }
    public string gachaThemeName { get; private set; }
    /// <summary>
    /// The creation time stays as the string the server sent; it is not parsed here.
    /// </summary>
    public string createUnixTime { get; private set; }
    public int Order { get; set; }
    public bool IsValid { get { return artifactId > 0; } }

    //---------------------------------------------------------------------------------------------------
    // PRIVATE Method
    //---------------------------------------------------------------------------------------------------
    /// <summary>
    /// use debug only
    /// </summary>
    [Conditional("DEBUG_ARTIFACT_GACHA_HISTORY_DATA")]
	static void _DebugLog(object message) {
		UnityEngine.Debug.Log("<color=lightblue>[AfGachaHistory]" + message + "</color>");
	}
}
