/*
 * Fills one ordeal row in a list: clear markers, the stage name, a monster icon and a button whose
 * text and action depend on whether the row's stage is in a current world event. Setup runs on
 * both Initialize and data updates. It reads MissionDecent from the row data and searches WORLD
 * map events first, then TOWER events, for a difficulty whose WorldStageId matches. The match,
 * stored in isOpen, eventInfo and m_difficultyInfo, decides whether OnPush moves to the event on
 * the world map or opens the advent hint modal.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetMissionOrdeal : DRVColumn {

	[SerializeField]
	private GameObject m_clearObject;
	[SerializeField]
	private GameObject m_clearRibbonObject;
	[SerializeField]
	private GameObject m_notAdvent;
	[SerializeField]
	private UILabel m_buttonLabel;
	[SerializeField]
	private UISprite m_buttonSprite;
	[SerializeField]
	private UILabel m_stageNameLabel;
	[SerializeField]
	private UITexture m_monsterTexture;

	bool isOpen; // 開かれているものか
	WorldEventInfo eventInfo;
	WorldEventDifficultyInfo m_difficultyInfo;

	MissionDecent DecentData{
		// The mission is read again from the row data on every access, so each use reflects the
		// data set by the latest Initialize or update.
		get { return GetData<MissionDecent> ("MissionDecentData"); }
	}

	public void OnPush(){
		if (isOpen) {
			OpenEventQuest ();
		} else {
			OpenAdventHint ();
		}
	}

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null){
		base.Initialize (data, cb);

		Setup ();
	}

	protected override void OnUpdateData (Dictionary<string, object > data, System.Action<Dictionary<string, object >> cb = null)  
	{ 
		// An update reruns the full setup, so a recycled row shows the new mission's state.
		base.Initialize (data, cb); 

		Setup ();     
	}

	void Setup(){
		// クリアしたか？
		m_clearObject.SetActive(DecentData.ClearFlg);
		m_clearRibbonObject.SetActive(DecentData.ClearFlg);

		// The open state, eventInfo and m_difficultyInfo are reset on every Setup.
		isOpen = false;
		eventInfo = null;
		m_difficultyInfo = null;

		Dictionary<int, WorldEventInfo> infoList = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType (WorldMap.MapType.WORLD);
		// Only the first matching difficulty is kept. The inner break leaves the difficulty loop,
		// and the isOpen check then leaves the event loop.
		foreach (int infoKey in infoList.Keys) {
			Dictionary<int, WorldEventDifficultyInfo> diffList = infoList [infoKey].GetDifficultyInfo ();
			foreach (int key in diffList.Keys){
				if (diffList [key].WorldStageId == DecentData.StageId) {
					isOpen = true;
					eventInfo = infoList [infoKey];
					m_difficultyInfo = diffList [key];
					break;
				}
			}
			if (isOpen) {
				break;
			}
		}

		if (!isOpen) {
			// TOWER events are searched only when no WORLD event matched. A null or empty TOWER
			// list leaves isOpen false.
			infoList = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType (WorldMap.MapType.TOWER);
			if (infoList != null && infoList.Count > 0) {
				foreach (int infoKey in infoList.Keys) {
					Dictionary<int, WorldEventDifficultyInfo> diffList = infoList [infoKey].GetDifficultyInfo ();
					foreach (int key in diffList.Keys){
						if (diffList [key].WorldStageId == DecentData.StageId) {
							isOpen = true;
							eventInfo = infoList [infoKey];
							m_difficultyInfo = diffList [key];
							break;
						}
					}
					if (isOpen) {
						break;
					}
				}
			}
		}

		// ボタンの設定
		if (isOpen) {
			m_buttonLabel.text = UIManager.LocalizeKey ("ORDEAL_OPEN");
			m_buttonSprite.spriteName = "Button_Square_Emphasize";
		} else {
			m_buttonLabel.text = UIManager.LocalizeKey ("ADVENT_HINT_TO_INFO");
			m_buttonSprite.spriteName = "Button_Square_Alt2";
		}
		// The "not advent" marker is shown exactly when no event matched.
		m_notAdvent.SetActive (!isOpen);

		WorldStageMasterData world_stage_master = masterDataManager.Instance.getWorldStageMasterData( DecentData.StageId );                
        if( world_stage_master != null ) {
			// The name is written only when both the stage and area master rows exist; otherwise
			// the label keeps its earlier text.
			WorldAreaTable.WorldAreaData world_area_master = MasterDataAssets.GetWorldArea( world_stage_master.WorldAreaID ); 
			if (world_area_master != null) {
				m_stageNameLabel.text = world_area_master.Name + "\n" + world_stage_master.Name;
				// Cleared stages get a grey name, about 0.588 (150 of 255) on each color channel.
				m_stageNameLabel.color = DecentData.ClearFlg ? new Color ( 0.58823529411764705882352941176471f, 0.58823529411764705882352941176471f, 0.58823529411764705882352941176471f, 1f ) : Color.white;
			}
        }
		MonsterManager.SetMonsterIconTexture (DecentData.MonsterId, m_monsterTexture);
	}

	void OpenAdventHint(){
		// The hint opens only for positive stage and monster ids. With no event match, a
		// difficulty info is built from the stage master, and nothing opens if that master row is
		// missing.
		if (DecentData.StageId > 0 && DecentData.MonsterId > 0) {
			if (m_difficultyInfo == null) {
				m_difficultyInfo = new WorldEventDifficultyInfo ();
				WorldStageMasterData world_stage_master = masterDataManager.Instance.getWorldStageMasterData (DecentData.StageId);                
				if (world_stage_master != null) {
					m_difficultyInfo.WorldStageId = DecentData.StageId;
					m_difficultyInfo.Difficulty = world_stage_master.difficulty;
					m_difficultyInfo.AbsoluteDifficulty = world_stage_master.difficultyLevel;
					m_difficultyInfo.NeedStamina = world_stage_master.NeedStamina;
				} else {
					return;
				}
			}
			Dictionary<string,object> inputData = new Dictionary<string, object> ();
			inputData.Add ("stageId", DecentData.StageId);
			inputData.Add ("DungeonID", DecentData.StageId);
			inputData.Add ("MonsterID", DecentData.MonsterId);
			inputData.Add ("WorldEventDifficultyInfo", m_difficultyInfo);
			UIManager.ShowModal ("PopupAdventBossCapture", inputData);
		}
	}

	void OpenEventQuest(){

		WorldMap world = null;

		if (eventInfo == null)
			return;

		// Away from the world map, the screen changes and jumps to the event position. On the map,
		// the camera moves to the event object and touches it when the move finishes. The early
		// returns skip HideAllModals.
		if (UIManager.CurrentScreen ().GetType () != typeof(ScreenWorldMap)) {
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add ("JumpToWorldPosition", eventInfo.WorldPositionId);
			UIManager.ChangeScreen ("ScreenWorldMap", param);
		} else {
			if (WorldMapDataManager.Instance.IsWorldMapLoaded ()) {
				world = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap> ();
			}
			if ( world == null ) {
				return;
			}
			MapObject m_EventStageObject = world.GetAdventMapObject (eventInfo.WorldPositionId);
			if (m_EventStageObject != null) {
				world.MoveCameraToObject (m_EventStageObject, world.DefaultZoomToPercent (), delegate {
					m_EventStageObject.ForceTouch();
				});
			}
		}
		UIManager.HideAllModals ();

	}
}
