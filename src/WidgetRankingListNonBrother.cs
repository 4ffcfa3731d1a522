/*
 * When initialized, it sets its texture to the guild manager's recommend header banner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetRankingListNonBrother : UICommonWidget
{

	[SerializeField]
	private UITexture m_texture;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		//ヘッダー
		m_texture.mainTexture = GuildManager.LoadHeaderBanner(GuildManager.HeaderBannerId.RECOMMEND);
	}
}
