/*
 * Describes one artifact that a gacha can give, read from JSON, together with the ribbon text to
 * show for it. The constructor reads the id, the ribbon type and the ribbon value.
 * SetRibbonMessage then turns those into RibbonMsg according to RIBBON_TYPE.
 */
using System.Diagnostics;

//---------------------------------------------------------------------------------------------------
// Arifact Gacha
//---------------------------------------------------------------------------------------------------
/// <summary>
/// 獲得可Artifactリボン データ クラス
/// </summary>
public class ArtifactGachaGetableData {
    //---------------------------------------------------------------------------------------------------
    // PUBLIC
    //---------------------------------------------------------------------------------------------------
    public enum RIBBON_TYPE {
        NONE = 0,
        NORMAL_MSG_REF = 1,
        NORMAL_DIRECT_MSG = 2,
    }

    //---------------------------------------------------------------------------------------------------
    // PUBLIC Property
    //---------------------------------------------------------------------------------------------------
    public int ArtifactId { get; private set; }
    /// <summary>
    /// RibbonType is kept as a raw int and compared with RIBBON_TYPE by casting. Server values
    /// outside the enum therefore reach the default case.
    /// </summary>
    public int RibbonType { get; private set; }
    public string RibbonVal { get; private set; }
    public string RibbonMsg { get; private set; }
    public int Order { get; set; }
    /// <summary>
    /// A null JSON object or a missing afId leaves ArtifactId at 0, so IsValid is false.
    /// </summary>
    public bool IsValid { get { return ArtifactId > 0; } }

    //---------------------------------------------------------------------------------------------------
    // PUBLIC Method
    //---------------------------------------------------------------------------------------------------

    /// <summary>
    /// use debug only
    /// </summary>
    [Conditional("DEBUG_ARTIFACT_GACHA_GETABLE_DATA")]
	static void _DebugLog(object message) {
		UnityEngine.Debug.Log("<color=lightblue>[AfGachaGetable]" + message + "</color>");
	}

    //---------------------------------------------------------------------------------------------------
    // PRIVATE Method
    //---------------------------------------------------------------------------------------------------
	private ArtifactGachaGetableData() {}

    public ArtifactGachaGetableData(JSONObject json) {
        if( json == null ) { 
            ArtifactId = 0; 
            return; 
        }

        ArtifactId = json.GetInt("afId", 0);
        RibbonType = json.GetInt("ribType", 0);
        RibbonVal = json.GetString("ribVal", string.Empty);
        SetRibbonMessage();
    }

    /// <summary>
    /// Runs after RibbonType and RibbonVal have been set. For NONE or an unknown type RibbonMsg
    /// stays null, and unknown types are also logged as errors.
    /// </summary>
    private void SetRibbonMessage() {
        switch( RibbonType ) {
        case (int)RIBBON_TYPE.NONE:
            break;
        case (int)RIBBON_TYPE.NORMAL_MSG_REF:
            // The value is appended to a fixed prefix to form a localization key. Example: a
            // RibbonVal of "3" looks up ARTIFACT_CAMPAIGN_PICKUP_RIBBON_3.
            string refKey = "ARTIFACT_CAMPAIGN_PICKUP_RIBBON_" + RibbonVal;
            RibbonMsg = UIManager.LocalizeKey(refKey, " ");
            break;
        case (int)RIBBON_TYPE.NORMAL_DIRECT_MSG:
            // The value itself is shown as the message, with no lookup.
            RibbonMsg = RibbonVal;
            break;
        default:
            UnityEngine.Debug.LogError("unsupport RibbonType=" + RibbonType);
            break;
        }
    }
}
