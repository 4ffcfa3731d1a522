/*
 * Shows a monster's chunk collection progress: parts owned over total parts, a plate and a
 * completed image, a tint set by the completion ratio, and a crack overlay picked by the part
 * count. Initialize and OnUpdateData both index data["monsterId"] and cast it to int, so the key
 * must be present and hold an int. OnInfo opens a piece-info modal for the same id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// アイテムアイコン用 Widget クラス
public class WidgetItemChunkIcon : DRVColumn
{
	[SerializeField] UITexture iconTexture;
	
	[SerializeField] UILabel num;
	
	[SerializeField] UILabel max;

	[SerializeField] 
	UITexture plateTexture;

	[SerializeField]
	UITexture crackTexture;

	[SerializeField]
	Texture crack_6;

	[SerializeField]
	Texture crack_8;
		
	// 遷移コールバック処理
	static Action<Dictionary<string, object>> dml = null;
		
	//--------------------------------------------------
	// 初期化
	//--------------------------------------------------
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// アイテムIDの取得
		SetUp((int)data["monsterId"]);
	}

	//--------------------------------------------------
	// データ差し替え時処理
	//--------------------------------------------------
	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);

		// アイテムIDの取得
		SetUp((int)data["monsterId"]);
	}

	void SetUp(int _monsterId)
	{

		// A monster with no chunk entry leaves every label and texture as it was.
		if (masterDataManager.Instance.userMonster.monsterChunkDataList.ContainsKey(_monsterId))
		{
			var chunkList = masterDataManager.Instance.userMonster.monsterChunkDataList[_monsterId];
			
			var maxCount = chunkList.Count;
			// Forcing at least 1 keeps the later division for the colour from dividing by zero.
			if(maxCount <= 0)
			{
				//parts数がないのは想定外のため1を入れておく
				maxCount = 1;
			}
			
			max.text = maxCount.ToString();
			
			var numCount = 0;
			foreach(var chunkData in chunkList)
			{
				// Counts parts owned, not their quantity. For example, nums [0, 3, 1] give 2.
				if (chunkData.num > 0)
				{
					numCount ++;
				}
			}
			
			num.text = numCount.ToString();

			MonsterManager.SetMonsterChunkPartTexture(_monsterId, 0, plateTexture);
			MonsterManager.SetMonsterCompleteTexture(_monsterId, iconTexture);

			// The ratio goes into red only, and the three-argument Color leaves alpha at 1. For
			// example, 3 of 6 gives (0.5, 0, 0).
			Color c = new Color((float)numCount / (float)maxCount, 0, 0);

			iconTexture.color = c;

			// Only 8 parts uses crack_8; every other count falls back to crack_6.
			switch (maxCount)
			{
				case 8:
					crackTexture.mainTexture = crack_8;
					break;
				case 6:
				case 7:
				default:
					crackTexture.mainTexture = crack_6;
					break;
			}

			crackTexture.color = c;
			
		}

	}

	public void OnInfo()
	{
		// Re-reads the id from m_data, the same key that SetUp used.
		Dictionary<string, object> popupData = new Dictionary<string, object>
		{
			{ "monsterId", (int)m_data["monsterId"] }
		};
		UIManager.ShowModal("PopupMonsterPieceInfo", popupData, (Dictionary<string, object> cb) =>
		{
		});
	}
	
}
