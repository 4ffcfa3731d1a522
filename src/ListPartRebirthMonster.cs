/*
 * Shows one rebirth requirement row from a requirement record passed under "reqData". The row
 * shows the required monster or item, the owned count against the needed count and the kind of
 * requirement, and offers actions while the requirement is unmet. Initialize and OnUpdateData read
 * the record, create the monster icon on demand for monster-category requirements, and call
 * ShowUiSet. ShowUiSet fills the labels and markers and calls SetButton only when the owned count
 * is below the needed value. SetButton reads the drop-position bit flags of the category's first
 * evolution step to choose among the quest, souls, level-up and reserve/cancel buttons or a
 * drop-location text. It also stores the stage, event and world-position data that the click
 * handlers use later. The public flag accessors read which objects are currently active, so they
 * reflect only the last ShowUiSet and SetButton pass and any later reserve or cancel callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 覚醒素材要件アイコン＆ボタン表示
/// </summary>
public class ListPartRebirthMonster : UICommonWidget
{
	// 予約ﾎﾞﾀﾝ
	[SerializeField]
	private GameObject	m_reserveButton = null;
	// ｷｬﾝｾﾙﾎﾞﾀﾝ
	[SerializeField]
	private GameObject	m_cancelButton = null;
	// 入手ﾎﾞﾀﾝ
	[SerializeField]
	private GameObject	m_soulsButton = null;
	// ｸｴｽﾄﾎﾞﾀﾝ
	[SerializeField]
	private GameObject	m_questButton = null;
	// ﾚﾍﾞﾙｱｯﾌﾟﾎﾞﾀﾝ
	[SerializeField]
	private GameObject	m_levelUpButton = null;
	// ﾓﾝｽﾀｰ名
	[SerializeField]
	private UILabel		m_monsterName = null;
	// 所持数
	[SerializeField]
	private UILabel		m_haveLabel = null;
	// 必要数
	[SerializeField]
	private UILabel		m_needLabel = null;
	/// <summary>
	/// Holds the have/need numbers. It is hidden for soul-burst monsters and for evolve
	/// requirements whose target has a RebirthStageId above zero.
	/// </summary>
	[SerializeField]
	private GameObject	m_conditionNumberHolder = null;
	// ｿｳﾙ
	[SerializeField]
	private GameObject	m_needSouls = null;
	// ﾚﾍﾞﾙ
	[SerializeField]
	private GameObject	m_needLevel = null;
	// 進化
	[SerializeField]
	private GameObject	m_needEvolve = null;
	// 覚醒済み
	[SerializeField]
	private GameObject	m_needRebirth = null;
	// その他
	[SerializeField]
	private GameObject	m_needEtc = null;
	// ソウルバーストアイコン達
	[SerializeField]
	private GameObject	m_soulBurstObjs = null;
	// 入手場所説明文
	[SerializeField]
	private GameObject	m_dropPositionObject = null;
	/// <summary>
	/// Filled by SetDropPosition for monsters and with a fixed localized text for items.
	/// </summary>
	[SerializeField]
	private UILabel		m_dropPositionLabel = null;

	/// <summary>
	/// Active while the requirement is unmet and inactive once it is met, always opposite to
	/// m_clearObject.
	/// </summary>
	[SerializeField]
	private GameObject m_conditionObject = null;

	/// <summary>
	/// Active once the requirement is met. GetClearCheck returns its active state.
	/// </summary>
	[SerializeField]
	private GameObject m_clearObject = null;

	[SerializeField]
	private Transform  m_monsterIconPos = null;
	/// <summary>
	/// Created on first need under m_monsterIconPos, for monster-category requirements only, and
	/// reused on later updates.
	/// </summary>
	private MonsterIconLight m_monsterIcon 	= null;

	[SerializeField]
	private UITexture	m_etcIconTexture = null;

	/// <summary>
	/// Set by CheckPushSchedule when a schedule entry matches the boss stage. It is forwarded to
	/// the challenge-select modal.
	/// </summary>
	private WorldEventInfo m_reserveEventInfo = null;
	/// <summary>
	/// Found in SetButton through the boss-stage lookup. When non-null, OnClick_GoToQuest jumps to
	/// this stage and ignores m_worldPositionId.
	/// </summary>
	private WorldStageMasterData m_stageMasterData = null;

	/// <summary>
	/// -1 until SetUndergroundWorldPosition parses an action tag value, or 0 if parsing fails.
	/// OnClick_GoToQuest uses it only when it is above zero.
	/// </summary>
	private int m_worldPositionId = -1;

	/// <summary>
	/// Most methods dereference this without a null check, so they rely on Initialize or
	/// OnUpdateData having stored a non-null record.
	/// </summary>
	private MonsterRebirthRelationTable.MonsterRebirthRelationData m_requirement = null;
	/// <summary>
	/// The owned monster of the required category, looked up in SetButton. OnClick_LevelUp does
	/// nothing while it is null.
	/// </summary>
	private userMonsterData m_userMonster = null;

	//進化素材だったときの属性
	private int m_attribute = (int)MonsterTable.MonsterAttr.FIRE;

	/// <summary>
	/// Set together with m_worldPositionId. It makes the camera-move callback force-touch the event
	/// map object.
	/// </summary>
	private bool m_forceTouchQuest = false;

	/// <summary>
	/// Highest bit index scanned in GetDropInfoText. The loop checks 17 bits, from 16 down to 0.
	/// </summary>
	const int MaxDropPositionBit = 16;

	/// <summary>
	/// Applied to m_haveLabel once the requirement is met.
	/// </summary>
	Color32 m_colorClearLabel = new Color32(255, 150, 0, 255);

	// モンスターマスタ
	private List<MonsterTable.MonsterData>	m_reqMonsterList = null;

	/// <summary>
	/// 予約が入ってるか
	/// </summary>
	public bool ReservationFlag(){
		// True only after CheckPushSchedule or SetupReserveData has shown the cancel button.
		return m_cancelButton.activeSelf;
	}

	/// <summary>
	/// 開催中か
	/// </summary>
	public bool EventOpenFlag(){
		// True when SetButton showed the souls button, either for an event-drop monster or for a
		// stage used by a valid world event.
		return m_soulsButton.activeSelf;
	}

	/// <summary>
	/// イベント時の情報の取得
	/// </summary>
	/// <returns></returns>
	public WorldEventInfo GetWorldStageData(){
		return m_reserveEventInfo;
	}
	/// <summary>
	/// ボス戦時の情報の取得
	/// </summary>
	/// <returns></returns>
	public WorldStageMasterData GetStageData(){
		return m_stageMasterData;
	}

	/// <summary>
	/// 既に持っていたかどうか
	/// </summary>
	/// <returns></returns>
	public bool GetClearCheck(){
		return m_clearObject.activeSelf;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="data">パラメータ</param>
	/// <param name="cb">終了処理のコールバック</param>
	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb ) 
	{
		base.Initialize( data, cb );
		m_requirement = UIUtil.GetData<MonsterRebirthRelationTable.MonsterRebirthRelationData>(data, "reqData"); 
		if (m_requirement != null) {	
			// Only monster-category requirements need the icon widget. Item requirements use
			// m_etcIconTexture, which ShowUiSet turns on.
			if (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType) == AssetData.CATEGORY.MONSTER) {
				if (m_monsterIcon == null) {
					m_monsterIcon = UIManager.LoadCommonWidget ("WidgetMonsterIconLight", null, m_monsterIconPos) as MonsterIconLight;
				}

				// Hides the item texture for monster rows, because the item branch of ShowUiSet is
				// the only place that shows it.
				UIUtil.SetActive (m_etcIconTexture, false);
			}
			
			ShowUiSet();
		}

	}

	/// <summary>
	/// Refreshes the row for new data the same way as Initialize, except that it leaves
	/// m_etcIconTexture in whatever state it already has.
	/// </summary>
	protected override void  OnUpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null) {
		base.OnUpdateData(data, cb);
		m_requirement = UIUtil.GetData<MonsterRebirthRelationTable.MonsterRebirthRelationData>(data, "reqData"); 

		if (m_requirement != null) {
			if (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType) == AssetData.CATEGORY.MONSTER) {
				if (m_monsterIcon == null) {
					m_monsterIcon = UIManager.LoadCommonWidget ("WidgetMonsterIconLight", null, m_monsterIconPos) as MonsterIconLight;
				}
			}
			ShowUiSet();
		}
	}

	/// <summary>
	/// リダイレクトへ
	/// </summary>
	public void OnClick_GoToQuest()
	{	
		// Stage data takes priority. The modals are hidden even when no current map exists, and
		// the jump happens only on a map.
		if (m_stageMasterData != null) {
			WorldMap nowMap = WorldMapManager.GetNowWorldMap ();
			UIManager.HideAllModals ();
			if (nowMap != null) {
				nowMap.JumpToLevel (m_stageMasterData.WorldStageID);
			}
			return;
		} else if (m_worldPositionId > 0) {
			// The world-position path runs only when SetUndergroundWorldPosition stored an id
			// above zero.
			int jumpPosId = m_worldPositionId;
			WorldMap worldMap = WorldMapManager.GetNowWorldMap();
			if (worldMap != null)
			{
				MapObject m_EventStageObject = worldMap.GetAdventMapObject(jumpPosId);
				
				
				if(m_EventStageObject != null) // イベント
				{
					UIManager.HideAllModals();
					
					// The callback runs after the camera move. The object is force-touched only
					// when a world position was set from an action tag.
					worldMap.MoveCameraToObject(m_EventStageObject, worldMap.DefaultZoomToPercent(), () => {
						if (m_forceTouchQuest) {
							m_EventStageObject.ForceTouch();
						}
					});
				}
			}
		}
	}

	/// <summary>
	///  予約可能。モーダル呼び出し
	/// </summary>
	public void OnClick_ReserveQuest()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (m_reserveEventInfo != null) {
			data.Add("reserveEventInfo", m_reserveEventInfo);
		}
		if (m_stageMasterData != null) {
			data.Add ("stageData", m_stageMasterData);
		}

		// ReserveSuccess re-reads the server result at index 0 to flip the row to its cancel
		// state.
		data.Add ("reserveAction", new System.Action(ReserveSuccess));
		data.Add ("isReserveNow", false);

		// The modal gets the monster at the category's highest evolution step. For example, if the
		// maximum step is 3, it gets the step-3 monster's id.
		int maxEvolutionStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_requirement.NeedMonsterCategoryId);

		monsterMasterData eMMD = masterDataManager.Instance.getEvolutionMonsterMasterData(m_requirement.NeedMonsterCategoryId, maxEvolutionStep);

		data.Add ("monsterId", eMMD.MonsterId);
		
		UIManager.ShowModal("ModalChallengeSelect", data);
	}

	/// <summary>
	/// キャンセル可能なとき
	/// </summary>
	public void OnClick_CancelReserve()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (m_reserveEventInfo != null) {
			data.Add("reserveEventInfo", m_reserveEventInfo);
		}
		if (m_stageMasterData != null) {
			data.Add ("stageData", m_stageMasterData);
		}

		// CancelSuccess turns the reserve button back on after the modal cancels the reservation.
		data.Add ("cancelAction", new System.Action(CancelSuccess));
		data.Add ("isReserveNow", true);

		int maxEvolutionStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_requirement.NeedMonsterCategoryId);
		
		monsterMasterData eMMD = masterDataManager.Instance.getEvolutionMonsterMasterData(m_requirement.NeedMonsterCategoryId, maxEvolutionStep);
		
		data.Add ("monsterId", eMMD.MonsterId);

		UIManager.ShowModal("ModalChallengeSelect", data);
	}

	/// <summary>
	/// レベルアップへ
	/// </summary>
	public void OnClick_LevelUp()
	{	
		// m_userMonster is filled only by SetButton, so this button does nothing when the
		// requirement was already met at display time.
		if (m_userMonster != null) {
			Dictionary<string, object> data = new Dictionary<string, object>();
		
			data.Add ("userMonsterData", m_userMonster);
		
			UIManager.ChangeScreen ("ScreenMonsterManage", data);	
		}
	}
	
	// 表示物のセット
	private void ShowUiSet()
	{	
		// Stays 0 when no monster of the category is owned, or when the type has no count, so such
		// rows show as unmet whenever NeedValue is above zero.
		int		haveNum  = 0;
		
		// Reset on each pass, so an unowned monster with no matching record keeps FIRE for
		// SetUndergroundWorldPosition.
		m_attribute = (int)MonsterTable.MonsterAttr.FIRE;
		
		MonsterTable.MonsterData md = null;

		userMonsterData umd = null;
		switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType)) 
		{
		case AssetData.CATEGORY.MONSTER:
			//進化素材リスト取得
			m_reqMonsterList = MasterDataAssets.GetMonsterRecordsByCategory(m_requirement.NeedMonsterCategoryId);
			
			// Returning here leaves the labels, markers and buttons as the previous pass set them.
			if (m_reqMonsterList == null) {
				return;
			}

			// umd becomes the first owned monster, in list order, among the category's records.
			foreach(MonsterTable.MonsterData mm in m_reqMonsterList)
			{
				umd = masterDataManager.Instance.userMonster.GetUserMonsterData(mm.MonsterId);
				if (umd != null) {
					break;
				}
			}
			
			// For EVOLVE, md is the record whose step equals NeedValue. Otherwise md starts at the
			// first record and moves to a lower step for base-category records and to a higher
			// step for all others. For example, steps 1, 2 and 3 outside the base category give
			// step 3.
			foreach(MonsterTable.MonsterData mm in m_reqMonsterList)
			{				
				if (m_requirement.NeedType == (int)UserMonster.REBIRTH_REQ_TYPE.EVOLVE) {

					if (mm.EvolutionStep == m_requirement.NeedValue) {
						md = mm;
						break;
					}
				} else  {
					if (md == null) {
						md = mm;
					} else {

						if (mm.MonsterCategoryId == m_requirement.BaseMonsterCategoryId) {
							//進化元限定の時
							if (mm.EvolutionStep < md.EvolutionStep) {
								md = mm;
							}
						} else {
							//それ以外の時
							if (mm.EvolutionStep > md.EvolutionStep) {
								md = mm;
							}
						}
					}
				}
			}
			
			// Without an owned monster, the name, attribute and icon come from the chosen master
			// record, and haveNum stays 0.
			if (umd == null) {
				if (md != null) {
					//所持していない
					m_monsterName.text = md.MonsterName;
					
					m_attribute = md.Attribute;
					if (m_monsterIcon != null) {
						m_monsterIcon.SetMonster (md.MonsterId, false, false,false,0);
					}
				}
				
			} else {
				//所持している					

				//所持してたら条件の値をセット
				switch ((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType) 
				{
				// The owned value compared with NeedValue depends on the type: souls, level or
				// evolution step. Other types leave it at 0.
				case UserMonster.REBIRTH_REQ_TYPE.SOUL:
					haveNum = umd.Souls;
					break;
				case UserMonster.REBIRTH_REQ_TYPE.LEVEL:
					haveNum = umd.Level;
					break;
				case UserMonster.REBIRTH_REQ_TYPE.EVOLVE:
					haveNum = umd.EvolutionStep;
					break;
				default:
					break;
				}

				m_attribute = umd.Attribute;

				// For evolve requirements the row shows the target-step monster and not the owned
				// one, while haveNum still holds the owned monster's step.
				if (m_requirement.NeedType == (int)UserMonster.REBIRTH_REQ_TYPE.EVOLVE && md != null) {
					//進化素材だったら名前を元データの名前にする
				
					m_monsterName.text = md.MonsterName;
					if (m_monsterIcon != null) {
						m_monsterIcon.SetMonster(md.MonsterId,false,false,false,0);
					}
				} else {
					//元から持っていたのに条件を満たしていない時は
					monsterMasterData md_ = masterDataManager.Instance.getMonsterMasterData(umd.MonsterId);
					if (md_ != null) {
						m_monsterName.text = md_.MonsterName;
					
					}
				
					if (m_monsterIcon != null) {
						m_monsterIcon.SetMonster(umd.MonsterId, false, false,false,0);
					}
					
				}
			
				
			}
	
			break;
		case AssetData.CATEGORY.ITEM:
			// For item requirements, NeedMonsterCategoryId holds the item id, which is used for
			// the count, the texture and the name.
			haveNum = masterDataManager.Instance.userDataInfo.GetItemCount (m_requirement.NeedMonsterCategoryId);
			UIUtil.SetActive (m_etcIconTexture, true);

			UserItemData.SetItemTexture(m_requirement.NeedMonsterCategoryId, m_etcIconTexture);
			//name
			ItemTable.ItemData itd =  MasterDataAssets.GetItemData(m_requirement.NeedMonsterCategoryId);

			if (itd != null) {
				m_monsterName.text = itd.Name;
			}
	
			break;
		// Other asset categories stop here, before the count labels and markers are written.
		default:
			return;
		}
		
		//所持している

		m_haveLabel.text = haveNum.ToString();
		// Written for every monster or item row, including ones that return early in SetButton.
		m_needLabel.text = m_requirement.NeedValue.ToString();
		
		//条件をみて何かが必要かを示す

		switch ((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType) 
		{
		case UserMonster.REBIRTH_REQ_TYPE.SOUL:
			//ソウルでチェックする

			if (umd != null && umd.IsSoulBurst)
			{
				m_conditionNumberHolder.SetActive(false);
				m_soulBurstObjs.SetActive(true);
			}
			else
			{
				m_conditionNumberHolder.SetActive(true);
				m_soulBurstObjs.SetActive(false);
			}
			m_needSouls.SetActive(true);
			m_needLevel.SetActive(false);
			m_needEvolve.SetActive(false);
			m_needRebirth.SetActive(false);
			m_needEtc.SetActive(false);
			break;
		case UserMonster.REBIRTH_REQ_TYPE.LEVEL:
			m_conditionNumberHolder.SetActive(true);
			m_needSouls.SetActive(false);
			m_needLevel.SetActive(true);
			m_needEvolve.SetActive(false);
			m_needRebirth.SetActive(false);
			m_needEtc.SetActive(false);
			break;
		case UserMonster.REBIRTH_REQ_TYPE.EVOLVE:
			m_needSouls.SetActive(false);
			m_needLevel.SetActive(false);
			m_needEtc.SetActive(false);
			// A target with a RebirthStageId above zero shows the rebirth marker without numbers.
			// Any other target shows the evolve marker with numbers.
			if (md != null && md.RebirthStageId > 0) {
				m_needEvolve.SetActive(false);
				m_needRebirth.SetActive(true);
				m_conditionNumberHolder.SetActive(false);
			} else {
				m_needEvolve.SetActive(true);
				m_needRebirth.SetActive(false);
				m_conditionNumberHolder.SetActive(true);
			}
			break;
		case UserMonster.REBIRTH_REQ_TYPE.ITEM:
			m_conditionNumberHolder.SetActive(true);
			m_needSouls.SetActive(false);
			m_needLevel.SetActive(false);
			m_needEvolve.SetActive(false);
			m_needRebirth.SetActive(false);
			m_needEtc.SetActive(true);
			break;
		// Unknown types leave the markers as the previous pass set them.
		default:
			break;
		}

		// For example, 80 owned against 100 needed is unmet, so the condition object and the
		// buttons are shown. 100 or more shows the clear object instead.
		if (haveNum < m_requirement.NeedValue) {
			//未達成なら
			m_conditionObject.SetActive(true);
			m_clearObject.SetActive(false);
			SetButton ();
		} else {
			//達成済みなら
			m_conditionObject.SetActive(false);
			// When met, SetButton is not called, so the buttons keep their previous visibility.
			m_clearObject.SetActive(true);
			//所持の文字を
			m_haveLabel.color = m_colorClearLabel;
		}
		
	}

	// ポジションSetアップ
	private void SetButton() 
	{
		// 一時的にOFF
		UIUtil.SetActive (m_reserveButton,false);
		UIUtil.SetActive (m_cancelButton,false);
		UIUtil.SetActive (m_soulsButton,false);
		UIUtil.SetActive (m_questButton,false);
		UIUtil.SetActive (m_levelUpButton,false);
		UIUtil.SetActive (m_dropPositionObject,false);
		switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType)) 
		{
		case AssetData.CATEGORY.MONSTER:
			//進化スタートカテゴリアイテムを取得してdropPositionをチェック
			monsterMasterData evoStartMMD = masterDataManager.Instance.getEvolutionMonsterMasterData(m_requirement.NeedMonsterCategoryId,1);
			if(evoStartMMD == null)
			{
				return;
			}
			
			// The branches run in order, and the first match wins. Unowned with bit 15 set shows
			// the quest button. Unowned without bit 2 shows the drop text. Owned with a level or
			// evolve requirement shows level-up. Bit 15 shows souls. Bit 2 looks up a boss stage.
			// Anything else shows the drop text.
			m_userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(m_requirement.NeedMonsterCategoryId);
			// 32768: イベント入手, 4: ステージ入手
			if(m_userMonster == null && (evoStartMMD.dropPosition & 32768) > 0)
			{
				m_questButton.SetActive(true);
				SetUndergroundWorldPosition();
			}
			else if (m_userMonster == null && (evoStartMMD.dropPosition & 4) <= 0)
			{
				SetDropPosition(evoStartMMD.MonsterId);
			}
			else if(((m_requirement.NeedType ==(int)UserMonster.REBIRTH_REQ_TYPE.LEVEL 
				|| m_requirement.NeedType ==(int)UserMonster.REBIRTH_REQ_TYPE.EVOLVE)) && (m_userMonster != null))
			{
				m_levelUpButton.SetActive(true);
			}
			else if ((evoStartMMD.dropPosition & 32768) > 0)
			{
				m_soulsButton.SetActive(true);
				SetUndergroundWorldPosition();
			}
			else if ((evoStartMMD.dropPosition & 4) > 0)
			{				
				//ステージ系はステージの一番進化段階が高いIDで行く
				m_reqMonsterList.Sort((MonsterTable.MonsterData a, MonsterTable.MonsterData b) =>
                                        { 
					// Sorts in descending order. Steps 1, 3 and 2 become 3, 2 and 1, so the first
					// monster with a boss stage is the most evolved one.
					return b.EvolutionStep - a.EvolutionStep;       
				}             
				                     );
				
				foreach (MonsterTable.MonsterData mt in m_reqMonsterList)
				{
					//ワールドステージのIDを持ってくる
					m_stageMasterData = masterDataManager.Instance.getWorldStageMasterDataFromBossId(mt.MonsterId, 2, 2);
					if (m_stageMasterData != null) {
						break;
					}
				}
								
				// If no monster in the category is a stage boss, the row falls back to the
				// drop-location text.
				if (m_stageMasterData == null) {
					SetDropPosition(evoStartMMD.MonsterId);
				}
				else
				{
					//ここでとってきたステージ情報を使って予約しているかを察知する
					var userInfo = APIAgent.Instance;
					if (userInfo != null)
					{
						//ここからイベントが設定ずみか
						
						Dictionary<int, WorldEventInfo> eventInfoDic = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
						
						// If any valid world-map event has a difficulty on this boss stage, the
						// row shows the souls button and returns without checking reservations.
						if (eventInfoDic != null && eventInfoDic.Count > 0)
						{
							foreach (KeyValuePair<int, WorldEventInfo> e in eventInfoDic)
							{
								WorldEventInfo eventInfo = e.Value;
								
								if (!eventInfo.IsValid) {
									continue;
								}
								
								Dictionary<int, WorldEventDifficultyInfo> difficultyInfoDic = eventInfo.GetDifficultyInfo();
								
								foreach (KeyValuePair<int, WorldEventDifficultyInfo> id in difficultyInfoDic)
								{
									if (id.Value.WorldStageId == m_stageMasterData.WorldStageID) {
										m_soulsButton.SetActive(true);
										return;
										
										
									}
								}
							}
						}
					}
					
					// Reached only when no valid event covers the stage. It decides between the
					// reserve and cancel buttons.
					CheckPushSchedule();
				}
			}
			else 
			{
				SetDropPosition(evoStartMMD.MonsterId);
			}
			break;
		case AssetData.CATEGORY.ITEM:
			ItemTable.ItemData itd = MasterDataAssets.GetItemData(m_requirement.NeedMonsterCategoryId);
			if(itd == null){return;}

			m_dropPositionObject.SetActive(true);
			// Item requirements always show this localized text, with the given fallback, rather
			// than a per-item location.
			m_dropPositionLabel.text = UIManager.LocalizeKey("RELATION_ITEM_DROP_POSITION", "イベントで\n獲得できます");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// モンスターの入手位置の場所をポップアップに表示する。
	/// </summary>
	void SetDropPosition(int monsterId)
	{
		m_dropPositionObject.SetActive(true);
		// Replaces the label with the text for the highest set drop bit.
		m_dropPositionLabel.text = GetDropInfoText(monsterId);
	}
	/// <summary>
	/// モンスターの入手位置の場所情報を取得する。
	/// </summary>
	string GetDropInfoText(int monsterId)
	{
		int dropPosition = 0;
		int currentStepMonsterId = 0;

		string dropInfoStr = string.Empty;

		// 同じCategoryIdの最小進化段階のdropPosition情報を取得する。
		int monsterCategoryId = masterDataManager.Instance.getMonsterMasterData(monsterId).MonsterCategoryId;
		List<monsterMasterData> idDataList
			= masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(monsterCategoryId);
		// If several records have step 1, the last one in the list supplies the flags and the
		// monster id.
		foreach (monsterMasterData mmd in idDataList) {
			if (mmd.EvolutionStep == 1) {
				dropPosition = mmd.dropPosition;
				currentStepMonsterId = mmd.MonsterId;
			}
		}

		// エラー表記用文字列を取得する。
		if (dropPosition <= 0) {
			return UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_ERROR");
		}

		// 上位ビットから順に入手情報を作成する。
		for (int i=MaxDropPositionBit; i>=0; --i) {
			// The highest set bit decides the text. For example, flags 6 (bits 2 and 1) use the
			// key suffix 2.
			if ((dropPosition & (1 << i)) != 0) {
				dropInfoStr = UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_" + i, UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_ERROR"));
				switch (i) {
				// For bits 1 and 2, the text is formatted with the area name and the stage name of
				// the first drop stage found.
				case 1:
				case 2:
					// クエストで入手できる時は、入手できるクエストのエリア名とステージ名を表示する。
					List<UserStageData> dropStages = new List<UserStageData>();
					dropStages = QuestManager.Instance.GetMonsterDropStages(currentStepMonsterId);
					if (dropStages.Count > 0) {
						int stageId = dropStages[0].StageId;
						dropInfoStr = UIUtil.Format(dropInfoStr
							, QuestManager.Instance.GetAreaName(stageId)
							, dropStages[0].StageName);
					} else {
						// 入手方法がステージドロップなのに入手できるステージがない場合はログ見て直せ。
						Debug.LogWarning("No stage drop monster");
						dropInfoStr = UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_ERROR");
					}
					break;
				default:
					break;
				}
				// Stops at the first set bit, so lower bits never override it.
				break;
			}
		}

		return dropInfoStr;
	}

	// 予約が入っているか
	private void CheckPushSchedule()
	{	
		// With push scheduling off, both reserve buttons stay hidden as SetButton left them.
		if (!masterDataManager.Instance.eventSchedulePushFlg) {
			return;
		}

		if (m_stageMasterData == null) {
			return;
		}

		//終わってないやつを持ってくる
		Dictionary<int, WorldEventInfo> difficultyDic = masterDataManager.Instance.worldQuestData.worldEventScheduleInfo;

		// The first schedule entry for this stage is stored for the modals. If its push was
		// already received, the row shows cancel.
		foreach (KeyValuePair<int, WorldEventInfo> de in difficultyDic)
		{
			if (m_stageMasterData.WorldStageID == de.Value.WorldStageId) {
				m_reserveEventInfo = de.Value;
				if (de.Value.PushRecivedFlg)
				{
					//全部つけとく
					m_reserveButton.SetActive(false);
					m_cancelButton.SetActive(true);
					return;
				}
				break;
			}
			
		}

		List<EventScheulePushInfo> scheduleInfo = masterDataManager.Instance.worldQuestData.worldEventSchedulePushInfo;
		
		foreach (EventScheulePushInfo ed in scheduleInfo)
		{
			//DLしてきてない可能性があるからそれ用
			if (m_stageMasterData.WorldStageID == int.Parse (ed.stageId)) {
				m_reserveButton.SetActive(false);
				m_cancelButton.SetActive(true);
				return;
			}
			
		}

		
		// No reservation was found on either list, so the reserve button is offered.
		m_reserveButton.SetActive(true);
		m_cancelButton.SetActive(false);
	}
	
	
	private void SetUndergroundWorldPosition()
	{
		
		
		// Depends on m_attribute from ShowUiSet, so it must run after that. An attribute not
		// listed here leaves the position and the force-touch flag unchanged.
		switch ((MonsterTable.MonsterAttr)m_attribute) 
		{
		case MonsterTable.MonsterAttr.FIRE:
			WorldMapAction firePos = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(fire)");
			if (firePos != null) {
				// A failed parse stores 0, which OnClick_GoToQuest treats as no position, while
				// force-touch is still set.
				if (!int.TryParse (firePos.Value, out m_worldPositionId)) {
					m_worldPositionId = 0;
				}
				m_forceTouchQuest = true;
			}
			break;
		case MonsterTable.MonsterAttr.WATER:
			WorldMapAction waterPos = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(water)");
			if (waterPos != null) {
				if (!int.TryParse (waterPos.Value, out m_worldPositionId)) {
					m_worldPositionId = 0;
				}
				m_forceTouchQuest = true;
			}
			break;
		case MonsterTable.MonsterAttr.WOOD:
			WorldMapAction woodPos = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(wood)");
			if (woodPos != null) {
				if (!int.TryParse (woodPos.Value, out m_worldPositionId)) {
					m_worldPositionId = 0;
				}
				m_forceTouchQuest = true;
			}
			break;
		case MonsterTable.MonsterAttr.LIGHT:
			WorldMapAction lightPos = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(light)");
			if (lightPos != null) {
				if (!int.TryParse (lightPos.Value, out m_worldPositionId)) {
					m_worldPositionId = 0;
				}
				m_forceTouchQuest = true;
			}
			break;
		case MonsterTable.MonsterAttr.DARK:
			WorldMapAction darkPos = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(dark)");
			if (darkPos != null) {
				if (!int.TryParse (darkPos.Value, out m_worldPositionId)) {
					m_worldPositionId = 0;
				}
				m_forceTouchQuest = true;			
			}
			break;
		default:
			break;
		}
	}


	private void CancelSuccess()
	{
		// Restores the reserve button after a successful cancel, if both buttons are assigned.
		if (m_reserveButton != null && m_cancelButton != null) {
			m_reserveButton.SetActive(true);
			m_cancelButton.SetActive(false);
		}

	}

	private void ReserveSuccess()
	{
		SetupReserveData();
	}

	public void SetupReserveData(int _index = 0)
	{
		//変わっていない場合はサーバから
		List<EventSchedulePushResult> scheduleResult = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;
		EventSchedulePushResult result = new EventSchedulePushResult();
		// An index past the end of the result list returns without changing the buttons. A result
		// whose successFlg is false also leaves them unchanged.
		if (_index < scheduleResult.Count)
		{
			result = scheduleResult[_index];
		}
		else
		{
			return;
		}
			
		if (m_reserveButton != null && m_cancelButton != null && result.successFlg) {
			m_reserveButton.SetActive(false);
			m_cancelButton.SetActive(true);
		}
	}
}
