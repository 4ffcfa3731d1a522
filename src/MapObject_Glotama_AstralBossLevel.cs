/*
 * Drives a boss level marker on the astral world map: it builds the marker prefab, caches its
 * child effects, shows the boss monster image, and plays unlock and weapon-get sequences as path
 * progress changes. State comes from comparing the path's progress with the marker's unlock
 * progress: equal means this is the next boss, and greater means it is cleared. If the boss image
 * is not already present, its asset bundle is fetched through an API caller before it is applied.
 * The coroutines wait for the map to be FREE, take map-object control, and run camera moves and
 * modals in order. Access is turned back on when the final modal closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObject_Glotama_AstralBossLevel : MapObjectLevel
{
	protected Material m_material;
	protected GameObject m_ImageObject;
	protected ParticleSystem m_tornado;
	protected ParticleSystem m_aura;
	protected GameObject m_shine;
	protected ParticleSystem m_unlockEffect;

	/// <summary>
	/// Set to -1 when no image is applied. SetMonsterImage skips work when the id matches, and
	/// TurnOffImage resets it.
	/// </summary>
	protected int m_setMonsterId = -1;	//読み込み済みの画像に固定

	public MapObject_Glotama_AstralBossLevel():base()
	{
		m_Type = MapObjectType.LEVEL_MARKER;

	}

	public MapObject_Glotama_AstralBossLevel(string[] data, WorldMap world):base(data, world)
	{
		m_Type = MapObjectType.LEVEL_MARKER;

	}
	
	/// <summary>
	/// Finds the boss through the world stage data for m_id. A cleared stage has its monster
	/// dropped, so it takes the no-image branch.
	/// </summary>
	protected virtual void LoadBossImage()
	{
		// Returns before IsAccessAble is set, which leaves the marker's access state unchanged.
		if (APIAgent.Instance == null) return;

		monsterMasterData monsterData = null;

		UIUtil.SetActive(m_unlockEffect, false);

		WorldStageMasterData worldData = masterDataManager.Instance.getWorldStageMasterData(m_id);
		if (worldData != null)
		{
			monsterData = masterDataManager.Instance.getMonsterMasterData(worldData.bossMonsterID);
		}
		if (IsCleared())	//クリア済みのものは表示しない
		{
			monsterData = null;
		}
	
		if (worldData != null && monsterData != null && m_material != null)	//モンスター情報がなければ画像なし
		{
			SetWeaponCrystalActive(true);
			if (MonsterManager.IsMonsterImageExists(monsterData.MonsterId, 0))	//読み込めればそのまま使用
			{
				SetMonsterImage(monsterData);
			}
			else
			{
				UIUtil.SetActive(m_ImageObject, false);
				APIAccessParameter param = new APIAccessParameter();
				param.m_naMonsterIdsForConsume = new int[] { monsterData.MonsterId };

				// Adds a new caller component for each download. Success applies the image and
				// failure hides it.
				MapObjectAPICaller api = m_gameObject.AddComponent<MapObjectAPICaller>();

				api.MapObjectAPIAccess(APIAccessId.ID.MONSTER_ASSETBUNDLE, param,
					() =>
					{
						SetMonsterImage(monsterData);
					},
					() =>
					{
						TurnOffImage();
					});
			}
		}
		else
		{
			// With no image to show, the weapon crystal stays lit only for a stage that was just
			// cleared and whose weapon-get sequence is still pending.
			SetWeaponCrystalActive((IsCleared() && IsNewProgress()) ? true : false);

			TurnOffImage();
		}
		IsAccessAble = true;
	}

	protected void SetMonsterImage(monsterMasterData monsterData)
	{
		if (monsterData.MonsterId != m_setMonsterId)
		{
			m_setMonsterId = monsterData.MonsterId;

			// The texture and aura are applied either way, but the image object is shown only for
			// the next boss when no new progress is pending.
			if (IsNextBoss() && !IsNewProgress())
			{
				UIUtil.SetActive(m_ImageObject, true);
			}
			else
			{
				UIUtil.SetActive(m_ImageObject, false);
			}

			MonsterManager.SetMonsterTexture(monsterData.MonsterId, null, m_material);

			// Attribute is offset by one, so attribute 1 uses skillColors[0].
			m_aura.startColor = MonsterManager.skillColors[monsterData.Attribute - 1];
			m_aura.Play();
			m_shine.SetActive(true);
		}
	}

	/// <summary>
	/// For example, with unlock progress 3 and new progress pending, progress 3 plays the unlock
	/// effect and progress 4 plays the weapon-get sequence. Always returns false.
	/// </summary>
	public override bool OnProgressionChange(int progress)
	{
		bool bGetEffect = false;
		if (progress == GetUnlockProgress() && IsNewProgress())
		{	
			bGetEffect = true;
		}

        
		if (bGetEffect)
		{
			m_drawable.StartCoroutine(PlayUnlockEffect());
		}


		if (progress == GetUnlockProgress() + 1 && IsNewProgress())
		{
			m_drawable.StartCoroutine(PlayGetWeapon());
		}

		return false;
	}

	protected bool IsNextBoss()
	{
		MapPath path = GetPathObject();
		if (path.GetProgress() != GetUnlockProgress())
		{
			return false;
		}
		return true;
	}

	protected bool IsNewProgress()
	{
		MapPath path = GetPathObject();
		if (!path.HasNewProgress())
		{
			return false;
		}
		return true;
	}

	protected bool IsCleared()
	{
		MapPath path = GetPathObject();
		if (path.GetProgress() > GetUnlockProgress())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resetting m_setMonsterId makes the next SetMonsterImage call reapply the texture and
	/// effects.
	/// </summary>
	protected void TurnOffImage()
	{
		UIUtil.SetActive(m_ImageObject, false);
		m_aura.Stop();
		m_shine.SetActive(false);
		m_setMonsterId = -1;
	}

	private void TurnOffTornado()
	{
		m_tornado.Stop();
		UIUtil.SetActive(m_tornado, false);
	}


	/// <summary>
	/// Blocks access and centres the camera at minimum zoom before it plays the marker animation.
	/// Map control is not released here. It is released when the modal opened by animation event 0
	/// closes.
	/// </summary>
	private IEnumerator PlayUnlockEffect()
	{
		Animation anim = m_drawable.GetComponent<Animation>();
		if (anim == null) yield break;

		IsAccessAble = false;

		while (m_world.CurrentMapState != WorldMap.MapState.FREE)
		{
			yield return new WaitForEndOfFrame();
		}

		bool wait = true;
		m_world.SetMapObjectControl(true);
		m_world.MoveCameraToObject(this, m_world.m_MinZoom, () =>
		{
			wait = false;
		});
		while (wait)
		{
			yield return new WaitForEndOfFrame();
		}
	
		MapObjectAnimationCallback callbackComponent = m_gameObject.GetComponent<MapObjectAnimationCallback>();
		if (callbackComponent != null)
		{
			callbackComponent.SetCallback(OnAnimationEvent);
		}

		UIUtil.SetActive(m_tornado, true);
		m_tornado.Play();

		anim.Play("AstralMapBossMarker");
		// Waits one frame before it starts polling isPlaying.
		yield return new WaitForEndOfFrame();
		while (anim.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}

		// After the animation ends, the unlock particles are cleared and the aura is restarted.
		m_unlockEffect.Stop();
		UIUtil.SetActive(m_unlockEffect, false);

		UIUtil.SetActive(m_aura, true);
		m_aura.Play();
	}

	/// <summary>
	/// Called from the animation through the callback component. Index 0 opens the release modal, 1
	/// stops the tornado, and other values are ignored.
	/// </summary>
	public void OnAnimationEvent(int index)
	{
		switch (index)
		{
			case 0:
				PlayBossUnlockEffect();
				break;
			case 1:
				TurnOffTornado();
				break;
		}
	}

	private void PlayBossUnlockEffect()
	{
		int monsterId = 0;
		// The type check is exact, so any other screen leaves monsterId at 0 in the modal
		// parameters.
		if (UIManager.CurrentScreen().GetType() == typeof(ScreenAstralMap))
		{
			ScreenAstralMap screenAstral = (ScreenAstralMap)UIManager.CurrentScreen();

			AstralAreaInfo areaInfo = masterDataManager.Instance.worldQuestData.GetAstralAreaInfo(screenAstral.GetAstralType());
			monsterId = areaInfo.BossMonsterId;
		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("MonsterId", monsterId);

		UIManager.ShowModal("ModalAstralMapReleaseAnimation", param, (x) =>
			{
				m_world.SetMapObjectControl(false);

				IsAccessAble = true;
				return;
			});
	}

	/// <summary>
	/// Shows the weapon-get modal and then the tutorial slides, one after the other. Control and
	/// access are restored only after both have closed.
	/// </summary>
	private IEnumerator PlayGetWeapon()
	{
		IsAccessAble = false;

		while (m_world.CurrentMapState != WorldMap.MapState.FREE)
		{
			yield return new WaitForEndOfFrame();
		}

		m_world.SetMapObjectControl(true);

		yield return new WaitForSeconds(1.0f);


		bool wait = true;

		int weaponId = 0;

		if (UIManager.CurrentScreen().GetType() == typeof(ScreenAstralMap))
		{
			ScreenAstralMap screenAstral = (ScreenAstralMap)UIManager.CurrentScreen();

			AstralAreaInfo areaInfo = masterDataManager.Instance.worldQuestData.GetAstralAreaInfo(screenAstral.GetAstralType());
			weaponId = areaInfo.UnlockWeaponId;

		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("WeaponId", weaponId);

		UIManager.ShowModal("ModalAstralMapWeaponGetAnim", param, (x) =>
		{
			wait = false;
		});

		// Runs as soon as the modal opens, so the crystal is hidden before the modal closes.
		SetWeaponCrystalActive(false);

		while (wait)
		{
			yield return new WaitForEndOfFrame();
		}



		//チュートリアル出します

		wait = true;

		// Reuses the same dictionary for the tutorial popup's parameters.
		param.Clear();
		param.Add("ParamList", WidgetTipsSlide.GetSlideHelpParam(WidgetTipsSlide.SLIDE_TYPE.ASTRAL_WEAPON_TUTO));
		UIManager.ShowModal("PopupSlideHelp", param, (x) =>
		{
			wait = false;
		});

		while (wait)
		{
			yield return new WaitForEndOfFrame();
		}

		m_world.SetMapObjectControl(false);

		IsAccessAble = true;
	}



	public override GameObject CreateGameObject()
	{
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.LEVEL_MARKER, IS_ASTRAL_BOSS));
		// The child paths must match the prefab's hierarchy, since a missing child would leave
		// these lookups failing.
		m_ImageObject = m_gameObject.transform.FindChild("BossUnlock/MonsterImage").gameObject;

		m_tornado = m_gameObject.transform.FindChild("BossUnlock/uzukumo").GetComponent<ParticleSystem>();
		m_aura = m_gameObject.transform.FindChild("BossUnlock/MonsterImage/EventBossEffect").GetComponent<ParticleSystem>();
		m_shine = m_gameObject.transform.FindChild("BossUnlock/MonsterImage/EventBossEffect/Quad:BossBg").gameObject;
		m_unlockEffect = m_gameObject.transform.FindChild("BossUnlock/UnlockEffect").GetComponent<ParticleSystem>();

		m_material = m_ImageObject.renderer.material;
		m_world.AddObjectToRefreshList(this);

		// Runs after every effect field and m_material are cached, because LoadBossImage and
		// SetMonsterImage use them.
		LoadBossImage();
		SetStageNumber();

		return m_gameObject;
	}

	private void SetWeaponCrystalActive(bool isActive)
	{
		AstralMap amap = m_world.GetComponent<AstralMap>();
		// When the world has no AstralMap, the crystal is left untouched.
		if (amap == null)
		{
			return;
		}

		amap.SetWeaponCrystalActive(isActive);
	}
}
