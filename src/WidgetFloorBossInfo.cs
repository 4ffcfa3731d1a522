/*
 * Fills a dungeon floor's boss panel from a DungeonFloorData passed under "DungeonFloorData":
 * stage label, boss thumbnail, name, rarity, attribute sprites and ability buttons. If the boss
 * image is not present locally, it requests the monster asset bundle through APIAgent with the
 * state names "Success" and "Fail". The matching Success method then applies the texture using the
 * stored floor data.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetFloorBossInfo : UICommonWidget {

	/// <summary>
	/// Kept so that Success can read the boss id after the asynchronous asset request.
	/// </summary>
	private DungeonFloorData m_dungeonFloorData = null;

	#region 変数

	[SerializeField] GameObject GO_FLOOR_NAME;
	[SerializeField] UITexture TX_BOSS_THUMBNAIL;
	[SerializeField] UILabel L_BOSS_NAME;
	[SerializeField] UILabel L_BOSS_STAR;
	[SerializeField] UISprite SP_BOSS_ATTRIBUTE;
	[SerializeField] UISprite SP_BOSS_SUB_ATTRIBUTE;
	[SerializeField] GameObject[] GO_ABILITY_LIST;	// アビリティリスト
	#endregion


	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		if (data != null)
		{
			// Without this key the panel is left unfilled.
			if (data.ContainsKey("DungeonFloorData"))
			{
				m_dungeonFloorData = (DungeonFloorData)data["DungeonFloorData"];
				InitFloorData(m_dungeonFloorData);
			}
		}
	}

	private void InitFloorData(DungeonFloorData _data)
	{
		if (_data == null)
		{
			return;
		}
		// For example, FloorNum 3 gives "STAGE3".
		GO_FLOOR_NAME.transform.GetComponent<UILabel>().text = "STAGE" + _data.FloorNum.ToString();

		LoadMonsterImage(_data.BossMonsterId);

		monsterMasterData _mmd = masterDataManager.Instance.getMonsterMasterData(_data.BossMonsterId);
		L_BOSS_NAME.text = _mmd.MonsterName;
		L_BOSS_STAR.text = "★" + _mmd.Rare;
		MonsterManager.SetAttributeSprite(_mmd.Attribute, SP_BOSS_ATTRIBUTE, _mmd.AttributeSub, SP_BOSS_SUB_ATTRIBUTE);

		// All slots are hidden first. Ability i goes into slot i, so entries with iconId 0 leave
		// that slot hidden instead of shifting later abilities up.
		foreach (var obj in GO_ABILITY_LIST)
		{
			obj.SetActive(false);
		}
		for (int i = 0; i < _data.abilityDataList.Count; i++)
		{
			if (_data.abilityDataList[i].iconId > 0)
			{
				Dictionary<string, object> buttonData = new Dictionary<string, object>();
				buttonData.Add("AbilityData", _data.abilityDataList[i]);
				UIManager.LoadCommonWidget("WidgetAbilityButton", buttonData, GO_ABILITY_LIST[i].transform, true);
				GO_ABILITY_LIST[i].SetActive(true);
			}
		}
	}

	private void LoadMonsterImage(int monsterId)
	{
		// For example, id 42 gives "Images/QuestMonster/monster_0042".
		string image_path = "Images/QuestMonster/monster_" + monsterId.ToString("D4");
		if (AssetManager.IsImageExists(image_path))
			MonsterManager.SetMonsterTexture(monsterId, TX_BOSS_THUMBNAIL);
		else
		{
			// loading the image asset bundle
			var naMonsterIdsForConsume = new List<int>();

			naMonsterIdsForConsume.Add(monsterId);

			var prAccessParameter = new APIAccessParameter();
			prAccessParameter.m_naMonsterIdsForConsume = naMonsterIdsForConsume.ToArray();
			// Success and Fail below are the methods matching the state names passed here.
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, /*onSuccessInState*/"Success", /*onFailInState*/"Fail", prAccessParameter);
		}
	}
	private void Success()
	{
		MonsterManager.SetMonsterTexture(m_dungeonFloorData.BossMonsterId, TX_BOSS_THUMBNAIL);
	}
	/// <summary>
	/// On failure the thumbnail is left as it was.
	/// </summary>
	private void Fail()
	{
		// nothing to do
	}
}
