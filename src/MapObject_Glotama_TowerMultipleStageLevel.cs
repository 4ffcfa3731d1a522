/*
 * Shows one boss level marker for a whole category of tower stages. The constructor keeps the data
 * id as the category id and replaces m_id with the category's easiest stage. CheckDrawable shows
 * the marker ACTIVE once path progress is reached and at least one stage in the category is
 * unlocked, and queues a world event for a stage that has just been unlocked. OnTouch opens the
 * stage selection for the category, and LoadBossImage shows the image only when bit 2 of the
 * special value is set.
 */
using UnityEngine;
using System.Collections;

public class MapObject_Glotama_TowerMultipleStageLevel : MapObject_Glotama_BossLevel
{
	/// <summary>
	/// Stays 0 when master data was not ready at construction, and OnTouch ignores touches in that
	/// case.
	/// </summary>
	private	int m_worldStageCategoryId = 0;
	/// <summary>
	/// Starts true, so touches do nothing until CheckDrawable finds an unlocked stage.
	/// </summary>
	private bool m_isAllLocked = true;

	public MapObject_Glotama_TowerMultipleStageLevel()
	{
		m_Type = MapObjectType.LEVEL_MARKER;
	}

	public MapObject_Glotama_TowerMultipleStageLevel(string[] data, WorldMap world) : base(data, world)
	{
		m_Type = MapObjectType.LEVEL_MARKER;

		if ( APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerMultipleStages != null)
		{
			// For example, data id 50 whose easiest stage has WorldStageId 501 gives category 50
			// and m_id 501. If no stage is found, m_id stays 50.
			m_worldStageCategoryId = m_id;
			WorldTowerMultipleStages.MulStage _stage = masterDataManager.Instance.worldQuestData.towerMultipleStages.GetMinDifficultyStage(m_id);
			if ( _stage != null )
			{
				m_id = _stage.WorldStageId;
			}
			else
			{
				Debug.LogError("TowerMultipleStageLevel not found GetMinDifficultyStage " + m_id);
			}
		}
		else
		{
			Debug.LogError("towerMultipleStages null yet");
		}
	}

	/// <summary>
	/// ボスの画像を読み込む
	/// </summary>
	protected override void LoadBossImage()
	{
		//--------------------------------------
		// APIAgentがnullだったらここで処理を打ち切り
		if (APIAgent.Instance == null)
		{
			return;
		}
		//--------------------------------------

		if ((GetSpecialValue() & 2) > 0)
		{
			// 通常表示
			base.LoadBossImage();
		}
		else
		{
			TurnOffImage();
		}
	}

	/// <summary>
	/// アセットの出し入れ
	/// </summary>
	protected override void CheckDrawable()
	{
		int _progress = GetPathObject().GetProgress();
		// The collider is always enabled, so even a locked marker receives touches.
		m_gameObject.collider2D.enabled = true;

		if (_progress >= GetUnlockProgress())
		{
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);

			if (APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerEventInfo != null)
			{
				WorldTowerMultipleStages _stages = masterDataManager.Instance.worldQuestData.towerMultipleStages;
				// Missing stage data counts as all locked, which leaves the marker UNREVEALED.
				if(_stages == null || _stages.IsAllLocked(m_worldStageCategoryId))
				{
					m_isAllLocked = true;
				}
				else
				{
					m_isAllLocked = false;
					m_gameObject.collider2D.enabled = true;
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE);
					// A bare WorldEventInfo holding only the stage id is queued so the world plays
					// the unlock presentation for this marker.
					if(_stages.IsUnlockNow(m_worldStageCategoryId))
					{
						// マイルドの解放演出を表示するためにワールドイベントとして登録します
						WorldEventInfo _info = new WorldEventInfo();
						_info.WorldStageId = m_id;
						m_world.InsertNewEvent(_info);
					}
				}
			}
			
		}
		else
		{
			if (_progress < GetUnlockProgress())
			{
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
			}
		}

	}

	public IEnumerator PlayEventLevelEffect()
	{
		if (biu == null)
		{
			yield break;
		}

		while (IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		IsEffectPlaying = true;
		m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), () =>
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK);

			biu.Play();

			m_world.WaitForParticleToFinish(biu, () =>
			{
				IsEffectPlaying = false;
			});
		});
	}

	/// <summary>
	/// タッチしたときの動作
	/// </summary>
	protected override void OnTouch()
	{
		// Touches are ignored while the category id is 0 or another GUI has focus.
		if ( m_worldStageCategoryId >0 && (!WorldMapStaticInterface.IsOtherGUIFocus()) )
		{
			if (IsAccessAble)
			{
				if (m_isAllLocked)
				{
				}
				else
				{
					QuestManager.Instance.OpenTowerMultipleStage(m_worldStageCategoryId, m_id);
				}
			}
			else
			{
				MapObject obj = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject(), true);
				WorldMapStaticInterface.ShowNoEntryPopup(obj);
			}

		}
	}

	public override void Refresh()
	{
		base.Refresh();
		LoadBossImage();
	}

	/// <summary>
	/// ゲームオブジェクト生成
	/// </summary>
	/// <returns></returns>
	public override GameObject CreateGameObject()
	{
		// Loads the level marker prefab and caches the children that the base boss-level code
		// uses; each named child must exist in the prefab.
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.LEVEL_MARKER, 128));
		m_ImageObject = m_gameObject.transform.FindChild("MonsterImage").gameObject;
		m_aura = m_gameObject.transform.FindChild("EventBossEffect").GetComponent<ParticleSystem>();
		m_shine = m_gameObject.transform.FindChild("EventBossEffect/Quad:BossBg").gameObject;
		m_material = m_ImageObject.renderer.material;

		m_world.AddObjectToRefreshList(this);
		LoadBossImage();
		SetStageNumber();
		return m_gameObject;
	}

	[System.Diagnostics.Conditional("DEBUG_TOWER_MULTIPLE_STAGE_LEVEL")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=yellow>TowerMultipleStageLevel[" + message + "]</color>");
	}
}
