/*
 * Shows a single tappable banner in the gacha detail list and opens the matching help popup when
 * tapped. The banner type is read from the data on the first initialization. The arena hint is the
 * only type, so its texture and its web-view popup are the only outcomes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartGachaDetailBanner : ListPartGachaDetailBase
{
	public enum AFGachaTopBnrID
	{
		ARENA_HINT = 1
	}

	public enum BannerType
	{
		HINT_ARENA = 1
	}

	[SerializeField]
	private UITexture m_Banner;

	private BannerType m_bannerType;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void InitData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		// A missing "BannerType" entry defaults to the arena hint; a type with no case leaves the
		// texture null and the banner unchanged.
		m_bannerType = UIUtil.GetData<BannerType>(data, "BannerType", BannerType.HINT_ARENA);
		Texture artifactGachaTopTexture = null;
		switch (m_bannerType)
		{
		case BannerType.HINT_ARENA:
			artifactGachaTopTexture = AssetManager.GetArtifactGachaTopTexture(1);
			break;
		}
		if (artifactGachaTopTexture != null)
		{
			m_Banner.mainTexture = artifactGachaTopTexture;
		}
	}

	/// <summary>
	/// Later initializations keep the banner chosen the first time.
	/// </summary>
	protected override void UpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
	}

	/// <summary>
	/// A type without a case does nothing on click.
	/// </summary>
	public void OnClick_Banner()
	{
		Dictionary<string, object> dictionary;
		switch (m_bannerType)
		{
		case BannerType.HINT_ARENA:
			dictionary = new Dictionary<string, object>();
			dictionary.Add("url", Singleton<ArtifactManager>.Instance.GetWebViewURL(ArtifactManager.WebViewId.HINT_ARENA));
			dictionary.Add("title", UIManager.LocalizeTitleKey("ARTIFACT_HELP_ARENA_TITLE"));
			UIManager.ShowModal("PopupArtifactArenaHint", dictionary);
			break;
		}
	}
}
