/*
 * Shows one present campaign, picked by the "campaignId" entry, in a web-capable modal. It fills
 * the period label, loads the header and main images (downloading them when paths are given), lays
 * out the reward slots and chooses which action buttons appear. An accept tap runs a chain of API
 * calls: a campaign log call, then either a retweet web view or a direct receive call, and on a
 * status-1 success a claim of the matching present. m_campaignState is shared across these
 * asynchronous steps: the accept and information taps run only in FREE, and Hide does nothing
 * while it is API.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModalPresentCampaign : ModalWebWindow
{
	/// <summary>
	/// Progress of the accept flow: FREE is idle, API means a request is in flight and Hide is
	/// ignored, TWITTER means the retweet web view was opened.
	/// </summary>
	enum CampaignState
	{
		FREE,
		TWITTER,
		API,
	}

	/// <summary>
	/// File names passed to the download manager for the header and main images.
	/// </summary>
	const string skHeaderTextureName = "PresentCampaignHeader";
	const string skMainTextureName = "PresentCampaignMain";
	
	[SerializeField]
	GameObject m_singleBox = null;
	
	[SerializeField]
	GameObject m_smallBox = null;
	
	[SerializeField]
	GameObject m_largeBox = null;
	
	[SerializeField]
	GameObject[] m_singleBoxObjects = null;
	
	[SerializeField]
	GameObject[] m_smallBoxObjects = null;
	
	[SerializeField]
	GameObject[] m_largeBoxObjects = null;
	
	[SerializeField]
	UITexture m_headerBG = null;
	
	[SerializeField]
	UITexture m_mainImage = null;
	
	[SerializeField]
	UIPanel m_mainPanel = null;
	
	[SerializeField]
	UIPanel m_scrollBarPanel = null;
	
	[SerializeField]
	UILabel m_eventTime = null;
	
	[SerializeField]
	UILabel m_postTime = null;
	
	[SerializeField]
	GameObject m_acceptButton = null;
	
	[SerializeField]
	GameObject m_acceptButtonWithHelp = null;
	
	[SerializeField]
	GameObject m_requirementButton = null;
	
	[SerializeField]
	GameObject m_infoBtn = null;
	
	[SerializeField]
	UISlider m_sliderBar = null;

	CampaignState m_campaignState;
	
	/// <summary>
	/// The campaign on show; it is looked up once in Initialize and set to null at the end of
	/// ReTweetSuccess, so the handlers that run later check it first.
	/// </summary>
	PresentCampaignItem m_presentItem = null;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Every accept flow starts from FREE; OnButtonTap ignores taps in any other state.
		m_campaignState = CampaignState.FREE;

		// The scroll content panel and the scroll bar panel get depths relative to the parent
		// window, with the bar one level above the content.
		SetPanelDepthByParent(m_mainPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 2);

		// A missing key gives -1, which is passed to GetCampaign as is; a null result hides the
		// window at once.
		int campaignId = UIUtil.GetData<int>(data, "campaignId", -1);

		// With no campaign list loaded, none of the labels, images or buttons are filled in.
		if (masterDataManager.Instance.presentCampaign != null)
		{
			PresentCampaign presentCampaign = masterDataManager.Instance.presentCampaign;
			m_presentItem = presentCampaign.GetCampaign(campaignId);

			if (m_presentItem != null)
			{
				m_eventTime.text = m_presentItem.GetFromToTime();

				DownloadHeaderImage();
				SetupRewardItems();
				DownloadMainImage();

				SetupButtons();

				// The force pop waits for the open animation; see WaitForAnimation.
				StartCoroutine(WaitForAnimation());
			}
			else
			{
				base.Hide();
			}
		}
	}

	/// <summary>
	/// Waits one frame, then frame by frame until IsAnimationPlaying is false, then one more frame
	/// before ShowForcePop runs.
	/// </summary>
	IEnumerator WaitForAnimation()
	{
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();

		ShowForcePop();
	}

	void ShowForcePop()
	{
		if (m_presentItem != null)
		{
			if (m_presentItem.CheckForcePop())
			{
				// The campaign id is saved before the information window opens.
				m_presentItem.SaveForcePopCampaignId();
				PopupInfoemation();
			}
		}
	}
	
	public void OnTapInformationBtn()
	{
		if (m_campaignState != CampaignState.FREE)
		{
			return;
		}
		
		if (m_presentItem == null)
		{
			return;
		}
		
		PopupInfoemation();
	}
	
	/// <summary>
	/// Opens the information window only for a positive InformationId; 0 or a negative id stops
	/// after the log line.
	/// </summary>
	private void PopupInfoemation()
	{
		if( m_presentItem == null )
		{
			return;
		}

		Debug.LogWarning("informationid : " + m_presentItem.InformationId );

		int title101Id = m_presentItem.InformationId;
		if (title101Id > 0)
		{
			Dictionary<string, object> dat = new Dictionary<string, object>();
			UIUtil.OpenInformationWindow(title101Id, dat);
		}
	}

	void SetupButtons()
	{
		if (m_presentItem != null)
		{
			if ( UIUtil.HasInformation(m_presentItem.InformationId) == true )
			{
				m_infoBtn.SetActive(true);
			}
			else
			{
				m_infoBtn.SetActive(false);
			}	
			
			// A mission that exists and is not cleared shows only the requirement button; a null
			// mission counts as met and shows an accept button instead.
			Mission mission = MissionManager.GetMissionByMissionID((EventData.EVENT_TYPE)m_presentItem.RequiredMissionType, m_presentItem.RequiredMissionId);
			if (mission != null && !mission.IsClear)
			{
				m_acceptButton.SetActive(false);
				m_acceptButtonWithHelp.SetActive(false);
				m_requirementButton.SetActive(true);
			}
			else
			{
				m_requirementButton.SetActive(false);
				
				// A non-empty HelpURL selects the accept button that has a help link;
				// OnClick_HelpButton opens that URL.
				if (!string.IsNullOrEmpty(m_presentItem.HelpURL))
				{
					m_acceptButtonWithHelp.SetActive(true);
					m_acceptButton.SetActive(false);
				}
				else
				{
					m_acceptButtonWithHelp.SetActive(false);
					m_acceptButton.SetActive(true);
				}
			}
		}
		else
		{
			Debug.LogWarning("m_presentItem is null");
			
			m_infoBtn.SetActive(false);
		}
	}

	void DownloadHeaderImage()
	{
		// If either path is null, nothing is downloaded and the image is drawn at once, but only
		// if it already exists locally. Otherwise DrawHeaderImage runs as the download's
		// completion callback.
		if (m_presentItem.HeaderAssetbundlePath == null || m_presentItem.HeaderAccessPath == null)
		{
			DrawHeaderImage();
		}
		else
		{
			Action complete = new Action(DrawHeaderImage);
			string fileName = skHeaderTextureName;
			DownloadManager.Instance.StartDownloadRawImage(m_presentItem.HeaderAssetbundlePath, m_presentItem.HeaderAccessPath, fileName, complete);
		}
	}

	void DrawHeaderImage()
	{
		if (m_presentItem != null && AssetManager.IsImageExists(m_presentItem.HeaderAssetbundlePath))
		{
			m_headerBG.mainTexture = AssetManager.LoadTexture(m_presentItem.HeaderAssetbundlePath, 1, 1, TextureFormat.RGBA4444, false, false);
		}
	}

	void DownloadMainImage()
	{
		// Same rule as the header: with both paths set, DrawMainImage waits for the download;
		// otherwise it runs now.
		if (m_presentItem.RetweetAssetbundlePath == null || m_presentItem.RetweetAccessPath == null)
		{
			DrawMainImage();
		}
		else
		{
			Action complete = new Action(DrawMainImage);
			string fileName = skMainTextureName;
			DownloadManager.Instance.StartDownloadRawImage(m_presentItem.RetweetAssetbundlePath, m_presentItem.RetweetAccessPath, fileName, complete);
		}
	}

	void DrawMainImage()
	{
		if (m_presentItem != null && AssetManager.IsImageExists(m_presentItem.RetweetAssetbundlePath))
		{
			m_mainImage.mainTexture = AssetManager.LoadTexture(m_presentItem.RetweetAssetbundlePath, 1, 1, TextureFormat.RGBA4444, false, false);
			int height = m_mainImage.mainTexture.height;
			int width = m_mainImage.mainTexture.width;
			// The widget keeps its width and takes its height from the texture's aspect ratio. For
			// example, an 800x450 texture gives a factor of about 1.78, and a 600-wide widget
			// becomes (int)(600 / 1.78) = 337 high.
			float factor = (float)width / (float)height;

			int actual = m_mainImage.width;

			int calc = (int)(actual / factor);
			m_mainImage.height = calc;

			// The slider is reset to 0 because the scrollable height has just changed.
			m_sliderBar.value = 0.0f;
		}
	}

	/// <summary>
	/// An empty reward list leaves the three boxes as they are. A false rewardItemViewFlg hides all
	/// three. Otherwise 1 reward uses the single box, 2 use the small box, and 3 or more use the
	/// large box. Rewards are then written in order into that box's slot objects.
	/// </summary>
	void SetupRewardItems()
	{
		if (m_presentItem != null && m_presentItem.RewardItems.Count > 0)
		{
			GameObject[] rewardObjList = null;

			if (!m_presentItem.rewardItemViewFlg)
			{
				m_singleBox.SetActive(false);
				m_smallBox.SetActive(false);
				m_largeBox.SetActive(false);
			}
			else
			{
				if (m_presentItem.RewardItems.Count == 1)
				{
					rewardObjList = m_singleBoxObjects;

					// The box toggles run only when the chosen box is assigned, but its slot array
					// is still filled.
					if (m_singleBox)
					{
						m_singleBox.SetActive(true);
						m_smallBox.SetActive(false);
						m_largeBox.SetActive(false);
					}
				}
				else if (m_presentItem.RewardItems.Count == 2)
				{
					rewardObjList = m_smallBoxObjects;

					if (m_smallBox)
					{
						m_singleBox.SetActive(false);
						m_smallBox.SetActive(true);
						m_largeBox.SetActive(false);
					}
				}
				else
				{
					rewardObjList = m_largeBoxObjects;

					if (m_largeBox)
					{
						m_singleBox.SetActive(false);
						m_smallBox.SetActive(false);
						m_largeBox.SetActive(true);
					}
				}
			}

			int k = 0;
			
			if (m_presentItem.rewardItemViewFlg)
			{
				for (int i = 0; i < m_presentItem.RewardItems.Count; i++)
				{
					// k rises together with i, so rewards past the slot array's length are
					// dropped. For example, 5 rewards and 4 large slots show the first 4.
					if (k >= 0 && k < rewardObjList.Length)
					{
						SetupObject(rewardObjList[k], k + 1, m_presentItem.RewardItems[i]);
						k++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Finds the slot's children by name, shows them, and writes the title, the message and
	/// AssetNum with group separators ("n0": 12345 becomes "12,345" in an English culture). It then
	/// shows the icon child for AssetCategoryId; unknown categories show only the text and the "x".
	/// </summary>
	void SetupObject(GameObject obj, int index, PresentCampaignReward data)
	{
		obj.transform.FindChild("Reward_name").gameObject.SetActive(true);
		obj.transform.FindChild("Reward_name").GetComponent<UILabel>().text = data.Title;
		
		obj.transform.FindChild("Reward_info").gameObject.SetActive(true);
		obj.transform.FindChild("Reward_info").GetComponent<UILabel>().text = data.Message;

		obj.transform.FindChild("Reward_number").gameObject.SetActive(true);
		obj.transform.FindChild("Reward_number").GetComponent<UILabel>().text = data.AssetNum.ToString("n0");

		obj.transform.FindChild("Reward_X").gameObject.SetActive(true);

		switch(data.AssetCategoryId)
		{
		case 2://Tresure
			{
				// This and the mana case show a fixed child only if it exists; no texture is set.
				UnityEngine.Transform t = obj.transform.FindChild("Reward_crystal");
				if (t != null)
				{
					t.gameObject.SetActive(true);
				}
				break;
			}
		case 4://Reward_mana
			{
				UnityEngine.Transform t = obj.transform.FindChild("Reward_mana");
				if (t != null)
				{
					t.gameObject.SetActive(true);
				}
				break;
			}
		case 9:// Event Item
			{
				obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
				TreasureEventInfo.SetEventItemTexture(data.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
				break;
			}
		case 1:// Monster
			{
				UnityEngine.Transform t = obj.transform.FindChild("Reward_border");

				if (t != null)
				{
					t.gameObject.SetActive(true);
				}

				obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
				MonsterManager.SetMonsterIconTexture(data.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>(), 0);
				break;
			}
		case 12: //common Evolution Materials
			{
				obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
				MonsterManager.SetEvolutionMaterialIconTexture(data.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
				break;
			}
		case 11://Item
			{
				obj.transform.FindChild("Reward_obj").gameObject.SetActive(true);
				UserItemData.SetItemTexture(data.AssetValue, obj.transform.FindChild("Reward_obj").GetComponent<UITexture>());
				break;
			}
		case 13:// Stone
			{
				// The stone image is drawn only when the Reward_Stone child exists; the rank and
				// tribe come from the master data entry for AssetValue.
				var reward_stone = obj.transform.FindChild("Reward_Stone");
				if (reward_stone != null)
				{
					reward_stone.gameObject.SetActive(true);
					MonsterEvolutionPieceTable.MonsterEvolutionPieceData stoneData = MasterDataAssets.GetMonsterStone(data.AssetValue);
					UITexture icon = obj.transform.FindChild("Reward_Stone/Reward_Tribe").GetComponent<UITexture>();
					icon.gameObject.SetActive(true);

					MonsterManager.SetStoneImage(stoneData.Rank, stoneData.Tribe, reward_stone.GetComponent<UISprite>(), icon);
				}

				break;
			}
		case 14://Seed
			{
				var reward_seed = obj.transform.FindChild("Reward_Seed");

				if (reward_seed != null)
				{
					reward_seed.gameObject.SetActive(true);

					MonsterSoulPieceTable.MonsterSoulPieceData seedData = MasterDataAssets.GetMonsterSeed(data.AssetValue);
					UISprite seedSprite = reward_seed.GetComponent<UISprite>();
					UISprite attributeSprite = obj.transform.FindChild("Reward_Seed/Reward_Attribute").GetComponent<UISprite>();
					UITexture icon = obj.transform.FindChild("Reward_Seed/Reward_TribeSeed").GetComponent<UITexture>();

					MonsterManager.SetSeedImage(
						seedData.Rank
						,seedData.Attribute
						,seedData.Tribe
						,seedSprite
						,attributeSprite
						,icon);
				}
				
				break;
			}
		case 20: //Berry
			{
				var reward_seed = obj.transform.FindChild("Reward_Seed");
				
				if (reward_seed != null)
				{
					reward_seed.gameObject.SetActive(true);
					MonsterSoulBerryTable.MonsterSoulBerryData berryData = MasterDataAssets.GetMonsterBerry(data.AssetValue);
					UISprite berrySprite = reward_seed.GetComponent<UISprite>();
					UISprite attributeSprite = obj.transform.FindChild("Reward_Seed/Reward_Attribute").GetComponent<UISprite>();
					UITexture icon = obj.transform.FindChild("Reward_Seed/Reward_TribeSeed").GetComponent<UITexture>();

					UILabel addNum = obj.transform.FindChild("Reward_Seed/SoulAddNum").GetComponent<UILabel>();
					if (addNum)
					{
						string text = string.Empty;
						// The berry shows an amount label instead of a count. With a soul limit of
						// 100, a Soul of 99 or more shows the MAX text, and a Soul of 40 shows
						// "+40" in the fallback format.
						if (berryData.Soul >= masterDataManager.Instance.getSoulLimit(0) - 1)
						{
							text = UIManager.LocalizeKey("SOULBERRY_MAX_ADD_TEXT", "MAX");
							addNum.text = text;
						}
						else
						{
							text = UIManager.LocalizeKey("SOULBERRY_ADD_TEXT", "+{0:n0}");
							addNum.text = string.Format(text, Mathf.Min(berryData.Soul, masterDataManager.Instance.getSoulLimit(0) - 2));
						}
						addNum.gameObject.SetActive(true);
					}
					// The "x" and the number enabled at the top are hidden again, because the
					// amount label takes their place.
					obj.transform.FindChild("Reward_X").gameObject.SetActive(false);
					obj.transform.FindChild("Reward_number").gameObject.SetActive(false);

					MonsterManager.SetBerryImage(
						berryData.Rank
						,berryData.Attribute
						,berryData.Tribe
						,berrySprite
						,attributeSprite
						,icon);
				}
				
				break;
			}
		default://Unknown
			{
				break;
			}
		}
	}

	/// <summary>
	/// Checks the mission again at tap time. If it is still uncleared, the window hides (unless a
	/// request is in flight) and the mission challenge modal opens with the mission id, event type
	/// and campaign flag.
	/// </summary>
	public void OnClick_RequirementButton()
	{
		if( m_presentItem == null )
		{
			return;
		}

		Mission mission = MissionManager.GetMissionByMissionID((EventData.EVENT_TYPE)m_presentItem.RequiredMissionType, m_presentItem.RequiredMissionId);
		if (mission != null && !mission.IsClear)
		{
			Hide();

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("MissionId", m_presentItem.RequiredMissionId);
			data.Add("EventType", m_presentItem.RequiredMissionType);
			data.Add("FromTwitterCampaign", true);

			UIManager.ShowModal("PopupMissionChallenge", data);
		}
	}

	public void OnButtonTap()
	{
		if (m_campaignState != CampaignState.FREE)
		{
			return;
		}

		if (m_presentItem == null)
		{
			return;
		}

		// API is set before the request, so further accept taps and Hide are blocked until
		// OnClickSuccess or OnClickFail runs; both callbacks are passed by method name.
		m_campaignState = CampaignState.API;
		//Send adp to see if we can send a retweet

		APIAccessParameter param = new APIAccessParameter();
		param.m_oStrCampaignCode = m_presentItem.Id;

		APIAgent.Instance.Access(
				APIAccessId.ID.SYSTEM_PRESENT_CAMPAIGN_LOG,
			this,
				"OnClickSuccess",
				"OnClickFail",
				param
			);
	}

	public void OnClick_HelpButton()
	{
		Debug.LogWarning("OnClick_HelpButton");

		if (m_presentItem == null)
		{
			return;
		}

		Debug.LogWarning("OnClick_HelpButton -> " + m_presentItem.HelpURL);

		if (!string.IsNullOrEmpty(m_presentItem.HelpURL))
		{
			Application.OpenURL(m_presentItem.HelpURL);
		}
	}

	/// <summary>
	/// A failed log call only returns to FREE, so the button can be tapped again.
	/// </summary>
	private void OnClickFail()
	{
		m_campaignState = CampaignState.FREE;
	}

	/// <summary>
	/// If RetweetId parses as an int equal to the stored RETWEET_SUCCESS_ID (default 0), the web
	/// view is skipped and the receive call runs at once. Otherwise the state moves to TWITTER,
	/// which lets Hide work again, and the retweet web view opens. A RetweetId that does not parse
	/// always opens the web view.
	/// </summary>
	private void OnClickSuccess()
	{
		int retweetIdInt = 0;

		if (int.TryParse(m_presentItem.RetweetId, out retweetIdInt) &&
			ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.RETWEET_SUCCESS_ID, 0) == retweetIdInt)
		{
			PresentCampaignReceive();
			return;
		}

		Debug.Log("Open retweet url -> " + m_presentItem.RetweetId);

		m_campaignState = CampaignState.TWITTER;
		WebViewRectSize();
		OpenTwitterRetweetWebView(m_presentItem.Id, m_presentItem.RetweetId);
	}

	/// <summary>
	/// Sets API so the window cannot close while the receive call runs.
	/// </summary>
	protected override void PresentCampaignReceive()
	{
		m_campaignState = CampaignState.API;
		
		if (m_presentItem != null)
		{
			APIAccessParameter param = new APIAccessParameter();
			param.m_oStrCampaignCode = m_presentItem.Id;

			int retweetIdInt = 0;
			if (int.TryParse(m_presentItem.RetweetId, out retweetIdInt))
			{
				// The id is written and saved before the request goes out, so it is kept whatever
				// the request's outcome.
				ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.RETWEET_SUCCESS_ID, retweetIdInt);
				ClientDataMgr.SaveAll();
			}
					
			// ReTweetFail frees the window; a later tap resumes the claim through the stored
			// id.
			APIAgent.Instance.Access(
					APIAccessId.ID.SYSTEM_PRESENT_CAMPAIGN_RECEIVE,
				this,
					"ReTweetSuccess",
					"ReTweetFail",
					param
				);
		}
		else
		{
			// With no campaign there is nothing to receive, so the state goes back to FREE.
			m_campaignState = CampaignState.FREE;
		}
    }

	/// <summary>
	/// Clears the stored retweet id. On Status 1 it removes the campaign from the list and claims
	/// the first TREASURE present whose flag bit 2 is set and whose InformationId matches. Any
	/// other status shows the campaign's title and message in a message modal.
	/// </summary>
	public void ReTweetSuccess()
	{
		if (m_presentItem == null)
		{
			return;
		}

		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.RETWEET_SUCCESS_ID, 0);
		ClientDataMgr.SaveAll();

		Debug.LogWarning("Present status: " + m_presentItem.Status);

		if (m_presentItem.Status == 1)
		{
			PresentCampaign presentCampaign = masterDataManager.Instance.presentCampaign;
			if (presentCampaign != null)
			{
				presentCampaign.RemoveCampaign(m_presentItem);
			}

			Debug.LogWarning("Present Info Item Id: " + m_presentItem.InformationId);

			bool bClaimed = false;
			if (masterDataManager.Instance.presentInfoList != null)
			{
				foreach (var present in masterDataManager.Instance.presentInfoList.GetAllPresentItems())
				{
					// Flags & 2 tests the bit with value 2: flags 3 passes, flags 1 does not.
					if (present != null && present.Type == PresentInfoItem.PresentInfoType.TREASURE && (present.Flags & 2) > 0)
					{
						if (present.InformationId == m_presentItem.InformationId)
						{
							bClaimed = true;
							CloseWeb();
							// ClaimPresent sets API, so the Hide below is ignored and the window
							// stays until ClaimSuccess or ClaimFail.
							ClaimPresent(present);
							break;
						}
					}
				}
			}

			if (!bClaimed)
			{
				Debug.LogError("No present item found!  id: " + m_presentItem.InformationId);
				m_campaignState = CampaignState.FREE;
			}
		}
		else
		{
			m_campaignState = CampaignState.FREE;

			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("Title", m_presentItem.TitleMessage);
			data.Add("Message", m_presentItem.Message);
			UIManager.ShowModal("ModalMessage", data);
		}

		// This closes the window unless a claim request is now in flight.
		Hide();
		
		// Later taps and callbacks that check m_presentItem return early from here on.
		m_presentItem = null;
	}
	
	/// <summary>
	/// Builds the parameters from the present and locks header updates on the indicator window for
	/// the duration of the claim. ClaimFail, both early returns of ClaimSuccess, and the callback
	/// after the received presents are shown all release the lock, except when the world map
	/// animation branch runs.
	/// </summary>
	private void ClaimPresent(PresentInfoItem present)
	{
		m_campaignState = CampaignState.API;

		APIAccessParameter param = PresentInfoList.GetParametersForPresent(present);

		WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		if (window != null)
		{
			window.header.LockUpdate = true;
		}

		APIAgent.Instance.Access(
				APIAccessId.ID.SYSTEM_PRESENT_INFO_ITEM_RECEIVE,
				this, "ClaimSuccess", "ClaimFail",
				param
			);
	}

	private void ClaimSuccess()
	{
		// FREE comes first so the Hide further down is not ignored.
		m_campaignState = CampaignState.FREE;

		if (masterDataManager.Instance.presentInfoList == null)
		{
			WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
			if (window != null)
			{
				window.header.LockUpdate = false;
			}
				
			return;
		}

		int count = masterDataManager.Instance.presentInfoList.GetReceivedPresentCount();
		// With nothing received, the lock is released and the window stays open.
		if (count <= 0)
		{
			WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
			if (window != null)
			{
				window.header.LockUpdate = false;
			}

			return;
		}

		Hide();

		masterDataManager.Instance.presentInfoList.ShowReceivedPresents(
				() =>
	            {
					UIBase currentScreen = UIManager.CurrentScreen();

					WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
					// The world map animation plays only if animations are queued on the indicator
					// and the current screen is exactly ScreenWorldMap; otherwise the header lock
					// is released here.
					if (window != null &&
						window.GetCurrentAnimationQueueCount() > 0 &&
						currentScreen != null &&
						currentScreen.GetType() == typeof(ScreenWorldMap))
					{
						ScreenWorldMap worldMapScreen = (ScreenWorldMap)currentScreen;
						worldMapScreen.PlayPresentOpenAnimation();
	                }
					else if (window != null)
					{
						window.header.LockUpdate = false;
					}
	            }
			);
	}
	
	private void ClaimFail()
	{
		m_campaignState = CampaignState.FREE;

		WindowIndicator window = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
		if (window != null)
		{
			window.header.LockUpdate = false;
		}
	}

	/// <summary>
	/// While a request is in flight (API) the window cannot be closed, by a tap or by the flow
	/// itself.
	/// </summary>
	public override void Hide()
	{
		if (m_campaignState != CampaignState.API)
		{
			base.Hide();
		}
	}

	/// <summary>
	/// Only frees the window; the stored retweet id is kept for the next tap.
	/// </summary>
	public void ReTweetFail()
	{
		m_campaignState = CampaignState.FREE;
	}
}
