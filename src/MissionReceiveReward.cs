/*
 * Parses the server response to claiming a mission reward and applies its side effects to shared
 * manager data. When playerVipInfo is present, the constructor first refreshes the user's VIP
 * data. Only if missionPrizeReceiveResult is non-empty does it go on to read the remaining count,
 * the reward monsters and the extra rewards. Asset bundle info from both the monsters and the
 * extra rewards is merged into the shared userTemporary dictionary.
 */
using System.Collections.Generic;

/**
 * @file    MissionReceiveReward.cs
 * @brief   ミッション報酬受け取りデータクラス
 */ 
public class MissionReceiveReward
{
  // 義勇軍に行って帰ってきた場合のマナメモリーの残回数
  // 空の場合この情報は無い...わかりにくいなおい
  public int ManaWellCount { get; private set; }

	// 報酬モンスター（シナリオ最終報酬で配布するのは基本的にコレだけのはずだ）
	// 2013.7.26 そう言いながら独自処理、足りない場合はオウチから引っ張る処理を入れたので
	// ミッション画面で作りたい処理が変わり、メンバ変数がAssetDataだったのを IMissionRewardMonster に変更している
	// AssetDataのままでいいのかなぁとか何とか。
  public List<IMissionRewardMonster> RewardMonsterList = new List<IMissionRewardMonster>();

  // モンスター報酬（可変長数値の配列）
  public List<AssetData> MonsterPrizeList 
  {
    get {
      List<AssetData> ret = new List<AssetData>();
      // Flattens each reward monster's SoulOverItems into a new list on every read, skipping null
      // monsters and null item lists.
      if(RewardMonsterList==null) return ret;
      
      foreach(IMissionRewardMonster mon in RewardMonsterList)
      {
		if(mon == null) continue;
        if(mon.SoulOverItems==null) continue;
        ret.AddRange(mon.SoulOverItems);
      }

      return ret;
    }

  }

	/** 追加報酬 */
    public ExtraRewardOverall ExtraReward { get; private set; }

    /** もじもじ者ポイントチャレンジ報酬回数<-4月限強化イベントで追加*/
    public int ArenaMissionRewardCount { get; set; }
    public bool HasArenaMissionReward { get { return ArenaMissionRewardCount > 0; } }


    /** @biref コンストラクタ */
    public MissionReceiveReward( JSONObject json )
    {
		if (json == null) return;

		var vipUserData = json.GetJSONObject("playerVipInfo");
		if (vipUserData != null)
		{
			// 一度リワードをNULLにしてから再度取得する
			masterDataManager.Instance.TW_userVipData.GetReward = null;
			masterDataManager.Instance.TW_userVipData.SetVipData(vipUserData, json.GetJSONObject("getVipPrize"));
		}

		// モンスターなどの情報
		var contentsJson = json.GetJSONObject("missionPrizeReceiveResult");

		// Returning here leaves ManaWellCount at 0, RewardMonsterList empty and ExtraReward null,
		// while the VIP update above has already been applied.
		if( contentsJson == null || contentsJson.IsEmpty ) return;

		// マナメモリー取得
		var actionDataJson = contentsJson.GetJSONObject("actionData");
		if( actionDataJson != null && !actionDataJson.IsEmpty ) {
			var manaWellCountJson = actionDataJson.GetJSONObject("1");
			if( manaWellCountJson != null && !manaWellCountJson.IsEmpty ) {
				// The count is read from key "1" under actionData. A missing currentCount defaults
				// to 0.
				ManaWellCount = manaWellCountJson.GetInt("currentCount",0);
			}
		}

		UserTemporary temp = masterDataManager.Instance.userTemporary;

		// モンスター取得
		var monsterJson = contentsJson.GetJSONObject("monster");
		if (monsterJson != null && !monsterJson.IsEmpty) {
			response_GACHA_PLAY prize = new response_GACHA_PLAY(monsterJson);
			if (prize != null) {
				// 報酬を格納
				RewardMonsterList.AddRange(prize.CreateRewardMonsterList());
				// アセットを記載
				foreach (string key in prize.assetInfo.Keys) {
					// An existing entry with the same key is overwritten by the new asset info.
					temp.m_oDictAssetBundleInfo[key] = prize.assetInfo[key];
				}
			}
		}

		// 追加報酬をまとめて解析
		ExtraReward = ExtraRewardOverall.CreateExtraRewardsByJson(contentsJson);
	
		// 追加報酬にあるべきアセット情報をマージする
		ExtraRewardOverall.MergeAssetBundleInfo(ExtraReward, masterDataManager.Instance.userTemporary);
  }
}
