/*
 * Shows a swipeable carousel of campaign banners and opens the matching page when the current
 * banner is tapped. Initialize takes the CampaignList option and hides the widget when that option
 * is missing, of another type or empty. The carousel itself is built only when SetupBanner is
 * called. SetupBanner hands SwipeRotation the item count and BannerSwipeUpdate, which fills each
 * banner slot with its campaign's texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetBrotherCampaignBanner : UICommonWidget
{
	[SerializeField]
	private SwipeRotation m_swipeRotation;
	[SerializeField]
	private UIPanel m_arrowPanel;
	[SerializeField]
	private UIPanel m_wrapPanel;

	private List<CampaignListItem> m_campaignData = new List<CampaignListItem>();	

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// The type check means a wrong value hides the widget instead of throwing.
		if( data.ContainsKey( "CampaignList" ) && data["CampaignList"] is List<CampaignListItem> )
		{
			m_campaignData = data["CampaignList"] as List<CampaignListItem>;
		}
		else
		{
			this.gameObject.SetActive( false );
			return;
		}

		if( m_campaignData.Count == 0 )
		{
			this.gameObject.SetActive( false );
			return;
		}

		initUI();
	}

	private void initUI()
	{

	}

	/// <summary>
	/// バナー生成処理
	/// </summary>
	public void SetupBanner()
	{
		if( m_campaignData == null || m_campaignData.Count == 0 )
		{
			this.gameObject.SetActive( false );
			return;
		}

		//  アニメーション時に手前に楽に行くようにswipeRotaーpanelのdepthの調整 
		UIPanel swipeRotaPanel = m_swipeRotation.gameObject.GetComponent<UIPanel>();
		UIPanel overlapPanel = m_wrapPanel;

		if( swipeRotaPanel != null && overlapPanel != null )
		{
			// Carousel at wrap depth + 1 and arrows at + 2, so a wrap depth of 10 gives 11 and 12.
			swipeRotaPanel.depth = overlapPanel.depth + 1;
		}
		if( m_arrowPanel != null && overlapPanel != null )
		{
			m_arrowPanel.depth = overlapPanel.depth + 2;
		}
		
		// The item count and update callback are supplied before the carousel is initialized.
		m_swipeRotation.SetDataTotal( m_campaignData.Count );
		m_swipeRotation.SetUpdateFunction( BannerSwipeUpdate );
		m_swipeRotation.Initialize();
	}

	/// <summary>
	/// バナー切り替え時の画像をセットする
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="gObj">G object.</param>
	/// <param name="centerIndex">Center index.</param>
	private void BannerSwipeUpdate( int index, GameObject gObj, int centerIndex )
	{
		Transform content = gObj.transform.FindChild( "CampaignBanner" );
		if( content != null )
		{
			Texture bannerTex = m_campaignData[index].GetCampaignTexture();
			UIUtil.UITexture_SetTexture( content.gameObject, bannerTex );
		}
	}

	/// <summary>
	/// Picks one action by priority. A brother-mission campaign opens the guild hint popup.
	/// Otherwise, a campaign with a web view path opens in a web window, with the path appended to
	/// the API base path. Otherwise, a positive information id opens that entry. An out-of-range
	/// index or a null item does nothing.
	/// </summary>
	public void OnTapBaner()
	{
		int nowIndex = m_swipeRotation.GetCurrentDataIndex();
		if( m_campaignData.Count <= nowIndex ) { return; }

		CampaignListItem campaign = m_campaignData[nowIndex];
		if( campaign == null ) { return; }

		if( campaign.type == (int)masterDataManager.CampaignType.BROTHER_MISSION )
		{
			Dictionary<string,object> wData = new Dictionary<string,object>();
			wData.Add("route" , PopupBrotherHint.BeforeRoute.Brother);
			UIManager.ShowModal( "PopupGuildHint" , wData );
		}
		else if( !string.IsNullOrEmpty( campaign.GetWebViewUrl() ) )
		{
			string url = APIAgent.Instance.GetUrlBasePath() + campaign.GetWebViewUrl();
			Dictionary<string,object> wData = new Dictionary<string,object>();
			wData.Add( "url", url );
	        wData.Add("title", UIManager.LocalizeKey( "FRIEND_CAMPAIGN_TITLE" ));
			UIManager.ShowModal( "ModalWebWindow", wData, (x)=>{} );
		}
		else if( campaign.GetInformationId() > 0 )
		{
			Debug.LogWarning( "informationid : " + campaign.GetInformationId() );
			int id = campaign.GetInformationId();
			Dictionary<string,object> wData = new Dictionary<string, object>();
			// Linear search where only the first match is used. The popup receives the entry's
			// position in informationListItems, not its id.
			for( int i = 0; i < masterDataManager.Instance.userEtcData.informationListItems.Length; ++i )
			{
				if( masterDataManager.Instance.userEtcData.informationListItems[i].InformationId == id )
				{
					if( campaign.type == (int)masterDataManager.CampaignType.BROTHER_MISSION )
					{
						wData.Add( "index", i );
						// 兄弟の依頼バナー用のメニューボタン表示フラグ 
						if( m_data.ContainsKey("ShowMissionListButton") )
						{
							wData.Add( "ShowMissionListButton", true );
						}
						UIManager.ShowModal( "PopupWebBrotherDailyMission", wData );
					}
					else
					{
						wData.Add( "index", i );
						UIManager.ShowModal( "PopupNewsInfo", wData );
					}
					break;
				}
			}
		}
	}

	public UIPanel GetBanerPanel()
	{
		return m_wrapPanel;
	}
}
