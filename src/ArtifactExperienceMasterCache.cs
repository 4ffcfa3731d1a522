/*
 * Holds one row of the artifact experience table as read-only values copied from a table record by
 * makeInstance. The private constructor leaves that factory as the only way to build one.
 */
using System.Diagnostics;

/// <summary>
/// 魔装(ArtifactName)の経験値テーブル用データクラス.
/// ArtifactExperienceTable.csv から、指定行群を生成する
/// </summary>
public class ArtifactExperienceMasterCache {

    public int ExpType { get; private set; }
    public int Level { get; private set; }
    public int TotalExp { get; private set; }

	private ArtifactExperienceMasterCache() {}

    /// <summary>
    /// CSVデータより作成.
    /// </summary>
	public static ArtifactExperienceMasterCache makeInstance(ArtifactExperienceTable.ArtifactExperienceData data) {
		var c = new ArtifactExperienceMasterCache();
		c.ExpType = data.ArtifactExperienceType;
		c.Level = data.Level;
		c.TotalExp = data.ExperienceNum;
		return c;
	}

    /// <summary>
    /// Calls to this method are removed unless the DEBUG_AF_EXP_MASTER_CACHE symbol is defined.
    /// </summary>
    [Conditional("DEBUG_AF_EXP_MASTER_CACHE")]
	private static void _DebugLog(object message) {
		UnityEngine.Debug.Log("<color=lightblue>[AfExpMasterCache]" + message + "</color>");
	}
}
