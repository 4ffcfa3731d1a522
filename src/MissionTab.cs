/*
 * A list of the missions for one tab, built from a JSON array. Each new Mission is passed to the
 * caller's callback as it is added. The tab also provides new and clear counts and a banner image
 * stored under a path derived from the tab type.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionTab : List<Mission>
{
	/**
	 * コンストラクタ
	 */
	public MissionTab(JSONObject json, MissionTabType tab, System.Action<Mission> addMissionDic)
	{
		TabType = tab;

		// A null or empty array yields an empty tab with TabType still set, and the callback is
		// not invoked.
		if (json == null || json.IsEmpty) return;
		foreach (var value in json.list) {
			var mission = new Mission(value, TabType);
			this.Add(mission);
            addMissionDic(mission);
		}
	}

	/** タブ種別 */
	public MissionTabType TabType { get; private set; }

	public Texture BannerTexture { 
		get {
			return AssetManager.LoadTexture(BannerPath, 1, 1, TextureFormat.RGBA4444, false, false);
		}
	}

	public string BannerUrl { 
		set {
			if (string.IsNullOrEmpty(value)) return;
			// A non-empty URL starts a download saved at BannerPath, which BannerTexture loads
			// later. A null or empty URL is ignored.
			DownloadManager.Instance.StartDownloadRawImage(BannerPath, value, BannerPath, null);
		}
	}

	private string BannerPath { 
		get {
			return "Images/Mission/Banner/" + TabType.ToString();
		}
	}

	/** 新規ミッション総数 */
	public int NewCount {
		get {
			var newCount = 0;
			foreach (var mission in this) {
				// Counts only missions whose new bit is set and that have not been marked read.
				if (mission.IsNewMission) {
					newCount += 1;
				}
			}
			return newCount;
		}
	}

    /** クリアした結果総数 */
    public int ClearCount {
    	get {
			var clearCount = 0;
			foreach (var mission in this) {
				if (mission.IsClear) {
					clearCount += 1;
				}
			}
			return clearCount;			
		}
	}
}
