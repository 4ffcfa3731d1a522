/*
 * Splits the archive list response into recommended and regular GachaArchiveListData lists, and
 * copies popupNewList into newPopList. All three lists start empty, so a missing list field leaves
 * the first two empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Emissionガチャ画面用レスポンスデータ
/// </summary>
public class response_GACHA_GET_ARCHIVE_LIST : responseBase
{
	public List<GachaArchiveListData> archiveListData { get; private set; }              //<! 各種EMissionの情報.

    public List<GachaArchiveListData> archiveRecommendListData { get; private set; }      //<! 各種 イベントEMission の情報.

	public List<int> newPopList { get; private set; }

    public response_GACHA_GET_ARCHIVE_LIST(JSONObject json)
    {
        archiveListData = new List<GachaArchiveListData>();
        archiveRecommendListData = new List<GachaArchiveListData>();
		newPopList = new List<int>();

        //モンスター一覧.
        var archiveJsonData = json.GetJSONObject("list");
        if ( archiveJsonData != null)
        {
			CreateData(archiveJsonData);
        }

		var popList = json.GetIntArray("popupNewList");
		for(int i=0;i<popList.Length;i++)
		{
			this.newPopList.Add(popList[i]);
		}
    }

	void CreateData(JSONObject _json)
	{
		// The list object is walked by index as an array.
		for(int i=0;i<_json.Count;i++)
		{
			var arcData = new GachaArchiveListData(_json[i]);
			// Each entry lands in exactly one list, chosen by its IsRecommend flag.
			if(arcData.IsRecommend)
			{
				//イベントガチャ.
				this.archiveRecommendListData.Add(arcData);
				continue;
			}
			else
			{
				this.archiveListData.Add(arcData);
			}
		}
	}
}
