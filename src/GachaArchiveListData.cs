/*
 * Holds one archived gacha entry read from JSON and starts downloading its banner as soon as it is
 * built. The constructor copies the fields, fills MonsterList from the monsterList array and then
 * calls DownLoadBannerImage, whose callback sets BannerDownloadFinished. With null JSON the list
 * is empty, the strings stay null and no download starts.
 */
using System.Collections.Generic;
using System.IO;

public class GachaArchiveListData
{
	public bool IsNew;

	public bool IsRecommend
	{
		get;
		private set;
	}

	public int GachaThemeId
	{
		get;
		private set;
	}

	public string GachaArchiveTitle
	{
		get;
		private set;
	}

	public string GachaArchiveDetail
	{
		get;
		private set;
	}

	public List<int> MonsterList
	{
		get;
		private set;
	}

	public string BannerPath
	{
		get;
		private set;
	}

	public string BannerUrl
	{
		get;
		private set;
	}

	public int SlotIndex
	{
		get;
		private set;
	}

	public GachaData.GachaPrice PriceType
	{
		get;
		private set;
	}

	public int Price
	{
		get;
		private set;
	}

	public int Priority
	{
		get;
		private set;
	}

	public bool BannerDownloadFinished
	{
		get;
		private set;
	}

	public GachaArchiveListData(JSONObject json)
	{
		MonsterList = new List<int>();
		if (json != null)
		{
			MonsterList = new List<int>();
			GachaThemeId = json.GetInt("gachaThemeId");
			GachaArchiveDetail = json.GetString("gachaArchiveDetail");
			GachaArchiveTitle = json.GetString("gachaArchiveTitle");
			IsNew = json.GetInt("isNew") > 0;
			BannerPath = json.GetString("bannerPath");
			BannerUrl = json.GetString("bannerUrl");
			SlotIndex = json.GetInt("slotIndex");
			// Missing price fields default to price type 1 and price 30.
			PriceType = (GachaData.GachaPrice)json.GetInt("priceType", 1);
			Price = json.GetInt("price", 30);
			Priority = json.GetInt("priority");
			int[] intArray = json.GetIntArray("monsterList");
			for (int i = 0; i < intArray.Length; i++)
			{
				MonsterList.Add(intArray[i]);
			}
			// Any non-zero isRecommend counts as recommended, negative values included.
			IsRecommend = !(json.GetInt("isRecommend") == 0);
			DownLoadBannerImage();
		}
	}

	private void DownLoadBannerImage()
	{
		BannerDownloadFinished = false;
		// The slot index is appended to the base name, so one banner used in two slots is stored
		// under two names; path banners/top.png in slot 2 gives top2.
		string fileName = Path.GetFileNameWithoutExtension(BannerPath) + SlotIndex;
		// BannerDownloadFinished stays false until the download manager invokes this callback.
		DownloadManager.Instance.StartDownloadRawImage(BannerPath, BannerUrl, fileName, delegate
		{
			BannerDownloadFinished = true;
		});
	}

	public void DumpLog(int id)
	{
	}
}
