/*
 * Builds one ranking row from a JSON object given to the constructor. The properties have private
 * setters, so within this class only the constructor fills them, while rankingRewardList stays a
 * public field.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingScoreData
{
	//ユーザーID
	public int userId{ get; private set;}

	//プロフィールのフレームID
	public int frameId{ get; private set;}
	
	//プロフィールの称号ID
	public int titleId{ get; private set;}

	//ターン数またはランキングでのスコア
	public int score{ get; private set;}

	//クラス名称文字列
	public string className{ get; private set;}

	//ランキング報酬
	public struct ClassPrize
	{
		public string itemName;
		public int num;
		public int assetCategory;
		public int assetId;
	}

	public List<ClassPrize> rankingRewardList = new List<ClassPrize>();

	public int[] deckMonsterIds{ get; private set;} 

	//ユーザー名
	public string nickName{ get; private set;}

	//表示する値
	public string dispValue{ get; private set;}

	//自分自身のデータであることを示すフラグ
	public bool self{get; private set;}

	public RankingScoreData(JSONObject json)
	{
		
		// A null input leaves score, frameId and titleId at 0, className null, and
		// rankingRewardList as the empty list created at its declaration.
		if (json == null)
			return;

		if (json.HasField ("point")) {		// ターン数(ダンジョンランキング)、またはイベントポイント(イベントランキング)
			score = json.GetInt ("point", 0);
		}

		if (json.HasField ("className")) {
			className = json.GetString ("className", string.Empty);
		}
				
		frameId = json.GetInt ("frameId", 0);
		
		titleId = json.GetInt ("titleId", 0);

		// The reward list is replaced only when classPrize passes the itemName array check. Each
		// element maps itemType to assetCategory and itemValue to assetId, with 0 or an empty
		// string as the fallback for missing fields.
		if (json.HasField ("classPrize")) {
			JSONObject joItems = json.GetJSONObject ("classPrize");
			if (joItems != null && joItems.IsProperArray("itemName") == true) {

				rankingRewardList = new List<ClassPrize>();

				for (int i = 0; i < joItems.Count; i++) {
					ClassPrize prize;

					prize = new ClassPrize ();

					prize.assetCategory = joItems[i].GetInt ("itemType", 0);
					prize.assetId = joItems[i].GetInt ("itemValue", 0);
					prize.itemName = joItems[i].GetString ("itemName", string.Empty);
					prize.num = joItems[i].GetInt ("itemNum", 0);

					rankingRewardList.Add (prize);
				}

			}
		}
	}
}
