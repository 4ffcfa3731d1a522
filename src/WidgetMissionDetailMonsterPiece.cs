/*
 * Shows a monster piece reward. SetMonsterData reads the chunk record for the given id and
 * configures the child piece widget for that monster's piece layout. It then fills the prize name,
 * monster name, HP, attack, rarity and skill, and loads the monster image, downloading its asset
 * bundle first when the image is not present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ミッション達成報酬：強モンスター情報の表示用ウィジェットクラス
/// </summary>
public class WidgetMissionDetailMonsterPiece : UICommonWidget
{
	[SerializeField]
	private GameObject pieceWidgetObj = null;
	[SerializeField]
	private UILabel prizeNameLabel;
	[SerializeField]
	private UITexture monsterImage;
	[SerializeField]
	private UILabel monsterName;
	[SerializeField]
	private UILabel monsterHp;
	[SerializeField]
	private UILabel monsterAtk;
	[SerializeField]
	private UISprite skillIcon;
	[SerializeField]
	private UILabel skillIconText;
	[SerializeField]
	private UILabel skillName;
	[SerializeField]
	private UILabel skillDesc;
	[SerializeField]
	private GameObject[] rarityStars;
	/// <summary>
	/// Kept for Success, which is called with no arguments after the download.
	/// </summary>
	int loadimageMonsterId;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		UIUtil.LocalizeObject(gameObject);
		// "ChunkId" must exist and be a boxed int, otherwise the lookup or the cast throws.
		int chunkId = (int)data ["ChunkId"];
		SetMonsterData (chunkId);
	}

	private void SetMonsterData (int chunkId)
	{
		MonsterChunkTable.MonsterChunkData record = MasterDataAssets.GetMonsterChunkRecord(chunkId);
        if (record != null)
        {
			WidgetMonsterPiece piece = pieceWidgetObj.GetComponent<WidgetMonsterPiece>();
			Dictionary<string, object> param = new Dictionary<string, object>();
			int mcc = MasterDataAssets.getMonsterChunkCount(record.MonsterId);
			// A monster split into 6 chunks uses the six-piece layout; any other count, such as
			// 12, uses the twelve-piece one.
			param.Add("Type",mcc == 6 ? WidgetMonsterPiece.PIECETYPE.Six : WidgetMonsterPiece.PIECETYPE.Twelve);
			param.Add ("Unique", true);
			param.Add ("UniqueID", record.SortId);
			param.Add ("MonsterID", record.MonsterId);
			// The piece widget is updated only if the object carries one, but the labels below are
			// filled either way.
			if (piece != null)
			{
				piece.UpdateData(param);
			}

			prizeNameLabel.text = record.Name;
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(record.MonsterId);
			// Without monster master data, only the piece and the prize name are shown.
			if (mmd != null) {
				LoadMonsterImage (mmd.MonsterId);
				monsterName.text = mmd.MonsterName;
				monsterHp.text = MonsterManager.GetMonsterMaxHp(mmd.MonsterId, false).ToString();
				monsterAtk.text = MonsterManager.GetMonsterMaxAtk(mmd.MonsterId, false).ToString();
				for (int i = 0; i < rarityStars.Length; i++)
				{
					// With Rare 4, stars 0 to 3 are shown and any further ones are hidden.
					rarityStars[i].SetActive(i < mmd.Rare);
				}

				actionSkillMasterData masd = masterDataManager.Instance.getActionSkillMasterData (mmd.ActionSkillId);
				MonsterManager.SetSkillIconTexture(masd.SkillID, skillIcon, skillIconText);
				skillName.text = masd.SkillName;
				skillDesc.text = masd.SkillDescription;
			}
		}
    }

	private void LoadMonsterImage (int monsterId)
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
			// Success and Fail are bound by name through these string literals, so renaming either
			// method means updating them.
			APIAgent.Instance.Access (APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "Success", "Fail", apiParam, false);
		}
	}
	void Success ()
	{
		MonsterManager.SetMonsterTexture (loadimageMonsterId, monsterImage);
	}
	void Fail ()
	{
	}

}
