/*
 * Builds the extra artifact and weapon rewards from one JSON response and hands them out one at a
 * time. CreateExtraRewardsByJson is the only way to get an instance; it fills the lists in JSON
 * order, records each item's index in Order, and collects asset bundle info for weapons.
 * NextArtifact and NextWeapon then walk the lists with separate cursors. MergeAssetBundleInfo
 * copies the collected bundle info into a UserTemporary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class ExtraRewardOverall
{
	/// <summary>
	/// Cursors for NextArtifact and NextWeapon; they start at 0, only move forward and are never
	/// reset.
	/// </summary>
	private int m_idxArtifact;

	private int m_idxWeapon;

	public List<ExtraRewardArtifact> artifactList
	{
		get;
		private set;
	}

	public List<ExtraRewardWeapon> weaponList
	{
		get;
		private set;
	}

	/// <summary>
	/// Keyed by bundle file name; created when either reward list is present, but only weapons add
	/// entries.
	/// </summary>
	public Dictionary<string, AssetBundleVersionInfo> assetInfoList
	{
		get;
		private set;
	}

	private ExtraRewardOverall()
	{
		m_idxArtifact = 0;
		m_idxWeapon = 0;
	}

	public static ExtraRewardOverall CreateExtraRewardsByJson(JSONObject json)
	{
		if (json == null)
		{
			return null;
		}
		ExtraRewardOverall extraRewardOverall = new ExtraRewardOverall();
		JSONObject jSONObject = json.GetJSONObject("extPrizeArtifacts");
		// A missing or empty node leaves artifactList null, not empty.
		if (jSONObject != null && !jSONObject.IsEmpty)
		{
			extraRewardOverall.artifactList = new List<ExtraRewardArtifact>();
			if (extraRewardOverall.assetInfoList == null)
			{
				extraRewardOverall.assetInfoList = new Dictionary<string, AssetBundleVersionInfo>();
			}
			int count = jSONObject.Count;
			for (int i = 0; i < count; i++)
			{
				ExtraRewardArtifact extraRewardArtifact = new ExtraRewardArtifact(jSONObject[i]);
				extraRewardArtifact.Order = i;
				extraRewardOverall.artifactList.Add(extraRewardArtifact);
			}
		}
		JSONObject jSONObject2 = json.GetJSONObject("extPrizeWeapons");
		if (jSONObject2 != null && !jSONObject2.IsEmpty)
		{
			extraRewardOverall.weaponList = new List<ExtraRewardWeapon>();
			if (extraRewardOverall.assetInfoList == null)
			{
				extraRewardOverall.assetInfoList = new Dictionary<string, AssetBundleVersionInfo>();
			}
			int count2 = jSONObject2.Count;
			for (int j = 0; j < count2; j++)
			{
				ExtraRewardWeapon extraRewardWeapon = new ExtraRewardWeapon(jSONObject2[j]);
				extraRewardWeapon.Order = j;
				extraRewardOverall.weaponList.Add(extraRewardWeapon);
				// Each weapon's bundle hash, version and id give one bundle entry; a later weapon
				// with the same file name overwrites the earlier entry.
				response_GET_ASSET_BUNDLE_INFO_ITEM response_GET_ASSET_BUNDLE_INFO_ITEM = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateWeapon(extraRewardWeapon.abHashMedium, extraRewardWeapon.abVersion, extraRewardWeapon.afterWeaponId);
				AssetBundleVersionInfo assetBundleVersionInfo = response_GET_ASSET_BUNDLE_INFO_ITEM.CreateAssetBundleVersionInfo();
				extraRewardOverall.assetInfoList[assetBundleVersionInfo.FileName] = assetBundleVersionInfo;
			}
		}
		// Null when neither node had entries, so callers test for null rather than for empty
		// lists.
		if (extraRewardOverall.artifactList == null && extraRewardOverall.weaponList == null)
		{
			return null;
		}
		return extraRewardOverall;
	}

	/// <summary>
	/// Returns the next artifact and advances the cursor; null when there were none or all were
	/// handed out, so with two artifacts the third call returns null.
	/// </summary>
	public ExtraRewardArtifact NextArtifact()
	{
		if (artifactList == null || artifactList.Count <= m_idxArtifact)
		{
			return null;
		}
		ExtraRewardArtifact result = artifactList[m_idxArtifact];
		m_idxArtifact++;
		return result;
	}

	/// <summary>
	/// Same cursor scheme for weapons, independent of the artifact cursor.
	/// </summary>
	public ExtraRewardWeapon NextWeapon()
	{
		if (weaponList == null || weaponList.Count <= m_idxWeapon)
		{
			return null;
		}
		ExtraRewardWeapon result = weaponList[m_idxWeapon];
		m_idxWeapon++;
		return result;
	}

	/// <summary>
	/// Keys already in the temporary dictionary keep their value; only new file names are added.
	/// The dictionary is created even when ero carries no bundle info.
	/// </summary>
	public static void MergeAssetBundleInfo(ExtraRewardOverall ero, UserTemporary temporary)
	{
		if (ero == null)
		{
			return;
		}
		if (temporary.m_oDictAssetBundleInfo == null)
		{
			temporary.m_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();
		}
		if (ero.assetInfoList != null)
		{
			foreach (string key in ero.assetInfoList.Keys)
			{
				if (!temporary.m_oDictAssetBundleInfo.ContainsKey(key))
				{
					temporary.m_oDictAssetBundleInfo.Add(key, ero.assetInfoList[key]);
				}
			}
		}
	}

	/// <summary>
	/// Calls are dropped unless DEBUG_EXTRA_REWARD_OVERALL is defined.
	/// </summary>
	[Conditional("DEBUG_EXTRA_REWARD_OVERALL")]
	private static void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=lightblue>[ExtRwdOverall]" + message + "</color>");
	}
}
