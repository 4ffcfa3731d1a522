/*
 * Shows a mission reward monster's limited ability. Initialize reads the monster id.
 * SetMonsterData looks up the monster's first secret ability and fills its name, description and
 * icon. LoadMonsterImage then shows the monster picture, either at once when the image is already
 * present or after requesting its asset bundle through APIAgent, with Success setting the texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// ミッション達成報酬：限定スキル表示用ウィジェット
/// </summary>
public class WidgetMissionDetailAbility : UICommonWidget
{
	[SerializeField]
	private UITexture monsterImage;
	[SerializeField]
	private UITexture abilityIcon;
	[SerializeField]
	private UILabel abilityName;
	[SerializeField]
	private UILabel abilityDesc;
	/// <summary>
	/// Holds the id being downloaded, because Success takes no arguments and must still know which
	/// texture to set.
	/// </summary>
	int loadimageMonsterId;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		UIUtil.LocalizeObject (gameObject);
		// "MonsterId" must be present and hold a boxed int, otherwise the indexer or the cast
		// throws.
		int monsterId = (int)data ["MonsterId"];
		SetMonsterData (monsterId);
	}
	/// <summary>
	/// モンスターIDから限定スキルの情報を設定します
	/// </summary>
	/// <param name="monsterId">モンスターID</param>
	private void SetMonsterData (int monsterId)
	{
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData (monsterId);
		if(mmd != null) {
			AbilityTable.AbilityData record = MasterDataAssets.GetAbilityRecord(mmd.SecretAbilityId1) ;
			// When the monster or its ability record is missing, the labels, icon and picture keep
			// whatever they held.
			if (record != null) {
				abilityName.text = record.Name;
				abilityDesc.text = record.Description;
				MonsterManager.SetAbilityIconTexture(record.AbilityId, abilityIcon);
				LoadMonsterImage(monsterId);
			}
		}
	}
	/// <summary>
	/// モンスター画像をロードする
	/// </summary>
	/// <param name="monsterId">モンスターID</param>
	private void LoadMonsterImage(int monsterId)
	{
		string monsterImagePath = "Images/QuestMonster/monster_" + monsterId.ToString ("D4");
		if (AssetManager.IsImageExists (monsterImagePath)) {
			MonsterManager.SetMonsterTexture (monsterId, monsterImage);
		} else {
			loadimageMonsterId = monsterId;
			List<int> monsters = new List<int> ();
			monsters.Add (monsterId);
			APIAccessParameter apiParam = new APIAccessParameter ();
			apiParam.m_naMonsterIdsForConsume = monsters.ToArray ();
			APIAgent.Instance.Access (APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "Success", "Fail", apiParam, false);
		}
	}
	void Success ()
	{
		if(monsterImage!= null){
			MonsterManager.SetMonsterTexture (loadimageMonsterId, monsterImage);
		}
	}
	void Fail ()
	{
	}

}
