/*
 * Renders one row of the news list, either as a single news entry or as a pair of small image
 * banners, and opens the matching news popup when the row is tapped. SetUp runs on both Initialize
 * and OnUpdateData and picks the layout from whether the column data holds a LeftBanner or
 * RightBanner entry. Banner slots draw their images from a shared texture dictionary and download
 * any image that is not yet cached. OnInfo uses the parent PopupNewsList's popup lock so only one
 * popup opens at a time. It also marks a normal-row item as read, and OpenNews does the same when
 * the popup is given it as a callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class WidgetNews : DRVColumn
{
	/// <summary>
	/// Texture cache shared through the column data; SetupBanner reads from it and the download
	/// callback writes into it, so a banner image fetched once is reused on later setups.
	/// </summary>
	private Dictionary<string, Texture> SmallBannerDic
	{
		get
		{
			return base.GetData<Dictionary<string, Texture>>("SmallBannerDic", null);
		}
	}

	private informationListItem LeftBanner
	{
		get
		{
			return base.GetData<informationListItem>("LeftBanner", null);
		}
	}

	/// <summary>
	/// Position of the left banner's item in the information list, or -1 when there is no left
	/// banner; OnTapLeftBanner passes it to OnInfo as the explicit index.
	/// </summary>
	private int LeftIndex
	{
		get
		{
			if (this.LeftBanner == null)
			{
				return -1;
			}
			return masterDataManager.Instance.userEtcData.GetInformationIndex(this.LeftBanner.InformationId);
		}
	}

	private informationListItem RightBanner
	{
		get
		{
			return base.GetData<informationListItem>("RightBanner", null);
		}
	}

	private int RightIndex
	{
		get
		{
			if (this.RightBanner == null)
			{
				return -1;
			}
			return masterDataManager.Instance.userEtcData.GetInformationIndex(this.RightBanner.InformationId);
		}
	}

	/// <summary>
	/// Set only in the normal layout from m_data["index"]; when the row shows banners it keeps
	/// whatever value it had before.
	/// </summary>
	public int m_index { get; private set; }

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// The same widget can switch between a normal row and a banner pair, so both the first
		// setup and every data refresh rebuild it through SetUp.
		this.SetUp();
	}

	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
		this.SetUp();
	}

	private void SetUp()
	{
		// The normal layout is used only when neither banner is present; a single present banner
		// is enough to switch to the banner layout.
		if (this.LeftBanner == null && this.RightBanner == null)
		{
			UIUtil.SetActive(this.SmallBannerParent, false);
			UIUtil.SetActive(this.NormalParent, true);
			// The parent list is optional; without it OnInfo skips the popup lock and the list
			// refresh.
			if (this.m_data.ContainsKey("PopupNewsList") && this.m_data["PopupNewsList"] is PopupNewsList)
			{
				this.parentWindow = (this.m_data["PopupNewsList"] as PopupNewsList);
			}
			this.m_index = (int)this.m_data["index"];
			// An index at or past the end of the list leaves the labels and icons as they were.
			if (masterDataManager.Instance.userEtcData.informationListItems.Length > this.m_index)
			{
				this.item = masterDataManager.Instance.userEtcData.informationListItems[this.m_index];
				// OpenTime holds a Unix timestamp as a string; it is parsed and shown as a local
				// date with the yyyy/MM/dd pattern.
				this.time.text = GlobalTime.GetLocalDateFromUnixTimestamp(long.Parse(this.item.OpenTime)).ToString("yyyy/MM/dd");
				this.title.text = this.item.Title;
				// All four label objects are hidden first so exactly one ends up shown: LabelType
				// 2 shows m_event, 3 m_campaign, 5 m_gacha and any other value m_default.
				this.m_default.SetActive(false);
				this.m_event.SetActive(false);
				this.m_campaign.SetActive(false);
				UIUtil.SetActive(this.m_gacha, false);
				if (this.item.LabelType == 2)
				{
					this.m_event.SetActive(true);
				}
				else if (this.item.LabelType == 3)
				{
					this.m_campaign.SetActive(true);
				}
				else if (this.item.LabelType == 5)
				{
					UIUtil.SetActive(this.m_gacha, true);
				}
				else
				{
					this.m_default.SetActive(true);
				}
				this.m_newObject.SetActive(this.item.IsNew);
				this.m_readObject.SetActive(!this.item.IsNew);
			}
		}
		else
		{
			UIUtil.SetActive(this.SmallBannerParent, true);
			UIUtil.SetActive(this.NormalParent, false);
			// Clearing item stops OnInfo and OpenNews from marking an earlier normal-row entry as
			// read when a banner is tapped.
			this.item = null;
			this.SetupBanner();
		}
	}

	private void SetupBanner()
	{
		this.SetupBanner(0, this.LeftBanner);
		this.SetupBanner(1, this.RightBanner);
	}

	private void SetupBanner(int index, informationListItem info)
	{
		// A missing banner or a missing texture cache hides that slot entirely.
		if (info == null || this.SmallBannerDic == null)
		{
			UIUtil.SetActive(this.SmallBannerParentList[index], false);
			return;
		}
		UIUtil.SetActive(this.SmallBannerParentList[index], true);
		if (index < this.SmallBannerList.Count && this.SmallBannerList[index] != null)
		{
			// The cache key is the file name of the banner path followed by the id again, so
			// InformationId 12 gives the key "1212".
			string saveId = Path.GetFileNameWithoutExtension("Images/Event/NewsBanner/Small/" + info.InformationId) + info.InformationId;
			if (this.SmallBannerDic.ContainsKey(saveId))
			{
				this.SmallBannerList[index].mainTexture = this.SmallBannerDic[saveId];
			}
			else
			{
				// On a cache miss the image is downloaded from AccessPath. The callback then loads
				// it as a texture, stores it under saveId and assigns it to the slot, so later
				// setups hit the cache.
				DownloadManager.Instance.StartDownloadRawImage("Images/Event/NewsBanner/Small/" + info.InformationId, info.AccessPath, saveId, delegate()
				{
					Texture texture = AssetManager.LoadTexture("Images/Event/NewsBanner/Small/" + info.InformationId, 1, 1, TextureFormat.RGBA4444, false, false);
					this.SmallBannerDic[saveId] = texture;
					this.SmallBannerList[index].mainTexture = texture;
				});
			}
		}
		if (index < this.SmallBannerNewIconList.Count)
		{
			UIUtil.SetActive(this.SmallBannerNewIconList[index], info.IsNew);
		}
		// Uses the same label mapping as the normal row, per slot: one of the four icon lists is
		// shown for LabelType 2, 3, 5 or any other value.
		if (info.LabelType == 2)
		{
			UIUtil.SetActive(this.SmallBannerEventIconList[index], true);
			UIUtil.SetActive(this.SmallBannerCampaignIconList[index], false);
			UIUtil.SetActive(this.SmallBannerGachaIconList[index], false);
			UIUtil.SetActive(this.SmallBannerDefaultIconList[index], false);
		}
		else if (info.LabelType == 3)
		{
			UIUtil.SetActive(this.SmallBannerEventIconList[index], false);
			UIUtil.SetActive(this.SmallBannerCampaignIconList[index], true);
			UIUtil.SetActive(this.SmallBannerGachaIconList[index], false);
			UIUtil.SetActive(this.SmallBannerDefaultIconList[index], false);
		}
		else if (info.LabelType == 5)
		{
			UIUtil.SetActive(this.SmallBannerEventIconList[index], false);
			UIUtil.SetActive(this.SmallBannerCampaignIconList[index], false);
			UIUtil.SetActive(this.SmallBannerGachaIconList[index], true);
			UIUtil.SetActive(this.SmallBannerDefaultIconList[index], false);
		}
		else
		{
			UIUtil.SetActive(this.SmallBannerEventIconList[index], false);
			UIUtil.SetActive(this.SmallBannerCampaignIconList[index], false);
			UIUtil.SetActive(this.SmallBannerGachaIconList[index], false);
			UIUtil.SetActive(this.SmallBannerDefaultIconList[index], true);
		}
	}

	public void OnTapLeftBanner()
	{
		// OnInfo runs first, then the slot is redrawn so its new icon follows the item's current
		// IsNew.
		this.OnInfo(new int?(this.LeftIndex));
		this.SetupBanner(0, this.LeftBanner);
	}

	public void OnTapRightBanner()
	{
		this.OnInfo(new int?(this.RightIndex));
		this.SetupBanner(1, this.RightBanner);
	}

	public void OnInfo(int? index = null)
	{
		// The lock blocks a second tap while a news popup is open; the modal's close callback
		// releases it and refreshes the list.
		if (this.parentWindow != null)
		{
			if (this.parentWindow.isPopupLock())
			{
				return;
			}
			this.parentWindow.setPopupLock(true);
		}
		// Banner taps pass an explicit index, and a normal row falls back to its own m_data index.
		int num = index ?? ((int)this.m_data["index"]);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("index", num);
		dictionary.Add("callback", new Action(this.OpenNews));
		dictionary.Add("CheckOpen", (Action)this.m_data["CheckOpen"]);
		bool flag = false;
		// Items whose CategoryType is 6 open PopupNewsTwitter. Every other item, and any index not
		// below the array length, opens PopupNewsInfo.
		if (masterDataManager.Instance.userEtcData.informationListItems.Length > num)
		{
			informationListItem informationListItem = masterDataManager.Instance.userEtcData.informationListItems[num];
			if (informationListItem != null && informationListItem.CategoryType == 6)
			{
				UIManager.ShowModal("PopupNewsTwitter", dictionary, delegate(Dictionary<string, object> cb)
				{
					if (this.parentWindow != null)
					{
						this.parentWindow.setPopupLock(false);
						this.parentWindow.RefreshList();
					}
				}, false);
				flag = true;
			}
		}
		if (!flag)
		{
			UIManager.ShowModal("PopupNewsInfo", dictionary, delegate(Dictionary<string, object> cb)
			{
				if (this.parentWindow != null)
				{
					this.parentWindow.setPopupLock(false);
					this.parentWindow.RefreshList();
				}
			}, false);
		}
		// Only a normal row whose item has no PrizeReceiveIds is marked read here. Items with
		// prizes are left to OpenNews, which is handed to the popup under "callback".
		if (this.item != null && this.item.PrizeReceiveIds.Length <= 0)
		{
			// Only the first opening of a new item resets the unconfirmed count, sets WasOpened
			// and reserves the INFORMATION_GET_PRESENT request with receive type 3.
			if (this.item.IsNew)
			{
				masterDataManager.Instance.userEtcData.ResetUnConfirmCnt();
				this.item.WasOpened = true;
				APIAccessParameter parameter = new APIAccessParameter();
				parameter.m_nPresentRecieveType = 3;
				APIAgent.Instance.ReserveAccess(APIAccessId.ID.INFORMATION_GET_PRESENT, parameter, null, null, null);
			}
			this.m_newObject.SetActive(false);
			this.m_readObject.SetActive(true);
			this.item.IsNew = false;
		}
	}

	public void OpenNews()
	{
		// Returns early when the row has no item, as in the banner layout.
		if (this.m_newObject == null || this.m_readObject == null || this.item == null)
		{
			return;
		}
		this.m_newObject.SetActive(false);
		this.m_readObject.SetActive(true);
		this.item.IsNew = false;
		// Emptying PrizeReceiveIds makes later OnInfo calls on this item take the mark-read path.
		this.item.PrizeReceiveIds = new int[0];
	}

	[SerializeField]
	private GameObject NormalParent;

	[SerializeField]
	private GameObject SmallBannerParent;

	[SerializeField]
	private GameObject m_newObject;

	[SerializeField]
	private GameObject m_readObject;

	[SerializeField]
	private GameObject m_default;

	[SerializeField]
	private GameObject m_event;

	[SerializeField]
	private GameObject m_campaign;

	[SerializeField]
	private GameObject m_gacha;

	[SerializeField]
	private UILabel time;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private List<GameObject> SmallBannerParentList;

	[SerializeField]
	private List<UITexture> SmallBannerList;

	[SerializeField]
	private List<GameObject> SmallBannerNewIconList;

	[SerializeField]
	private List<GameObject> SmallBannerGachaIconList;

	[SerializeField]
	private List<GameObject> SmallBannerCampaignIconList;

	[SerializeField]
	private List<GameObject> SmallBannerEventIconList;

	[SerializeField]
	private List<GameObject> SmallBannerDefaultIconList;

	private informationListItem item;

	private PopupNewsList parentWindow;
}
