/*
 * Shows a world-event stage announcement. Initialize turns every element off, then SetData fills
 * in the boss message and name for the stage's attribute, the star rating and up to eight drop
 * materials. Materials whose evolvable monster the user holds are placed before those they don't,
 * spread over two grids. SetData starts a short close lock, and Hide ignores requests while that
 * lock runs. When the event info carries the push-received flag, the first accepted Hide swaps the
 * main view for the pushed panel, and only a later Hide closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WindowAdventNewOrdeal : UIWindow
{
	/// <summary>
	/// Cap on the drop materials considered; only list positions 0 to 7 are ever placed.
	/// </summary>
	private const int MATERIAL_SHOW_MAX = 8;
	/// <summary>
	/// Seconds after SetData during which Hide returns without doing anything.
	/// </summary>
	private const float LOCKCHECKTIME = 0.3f;

	//	ワールドステージのデータ
	private WorldEventInfo m_infoData;

	//	UI要素
	[SerializeField] private UILabel Reality;

	[SerializeField] GameObject GetStone;

	[SerializeField] private UILabel[] BossMessages;
	[SerializeField] private UILabel[] MonsterNames;

	[SerializeField] private UIGrid DropMaterialGrid;
	[SerializeField] private UIGrid DropMaterialGrid2;

	[SerializeField] private GameObject PushedObject;
	[SerializeField] private GameObject MainObj;

	/// <summary>
	/// Set from the event's push flag; Hide consumes it once to show the pushed panel instead of
	/// closing.
	/// </summary>
	private bool m_pushReservedShow = false;

	private bool m_closeLock = false;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Without the key the window logs a warning and closes through the base Hide, which skips
		// the close lock and push handling below.
		if (data.ContainsKey("EventInfo") == true)
		{
			InitUI();
			this.m_pushReservedShow = false;
			m_infoData = (WorldEventInfo) data["EventInfo"];

			// A null entry leaves every element off and starts no close lock.
			if(m_infoData != null)
			{
				SetData();
			}
		}
		else
		{
			Debug.LogWarning("EventInfoを渡してください");
			base.Hide();
		}
	}

	private void SetData()
	{
		string bossName = m_infoData.MonsterName;
		// Slot 3 is the fallback when Attribute minus one falls outside BossMessages: Attribute 2
		// uses slot 1, and Attribute 0 uses slot 3.
		int attribute = 3;
		int arrayId = m_infoData.Attribute - 1;

		if(arrayId >= 0 && BossMessages.Length > arrayId)
		{
			attribute = arrayId;
		}

		string questMessage = QuestManager.Instance.GetBossMessage(m_infoData.WorldStageId);

		BossMessages[attribute].gameObject.SetActive(true);
		BossMessages[attribute].text = UIUtil.ReplaceLine(questMessage);

		MonsterNames[attribute].gameObject.SetActive(true);
		MonsterNames[attribute].text = bossName;

		int Reality_num = m_infoData.WorldStageType;
		string strReality = UIManager.LocalizeKey("REALITY_FREE", "★{0}");
		Reality.text = UIUtil.Format(strReality, Reality_num);

		//ドロップマテリアルをリストに登録する
        SetDropMaterials();

		if(m_infoData.PushRecivedFlg)
		{
			m_pushReservedShow = true;
		}

		//Hideの制限をかけておく
		StartCoroutine(CloseWaitLock());
		
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN);
	}

	private void SetDropMaterials()
	{
		List<DropMaterial> tmpList = new List<DropMaterial>();
		List<DropItem> dropMaterials = QuestManager.Instance.GetDropItemList(m_infoData.WorldStageId);
		
		//ドロップモンスターを取得する
		// DropItemのMATERIALだけ
		for(int i = 0; i < dropMaterials.Count; i++)
		{
			// Only material entries count, and their icon ID serves as the material ID.
			if (dropMaterials [i].AssetCategory == AssetData.CATEGORY.MATERIAL)
			{
				int materialId = dropMaterials[i].IconID;
				bool hasMonster = MonsterManager.HasCanEvolveMonsterByMaterialId(materialId);

				DropMaterial tMaterial = new DropMaterial(materialId, hasMonster);
				tmpList.Add(tMaterial);
			}
		}
		
		if (tmpList.Count > 0)
		{
			GetStone.SetActive(true);
		}
		
		DropMaterialGrid.gameObject.SetActive(true);
		DropMaterialGrid2.gameObject.SetActive(true);

		//仮に持っているモンスターがそろっているか確認する
		for (int i = 0; i < tmpList.Count; i++)
		{		
			//8matよりも多かったら終わるじゃ
			if (i >= MATERIAL_SHOW_MAX)
				break;

			if (tmpList[i].HasMonster == true)
			{
				AddMaterial(tmpList[i].MaterialId, tmpList[i].HasMonster);
			}
		}
		for (int i = 0; i < tmpList.Count; i++)
		{		
			//8matよりも多かったら終わるじゃ
			if (i >= MATERIAL_SHOW_MAX)	break;

			if (tmpList[i].HasMonster == false)
			{
				AddMaterial(tmpList[i].MaterialId, tmpList[i].HasMonster);
			}
		}

		//ドロップマテリアルをソートする
		DropMaterialGrid.Reposition();
		DropMaterialGrid2.Reposition();
	}

	//追加ビヘイビアを作成
	private void AddMaterial(int _materialId, bool _hasMonster)
	{
		GameObject material = null;

		Dictionary<string, object> _userData = new Dictionary<string, object>();
		_userData.Add("HasMonster", _hasMonster);
		_userData.Add("MaterialId", _materialId);
		material = UIManager.LoadCommonWidget("WindowAdventNewOrdealObject", _userData, null).gameObject;
		
		// Fills the first grid until its child count reaches maxPerLine, then overflows into the
		// second. With maxPerLine 4, items one to four go to the first grid.
		if(DropMaterialGrid.maxPerLine > DropMaterialGrid.GetChildList().Count)
		{
			NGUITools.AddChildWithoutInstantiate(DropMaterialGrid.gameObject, material);
		}
		else
		{
			NGUITools.AddChildWithoutInstantiate(DropMaterialGrid2.gameObject, material);
		}
	}

	/// <summary>
	/// クローズロックを外す
	/// </summary>
	IEnumerator CloseWaitLock()
	{
		this.m_closeLock = true;
		// WaitForSeconds counts scaled time, so the lock length follows Time.timeScale.
		yield return new WaitForSeconds(LOCKCHECKTIME);
		this.m_closeLock = false;
	}

	//UIの表示初期化をする
	private void InitUI()
	{
		MainObj.SetActive(true);
		SetOffUI();
	}

	//すべてのUI要素をオフにする
	private void SetOffUI()
	{
		PushedObject.SetActive(false);
		GetStone.SetActive(false);

		DropMaterialGrid.gameObject.SetActive(false);
		DropMaterialGrid2.gameObject.SetActive(false);

		for(int _i = 0; _i < BossMessages.Length; _i ++)
		{
			BossMessages[_i].gameObject.SetActive(false);
		}

		for(int _i = 0; _i < MonsterNames.Length; _i ++)
		{
			MonsterNames[_i].gameObject.SetActive(false);
		}
	}

	private void ShowPushReserved()
	{
		// Turns every other element off before hiding the main object, so only the pushed panel
		// remains.
		SetOffUI();
		MainObj.SetActive(false);
		PushedObject.SetActive(true);
	}

	public override void Hide()
	{
		// Requests during the lock are dropped, not queued, so the user must close again
		// afterwards.
		if(this.m_closeLock == true)
		{
			Debug.Log("Locking time");
			return;
		}
		if (this.m_pushReservedShow == true)
		{
			this.m_pushReservedShow = false;
			ShowPushReserved();
		}
		else
		{
			Debug.Log("Hiding new ordeal");
			base.Hide();
		}
	}

	/// <summary>
	/// ドロップマテリアルのデータを持つ構造体
	/// </summary>
	private struct DropMaterial
	{
		public int MaterialId;
		public bool HasMonster;

		public DropMaterial(int _materialId, bool _hasMonster)
		{
			this.MaterialId = _materialId;
			this.HasMonster = _hasMonster;
		}
	}
}
