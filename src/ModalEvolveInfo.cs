/*
 * Shows how to get a monster or its evolution material, and sends one action button to evolution,
 * the quest map, gacha, fragment info, a stage list, the divine palace or the arena. Initialize
 * reads the passed dictionary (userMonsterId, EvoMonterId, materialId and display flags). From
 * ownership, material stock and the dropPosition bit flags it picks buttonType and the description
 * text. It then sets the rarity icons, builds the stone exchange panel in SetupStones and starts a
 * coroutine that loads monster images once the opening animation ends. OnPush dispatches on
 * buttonType, and the shared isLock flag blocks re-entry while a nested modal, shop or API call is
 * pending. Purchases and exchanges go through _Purchase to the stone exchange API, whose
 * ExchangeOK and ExchangeFail callbacks release the lock; ExchangeOK then either hides the window
 * or runs Initialize again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ModalEvolveInfo : UIWindow {
	/// <summary>
	/// Action that OnPush performs and that selects btnLabel's text. Every path through Initialize
	/// assigns buttonType, so the serialized inspector value is overwritten each time the window
	/// opens.
	/// </summary>
	enum ButtonType {
		kEvolution,
		kQuest,
		kNoQuest,
		kGacha,
		kGachaA,
		kGachaB,
		kLogIn,
		kChunk,
        kGetList,
        kDivinePalace,
		kArena,
	};
#pragma warning disable 0649
	[SerializeField] UITexture monsterTexture;
	[SerializeField] UITexture evolveTexture;
	[SerializeField] UITexture evolveMonsterTexture;
	[SerializeField] UISprite   monsterAttrbute;
	[SerializeField] UISprite   monsterSubAttrbute;
	[SerializeField] UITexture  monsterSpecies;
	[SerializeField] UILabel    monsterName;
	[SerializeField] UILabel    monsterDesc;
	[SerializeField] UILabel    monsterDescBig;
	/// <summary>
	/// Lit up to the rarity of the next evolution step; rarityOffObject below is lit up to the
	/// rarity of the final evolution.
	/// </summary>
	[SerializeField] List<GameObject> rarityObject;
	[SerializeField] List<GameObject> rarityOffObject;
	[SerializeField] GameObject okObject;
	[SerializeField] GameObject onObject;
	[SerializeField] GameObject btnObject;
	[SerializeField] GameObject btnBigObject;
	[SerializeField] UILabel    btnLabel;
	[SerializeField] UILabel    btnBigLabel;
	[SerializeField] GameObject m_exchangeFooter;
	[SerializeField] UILabel m_EvolveExplain;
	/// <summary>
	/// Parallel arrays indexed together by SetupStones, one slot per stone of the material's piece
	/// group in ascending Rank order, so each needs at least as many entries as the largest group.
	/// </summary>
	[SerializeField] GameObject[] m_stoneAnchors;
	[SerializeField] UILabel[] m_stoneLabels;
	[SerializeField] GameObject m_exchangeButton;
	[SerializeField] UILabel exchangeButtonLabel;
	[SerializeField] UILabel m_progressLabel;
	[SerializeField] UIProgressBar m_progressBar;
	[SerializeField] GameObject m_progressParent;
	[SerializeField] GameObject m_crystalButton;
	[SerializeField] UILabel m_crystalCostLabel;
	[SerializeField] GameObject m_itemPanel;
	[SerializeField] GameObject m_evolvePanel;
	[SerializeField] GameObject m_crystalExplain;
	[SerializeField] GameObject m_monsterInfoButton;
	[SerializeField] GameObject m_materialObj;
	[SerializeField] GameObject m_monsterObj;
	[SerializeField] GameObject m_nextMonsterObj;
#pragma warning restore 0649
	/// <summary>
	/// -1 means no monster chosen yet; Initialize fills it from userMonsterId, EvoMonterId or the
	/// material's monster, in that order of overriding.
	/// </summary>
	private int monsterId = -1;
	private int materialId = -1;
	/// <summary>
	/// Crystals to send with the exchange; SetupStones sets it only when the owned stones cover at
	/// least half the total value, and OnExchange resets it to 0 so _Purchase skips the crystal
	/// confirmation.
	/// </summary>
	int m_crystalsNeeded = 0;
	/// <summary>
	/// When non-null, ChangeQuest jumps on the current world map with its fourth flag set or opens
	/// the event quest screen, and ChangeChunk passes it on to the piece popup.
	/// </summary>
	public UIWindow Parent;
	[SerializeField] ButtonType buttonType;
	private userMonsterData userMonster = null;
	private monsterMasterData monsterData = null;
	private monsterMasterData baseMonsterData = null;
	/// <summary>
	/// Stage to jump to on the world map; 0 means ChangeToEventQuest and ChangeMateriaQuest open
	/// the map without a JumpToLevel entry.
	/// </summary>
	private int dropStageId = 0;
	/// <summary>
	/// Set only when the evolution tutorial overlay is shown in Initialize, so Hide can hide its
	/// cursors.
	/// </summary>
	private TutorialOverlayManager TOM = null;
	/// <summary>
	/// Re-entry guard shared by the button handlers; each path that sets it must clear it again in
	/// a modal callback, API callback or shop cancel.
	/// </summary>
	private bool isLock = false; 
	/// <summary>
	/// Read from the "gachaMove" entry; when true, leaving through evolution or a quest screen
	/// clears secretGachaMerchantInfo.
	/// </summary>
	private bool gachaMoveFlag = false;
	
	/// <summary>
	/// Stages on map index 1 that drop this window's material with a positive count, filled in the
	/// material branch of Initialize and handed to PopupEvolveInfoDetail.
	/// </summary>
	private List<UserStageData> m_userStageDataList = new List<UserStageData>();
	
	/// <summary>
	/// Runs in three phases: pick the monster, material and button state from the data keys; choose
	/// the acquisition text by a priority chain of dropPosition bits; then set icons, rarity,
	/// labels, panel layout and stones.
	/// </summary>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);
		// Clears party-save callbacks left by an earlier window, so only those set later by
		// ChangeEvolutionSetCallback or ChangeQuest can fire.
		MonsterManager.SetPartySaveSuccessCallback(null);
		MonsterManager.SetPartySaveFaildCallback(null);

		// True when the user's material list holds an entry for the monster's material (even with
		// count 0) or the window was opened from a material; it later forces the big-button evolve
		// panel.
		bool evoMaterialFlag = false;
		// Visual state is reset first because ExchangeOK can call Initialize again on this same
		// instance.
		m_itemPanel.SetActive(true);
		m_evolvePanel.SetActive(false);
		btnObject.SetActive(true);
		btnBigObject.SetActive(true);
		monsterDesc.gameObject.SetActive(true);
		evolveTexture.color = Color.white;
		monsterTexture.color = Color.white;
		
		// Becomes true when opened by EvoMonterId with the material in stock but no owned monster
		// of that id, which sends the text choice into the acquisition branch instead of
		// evolution.
		bool isAnotherMonster = false;	//ガチャに飛ばない場合
		if (data.ContainsKey("userMonsterId") || data.ContainsKey("EvoMonterId")) {
			int EvolutionAfterID = 0;
			if (data.ContainsKey("userMonsterId")) {
				int user_id = (int)data["userMonsterId"];
				userMonster = MonsterManager.GetMonsterDataByUniqueID(user_id).data;
				monsterId = userMonster.MonsterId;
				EvolutionAfterID = userMonster.EvolutionAfterID;
			}
			// Read after userMonsterId, so when both keys are present the master id from
			// EvoMonterId wins for monsterId and EvolutionAfterID.
			if(data.ContainsKey("EvoMonterId")){
				monsterId = (int)data["EvoMonterId"];
				monsterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
				EvolutionAfterID = monsterData.EvolutionAfterID;
			}
			
			monsterTexture.color = Color.white;
			bool hasMaterial = false;
			// A positive EvolutionAfterID means the monster has a further form; otherwise it falls
			// to kQuest with a dimmed evolve icon.
			if (EvolutionAfterID > 0) {
				// Stops at the first entry whose MaterialId matches the monster's material;
				// hasMaterial is true only if that entry's count is above 0.
				foreach (KeyValuePair<int, userMaterialData> pair in masterDataManager.Instance.userMonster.GetUserMaterialDataList()) {
					if (pair.Value.MaterialId == masterDataManager.Instance.getMonsterMasterData(monsterId).MaterialId) {
						hasMaterial = (pair.Value.MaterialNum > 0);
						evoMaterialFlag = true;
						break;
					}
				}

				if (hasMaterial) {
					buttonType = ButtonType.kEvolution;
					okObject.SetActive(true);
					onObject.SetActive(false);
					if(data.ContainsKey("EvoMonterId")){
						// For the EvoMonterId path an owned instance is needed to evolve; without
						// one the monster image is dimmed instead and the quest route is offered.
						UIMonsterData uiMonster = MonsterManager.GetMonsterDataByMonsterID(monsterId, false);
						if(uiMonster != null){
							userMonster = uiMonster.data;
						}else{
							buttonType = ButtonType.kQuest;
							okObject.SetActive(false);
							onObject.SetActive(true);
							monsterTexture.color = new Color(1f, 1f, 1f, 0.5f);
							isAnotherMonster = true;
						}
					}
				} else {
					buttonType = ButtonType.kQuest;
					okObject.SetActive(false);
					onObject.SetActive(true);
					evolveTexture.color = new Color(1f, 1f, 1f, 0.5f);
				}
			} else {
				buttonType = ButtonType.kQuest;
				okObject.SetActive(false);
				onObject.SetActive(true);
				evolveTexture.color = new Color(1f, 1f, 1f, 0.5f);
			}
		} else {
			// Neither id key given: default to gacha with a half-transparent monster image.
			buttonType = ButtonType.kGacha;
			monsterTexture.color = new Color(1f, 1f, 1f, 0.5f);
		}
		
		bool isMonsterEvoFromMaterial = true;	//素材クリックから来てるか
		// A materialId key overrides monsterId with the material's monster; only
		// IsMonsterCanEvolve decides kEvolution here, otherwise the button type chosen above is
		// kept and the monster image is dimmed.
		if (data.ContainsKey("materialId")) {
			materialId = (int)data["materialId"];
			monsterId = masterDataManager.Instance.getMaterialMonsterMasterData(materialId).MonsterId;
			userMonster = masterDataManager.Instance.userMonster.GetUserMonsterData(monsterId);
			
			evolveTexture.color = Color.white;
			evoMaterialFlag = true;

			if (MonsterManager.IsMonsterCanEvolve(monsterId)) {
				monsterTexture.color = Color.white;
				okObject.SetActive(true);
				onObject.SetActive(false);
				buttonType = ButtonType.kEvolution;
			} else {
				monsterTexture.color = new Color(1f, 1f, 1f, 0.5f);
				okObject.SetActive(false);
				onObject.SetActive(true);
			}
		} else {
			materialId = masterDataManager.Instance.getMonsterMasterData(monsterId).MaterialId;
			isMonsterEvoFromMaterial = false;
		}

		monsterData = masterDataManager.Instance.getMonsterMasterData(monsterId);
		// First evolution step of the same category; its dropPosition, not the current form's,
		// drives most of the acquisition checks below.
		baseMonsterData = masterDataManager.Instance.getEvolutionMonsterMasterData(monsterData.MonsterCategoryId, 1);
		
		MonsterManager.SetAttributeSprite(monsterData.Attribute, monsterAttrbute, monsterData.AttributeSub, monsterSubAttrbute);
		bool hasMonster = MonsterManager.hasMonsterByMonsterID(monsterId, true);
		
		MonsterManager.SetTribeTexture(monsterData.Tribe, monsterSpecies);
		if (baseMonsterData == null) {
			Debug.LogError("baseMonsterData is not found!");
		} else {
			// Evolution wins first; next, monster acquisition text when opened from a material or
			// for an unowned EvoMonterId monster; otherwise the text describes where the material
			// drops.
			if (buttonType == ButtonType.kEvolution) {
				monsterName.text = monsterData.MonsterName;
				SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_EVOLUTION", "進化しにいきましょう！"));
			} else if (isMonsterEvoFromMaterial || isAnotherMonster) {
				monsterName.text = monsterData.MonsterName;
				// Uses the current form's own dropPosition and also requires material context and
				// owning the monster, then names the previous form from EvolutionBeforeID.
				if ((monsterData.dropPosition & (int)monsterMasterData.DropPosition.EVOLUTION) > 0 && evoMaterialFlag && hasMonster) {
					string evoMonster = UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_AFTER_EVLOLUTION", "[モンスターの入手方法]\n『{0}』を一度進化させる事で入手できます");
					monsterMasterData material = masterDataManager.Instance.getMonsterMasterData(monsterData.EvolutionBeforeID);
					NonDesc(string.Format(evoMonster, material.MonsterName));
				} else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.GACHA_A) > 0 && (baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.GACHA_B) > 0) {
					buttonType = ButtonType.kGacha;
                    SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_GACHA", "[モンスターの入手方法]\n3,000マナ召喚と30,000マナ召喚から入手できます"));
				} else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.GACHA_A) > 0) {
					buttonType = ButtonType.kGachaA;
                    SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_GACHA_A", "[モンスターの入手方法]\n3,000マナ召喚から入手できます"));
				} else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.GACHA_B) > 0) {
					buttonType = ButtonType.kGachaB;
                    SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_GACHA_B", "[モンスターの入手方法]\n30,000マナ召喚から入手できます"));
				} else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.LOGIN) > 0) {
					// NonDesc hides both buttons, and OnPush and the label switch have no kLogIn
					// case, so this type only affects the text.
					buttonType = ButtonType.kLogIn;
                    NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
                } else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.ARENA) > 0) {
                    buttonType = ButtonType.kArena;
                    SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_ARENA"));
                } else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.CHAMPIONSHIP) > 0) {
                    // Leaves buttonType as set earlier; the buttons are hidden by NonDesc, so it
                    // cannot be pressed.
                    NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_CHAMPIONSHIP"));
                }else if((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.CHUNK) > 0){
					buttonType = ButtonType.kChunk;
					// Fragments are not tied to a stage, so no map jump target is kept.
					dropStageId = 0;
					SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_FRAGMENT", "[モンスターの入手方法]\nこのモンスターは各地のステージに散らばっている「かけら」を集める事で獲得..."));
				} else {
					buttonType = ButtonType.kQuest;
					// Looks for the first current world-map event whose MonsterId1 shares this
					// monster's category; dictionary enumeration order decides ties.
					Dictionary<int, WorldEventInfo> mapInfo = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
					WorldEventInfo worldInfo = null;
					if (mapInfo != null) {
						foreach (int mapKey in mapInfo.Keys) {
							var evenMonsterMasterData = masterDataManager.Instance.getMonsterMasterData(mapInfo[mapKey].MonsterId1);
							if (evenMonsterMasterData.MonsterCategoryId == monsterData.MonsterCategoryId)
							{
								worldInfo = mapInfo[mapKey];
								break;
							}
						}
					}

					if (worldInfo != null) {
						dropStageId = worldInfo.WorldStageId;
						WorldStageMasterData stage = masterDataManager.Instance.getWorldStageMasterData(dropStageId);
						if (stage != null) {
							WorldAreaTable.WorldAreaData areaData = MasterDataAssets.GetWorldArea(stage.WorldAreaID);
							if (areaData != null) {
								string desc = UIManager.LocalizeKey("EVOLVE_INFO_MONSTER", "このモンスターは『{0}の{1}』で獲得できるよ");
								SetDescText(string.Format(desc, areaData.Name, stage.Name));
							} else {
								NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
							}
						} else {
							NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
						}
					} else {
						// No matching event: scan map index 1's stages for the first whose monster
						// table contains the base monster id.
						UserStageData userStageData = null;
						int mapIdx = 1;
						if (masterDataManager.Instance.worldQuestData.userStageDataList.ContainsKey(mapIdx)) {
							foreach (int stageKey in masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx].Keys) {
								if (masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx][stageKey].monster.ContainsKey(baseMonsterData.MonsterId)) {
									userStageData = masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx][stageKey];
									break;
								}
							}
						}

						if (userStageData != null) {
							int stageId = userStageData.StageId;
							var stage = masterDataManager.Instance.getWorldStageMasterData(stageId);
							if(stage != null){
								WorldAreaTable.WorldAreaData areaData = MasterDataAssets.GetWorldArea(stage.WorldAreaID);
								if(areaData != null){
									// A WORLD-type stage only counts as open when some current
									// world event uses it; otherwise kNoQuest points to the event
									// schedule, and dropStageId is set in both cases.
									if(stage.Type == (int)WorldMap.MapType.WORLD){
										if(mapInfo != null){
											bool open = false;
											foreach(KeyValuePair<int, WorldEventInfo> currentMap in mapInfo){
												if(stage.WorldStageID == currentMap.Value.WorldStageId){
													open = true;
													break;
												}
											}
											if(open){
												string desc = UIManager.LocalizeKey("EVOLVE_INFO_MONSTER", "このモンスターは『{0}の{1}』で獲得できるよ");
												SetDescText(string.Format(desc, areaData.Name, stage.Name));
												dropStageId = stageId;
											}else{
												buttonType = ButtonType.kNoQuest;
												string desc = UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL", "このモンスターの進化石版は『{0}の{1}』で獲得できるよ");
												SetDescText(string.Format(desc, areaData.Name, stage.Name));
												dropStageId = stageId;
											}
										}else{
											NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
										}
									}else{
										string desc = UIManager.LocalizeKey("EVOLVE_INFO_MONSTER", "このモンスターは『{0}の{1}』で獲得できるよ");
										SetDescText(string.Format(desc, areaData.Name, stage.Name));
										dropStageId = stageId;
									}
								}else{
									NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
								}
							}else{
								NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
							}
						} else {
							NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MONSTER_NON", "入手方法は謎に包まれている・・・"));
						}
					}
				}
			} else {
				// Material branch: describe where the evolution material drops, or hide the
				// buttons when it cannot be found.
				MaterialTable.MaterialData evoMat = MasterDataAssets.GetEvolutionMaterialRecord(materialId);
				if (evoMat != null) {
					monsterName.text = monsterData.MonsterName;
					int mapIdx = 1;
					// Collects every stage on map index 1 whose material table lists materialId
					// with a count above 0.
					if (masterDataManager.Instance.worldQuestData.userStageDataList.ContainsKey(mapIdx)) {
						foreach (int stageKey in masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx].Keys) {
							if (masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx][stageKey].material.ContainsKey(materialId) && masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx][stageKey].material[materialId] > 0) {
								m_userStageDataList.Add(masterDataManager.Instance.worldQuestData.userStageDataList[mapIdx][stageKey]);
							}
						}
					}
					
					// With awsPushFlg set, any number of stages, including one, goes to the stage
					// list popup.
					if(masterDataManager.Instance.awsPushFlg && m_userStageDataList.Count > 0){
						buttonType = ButtonType.kGetList;
					}else if (m_userStageDataList.Count == 1) {
						int stageId = m_userStageDataList[0].StageId;
						
						var stage = masterDataManager.Instance.getWorldStageMasterData(stageId);
						if (stage != null) {
							WorldAreaTable.WorldAreaData areaData = MasterDataAssets.GetWorldArea(stage.WorldAreaID);
							if (areaData != null) {
								string desc = UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL", "このモンスターの進化石版は『{0}の{1}』で獲得できるよ");
								SetDescText(string.Format(desc, areaData.Name, stage.Name));
								dropStageId = stageId;
								if (stage.Type == (int)WorldMap.MapType.WORLD) {
									Dictionary<int, WorldEventInfo> mapInfo = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
									buttonType = ButtonType.kNoQuest;
									if (mapInfo != null) {
										foreach (KeyValuePair<int, WorldEventInfo> currentMap in mapInfo) {
											Dictionary<int, WorldEventDifficultyInfo> evdinfo = currentMap.Value.GetDifficultyInfo();
											foreach (KeyValuePair<int, WorldEventDifficultyInfo> pair in evdinfo) {
												// This break only leaves the difficulty loop; the
												// outer loop keeps scanning, but the result stays
												// kQuest.
												if (stage.WorldStageID == pair.Value.WorldStageId) {
													buttonType = ButtonType.kQuest;
													break;
												}
											}
										}
									}
								}
							} else {
								NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL_NON", "このモンスターの進化石版は現在入手できません。"));
							}
						} else {
							NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL_NON", "このモンスターの進化石版は現在入手できません。"));
						}
					} else if (m_userStageDataList.Count > 0) {
						buttonType = ButtonType.kGetList;
					}else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.DIVINE_PALACE) > 0){
						buttonType = ButtonType.kDivinePalace;
                        SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL_DIVINE"));
                    }else if ((baseMonsterData.dropPosition & (int)monsterMasterData.DropPosition.ARENA) > 0){
						buttonType = ButtonType.kArena;
                        SetDescText(UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL_ARENA"));
					} else {
						NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL_NON", "このモンスターの進化石版は現在入手できません。"));
					}
				} else {
					monsterName.text = monsterData.MonsterName;
					NonDesc(UIManager.LocalizeKey("EVOLVE_INFO_MATERIAL_NON", "このモンスターの進化石版は現在入手できません。"));
				}
			}
		}
		// The material icon is set after all branches because materialId may have been replaced
		// from the material key.
		MonsterManager.SetEvolutionMaterialIconTexture(materialId, evolveTexture);
		
		// Example: for a chain A to B to C with Rare 3, 4 and 5 opened on A, rarityObject lights 4
		// slots (B) and rarityOffObject lights 5 (C); a final form uses its own Rare for both.
		monsterMasterData tmpData = monsterData;
		if (tmpData.EvolutionAfterID > 0) {
			tmpData = masterDataManager.Instance.getMonsterMasterData(tmpData.EvolutionAfterID);
		}
		
		for (int i = 0; i < rarityObject.Count; i++) {
			rarityObject[i].SetActive(tmpData.Rare > i);
		}
		
		while (tmpData.EvolutionAfterID > 0) {
			tmpData = masterDataManager.Instance.getMonsterMasterData(tmpData.EvolutionAfterID);
		}
		for (int i = 0; i < rarityOffObject.Count; i++) {
			rarityOffObject[i].SetActive(tmpData.Rare > i);
		}
		
		// kLogIn has no case, so btnLabel keeps whatever text it had before.
		switch (buttonType) {
			case ButtonType.kEvolution:
				btnLabel.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_EVOLUTION", "進化へ");
				// Until the evolution sub-tutorial is saved, outside taps and the close button are
				// disabled; Hide returns early while CloseOnOutsideTouch is false.
				if (!DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Evolution]) {
					CloseOnOutsideTouch = false;
					base.transform.FindChild("Wrap/CloseBtn").gameObject.SetActive(false);
					TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
					TOM.HideBoard();
					TOM.HideCursors();
					TOM.ShowMessage(UIManager.LocalizeKey("TUTORIAL_EVOLUTION", "進化の石版を手に入れたようだね\n早速、進化させてみよう"), TutorialOverlayManager.Middle);
					// Enables the board tab's collider so the tap reaches OnTap, which only hides
					// the board.
					TOM.GetBoard(TutorialOverlayManager.Middle).transform.FindChild("TabS").GetComponent<BoxCollider>().enabled = true;
					TOM.OnTap = delegate () {
						TOM.HideBoard();
					};
				}
				break;
			case ButtonType.kQuest:
				btnLabel.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_QUEST", "QUESTへ");
				break;
			case ButtonType.kNoQuest:
				btnLabel.text = UIManager.LocalizeKey("NOT_OPEN_EVENT_NOW");
				break;
			case ButtonType.kGacha:
				btnLabel.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_GACHA", "GACHAへ");
				break;
			case ButtonType.kGachaA:
				btnLabel.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_GACHA", "GACHAへ");
				break;
			case ButtonType.kGachaB:
				btnLabel.text = UIManager.LocalizeKey("EVOLVE_INFO_BUTTON_GACHA", "GACHAへ");
				break;
			case ButtonType.kChunk:
				btnLabel.text = UIManager.LocalizeKey("EVOLUTION_BUTTON_PIECE", "かけら情報へ");
				break;
			case ButtonType.kGetList:
				btnLabel.text = UIManager.LocalizeKey("EVOLVE_INFO_LIST");
				break;
			case ButtonType.kDivinePalace:
				btnLabel.text = UIManager.LocalizeKey("GO_TO_DIVINE_PALACE");
				break;
			case ButtonType.kArena:
                btnLabel.text = UIManager.LocalizeKey("GO_TO_BATTLE_ARENA");
                break;
		}

		MaterialTable.MaterialData mat = MasterDataAssets.GetEvolutionMaterialRecord(materialId);
		// The single big button layout is used with material context, with no material record, or
		// when the material has no stone group (group id 0); the label is copied and the small
		// button and short description are hidden.
		if (evoMaterialFlag || mat == null || mat.EvolutionPieceGroupId == 0) {
			m_itemPanel.SetActive(false);
			m_evolvePanel.SetActive(true);
			btnBigLabel.text = btnLabel.text;
			btnObject.SetActive(false);
			monsterDesc.gameObject.SetActive(false);
		}
		gachaMoveFlag = false;
		if(data.ContainsKey("gachaMove")){
			gachaMoveFlag = (bool)data["gachaMove"];
		}
		// The value is cast to int, so a non-int entry under this key throws an
		// InvalidCastException here.
		if(data.ContainsKey("HideExchageFotter") && (int)data["HideExchageFotter"] == 1 ){
			m_exchangeFooter.SetActive(false);
			m_EvolveExplain.gameObject.SetActive(true);
		}else{
			m_exchangeFooter.SetActive(true);
			m_EvolveExplain.gameObject.SetActive(false);
		}
		// Runs after buttonType and the panels are settled; SetupStones reads monsterData and
		// userMonster set above.
		SetupStones();
		if(data.ContainsKey("HideInfoButton")){
			HideMoreMonsterInfomationButton();
		}
			
			
		// Images are loaded in a coroutine so Initialize itself returns without waiting for them.
		StartCoroutine(_WaitToLoad());
	}

	/// <summary>
	/// Waits two frames, then every frame while IsAnimationPlaying is true, then one more frame
	/// before setting or requesting the monster images.
	/// </summary>
	private IEnumerator _WaitToLoad(){
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (IsAnimationPlaying()) {
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		LoadMonsterImage();
	}
	
	/// <summary>
	/// Keeps the objects visible but removes their click behaviour by destroying the tween, button
	/// and collider components.
	/// </summary>
	private void HideMoreMonsterInfomationButton(){
		if(m_monsterInfoButton != null){
			m_monsterInfoButton.SetActive(false);
		}
		
		if(m_materialObj != null){
			DestroyButton(m_materialObj);
		}
		
		if(m_monsterObj != null){
			DestroyButton(m_monsterObj);
		}
		
		if(m_nextMonsterObj != null){
			DestroyButton(m_nextMonsterObj);
		}
	}
	
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so the components still exist for the
	/// rest of this frame.
	/// </summary>
	private void DestroyButton(GameObject _obj){
		if(_obj == null){
			return;
		}
		
		TweenScale ts = _obj.GetComponent<TweenScale>();
		if(ts != null){
			GameObject.Destroy(ts);
		}
		
		UIButton uib = _obj.GetComponent<UIButton>();
		if(uib != null){
			GameObject.Destroy(uib);
		}
		
		BoxCollider bc = _obj.GetComponent<BoxCollider>();
		if(bc != null){
			GameObject.Destroy(bc);
		}
	}
	
	public override void OnFinal() {
		base.OnFinal();
	}
	
	/// <summary>
	/// Does nothing while a handler holds isLock or while outside-close is disabled by the tutorial
	/// setup in Initialize.
	/// </summary>
	public override void Hide () {
        if (isLock) {
            return;
        }
        //***キャンセルボタンではない、InvalidならHideしない***
        if (CloseOnOutsideTouch == false)
        {
            return;
        }
        //***キャンセルボタンではない、InvalidならHideしない***
        base.Hide();
		if (TOM != null) {
			TOM.HideCursors();
		}
		// Saved on every completed Hide, so the evolution tutorial overlay appears only until the
		// window has been closed once.
		DataAgent.Instance.SaveSubTutorialStep(DataAgent.SubStep.Evolution);
	}
	/// <summary>
	/// Holds isLock until the hint board is tapped; the local TOM shadows the field, so Hide does
	/// not touch this overlay.
	/// </summary>
	public void OnHint() {
		if (isLock) { return; }
		isLock = true;

		TutorialOverlayManager TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		TOM.ShowCommonBoardSmall("tutorial_evolve_peace", UIManager.LocalizeKey("TUTORIAL_EVOLUTION_SHARD_2"), false);
		TOM.OnTap = delegate () {
			TOM.HideBoard();
			isLock = false;
		};
	}

	/// <summary>
	/// Does not set isLock itself; the ChangeChunk, OpenGetList and ChangeQuest paths clear it in
	/// their callbacks.
	/// </summary>
	public void OnPush() {
		if (isLock) { return; }
		
		switch (buttonType) {
			case ButtonType.kEvolution:
				ChangeEvolutionSetCallback();
				break;
			case ButtonType.kQuest:
				ChangeQuest();
				break;
			case ButtonType.kNoQuest:
				OpenEventSchedule();
				break;
			case ButtonType.kGacha:
				ChangeGacha(false, masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Rare));
				break;
			// GetDefaultIndex's result is checked against the entry's actual GachaType; NormalFree
			// is preferred, then Nomal, and if neither matches nothing happens.
			case ButtonType.kGachaA:
				int index = masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.NormalFree);
				if (masterDataManager.Instance.gachaData.gachaLists[index].GachaType == GachaData.GachaCategory.NormalFree) {
					ChangeGacha(true, index);
				} else {
					index = masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Nomal);
					if (masterDataManager.Instance.gachaData.gachaLists[index].GachaType == GachaData.GachaCategory.Nomal) {
						ChangeGacha(true, index);
					}
				}
				break;
			// Tries PickupNomal, then Rare; if neither matches, the Rare index is reused: a
			// non-negative index opens that gacha and a negative one opens the gacha top without
			// an index.
			case ButtonType.kGachaB:
				int index2 = masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.PickupNomal);
				if (masterDataManager.Instance.gachaData.gachaLists[index2].GachaType == GachaData.GachaCategory.PickupNomal) {
					ChangeGacha(true, index2);
					break;
				} else {
					index2 = masterDataManager.Instance.gachaData.GetDefaultIndex(GachaData.GachaCategory.Rare);
					if (masterDataManager.Instance.gachaData.gachaLists[index2].GachaType == GachaData.GachaCategory.Rare) {
						ChangeGacha(true, index2);
						break;
					}
				}
				if (index2 >= 0) {
					ChangeGacha(true, index2);
				} else {
					ChangeGacha(false, index2);
				}
				break;
			case ButtonType.kChunk:
				ChangeChunk();
				break;
			case ButtonType.kGetList:
				OpenGetList();
				break;
			case ButtonType.kDivinePalace: 
				OnGoToDivinePalace();
				break;
			case ButtonType.kArena:
				OnArena();
				break;
		}
	}

    /// <summary>
    /// Turns off the footer's back button before switching to the divine palace screen with its own
    /// fade.
    /// </summary>
    public void OnGoToDivinePalace() {
        WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
        indicator.footer.SwitchBackButton(false);
        UIManager.ChangeScreen("ScreenDivinePalaceTop", null, "FadeDivinePalace", false);
    }

    /// <summary>
    /// Shows a spinner, waits three frames, then until the current map's assets and the map itself
    /// report loaded, one more frame, closes the spinner and runs finishCb.
    /// </summary>
    private IEnumerator _WaitForLoadedMap(Action finishCb = null) {

        UIManager.ShowOverlay("SpinnerBottomLeft");

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
		while (!WorldMapManager.CheckAssetsNowMap()) {
        	yield return new WaitForEndOfFrame();
		}

		// マップがロードされるまで待ち
        while (!WorldMapManager.IsNowWorldMapLoaded()) {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        UIManager.CloseOverlay("SpinnerBottomLeft");

        if (finishCb != null) {
            finishCb();
        }
    }

	/// <summary>
	/// Opens the arena trade popup, preselecting monsterId when positive; when it closes and
	/// userMonster is known, the caller's UpgradeCB gets the monster id and all modals close,
	/// otherwise this modal stays.
	/// </summary>
	public void OnArena() {
		if (isLock) { return; } 
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("Type",(int)PopupTrade.TradeType.ARENA);
		if(monsterId > 0){
			p.Add("autoAssetVal", monsterId);
		}
		UIManager.ShowModal("PopupTrade", p, delegate (Dictionary<string, object> x) {
			if(userMonster != null){
				if(m_data.ContainsKey("UpgradeCB") && m_data["UpgradeCB"] is Action<int>){
					Action<int> tmpAction = m_data["UpgradeCB"] as Action<int>;
					tmpAction(userMonster.MonsterId);
				}
				UIManager.HideAllModals();
			}
		});
	}
	
	/// <summary>
	/// Builds the stone icons and works out whether the owned stones suffice or crystals can fill
	/// the gap; the local monsterId prefers monsterData over userMonster.
	/// </summary>
	void SetupStones() {
		bool hasAll = true;
		int monsterId = -1;
		
		if(userMonster != null){
			monsterId = userMonster.MonsterId;
		}

		if(monsterData != null){
			monsterId = monsterData.MonsterId;
		}
		
		float totalCrystalValue = 0f;
		float hasCrystalValue = 0f;
		int totalCrystalCost = 0;
		int hasCrystalCost = 0;

		// Labels are cleared first so anchors beyond the group's stone count show nothing.
		foreach(UILabel eachLabel in m_stoneLabels){
			eachLabel.text = string.Empty;
		}
		
		if(monsterId > -1){
			MonsterTable.MonsterData monsterMaster = MasterDataAssets.GetMonsterRecord(monsterId);
			int materialId = monsterMaster.MaterialId;
			MaterialTable.MaterialData materialMaster = MasterDataAssets.GetEvolutionMaterialRecord(materialId);
			int evolutionPieceGroupValue = -1;
			
			if(materialMaster != null){
				evolutionPieceGroupValue = materialMaster.EvolutionPieceGroupId;
			}
			
			List<MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData> piecesForGroup = new List<MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData>();
			// A group id of 0 or less leaves the list empty, so no stones are placed and hasAll
			// stays true, which hides the crystal button and progress below.
			if(evolutionPieceGroupValue > 0){
				piecesForGroup = MasterDataAssets.GetStoneGroupForMaterial(evolutionPieceGroupValue);
			}
			Dictionary<MonsterEvolutionPieceTable.MonsterEvolutionPieceData, MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData> stonePairs = new Dictionary<MonsterEvolutionPieceTable.MonsterEvolutionPieceData, MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData>();
			List<MonsterEvolutionPieceTable.MonsterEvolutionPieceData> sortedStones = new List<MonsterEvolutionPieceTable.MonsterEvolutionPieceData>();
			foreach(MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData groupData in piecesForGroup){
				MonsterEvolutionPieceTable.MonsterEvolutionPieceData pieceData = MasterDataAssets.GetMonsterStone(groupData.MonsterEvolutionPieceId);
				if(pieceData != null){
					sortedStones.Add(pieceData);
					stonePairs.Add(pieceData, groupData);
				}
			}

			// Ascending Rank, so anchor 0 gets the lowest-ranked stone.
			sortedStones.Sort(delegate (MonsterEvolutionPieceTable.MonsterEvolutionPieceData l, MonsterEvolutionPieceTable.MonsterEvolutionPieceData r) {
				return l.Rank.CompareTo(r.Rank);
			});

			int index = 0;
			foreach(MonsterEvolutionPieceTable.MonsterEvolutionPieceData eachStone in sortedStones){
				MonsterEvolutionPieceGroupTable.MonsterEvolutionPieceGroupData groupData = null ;
				if(stonePairs.ContainsKey(eachStone)){
					groupData = stonePairs[eachStone];
				}
				
				userStoneData attachedStone = masterDataManager.Instance.userMonster.GetStoneData(eachStone.MonsterEvolutionPieceId);
				// Total value sums ExchangeCrystalNum times the required count, and owned value
				// caps each stone at its requirement; e.g. needs of 3 at 10 and 2 at 20 with 5 and
				// 1 owned give total 70, owned 30+20=50, hasAll false.
				totalCrystalValue += (eachStone.ExchangeCrystalNum * groupData.Num);
				if(attachedStone != null){
					hasCrystalValue += (eachStone.ExchangeCrystalNum * Mathf.Min(attachedStone.StoneCount, groupData.Num));
					hasAll &= (attachedStone.StoneCount >= groupData.Num);
				}else{
					hasAll = false;
				}
				Dictionary<string, object> stonedata = new Dictionary<string, object>();
				stonedata.Add("StoneData", attachedStone);
				stonedata.Add("StoneMaster", eachStone);
				GameObject stone = UIManager.LoadCommonWidget("WidgetStoneIcon", stonedata).gameObject;
				stone.transform.parent = m_stoneAnchors[index].transform;
				stone.transform.localPosition = Vector3.zero;
				stone.transform.localScale = Vector3.one;
				
				m_stoneLabels[index].text = eachStone.Name;
				index ++;
				
				StoneIcon icon = stone.GetComponent<StoneIcon>();
				icon.setTouchEnabled(true);
				if(icon != null){
					if(groupData == null){
						icon.ShowRequiredStones(0);
					}else{
						icon.ShowRequiredStones(groupData.Num);
					}
				}
			}
			
			// Continuing the example: totalCrystalCost = ceil(70/2) = 35, the bar ratio is
			// min(50/70*2, 0.99) = 0.99 and the label shows clamp(0.01, 0.01, 1)*100 = 1; with 14
			// owned the ratio is 0.4 and the label 60.
			totalCrystalValue = Mathf.Ceil(totalCrystalValue);
			hasCrystalValue = Mathf.Floor(hasCrystalValue);
			hasCrystalCost = (int)hasCrystalValue;
			totalCrystalCost = (int)Mathf.Ceil(totalCrystalValue / 2);
			float ratio =  Mathf.Min(hasCrystalValue / totalCrystalValue * 2, .99f);
			m_progressBar.value = ratio;
			
			ratio = Mathf.Clamp(1- ratio, .01f, 1f) * 100;
			m_progressLabel.text = string.Format(UIManager.LocalizeKey("EVOLVE_ITEM_PROGRESS", "[仮】購入可能まであと{0:0.0#}%"), ratio);
			sortedStones.Clear();
			stonePairs.Clear();
			sortedStones = null;
			stonePairs = null;
		}
		
		m_crystalButton.SetActive(false);
		m_crystalExplain.SetActive(false);
		// Crystal purchase is offered once the owned value reaches half the total, for the
		// remainder (70-50=20 in the example); the exchange button is greyed and its collider
		// disabled whenever stones are missing.
		if(!hasAll){
			if(hasCrystalCost >= totalCrystalCost){
				m_crystalsNeeded = (int)totalCrystalValue - hasCrystalCost;
				Debug.LogWarning("Total crystal cost : " + totalCrystalCost * 2 + "   user crystal value: " + hasCrystalCost + "   remaining: " + m_crystalsNeeded);
				m_crystalButton.SetActive(true);
				m_progressParent.SetActive(false);
				m_crystalExplain.SetActive(true);
				m_crystalCostLabel.text = string.Format("{0:n0}", m_crystalsNeeded.ToString());
			}
			UISprite[] spriteList = m_exchangeButton.GetComponentsInChildren<UISprite>();
			foreach(UISprite eachSprtie in spriteList){
				eachSprtie.color = new Color(0.678f,0.678f,0.678f, 0.623f);
			}
			exchangeButtonLabel.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			m_exchangeButton.GetComponent<BoxCollider>().enabled = false;
		}else{
			m_crystalButton.SetActive(false);
			m_progressParent.SetActive(false);
		}

		// This server-side switch hides the crystal purchase and progress regardless of the
		// computation above.
		if(TW_CloseManager.Instance.DisableSwitchDic[TW_CloseManager.DisableSwitchEnum.IsDisableBuyEvelution] == true) {
			m_crystalButton.SetActive(false);
			m_progressParent.SetActive(false);
		}
	}
	
	/// <summary>
	/// Holds isLock through the crystal shop; buying continues into _Purchase, and cancel or
	/// declining the prompt releases it.
	/// </summary>
	public void OnPurchase() {
		if(isLock){
			return;
		}
		isLock = true;

		if (masterDataManager.Instance.userDataInfo.StarPiece < m_crystalsNeeded) {

			Dictionary<string, object> d = new Dictionary<string, object>();
			d.Add("Title", UIManager.LocalizeKey("ERROR_CRYSTAL"));
			d.Add("Message", UIManager.LocalizeKey("CRYSTAL_BUY_MESSAGE1"));
			d.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
			UIManager.ShowModal("ModalMessage", d, delegate (Dictionary<string, object> param) {
				string response = (string)param["Response"];
				if (response.Equals("success")) {
					Action OnPurchaseCallback = () =>
					{
						_Purchase();
					};
					Action OnCancelCallback = () =>
					{
						isLock = false;
					};
					// The shortfall is passed to the shop as the number of crystals required.
					int requireGachaPiece = this.m_crystalsNeeded;
					
					ShopManager.OpenShop(PopupShop.SHOP_LIST_TYPE.CRYSTALSHOP, false, OnPurchaseCallback, OnCancelCallback, null, false, false, ShopManager.FromWhrere.NONE, requireGachaPiece);
				} else {
					isLock = false;
				}
			});
		} else {
			_Purchase();
		}
	}

	/// <summary>
	/// Asks for confirmation only when crystals will be spent; ExchangeOK and ExchangeFail are
	/// passed by name as strings, so renaming those methods requires updating these strings.
	/// </summary>
	public void _Purchase() {
		int monsterId = -1;
		
		if(userMonster != null){
			monsterId = userMonster.MonsterId;
		}

		if(monsterData != null){
			monsterId = monsterData.MonsterId;
		}
		
		if(monsterId > -1){
			APIAccessParameter Param = new APIAccessParameter();
			Param.m_nMonsterTargetId = monsterId;
			Param.m_nUseCrystals = m_crystalsNeeded;
			if (m_crystalsNeeded > 0) {
				Dictionary<string, object> d = new Dictionary<string, object>();
				d.Add("Title", UIManager.LocalizeTitleKey("EVOLVE_CRYSTAL_CONFIRM"));
				d.Add("Message", UIUtil.Format(UIManager.LocalizeKey("EVOLVE_CRYSTAL_CONFIRM"), m_crystalsNeeded));
				d.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
				UIManager.ShowModal("ModalMessage", d, delegate (Dictionary<string, object> param) {
					string response = (string)param["Response"];
					if (response.Equals("success")) {
						APIAgent.Instance.Access(APIAccessId.ID.MONSTER_STONE_EXCHANGE, this, "ExchangeOK", "ExchangeFail", Param);
					} else {
						isLock = false;
					}
				});
			} else {
				APIAgent.Instance.Access(APIAccessId.ID.MONSTER_STONE_EXCHANGE, this, "ExchangeOK", "ExchangeFail", Param);
			}
		}
	}

	public void OnCloseTapped(){
		
		// Runs the caller's cancel action before asking the window to hide.
		if(m_data.ContainsKey("cancelCb")){
			Action cancelAction = (Action) m_data["cancelCb"] ;
			if(cancelAction != null){
				cancelAction();
			}
		}
		
		Hide();
	}
	
	/// <summary>
	/// Used when all stones are owned; zeroing m_crystalsNeeded makes _Purchase send no crystals
	/// and skip the confirmation.
	/// </summary>
	public void OnExchange() {		
		if(isLock){
			return;
		}
		isLock = true;
		m_crystalsNeeded = 0;
		_Purchase();
	}
	
	/// <summary>
	/// After a successful exchange the updated monster is returned under "ReturningMonster", and
	/// the item-get modal shows the material icon.
	/// </summary>
	public void ExchangeOK(){

		int monsterId = -1;
		if(userMonster != null){
			monsterId = userMonster.MonsterId;
		}

		if(monsterData != null){
			monsterId = monsterData.MonsterId;
		}
		
		if(monsterId > -1){
			userMonsterData monster = masterDataManager.Instance.userMonster.GetUserMonsterData(monsterId);
			AddToReturnData("ReturningMonster", monster);
		}
		
		isLock = false;
		
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("IsTreasure", false);
		UIWindow tempwin = (UIWindow)UIManager.ShowModal("ModalStageClearItemGet", p, delegate (Dictionary<string, object> x) {
			// On the monster manage screen the window closes; elsewhere Initialize runs again with
			// the same data to refresh stones, text and button.
			if(UIManager.CurrentScreen().Name == "ScreenMonsterManage"){
				Hide();	
			}else{
				Initialize(m_data, m_callback);
			}
		});
		
		tempwin.GetComponent<ModalStageClearItemGet>().SetMaterialTexture(materialId);
	}
	
	public void ExchangeFail(){
		isLock = false;
	}

	/// <summary>
	/// When opened from party edit, the party is saved first and ChangeEvolution runs only on save
	/// success; PartyFaild releases the lock on failure.
	/// </summary>
	void ChangeEvolutionSetCallback() {
		if (m_data.ContainsKey("QuestPartyEdit")){
			MonsterManager.SetPartySaveSuccessCallback(ChangeEvolution);
			MonsterManager.SetPartySaveFaildCallback(PartyFaild);
			MonsterManager.GetPartySaveCallback();
		}else{
			ChangeEvolution();
		}
	}

	/// <summary>
	/// On the monster manage screen the upgrade starts in place and the parameter dictionary goes
	/// unused; otherwise the screen changes with the monster and, before the tutorial is saved, a
	/// tutorial marker.
	/// </summary>
	void ChangeEvolution(){
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("userMonsterData", userMonster);
		if (!DataAgent.Instance.SubTutorialFlag[DataAgent.SubStep.Evolution]) {
			p.Add("doEvolveTutorial", new object());
		}
		if (UIManager.CurrentScreen().GetType() == typeof(ScreenMonsterManage)) {
			ScreenMonsterManage screen = (ScreenMonsterManage)UIManager.CurrentScreen();
			screen.UpgradeMonster(userMonster, false);
		} else {
			UIManager.ChangeScreen("ScreenMonsterManage", p);
		}
		Hide();
		AddToReturnData("EvolveInfoChangeScreen", new object());
		if(gachaMoveFlag){
			masterDataManager.Instance.secretGachaMerchantInfo = null;
		}
	}
	void PartyFaild(){
		// Releases the lock so the button can be pressed again after a failed party save.
		isLock = false;
		Debug.LogWarning("sippai");
	}

	/// <summary>
	/// The second JumpToLevel argument is true unless the monster's dropPosition has the SECRET
	/// bit.
	/// </summary>
	void ChangeQuestFromWorldmap(){
		if(WorldMapDataManager.Instance.IsWorldMapLoaded()){
			WorldMap tmpWorldMap = WorldMapManager.GetNowWorldMap();
			tmpWorldMap.JumpToLevel(dropStageId, (monsterData.dropPosition & (int)monsterMasterData.DropPosition.SECRET) <= 0 , false, false, false, -1);
		}
		UIManager.HideAllModals();
	}
	
	/// <summary>
	/// Order of routes: a caller QuestCallback, then the monster information modal's current map,
	/// then saving the party first when opened from party edit (a different success handler when
	/// already on the world map), else the map screen.
	/// </summary>
	void ChangeQuest() {
		WorldMap tmpWorldMap = WorldMapManager.GetNowWorldMap();
		if (Parent == null) {
			if (m_data.ContainsKey("QuestCallback")) {
				var func = (Action<Action, Action>)m_data["QuestCallback"];
				// The caller gets ChangeMateriaQuest to proceed and a second action that only
				// releases the lock.
				func(ChangeMateriaQuest, () => {
					isLock = false;
				});
			} else if (m_data.ContainsKey("window:ModalMonsterInformation")) {
				if (tmpWorldMap != null) {
					tmpWorldMap.JumpToLevel(dropStageId, (monsterData.dropPosition & (int)monsterMasterData.DropPosition.SECRET) <= 0, false, false, false, -1);
					UIManager.HideAllModals();
				} else {
					ChangeMateriaQuest();
				}
			} else {
				if (m_data.ContainsKey("QuestPartyEdit") && MonsterManager.PartyEditFrom == MonsterManager.FROM_PARTY_EDIT.FROM_MONSTER_CAMP){
					//マップ画面から飛んできているかどうか
					if(UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap)){
						MonsterManager.SetPartySaveSuccessCallback(ChangeMateriaQuest);
					}else{
						MonsterManager.SetPartySaveSuccessCallback(ChangeQuestFromWorldmap);
					}
					MonsterManager.SetPartySaveFaildCallback(PartyFaild);
					MonsterManager.GetPartySaveCallback();
				}else if(m_data.ContainsKey("QuestPartyEdit")) {
					MonsterManager.SetPartySaveSuccessCallback(ChangeMateriaQuest);
					MonsterManager.SetPartySaveFaildCallback(PartyFaild);
					MonsterManager.GetPartySaveCallback();
				} else {
					ChangeMateriaQuest();
				}
			}
		} else {
			if (tmpWorldMap != null) {
				// With a Parent, the jump passes true in the fourth flag instead of the SECRET
				// test.
				tmpWorldMap.JumpToLevel(dropStageId, false, false, true, false, -1);
				UIManager.HideAllModals();
			} else {
				ChangeToEventQuest();
			}
		}
	}

	void OpenEventSchedule(){
		// The address comes from localization, so each language can point to its own schedule
		// page.
		string url = UIManager.LocalizeKey("URL_WIKI_SCHEDULE", "http://www.game-schedule.example");
		Application.OpenURL(url);
	}

	/// <summary>
	/// Same as ChangeMateriaQuest but adds ForceTouchJump alongside JumpToLevel.
	/// </summary>
	void ChangeToEventQuest() {
		Dictionary<string, object> p = new Dictionary<string, object>();
		if (dropStageId > 0) {
			p.Add("JumpToLevel", dropStageId);
			p.Add("ForceTouchJump", true);
		}
		UIManager.ChangeScreen("ScreenWorldMap", p);
		AddToReturnData("EvolveInfoChangeScreen", new object());
		if(gachaMoveFlag){
			masterDataManager.Instance.secretGachaMerchantInfo = null;
		}
		Hide();
	}
	
	void ChangeMateriaQuest() {
		Dictionary<string, object> p = new Dictionary<string, object>();
		if (dropStageId > 0) {
			p.Add("JumpToLevel", dropStageId);
		}
		UIManager.ChangeScreen("ScreenWorldMap", p);
		AddToReturnData("EvolveInfoChangeScreen", new object());
		if(gachaMoveFlag){
			masterDataManager.Instance.secretGachaMerchantInfo = null;
		}
		Hide();
	}

	/// <summary>
	/// The gacha index is passed only when isSelect is true; otherwise the gacha top opens on its
	/// own default.
	/// </summary>
	void ChangeGacha(bool isSelect, int gachaIndex) {
		Dictionary<string, object> p = new Dictionary<string, object>();
		if (isSelect) {
			p.Add("GachaIndex", gachaIndex);
		}
		UIManager.ChangeScreen("ScreenGachaTop", p);
		AddToReturnData("EvolveInfoChangeScreen", new object());
		Hide();
	}
	
	void ChangeChunk() {
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("ParentWindow", Parent);
		p.Add("EvoleWindow", this);
		// Uses the first evolution step's id for the piece info, falling back to this monster's id
		// when that step is not found.
		monsterMasterData monster = monsterData.GetMonsterByEvolveStep(1);
		p.Add("monsterId", monster != null ? monster.MonsterId : monsterData.MonsterId);
		UIManager.ShowModal("PopupMonsterPieceInfo", p, delegate (Dictionary<string, object> cb) {
			isLock = false;
		});
	}

	void OpenGetList() {
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("materialId", materialId);
		p.Add("StageData", m_userStageDataList);
		// When the popup reports isHide, the updated monster is returned and this window closes;
		// otherwise only the lock is released.
		UIManager.ShowModal("PopupEvolveInfoDetail", p, delegate (Dictionary<string, object> cb) {
			isLock = false;
			bool IsHide = UIUtil.GetData<bool>(cb, "isHide", false);
			//ステージ進んだら戻ってきた場合に素材数を渡す
			if (IsHide) {
				int monsterId = -1;

				if(userMonster != null){
					monsterId = userMonster.MonsterId;
				}

				if(monsterData != null){
					monsterId = monsterData.MonsterId;
				}
				
				if(monsterId > -1){
					userMonsterData monster = masterDataManager.Instance.userMonster.GetUserMonsterData(monsterId);
					AddToReturnData("ReturningMonster", monster);
				}
				Hide();
			}
		});
	}
	
	//進化先のモンスター一覧を表示する.
	public void OpenMonsterInfomation() {
		// Shows the final form of this monster's evolution chain.
		Dictionary<string, object> p = new Dictionary<string, object>();
		p.Add("MonsterId", MonsterManager.GetLastEvolutionMonsterId(monsterId) );
		p.Add("GachaTop", true);
		UIManager.ShowModal("ModalMonsterInformation", p, delegate (Dictionary<string, object> cb) {
			isLock = false;
		});
	}
	
	/// <summary>
	/// Paths use four-digit zero padding, e.g. id 12 becomes monster_0012; any missing image id is
	/// requested through the monster asset API, whose Success callback sets both textures.
	/// </summary>
	private void LoadMonsterImage(){
		string path1 = "Images/QuestMonster/monster_" + monsterData.MonsterId.ToString("D4");
		string path2 = "Images/QuestMonster/monster_" + monsterData.EvolutionAfterID.ToString("D4");
		
		List<int> loadTarget = new List<int>();
		if(AssetManager.IsImageExists(path1)){
			MonsterManager.SetMonsterTexture(monsterData.MonsterId, monsterTexture);
		}else{
			loadTarget.Add(monsterData.MonsterId);
		}

		if(AssetManager.IsImageExists(path2)){
			MonsterManager.SetMonsterTexture(monsterData.EvolutionAfterID, evolveMonsterTexture);
		}else{
			loadTarget.Add(monsterData.EvolutionAfterID);
		}
		
		if(loadTarget.Count > 0){
			APIAccessParameter Param = new APIAccessParameter();
			Param.m_naMonsterIdsForConsume = loadTarget.ToArray();
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "Success", "Fail", Param);
		}
		
	}
	
	/// <summary>
	/// Sets both textures, including one that was already set because its image existed.
	/// </summary>
	private void Success(){
		MonsterManager.SetMonsterTexture(monsterData.MonsterId, monsterTexture);
		MonsterManager.SetMonsterTexture(monsterData.EvolutionAfterID, evolveMonsterTexture);
	}
	
	/// <summary>
	/// A failed download leaves the missing textures unset.
	/// </summary>
	private void Fail(){
		
	}

	/// <summary>
	/// Writes both labels because which one is visible depends on the panel layout chosen in
	/// Initialize.
	/// </summary>
	void SetDescText(string text) {
		monsterDescBig.text = text;
		monsterDesc.text = text;
	}

	/// <summary>
	/// Also hides both action buttons, so the current buttonType cannot be triggered.
	/// </summary>
	void NonDesc(string text) {
		monsterDescBig.text = text;
		monsterDesc.text = text;
		btnObject.SetActive(false);
		btnBigObject.SetActive(false);
	}
}
