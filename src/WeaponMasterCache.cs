/*
 * Wraps one weapon table entry behind read-only properties for ID, rarity, attribute, equip rules
 * and movie links. makeInstance is the only way to build one, and it keeps the given entry as a
 * reference. Movie URLs are rebuilt on each read by joining a localized base URL with data from
 * the entry. The first-generation weapon name is fetched from WeaponManager on first use and then
 * cached.
 */
using UnityEngine;

/// <summary>
/// (起動中に一度だけ初期化される) 今起動しているゲーム上において不変なマスターデータへの参照
/// 影響範囲はマスターデータリストのキャッシュと連動する
/// </summary>
public class WeaponMasterCache
{
	private WeaponTable.WeaponData m_refWpnData;
	private WeaponGrowthMasterCache	m_refFirstGrowthMaster;		//! 第一世代の育成データ（主に武器名を取っ掛るのに任用

	/// <summary>
	/// The private constructor forces creation through makeInstance, which sets the data reference
	/// every property reads.
	/// </summary>
	private WeaponMasterCache() {}

	/// <summary>
	/// 武器ID
	/// </summary>
	public int WpnId
	{
		get { return m_refWpnData.WeaponId; }
	}

	/// <summary>
	/// レアリティ
	/// </summary>
	public int Rarity
	{
		get { return m_refWpnData.Rarity; }
	}

	/// <summary>
	/// 属性
	/// </summary>
	public int Attribute
	{
		get { return m_refWpnData.Attribute; }
	}

	/// <summary>
	/// ムービーを見るときにアクセスするURLを取得
	/// </summary>
	public string MovieUrl
	{
		get { return MovieBaseUrl + m_refWpnData.MovieUrl; }
	}

	public string MovieFileUrl
	{
		get { return MovieFileBaseUrl + MovieFileParameter(); }
	}

	/// <summary>
	/// 武器装備タイプ
	/// </summary>
	public int EquipType
	{
		get { return m_refWpnData.EquipType; }
	}

	/// <summary>
	/// 武器装備対象クリーチャーの指定値
	/// </summary>
	public int EquipValue
	{
		get { return m_refWpnData.EquipValue; }
	}

	/// <summary>
	/// 武器専用装備対象クリーチャーのID
	/// </summary>
	public int MonsterCategoryId
	{
		get { return m_refWpnData.MonsterCategoryId; }
	}

	/// <summary>
	/// ムービーのURLがあるか否か
	/// </summary>
	public bool IsValidMovieUrl
	{
		get { return !string.IsNullOrEmpty(m_refWpnData.MovieUrl); }
	}

	/// <summary>
	/// ムービーの動画URLがあるか否か
	/// </summary>
	public bool IsValidMovieFileUrl
	{
		// This is true only when the entry's MovieUrl has text after its first '=' sign. The split
		// runs again on each read.
		get { return !string.IsNullOrEmpty(MovieFileParameter()); }
	}

	/// <summary>
	/// ベースとなるURL
	/// </summary>
	private string MovieBaseUrl
	{
		get { return UIManager.LocalizeKey("MOVIE_BASE_URL", string.Empty); }
	}

	/// <summary>
	/// ムービーファイルのベースとなるURL
	/// </summary>
	private string MovieFileBaseUrl
	{
		get { return UIManager.LocalizeKey("MOVIE_FILE_BASE_URL", string.Empty); }
	}

	/// <summary>
	/// ムービーファイル取得で必要なパラメータを取得
	/// </summary>
	private string MovieFileParameter()
	{
		// The entry's MovieUrl must not be null. With "a=b12" the parts are "a" and "b12", giving
		// "b12.mp4". With no '=' the result is empty, and with several '=' signs only the text
		// between the first and second is used.
		var params_ary = this.m_refWpnData.MovieUrl.Split(new[] { '=' });
		if (params_ary.Length < 2)
		{
			return string.Empty;
		}
		return params_ary[1] + ".mp4";
	} // MovieFileParameter()

	/// <summary>
	/// 第一世代の名前
	/// </summary>
	public string FirstWpnName
	{
		get
		{
			// Only a successful lookup is cached. If WeaponManager finds no first-generation
			// record, each read queries it again and returns an empty string.
			if (this.m_refFirstGrowthMaster == null)
			{
				this.m_refFirstGrowthMaster = Singleton<WeaponManager>.Instance.GetWeaponGrowthMasterFirst(WpnId);
				if (this.m_refFirstGrowthMaster == null) { return string.Empty; }
			}

			return this.m_refFirstGrowthMaster.WpnName;
		}
	} // FirstWpnName

	/// <summary>
	/// 武器装備タイプ
	/// </summary>
	public enum EQUIP_TYPE
	{
		FORM		= 1,	//! 形態
		DESIGNATED	= 2,	//! 指定
		RACE		= 3,	//! 種族
		ATTRIBUTE	= 4,	//! 属性
		FREE		= 5,	//! フリー
	}

	//----------------------------------------------------------------------

	public static WeaponMasterCache makeInstance(WeaponTable.WeaponData data)
	{
		var instance = new WeaponMasterCache();

		instance.m_refWpnData = data;

		return instance;
	}

	/// <summary>
	/// Calls to _DebugLog are removed at build time unless the DEBUG_WPN_MASTER_CACHE symbol is
	/// defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_WPN_MASTER_CACHE")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=#e6add8ff>[WpnMasterCache] " + message + "</color>");
	}
}
