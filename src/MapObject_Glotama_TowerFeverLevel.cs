/*
 * Shows a boss level marker that can only be entered while the tower event reports fever.
 * CheckDrawable, once path progress reaches the unlock progress, shows the marker ACTIVE during
 * fever, keeps the fever state in m_isFever and plays the unlock effect on entering fever when the
 * server's fever count differs from the stored client value. OnTouch starts the level only when
 * m_isFever is set. LoadBossImage shows the image only during fever, and only when bit 2 of the
 * special value is set.
 */
using UnityEngine;
using System.Collections;

public class MapObject_Glotama_TowerFeverLevel : MapObject_Glotama_BossLevel
{
	/// <summary>
	/// Written only by CheckDrawable; it gates OnTouch and detects the change from no fever to
	/// fever.
	/// </summary>
	private bool m_isFever = false;

	public MapObject_Glotama_TowerFeverLevel()
	{
		m_Type = MapObjectType.LEVEL_MARKER;
	}

	public MapObject_Glotama_TowerFeverLevel(string[] data, WorldMap world) : base(data, world)
	{
		m_Type = MapObjectType.LEVEL_MARKER;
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

		bool _isActive = false;

		// フィーバー確認
		if (APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerEventInfo != null && masterDataManager.Instance.worldQuestData.towerEventInfo.IsFever)
		{
			_isActive = true;
		}

		// Bit test on the special value: for example 6 (binary 110) shows the image and 5 (binary
		// 101) hides it.
		if (_isActive && (GetSpecialValue() & 2) > 0)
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
		// The collider is enabled when the unlock progress is not 0; during fever it is forced on
		// below.
		m_gameObject.collider2D.enabled = (GetUnlockProgress() != 0);

		if (_progress >= GetUnlockProgress())
		{
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);

			if (APIAgent.Instance != null && masterDataManager.Instance.worldQuestData.towerEventInfo != null)
			{
				if (masterDataManager.Instance.worldQuestData.towerEventInfo.IsFever)
				{
					// フィーバー中
					m_gameObject.collider2D.enabled = true;
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE);
					
					// The effect plays only on the change into fever and only when the counts
					// differ. For example, with a server count of 4 and a stored count of 3, it
					// plays on the first fever check; later checks skip it because m_isFever is
					// already true. The stored count is not updated here.
					if (m_isFever == false
						&& masterDataManager.Instance.worldQuestData.towerEventInfo.FeverCount != ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.TOWER_FEVER_COUNT)
					)
					{
						// エフェクト再生
						m_drawable.StartCoroutine(PlayEventLevelEffect());
					}
					m_isFever = true;
				}
				else
				{
					// フィーバー終了
					m_isFever = false;
				}
			}
			else
			{
				m_isFever = false;
			}


		}
		else
		{
			if (_progress < GetUnlockProgress())
			{
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED);
				m_isFever = false;
			}
		}

	}

	public IEnumerator PlayEventLevelEffect()
	{
		// Without the unlock particle there is no effect, and IsEffectPlaying is left unchanged.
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
		// Outside fever, touching an accessible marker does nothing.
		if (!WorldMapStaticInterface.IsOtherGUIFocus())
		{
			if (IsAccessAble)
			{
				if ( !m_isFever )
				{
					// フィーバー時間外は無し
				}
				else
				{
					WorldMapStaticInterface.StartLevel(m_id);
				}

			}
			else
			{
				MapObject obj = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject());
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
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.LEVEL_MARKER, 16));
		m_ImageObject = m_gameObject.transform.FindChild("MonsterImage").gameObject;
		m_aura = m_gameObject.transform.FindChild("EventBossEffect").GetComponent<ParticleSystem>();
		m_shine = m_gameObject.transform.FindChild("EventBossEffect/Quad:BossBg").gameObject;
		// Caches the children that the base boss-level code and PlayEventLevelEffect use; each
		// named child must exist in the prefab.
		biu = m_gameObject.transform.FindChild("EventBossUnlock").GetComponent<ParticleSystem>();
		m_material = m_ImageObject.renderer.material;

		// Registering for refresh makes Refresh run again, which reloads the boss image as the
		// fever state changes.
		m_world.AddObjectToRefreshList(this);
		LoadBossImage();
		SetStageNumber();
		return m_gameObject;
	}

	[System.Diagnostics.Conditional("DEBUG_TOWER_FEVER_LEVEL")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=yellow>TowerFeverLevel[" + message + "]</color>");
	}
}
