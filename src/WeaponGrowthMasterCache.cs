/*
 * Wraps one row of the weapon growth table and exposes its fields as read-only properties;
 * instances are created only through makeInstance. The matching skill record is fetched from
 * WeaponManager by SkillId on the first read of SkillMaster and reused after that.
 */
using UnityEngine;

public class WeaponGrowthMasterCache
{
	private WeaponActionSkillMasterCache m_refWpnSkillMaster;
	private WeaponGrowthTable.WeaponGrowthData		m_refWpnGrowthData;
	private WeaponGrowthMasterCache() { }

	/// <summary>
	/// Each getter reads the wrapped row, so makeInstance must receive a non-null row or every
	/// property read throws.
	/// </summary>
	public int				WpnGrowthId				{ get{ return m_refWpnGrowthData.WeaponGrowthId;		} }				/// <summary> 武器成長ID </summary>
	public int				WpnId					{ get{ return m_refWpnGrowthData.WeaponId;				} }				/// <summary> 武器ID </summary>
	public int				Soul					{ get{ return m_refWpnGrowthData.Soul;					} }				/// <summary> 伝奇武器ソウル（走った度数）</summary>
	public string			WpnName					{ get{ return m_refWpnGrowthData.WeaponName;			} }				/// <summary> 武器名 </summary>
	public int				SkillId					{ get{ return m_refWpnGrowthData.WeaponSkillId;			} }				/// <summary> 武器スキルID </summary>
	public int				AbilityId				{ get{ return m_refWpnGrowthData.AbilityId;				} }				/// <summary> 武器アビリティID </summary>
	public int				ImageId					{ get{ return m_refWpnGrowthData.ImgId;					} }				/// <summary> 画像ID </summary>
	/// <summary>
	///	武器アイコンスキル内容 
	/// </summary>
	/// <value>スキル内容とか</value>
	public WeaponActionSkillMasterCache SkillMaster
	{
		get
		{
			// Only a non-null result is cached; if the lookup returns null, every later read
			// queries WeaponManager again.
			if (m_refWpnSkillMaster == null)
			{
				// 一度取得したら使いまわす
				m_refWpnSkillMaster = Singleton<WeaponManager>.Instance.GetWeaponSkillMaster(SkillId);
			}
			return m_refWpnSkillMaster;
		}
	}

	public static WeaponGrowthMasterCache makeInstance(WeaponGrowthTable.WeaponGrowthData data)
	{
		WeaponGrowthMasterCache wpnGrowthMasterCache = new WeaponGrowthMasterCache();
		wpnGrowthMasterCache.m_refWpnGrowthData = data;
		return wpnGrowthMasterCache;
	}

	[System.Diagnostics.Conditional("DEBUG_WPN_GROWTH_MASTER_CACHE")]
	private static void _DebugLog(object message)
	{
		Debug.Log("<color=#e6add8ff>[WpnGrowthMasterCache] " + message + "</color>");
	}
}
