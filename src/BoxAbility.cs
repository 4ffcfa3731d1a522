/*
 * Drives one ability panel on a monster detail page. A constructor finds the child widgets under a
 * box object: description label, name label, icon texture, an optional cover and an optional hint
 * balloon. Init then caches their components and hides them. Each public setter covers one unlock
 * route (evolution, soul growth, arousal, rebirth, EX or plain). It looks up ability master data,
 * calls SetActiveFlag to pick which widgets show, and then calls SetData to fill the texts and
 * icon. Some setters also call a hint method for the balloon. SetActiveFlag must come before
 * SetData, because SetData loads the icon only while the texture object is active.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 各ページで表示するモンスターアビリティ欄
/// </summary>
public class BoxAbility
	{
		//箱
		public GameObject box;

		//アビリティ説明
		private GameObject descriptionObj = null;
		//アビリティ名
		private GameObject nameObj = null;
		//アビリティアイコン
		private GameObject TextureObj = null;
		/// <summary>
		/// Optional cover over the ability. It stays null when the box has no matching child, so
		/// every use checks it first. It is switched on in branches where the ability is locked or
		/// only reached later.
		/// </summary>
		private GameObject CoverObj = null;
		//アビリティが代わる旨の吹き出し
		private GameObject HintObj = null;
	
		//表示用テキスト
		private UILabel description = null;
		//表示用テキスト
		private UILabel name = null;
		//表示用テクスチャ
		private UITexture texture = null;
		//表示用ラベル
		private UILabel hintLabel = null;

		//コンストラクタ
		public BoxAbility (GameObject _box)
		{
			// The three required children are dereferenced with .gameObject directly, so a missing
			// one throws here; only the cover is allowed to be absent.
			box = _box;
			descriptionObj = _box.transform.FindChild ("AbilityDescription").gameObject;
			nameObj = _box.transform.FindChild ("AbilityName").gameObject;
			TextureObj = _box.transform.FindChild ("Texture").gameObject;
			Transform coverObj = _box.transform.FindChild ("Ablity_cover");
			if (coverObj) {
				CoverObj = coverObj.gameObject;
			}
			Init ();
		}

		//コンストラクタ シーンによってアビリティの表示切替があるもの
		public BoxAbility (GameObject _box, string _abiName, string _abiDesc, string _icon, string _cover)
		{
			box = _box;
			Transform normal = null;
			Transform exBtn = null;
			// On every screen except "ScreenGachaTop", the child "EX_Btn" becomes the visible
			// panel and "Nomal" is hidden; on that screen the two roles swap, despite the local
			// variable names.
			if(UIManager.CurrentScreen().Name != "ScreenGachaTop")
			{
				normal = _box.transform.FindChild ("EX_Btn");
				exBtn = _box.transform.FindChild ("Nomal");
			}
			else
			{
				normal = _box.transform.FindChild ("Nomal");
				exBtn = _box.transform.FindChild ("EX_Btn");
			}
			// When both variants exist, the widgets are searched under the chosen one by the
			// caller's child names and that variant alone is shown. Otherwise they are searched
			// directly under the box. The cover is always looked up under the box itself.
			if(normal != null && exBtn != null)
			{
				GameObject normalBox = normal.gameObject;
				descriptionObj = normalBox.transform.FindChild (_abiDesc).gameObject;
				nameObj = normalBox.transform.FindChild (_abiName).gameObject;
				TextureObj = normalBox.transform.FindChild (_icon).gameObject;
			
					UIUtil.SetActive (normal,true);
					UIUtil.SetActive (exBtn,false);
			
			}else
			{
				descriptionObj = _box.transform.FindChild (_abiDesc).gameObject;
				nameObj = _box.transform.FindChild (_abiName).gameObject;
				TextureObj = _box.transform.FindChild (_icon).gameObject;
			}
			Transform coverObj = _box.transform.FindChild (_cover);
			if (coverObj) {
				CoverObj = coverObj.gameObject;
			}
			Init ();
		}

		/// <summary>
		/// Caches the components and hides all widgets until a setter decides what to show.
		/// hintLabel is set only when a "baloon_hint" child exists, which is why hint code checks
		/// HintObj first.
		/// </summary>
		private void Init ()
		{
			//ひょっとすると存在しない場合があるので
			if (box.transform.FindChild ("baloon_hint") != null) {
				HintObj = box.transform.FindChild ("baloon_hint").gameObject;
				GameObject hintWidget = HintObj.transform.FindChild ("Label").gameObject;
				hintLabel = hintWidget.GetComponent<UILabel> ();
			}

			description = descriptionObj.GetComponent<UILabel> ();
			name = nameObj.GetComponent<UILabel> ();
			texture = TextureObj.GetComponent<UITexture> ();
		
			descriptionObj.SetActive (false);
			nameObj.SetActive (false);
			TextureObj.SetActive (false);
			if (CoverObj) {
				CoverObj.SetActive (false);
			}
		}

		/// <summary>
		/// Shows the balloon when the evolved monster's ability id differs from _amdID; for
		/// example, with _amdID 10 and an evolved AbilityId of 12, it is shown. _amdFlag picks the
		/// "enhanced" text over the "new ability" text. An unknown evolution id hides it.
		/// </summary>
		private void SetEvolHint (int _amdID, int _evolID, bool _amdFlag)
		{
			int evolID = _evolID;
	
			bool changeFlag = false;
		
			//変化後のモンスターのデータを取得する
			monsterMasterData evolMonsterMaster = masterDataManager.Instance.getMonsterMasterData (evolID);
			if (evolMonsterMaster != null && _amdID != evolMonsterMaster.AbilityId) {
				changeFlag = true;	//変化先のモンスターが、違うアビリティIDを足した場合
			} else {
				changeFlag = false;
			}
		
			if (changeFlag) {
				//変化後のモンスターが持っているアビリティを獲得する
				if (HintObj != null) {
					HintObj.SetActive (true);
					if (_amdFlag) {
						hintLabel.text = UIManager.LocalizeKey ("MONSTER_PARTY_ENHANCE_ABILITY_EVOLVE");//進化によりアビリティが強化される
					} else {
						hintLabel.text = UIManager.LocalizeKey ("MONSTER_PARTY_NEW_ABILITY_EVOLVE");//進化によりアビリティが追加される	
					}
				}
			} else {
				if (HintObj != null) {
					HintObj.SetActive (false);	
				}
			}
		}
	
		private void SetSoulHint (int _monsterID, int _SoulValue, bool _sofar)
		{
			// Only rewrites the text while _SoulValue is positive, leaving visibility as it was. A
			// value of zero or less hides the balloon.
			if (_SoulValue > 0) {
				if (HintObj != null) {
					// _sofar true means the ability is not yet reached, so the text says it
					// appears at that point total; false means it strengthens after gathering
					// them.
					if (_sofar) {
						string _message = UIManager.LocalizeKey ("MONSTER_PARTY_NEW_ABILITY_SOUL");//「ソウルポイントが{0}以上で表示されます」
						hintLabel.text = string.Format (_message, _SoulValue);
					} else {
						string _message = UIManager.LocalizeKey ("MONSTER_PARTY_ENHANCE_ABILITY_SOUL");//「ソウルポイントを{0}貯めると強化されます」
						hintLabel.text = string.Format (_message, _SoulValue);	
					}
				}
			} else {
				if (HintObj != null) {
					HintObj.SetActive (false);	
				}
			}
		}

		private void SetArousalHint (bool _isArousal)
		{
			if (_isArousal) {
				if (HintObj != null) {
					HintObj.SetActive (false);	
				}
			} else {
				if (HintObj != null) {
					HintObj.SetActive (true);
				}
			}
		}

		private void SetActiveFlag (bool _desc, bool _name, bool _texture, bool _cover)
		{
			descriptionObj.SetActive (_desc);
			nameObj.SetActive (_name);
			TextureObj.SetActive (_texture);
			if (CoverObj) {
				CoverObj.SetActive (_cover);	
			}
		}

		/// <summary>
		/// The icon is loaded for a positive id only while the texture is active. -1 is passed
		/// through whether the texture is active or not. Zero and other negatives leave the
		/// previous icon in place.
		/// </summary>
		private void SetData (string _desc, string _name, int _ID)
		{
			description.text = _desc;
			name.text = _name;
			if (_ID > 0 && TextureObj != null && TextureObj.activeSelf) {
				MonsterManager.SetAbilityIconTexture (_ID, texture);	
			} else if (_ID == -1) {
				MonsterManager.SetAbilityIconTexture (-1, texture);	
			}
		}
		
		//進化の場合
		public void SetEvolAbility (int _amdID, int _evolID)
		{
			// A known current ability is shown uncovered, with the "enhanced by evolution" hint.
			AbilityTable.AbilityData amdData = MasterDataAssets.GetAbilityRecord (_amdID);
			if (amdData != null) {
				SetActiveFlag (true, true, true, false);
				SetData (amdData.Description, amdData.Name, amdData.AbilityId);
				SetEvolHint (_amdID, _evolID, true);	
			} else {
				//アビリティが無い場合は、ひとまとまりで解放される
				if (_evolID > 0) {
					monsterMasterData evolMonsterData = null;
					AbilityTable.AbilityData afterAmdData = null;
					while (afterAmdData == null) {
						evolMonsterData = masterDataManager.Instance.getMonsterMasterData (_evolID);
						if (evolMonsterData == null) {
							break;
						}
						afterAmdData = MasterDataAssets.GetAbilityRecord (evolMonsterData.AbilityId);
						if (afterAmdData == null) {
							_evolID = evolMonsterData.EvolutionAfterID;
						}
					}
				
					// If nothing is found along the chain, widget visibility is left as it already
					// was.
					if (afterAmdData != null) {
						SetActiveFlag (true, true, true, true);
						SetData (afterAmdData.Description, afterAmdData.Name, afterAmdData.AbilityId);
					}
				} else {
					SetActiveFlag (false, false, false, false);
				}
				// By now _evolID has moved along the chain, stopping at the monster whose ability was
				// found, so the hint compares against that monster and not the one passed in.
				SetEvolHint (_amdID, _evolID, false);

			}
		}

		//ソウル成長の場合
		public void SetSoulAbility (monsterMasterData mmd, int _soulValue)
		{
			// amdData is the ability already reached at this soul value, and agrData is the next
			// growth step, if any.
			AbilityTable.AbilityData amdData = masterDataManager.Instance.getSoulAbilityMasterData (mmd.SoulAbilityGroupId, _soulValue);
			AbilityGrowthTable.AbilityGrowthData agrData = MasterDataAssets.GetNextAbilityGrowthRecord (mmd.SoulAbilityGroupId, _soulValue);
			bool sofarFlag = false;
			int Growthpoint = 0;
		
			if (amdData != null) {
				SetActiveFlag (true, true, true, false);
				SetData (amdData.Description, amdData.Name, amdData.AbilityId);
				if (agrData != null) {
					Growthpoint = agrData.GrowthPoint;
				}
				// Growthpoint stays 0 when there is no further step, which makes SetSoulHint hide
				// the balloon.
				SetSoulHint (mmd.MonsterId, Growthpoint, sofarFlag);
			} else if (agrData != null) {
				// Nothing has been reached yet, so the first upcoming ability is shown under the
				// cover, with the "appears at" hint.
				AbilityTable.AbilityData nextAmd = MasterDataAssets.GetAbilityRecord (agrData.AbilityId);
				SetActiveFlag (true, true, true, true);
				SetData (nextAmd.Description, nextAmd.Name, nextAmd.AbilityId);
			
				sofarFlag = true;
				Growthpoint = agrData.GrowthPoint;
				SetSoulHint (mmd.MonsterId, Growthpoint, sofarFlag);
			} else {
				SetActiveFlag (false, false, false, false);
			}
		}

		public void SetArousalAbility (int _monsterID, int _amdID, bool _sealed = false)
		{
			AbilityTable.AbilityData amdData = MasterDataAssets.GetAbilityRecord (_amdID);
		
			// Unlocked only when the id is positive and has a record. Otherwise the monster's
			// SecretAbilityId1 is shown locked and never sealed.
			if (amdData != null && _amdID > 0) {
				_SetArousalAbility (amdData, true, _sealed);
			} else {
				monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData (_monsterID);
				int secretAmdID = monsterData.SecretAbilityId1;
				AbilityTable.AbilityData secretAmdData = MasterDataAssets.GetAbilityRecord (secretAmdID);
				_SetArousalAbility (secretAmdData, false, false);
			}
		}

		public void SetArousalAbility (int _amdID, userMonsterData _monsterData)
		{
			AbilityTable.AbilityData amdData = MasterDataAssets.GetAbilityRecord (_amdID);
			// The unlock state comes from MonsterManager.IsAbilityUnlocked. A missing record goes
			// down the locked path, where _SetArousalAbility hides everything.
			if (amdData != null && MonsterManager.IsAbilityUnlocked (_monsterData, _amdID)) {
				_SetArousalAbility (amdData, true);
			} else {
				_SetArousalAbility (amdData, false);
			}
		}

		private void _SetArousalAbility (AbilityTable.AbilityData _amd, bool _unlockFlag, bool _sealed = false)
		{
			// With _unlockFlag true, _amd must be non-null. When sealed, the name stays but a
			// localized sealed message replaces the description, and the cover is shown.
			if (_unlockFlag) {
				if (_sealed) {
					SetActiveFlag (true, true, true, true);
					SetData (UIManager.LocalizeKey ("BATTLE_ENEMY_ABILITY_SEALED", "相手のアビリティによって封印されている"), _amd.Name, _amd.AbilityId);	
				} else {
					SetActiveFlag (true, true, true, false);
					SetData (_amd.Description, _amd.Name, _amd.AbilityId);	
				}
			} else if (_amd != null) {
				SetActiveFlag (true, true, true, true);
				SetData (_amd.Description, _amd.Name, _amd.AbilityId);	
			} else {
				SetActiveFlag (false, false, false, false);
			}
			// The balloon is visible only while the ability is locked.
			SetArousalHint (_unlockFlag);
		}

		public void SetRebirthAbility (monsterMasterData mmd)
		{
			UserMonster.REBIRTH_STATE state = UserMonster.REBIRTH_STATE.NONE;

			int rebirthAbilityId = mmd.RebirthAbilityId;
			// COMPLETE means this monster holds a rebirth ability itself. Otherwise the first
			// monster in the same category with one (in list order) supplies the id, and that case
			// is shown covered.
			if (rebirthAbilityId > 0) {
				state = UserMonster.REBIRTH_STATE.COMPLETE;
			} else {
				List<MonsterTable.MonsterData> monsters = MasterDataAssets.GetMonsterRecordsByCategory (mmd.MonsterCategoryId);
				foreach (MonsterTable.MonsterData data in monsters) {
					if (data.RebirthAbilityId > 0) {
						state = UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS;
						rebirthAbilityId = data.RebirthAbilityId;
						break;
					}
				}
			}

			if (state == UserMonster.REBIRTH_STATE.COMPLETE) {
				//アビリティ輪廻用のアビリティが存在している場合は表示を行う
				AbilityTable.AbilityData commonAmdData = MasterDataAssets.GetAbilityRecord (rebirthAbilityId);
				if (commonAmdData != null) {
					SetActiveFlag (true, true, true, false);
					SetData (commonAmdData.Description, commonAmdData.Name, commonAmdData.AbilityId);	
				} else {
					SetActiveFlag (false, false, false, false);
				}
			} else if (state != UserMonster.REBIRTH_STATE.NONE) {
				//アビリティ輪廻用のアビリティが存在していない場合、齧った形で表示を行う
				AbilityTable.AbilityData commonAmdData = MasterDataAssets.GetAbilityRecord (rebirthAbilityId);
				if (commonAmdData != null) {
					SetActiveFlag (true, true, true, true);
					SetData (commonAmdData.Description, commonAmdData.Name, commonAmdData.AbilityId);	
				} else {
					SetActiveFlag (false, false, false, false);
				}
			} else {
				SetActiveFlag (false, false, false, false);
			}
		}
	
		public void SetExAbility (monsterMasterData _mmd, int _AbilityID = -1)
		{
			if(_mmd == null){
				return;
			}
			
			// The cover is hidden only when the caller's id matches the monster's EX ability. With
			// the default -1, it shows unless ExAbilityId is also -1.
			bool flag = _mmd.ExAbilityId == _AbilityID;
			
			AbilityTable.AbilityData amdData = MasterDataAssets.GetAbilityRecord( _mmd.ExAbilityId );
			if(amdData != null ){
				SetActiveFlag (true, true, true, !flag);
				// Unlike most setters, this one also shows or hides the whole box. A null _mmd
				// returns without touching anything.
				UIUtil.SetActive(box,true);
				SetData (amdData.Description, amdData.Name, amdData.AbilityId);	
			} else {
				SetActiveFlag (false, false, false, false);
				UIUtil.SetActive(box,false);
			}
		}

		public void SetAbility (int _abilityID)
		{
			AbilityTable.AbilityData amdData = MasterDataAssets.GetAbilityRecord (_abilityID);
			if (amdData != null) {
				SetActiveFlag (true, true, true, false);
				// Also toggles the whole box, so a missing record hides the panel entirely.
				SetActive (true);
				SetData (amdData.Description, amdData.Name, amdData.AbilityId);	
			} else {
				SetActiveFlag (false, false, false, false);
				SetActive (false);
			}
		}
	
		public void SetActive (bool _isActive)
		{
			box.SetActive (_isActive);
		}
	}
