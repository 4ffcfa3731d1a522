using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One campaign of the campaign list reply, keyed by its type. The campaign's own parameters come
/// as a table of strings ("setting") that each screen reads by key.
/// </summary>
public class CampaignListItem
{
	// キャンペーン種別（campaignList のキー）
	public enum CAMPAIGN_TYPE
	{
		FOUNTAIN_BONUS_CAMPAIGN,
		LIFE_COST_DOWN_CAMPAIGN,
		METAL_PARADISE,
		STAGE_FORCE_OPEN_FREE,
		STAGE_FORCE_OPEN_GUILD,
		STAGE_FORCE_OPEN_DISCOUNT,
		BROTHER_MAKE_MISSION,
		BROTHER_GROWTH_CAMPAIGN,
		BROTHER_DROP_BONUS,
		BROTHER_DAILY_MISSION,
		STAGE_FORCE_OPEN_REPAYMENT,
		DROP_UP_CAMPAIGN,
		EXP_UP_CAMPAIGN,
		KAKUSEI_CAMPAIGN,
	}

	// シングル・マルチの対象
	public enum MULTI_FLAG
	{
		SINGLE_AND_MULTI,
		SINGLE_ONLY,
		MULTI_ONLY,
	}

	private const string TUTORIAL_PREFS_KEY = "CampaignTutorial_{0}_{1}";

	public int campaignId;
	public int type;
	public int typeCnt;
	public int OpenTime;
	public int CloseTime;
	public int remainSec;
	public Dictionary<string, string> setting = new Dictionary<string, string>();

	private string m_bannerPath = string.Empty;
	private string m_bannerUrl = string.Empty;
	private Texture m_bannerTexture;
	private bool m_bannerRequested;

	public CampaignListItem(JSONObject json)
	{
		campaignId = json.GetInt("campaignId", 0);
		type = json.GetInt("type", 0);
		typeCnt = json.GetInt("typeCnt", 0);
		OpenTime = json.GetInt("openTime", 0);
		CloseTime = json.GetInt("closeTime", 0);
		remainSec = json.GetInt("remainSec", 0);
		JSONObject settingJson = json.GetJSONObject("setting");
		if (settingJson != null && !settingJson.IsNull && settingJson.keys != null)
		{
			setting = settingJson.ToDictionary();
		}
		JSONObject banner = json.GetJSONObject("assetbundle");
		if (banner != null && !banner.IsNull)
		{
			m_bannerPath = banner.GetString("assetbundlePath", string.Empty);
			m_bannerUrl = banner.GetString("accessPath", string.Empty);
		}
	}

	/// <summary>
	/// A campaign counts until its close time has passed.
	/// </summary>
	public bool IsValid
	{
		get { return CloseTime <= 0 || UIUtil.UtcNowTime < CloseTime; }
	}

	public string GetSetting(string key, string defaultValue = "")
	{
		if (setting != null && setting.ContainsKey(key))
		{
			return setting[key];
		}
		return defaultValue;
	}

	/// <summary>
	/// A comma separated setting as numbers, e.g. "3,5,8"; null when the key is absent.
	/// </summary>
	public int[] GetIntArray(string key)
	{
		string value = GetSetting(key, null);
		if (value == null)
		{
			return null;
		}
		List<int> list = new List<int>();
		foreach (string s in value.Split(','))
		{
			int n;
			if (int.TryParse(s.Trim(), out n))
			{
				list.Add(n);
			}
		}
		return list.ToArray();
	}

	public int GetInformationId()
	{
		int id = 0;
		int.TryParse(GetSetting("informationId", "0"), out id);
		return id;
	}

	public string GetWebViewUrl()
	{
		return GetSetting("webViewUrl", string.Empty);
	}

	public MULTI_FLAG GetMultiplayAvailabilty()
	{
		int flag = 0;
		int.TryParse(GetSetting("multiFlg", "0"), out flag);
		return (MULTI_FLAG)flag;
	}

	/// <summary>
	/// The campaign's whole open span in seconds.
	/// </summary>
	public int GetEventOpenTotalSeconds()
	{
		return CloseTime - OpenTime;
	}

	public bool HasBannerImage()
	{
		return !string.IsNullOrEmpty(m_bannerPath);
	}

	/// <summary>
	/// The banner, or null while it is still being fetched; the first call starts the download.
	/// </summary>
	public Texture GetCampaignTexture()
	{
		if (m_bannerTexture == null && HasBannerImage() && !m_bannerRequested)
		{
			m_bannerRequested = true;
			DownloadManager.Instance.StartDownloadRawImage(m_bannerPath, m_bannerUrl, m_bannerPath, delegate()
			{
				m_bannerTexture = AssetManager.LoadTexture(m_bannerPath, 1, 1, TextureFormat.RGBA4444, false, false);
			});
		}
		return m_bannerTexture;
	}

	// チュートリアル表示済みの回（typeCnt）を端末に保存
	public bool IsSameCampaignTutorialValue(int value, int slot)
	{
		return PlayerPrefs.GetInt(string.Format(TUTORIAL_PREFS_KEY, type, slot), -1) == value;
	}

	public void SetCampaignTutorialValue(int value, int slot)
	{
		PlayerPrefs.SetInt(string.Format(TUTORIAL_PREFS_KEY, type, slot), value);
		PlayerPrefs.Save();
	}
}
