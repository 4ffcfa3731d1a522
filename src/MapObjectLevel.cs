/*
 * Puts a stage marker on a world-map path and picks its sprite from three things: how far the
 * path's progress has reached, the stage's special-value bit flags, and its clear or challenge
 * status. It can also host a "path boss" overlay that comes from world event info.
 * OnProgressionChange and Refresh run CheckForPathBoss before CheckDrawable, because a found boss
 * sets m_forceNotClear, which CheckDrawable reads. A boss is removed in one of two ways: animated
 * through PlayRemovePathBoss, which ends in RemovePathBoss(true), or at once through
 * RemovePathBossAnimationSkip. A touch starts the normal stage, starts the event stage, or shows a
 * no-entry popup, depending on IsAccessAble and m_pathBossEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObjectLevel : MapObject
{
	/// <summary>
	/// Bit flags tested against GetSpecialValue(). Each is a power of two, so one stage can carry
	/// several; bit 1 is the one CheckDrawable and IsPathFirstBoss treat as the gargoyle look.
	/// </summary>
	public const int IS_GARGOYLE = 1; //標柱
	public const int IS_BOSS_IMAGE = 2; //旧ボスイメージ表示 廃止済み
	public const int IS_LEFT_MARKER = 4; //旧ガチャ導線 なにか特別なポップを出す用？
	public const int IS_RIGHT_MARKER = 8; //旧ドロップ導線 廃止済み
	public const int IS_FEVER_ONLY = 16; //フィーバー時のみ
	public const int IS_FINAL_LEVEL = 32; //最終面
	public const int IS_ADVICE_LEVEL = 64; //旧とりあえずの面
	public const int IS_MULTIPLE_STAGE = 128; //複数回挑戦可能な面（PTなどに使用）
	public const int IS_NEED_CLEAR_FOR_MULTI = 256; //フラグ128の面をクリアすると1回挑戦できるようになる
	public const int IS_ASTRAL_BOSS = 512; //レアボスイベント　ローグに使われている

	/// <summary>
	/// Sprite indices used with DrawableType.CUSTOM for cleared stages. The non-LOW variants are
	/// used when hasChallenge is true. Indices 0 to 2 are used directly for the uncleared gargoyle
	/// states.
	/// </summary>
	protected const int COMPLETE_DRAWABLE = 3;
	protected const int COMPLETE_GARGOYLE_DRAWABLE = 4;
	protected const int COMPLETE_DRAWABLE_LOW = 5;
	protected const int COMPLETE_GARGOYLE_DRAWABLE_LOW = 6;

	protected int drawableOffset = 0;

	/// <summary>
	/// Set when path progress has reached this stage's unlock progress, and also by the guerrilla
	/// unlock modal's callback. OnTouch uses it to choose between starting a stage and showing the
	/// no-entry popup.
	/// </summary>
	protected bool IsAccessAble = false;

	/// <summary>
	/// Hint balloon created by CheckDropMarker. RemoveDropMarker destroys it and clears the
	/// reference.
	/// </summary>
	protected GameObject m_extraMarker = null;

	/// <summary>
	/// Boss prefab instance and the event that produced it. A non-null m_pathBoss makes IsBlocked
	/// return true and stops CheckDropMarker.
	/// </summary>
	GameObject m_pathBoss = null;
	WorldEventInfo m_pathBossEvent = null;
	
	protected ParticleSystem biu = null;

	protected bool m_isFinalLevel = false;

	/// <summary>
	/// True while a path boss sits on this stage, so CheckDrawable shows the plain ACTIVE sprite
	/// whatever the clear state. Each CheckForPathBoss resets it to false first.
	/// </summary>
	protected bool m_forceNotClear = false;

	/// <summary>
	/// The lookup runs only once per instance. The checked flag stops a null result from being
	/// fetched again.
	/// </summary>
	protected WorldChallengeTable.WorldChallengeData m_challengeData = null;
	protected bool m_challengeDataChecked = false;

	/// <summary>
	/// Widgets for guerrilla bosses, parented under the NGUI attach point and placed at anchor
	/// transforms inside the boss prefab.
	/// </summary>
	private GameObject m_PickUpObject = null;
	private GameObject m_TimeEventObject = null;
	Transform m_PicKUpTrans = null;
	Transform m_TimeEventTrans = null;
	/// <summary>
	/// Counts asset-bundle requests made by SetMonsterImage; no more than three are sent.
	/// </summary>
	int m_retries = 0;

	/// <summary>
	/// Refreshed only when progress is past this stage and APIAgent.Instance exists; otherwise it
	/// keeps its last value.
	/// </summary>
	protected bool m_isComplete = false;

	public MapObjectLevel() : base()
	{ 
		m_Type = MapObject.MapObjectType.LEVEL_MARKER;
	}

	public MapObjectLevel(string[] data, WorldMap world) : base(data, world)
	{ 
		m_Type = MapObject.MapObjectType.LEVEL_MARKER;
	}

	/// <summary>
	/// Reports the renderer's visibility to any camera. Returns false before the game object
	/// exists.
	/// </summary>
	public override bool IsOnScreen ()
	{
		if(m_gameObject == null) {
			return false;
		}
		return m_drawable.renderer.isVisible;
	}

	/// <summary>
	/// Progress equal to or past the unlock progress makes the stage accessible. Every path returns
	/// false.
	/// </summary>
	public override bool OnProgressionChange (int progress)
	{	
		if (m_world == null)
		{
			return false;
		}

		// Re-enabled each time because CheckDrawable disables it for stages missing from master
		// data. Without this, such a stage would stay untouchable after its data arrived.
		m_gameObject.collider2D.enabled = true;
		IsAccessAble = false;
		if(progress > GetUnlockProgress()) {
			IsAccessAble = true;

		}else if(progress == GetUnlockProgress()) {
			IsAccessAble = true;
			
		}else if(progress < GetUnlockProgress()) {

		}

		// Must run before CheckDrawable, because boss detection sets m_forceNotClear, which
		// CheckDrawable reads.
		CheckForPathBoss();

		CheckDrawable();
		SetStageNumber();

		return false;
	}
	
	public virtual bool GetIsComplete() {
		return m_isComplete;
	}

	/// <summary>
	/// Compares path progress with unlock progress. Passed stages show a cleared or uncleared look
	/// and update the gizmos. The current stage shows ACTIVE, or CUSTOM 0 for gargoyles. Future
	/// stages show UNREVEALED, or CUSTOM 2. Example: a passed, complete gargoyle stage with
	/// challenge data gets CUSTOM 4; the same stage without challenge data gets CUSTOM 6.
	/// </summary>
	protected virtual void CheckDrawable()
	{

		int currProgress = GetPathObject().GetProgress();

		// A path boss overrides every progress-based look. The early return also skips the
		// master-data check at the end.
		if(m_forceNotClear)
		{
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
			if(m_gizmos != null)
				m_gizmos.Reset();
			return;
		}

		//progress goes from level 0 to X, where 0 is the start flag instance
		if(currProgress > GetUnlockProgress()) {
			bool hasChallenge = false;

			if(APIAgent.Instance != null && m_gizmos != null)
			{
				// One entry per challenge. Gizmo i turns on when entry i is above zero; for
				// example, {1,0,2} lights gizmos 0 and 2.
				int[] clearStat = masterDataManager.Instance.worldQuestData.FindUserStageStatus(m_id);

				if(!m_challengeDataChecked)
				{
					m_challengeData = MasterDataAssets.GetStageChallengeData(m_id);
					m_challengeDataChecked = true;
				}

				// On gargoyle stages the star holder is raised to y = 0.8.
				if((GetSpecialValue() & 1) > 0)
				{
					Transform starHolder  = m_gameObject.transform.FindChild("starHolder");
					if(starHolder != null)
					{
						starHolder.localPosition = new Vector3(0f, 0.8f, 0f);
					}
				}

				if(m_challengeData != null && clearStat != null && clearStat.Length > 0)
				{
					hasChallenge = true;

					for(int i = 0;i<clearStat.Length;i++)
					{
						m_gizmos.TurnOnOffGizmo(i, (clearStat[i] > 0));
					}
				}
				else
				{
					m_gizmos.Reset();
				}
			}
			//First normal level is garg
			if(APIAgent.Instance != null)
			{
				m_isComplete = QuestManager.Instance.IsStageComplete(m_id, 0);
			}
			if((GetSpecialValue() & 1) > 0)
			{
				if(m_isComplete) {
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, hasChallenge ? COMPLETE_GARGOYLE_DRAWABLE : COMPLETE_GARGOYLE_DRAWABLE_LOW);
				} else {
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, 1);
				}
			}
			else
			{
				if(m_isComplete) {
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, hasChallenge ? COMPLETE_DRAWABLE : COMPLETE_DRAWABLE_LOW);
				} else {
					m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.INACTIVE, 0);
				}
			}
		}
		else if(currProgress == GetUnlockProgress()) {

			if(m_gizmos != null)
				m_gizmos.Reset();
			//First normal level is garg
			if((GetSpecialValue() & 1) > 0)
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, 0);
			else
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
		}
		else if(currProgress < GetUnlockProgress()) {

			if(m_gizmos != null)
				m_gizmos.Reset();
			//First normal level is garg
			if((GetSpecialValue() & 1) > 0)
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, 2);
			else
				m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
		}
		
		// A stage with no master data entry ends up UNREVEALED with its collider off, whichever
		// look the branches above chose.
		if(masterDataManager.Instance != null && masterDataManager.Instance.getWorldStageMasterData(m_id) == null) {
			m_gameObject.collider2D.enabled = false;
			m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
		}

	}

	/// <summary>
	/// Removes any old balloon first, so repeated Refresh calls don't stack them. A new one is
	/// added only when all of these hold: the feature is on, the current screen is exactly
	/// ScreenWorldMap, the attribute islands are open, and no path boss is present.
	/// </summary>
	private void CheckDropMarker() {
		RemoveDropMarker();

		// 切り替え機能OFFの場合は一切呼び出さない
		if(!masterDataManager.Instance.useMapMaterialMarkers) {
			return;
		}

		ScreenWorldMap map = null;
		// Compares exact types, so a subclass of ScreenWorldMap does not count.
		if(UIManager.CurrentScreen().GetType() == typeof(ScreenWorldMap)) {
			map = (ScreenWorldMap)UIManager.CurrentScreen();
		}

		if(map == null)
			return;

		if(!m_world.IsAlreadyOpenAttributeIslands())
			return;

		if(m_pathBoss != null)
			return;

		List<KeyValuePair<int, int>> gachaLocations = m_world.GetPartyDropLocations();
		if(gachaLocations != null && gachaLocations.Count > 0)
		{
			foreach(KeyValuePair<int, int> kvp in gachaLocations)
			{
				if(kvp.Key == m_id)
				{
					// The left flag gives side 1, otherwise the right flag gives 2, otherwise 0.
					// If both flags are set, left wins.
					int side = (GetSpecialValue() & IS_LEFT_MARKER) > 0 ? 1 : (GetSpecialValue() & IS_RIGHT_MARKER) > 0 ? 2 : 0;
					m_extraMarker = map.AddMyMonPopToMap(kvp.Key, kvp.Value, 0, false, side);
					// カラーレス討伐以外の場合はテキストを上書きする
					if(m_extraMarker != null) {
						var script = m_extraMarker.GetComponent<GachableHintBalloon>();
						script.SetMonsterText(UIManager.LocalizeKey("GACHABLE_HINT_05"), UIManager.LocalizeKey("GACHABLE_HINT_06"));
					}
					// Only the first drop location matching this stage's ID is used.
					return;
				}
			}
		}
	}

	/// <summary>
	/// Clears the reference after destroying it, so a second call does nothing.
	/// </summary>
	public void RemoveDropMarker() {
		if(m_extraMarker != null) {
			UnityEngine.Object.Destroy(m_extraMarker);
			m_extraMarker = null;
		}
	}

	/// <summary>
	/// Order matters: the boss check sets m_pathBoss and m_forceNotClear, CheckDrawable reads the
	/// flag, and CheckDropMarker returns early while a boss exists.
	/// </summary>
	public override void Refresh() {
		CheckForPathBoss();
		CheckDrawable();
		CheckDropMarker();
	}

	/// <summary>
	/// Drops the boss straight away with no animation and invalidates its event.
	/// </summary>
	public void CheckMinigachaPathBoss()
	{
		RemovePathBossAnimationSkip(true);
	}

	/// <summary>
	/// Runs only on WORLD or ASTRAL maps. On WORLD, a boss can appear when this is the current
	/// stage, when it carries the final-level flag and has been reached, or when it is the path's
	/// last object. On ASTRAL, it can appear once progress is reached. An event matches if it is a
	/// guerrilla boss for this stage ID, or if its ExtraWorldPositionId equals this path's world
	/// position. The first valid, unexpired match wins.
	/// </summary>
	protected virtual void CheckForPathBoss(bool useUnlockEffect = false)
	{
		m_forceNotClear = false;
		// Destroys the visuals and clears m_pathBossEvent, but leaves the event's position
		// untouched because invalidate is false.
		RemovePathBoss();

		if(m_world == null || (m_world.GetMapType() != WorldMap.MapType.WORLD && m_world.GetMapType() != WorldMap.MapType.ASTRAL))
		{
			return;
		}

		// Example: with unlock progress 5, if the path has an object at index 5 and none at 6,
		// this stage counts as final.
		bool isFinalLevel = false;
		int currentLevelIndex = GetUnlockProgress();
		MapObject currObject = m_pathObject.GetObjectAt(currentLevelIndex);
		MapObject nextObject = m_pathObject.GetObjectAt(currentLevelIndex + 1);
		if(currObject != null && nextObject == null)
		{
			isFinalLevel = true;
		}

		if(m_world.GetMapType() == WorldMap.MapType.WORLD && ((GetPathObject().GetProgress() == GetUnlockProgress() && currObject != null)
			   || (GetPathObject().GetProgress() >= GetUnlockProgress() && (GetSpecialValue() & IS_FINAL_LEVEL) > 0)
			   || isFinalLevel)
			|| m_world.GetMapType() == WorldMap.MapType.ASTRAL && GetPathObject().GetProgress() >= GetUnlockProgress())
		{
			
			if(APIAgent.Instance != null)
			{
				Dictionary<int, WorldEventInfo> worldEventInfos = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(m_world.GetMapType());
				if(worldEventInfos != null && worldEventInfos.Count > 0)
				{
					foreach(KeyValuePair<int, WorldEventInfo> kvp in worldEventInfos)
					{
						WorldEventInfo wevtInfo = kvp.Value;
						
						if((wevtInfo.isguerrillaBoss && GetID() == wevtInfo.WorldStageId)
							|| wevtInfo.ExtraWorldPositionId == WorldMapDataManager.GetPathWorldPosition(GetPathObject().GetPathNumber()))
						{
							if(wevtInfo.IsValid)
							{
								// An expired guerrilla boss is skipped, and the loop goes on to
								// the other events.
								if(wevtInfo.isguerrillaBoss && UIUtil.UtcNowTime > wevtInfo.TimeTillClose) {
									continue;
								}
								
								m_pathBossEvent = wevtInfo;
								m_pathBoss = (GameObject)GameObject.Instantiate(Resources.Load("WorldMap/GamePrefabs/PathBoss"));
								UIUtil.SetParent(m_pathBoss.transform, m_gameObject.transform, true);
								
								Transform bossImage = m_pathBoss.transform.FindChild("MonsterImage");
								if(bossImage != null)
								{
									Material imageMaterial = bossImage.renderer.material;
									int monsterId = m_pathBossEvent.MonsterId1;
									if(m_pathBossEvent.isguerrillaBoss) {
										monsterId = m_pathBossEvent.GuerrillaMonsterId;
									}
									// Outside safe mode, the full image is used when it exists
									// locally or for guerrilla bosses, where SetMonsterImage may
									// download it; otherwise the image is hidden. Safe mode uses
									// the icon texture instead.
									if(!AssetManager.IsSafeMode()) {
										if(MonsterManager.IsMonsterImageExists(monsterId, 0) || m_pathBossEvent.isguerrillaBoss) {
											SetMonsterImage(monsterId, imageMaterial);
										} else {
											bossImage.renderer.enabled = false;
										}
									} else {
										MonsterManager.SetMonsterIconTexture(monsterId, imageMaterial, 0);
									}
									// Stays hidden until the unlock effect finishes, or until the
									// non-animated branch below shows it.
									bossImage.gameObject.SetActive(false);
								}
								
								//If we're on top of this level, let's move the boat out of the way
								WorldMapAvatar wma = m_world.GetWorldmapAvatar();
								// Acts only when the avatar stands on this stage and a previous
								// index exists; the avatar is moved only onto a previous level
								// marker.
								if(wma != null && wma.GetCurrentLocation() == this && GetUnlockProgress() > 0)
								{
									MapObject prevObj = GetPathObject().GetObjectAt(GetUnlockProgress() - 1);
									if(prevObj != null && prevObj.GetType() == MapObjectType.LEVEL_MARKER)
									{
										wma.Setup(prevObj, m_world);
									}
								}
								
								// Clearing ActionFlag makes the unlock animation play once. Later
								// checks for the same event take the else branch and show the
								// image and effect directly.
								if(m_pathBossEvent.ActionFlag || useUnlockEffect)
								{
									//Now let's set this path boss so it doesn't give any cards!
									m_pathBossEvent.ActionFlag = false;
									if(wevtInfo.isguerrillaBoss) {
										PlayGuerrillaBossUnlockEffect();
									} else {
										Transform monsterUnlockEffect = m_pathBoss.transform.FindChild("EventBossUnlock");
										if(monsterUnlockEffect != null)
										{
											ParticleSystem unlockEffect = monsterUnlockEffect.GetComponent<ParticleSystem>();

											m_drawable.StartCoroutine(PlayEventLevelEffect(unlockEffect));
										}
									}
								}
								else
								{
									if(bossImage != null)
									{
										bossImage.gameObject.SetActive(true);
									}
									Transform bossEffect = m_pathBoss.transform.FindChild("EventBossEffect");       
									if(bossEffect != null)
									{
										ParticleSystem particle = bossEffect.GetComponent<ParticleSystem>();
										if(particle != null)
										{
											// Attribute is 1-based, so attribute 1 selects
											// skillColors[0].
											particle.startColor = MonsterManager.skillColors[m_pathBossEvent.Attribute - 1];
											particle.Play();
										}
									}
								}

								if(wevtInfo.isguerrillaBoss) {
									// A guerrilla boss gets a pickup marker and a countdown. When
									// the countdown ends, PlayRemovePathBoss runs.
									m_PicKUpTrans = m_pathBoss.transform.FindChild("Pickup_Position");
									if(m_PicKUpTrans != null) {
										CreateMarkerIfNeed();
										PickupMarker pickup = m_PickUpObject.GetComponent<PickupMarker>();
										pickup.SetPickupRareboss();
										pickup.StartPop();
									}

									m_TimeEventTrans = m_pathBoss.transform.FindChild("Time_Position");
									if(m_TimeEventTrans != null) {
										CreateTimeTextIfNeed();
										TimeEventText text = m_TimeEventObject.GetComponent<TimeEventText>();
										text.endTimeSecond = wevtInfo.TimeTillClose;
										text.endAction = PlayRemovePathBoss;
									}
								}

								// Registers this stage as the advent object for the event's
								// position.
								m_world.InsertAdventMapObject(wevtInfo.ExtraWorldPositionId, this);

								// Set before CheckDrawable so the forced ACTIVE look applies. The
								// break keeps only the first matching event.
								m_forceNotClear = true;
								CheckDrawable();
								break;
							}
						}
					}
				}
			}

		}
	}
	/// <summary>
	/// Reuses an existing marker, but re-parents and repositions it on every call because the boss
	/// prefab is recreated. m_PicKUpTrans must already be set.
	/// </summary>
	private void CreateMarkerIfNeed() {
		if(m_PickUpObject == null) {
			m_PickUpObject = (GameObject)GameObject.Instantiate(Resources.Load("UIWidgets/PickupMarker"));
		}
		GameObject tempNGUIParent = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
		m_PickUpObject.transform.parent = tempNGUIParent.transform;
		m_PickUpObject.transform.position = m_PicKUpTrans.position;
		m_PickUpObject.transform.localScale = Vector3.one;
	}
	/// <summary>
	/// Same reuse-and-reposition pattern as the pickup marker, anchored at m_TimeEventTrans.
	/// </summary>
	private void CreateTimeTextIfNeed() {
		if(m_TimeEventObject == null) {
			m_TimeEventObject = (GameObject)GameObject.Instantiate(Resources.Load("UIWidgets/TimeEventText"));
		}
		GameObject tempNGUIParent = m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
		m_TimeEventObject.transform.parent = tempNGUIParent.transform;
		m_TimeEventObject.transform.position = m_TimeEventTrans.position;
		m_TimeEventObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Shows the release animation modal. When it closes, other map objects are locked, this stage
	/// becomes accessible, and the camera focuses here.
	/// </summary>
	private void PlayGuerrillaBossUnlockEffect()
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("MonsterId", m_pathBossEvent.GuerrillaMonsterId);
		parameter.Add("isRareBoss", true);
		UIManager.ShowModal("ModalAstralMapReleaseAnimation", parameter, (x) => {
			// 他のアイコンなどが動かないようにしておく。
			m_world.SetMapObjectControl(false);
			// このアイコンを通常状態へ
			IsAccessAble = true;

			m_drawable.StartCoroutine(ForcusCameraWork());
		});
	}

	/// <summary>
	/// Locks map control, then zooms to 1.25 times the minimum zoom over 1.8 seconds, yielding each
	/// frame until the camera callback clears wait.
	/// </summary>
	private IEnumerator ForcusCameraWork() {
		bool wait = true;
		
		m_world.ForceMapControl(true);
		m_world.MoveCameraToObject(this, m_world.m_MinZoom * 1.25f, () => {
			wait = false;
		}, 1.8f, 0f, null);
		
		while(wait) {
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Applies the texture if the asset exists. Otherwise it requests the asset bundle through a
	/// component added to the game object, and calls itself again on success. Once m_retries
	/// reaches 3, a missing asset leaves the image as it is.
	/// </summary>
	private void SetMonsterImage(int monsterId, Material material)
	{
		string monsterAssetPath = "Images/QuestMonster/monster_" + monsterId.ToString("D4");
		if(AssetManager.IsImageExists(monsterAssetPath)) {
			MonsterManager.SetMonsterTexture(monsterId, null, material, true, false, 0);
		} else if(m_retries < 3) {
			List<int> monsterList = new List<int>();
			monsterList.Add(monsterId);
			APIAccessParameter param = new APIAccessParameter();
			param.m_naMonsterIdsForConsume = monsterList.ToArray();
			MapObjectAPICaller api = m_gameObject.AddComponent<MapObjectAPICaller>();
			api.MapObjectAPIAccess(APIAccessId.ID.MONSTER_ASSETBUNDLE, param, () => {
				// ダウンロードに成功した場合は再度コレを呼ぶ
				SetMonsterImage(monsterId, material);
			}, () => {
				// リクエスト自体に失敗した場合はロード成功扱いにする
				m_pathBoss.transform.FindChild("MonsterImage").renderer.enabled = false;
			});
			m_retries += 1;
		}
	}

	
	/// <summary>
	/// Runs unlock effects one at a time across levels using the static IsEffectPlaying flag. It
	/// waits for the flag to clear, claims it, moves the camera, then plays the smoke sound and
	/// particle. After the particle finishes it shows the boss image and the attribute-tinted
	/// effect, and releases the flag one second later. Each branch of the camera callback releases
	/// the flag.
	/// </summary>
	public virtual IEnumerator PlayEventLevelEffect(ParticleSystem unlockEffect)
	{
		while(MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// The boss may have been removed while this waited, so it quits before claiming the flag.
		if(m_pathBoss == null)
		{
			yield break;
		}
		
		MapObjectEventLevel.IsEffectPlaying = true;
		
		m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), () =>
                           {
                               if(m_pathBoss == null)
                               {
                                   MapObjectEventLevel.IsEffectPlaying = false;
                                   return;
                               }

                               GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_SMOKE, false, false, 3);
                               if(unlockEffect == null)
                               {
                                   Transform trans = m_pathBoss.transform.FindChild("EventBossUnlock");
                                   if(trans != null)
                                   {
                                       unlockEffect = trans.GetComponent<ParticleSystem>();
                                   }
                               }
                               
                               if (unlockEffect != null)
                               {
                                   unlockEffect.Play();
                                   m_world.WaitForParticleToFinish(unlockEffect, () =>
                                                    {
                                                        Transform bossSprite  = m_pathBoss.transform.FindChild("MonsterImage");
                                                        if(bossSprite != null)
                                                        {
                                                            bossSprite.gameObject.SetActive(true);
                                                        }
                                                        
                                                        Transform monsterEffect = m_pathBoss.transform.FindChild("EventBossEffect");

                                                        if(monsterEffect != null)
                                                        {
                                                            ParticleSystem particle = monsterEffect.GetComponent<ParticleSystem>();
                                                            if(particle != null)
                                                            {
                                                                particle.startColor = MonsterManager.skillColors[m_pathBossEvent.Attribute - 1];
                                                                particle.Play();
                                                            }
                                                        }
                                            
                                                        m_world.WaitForSeconds(1f, () =>
                                                         {
                                                            MapObjectEventLevel.IsEffectPlaying = false;
                                                         });
                                                    });
                               }
                               else
                               {
                                    MapObjectEventLevel.IsEffectPlaying = false;
                               }
                           },1f, 0f, null);
	}

	/// <summary>
	/// A stage counts as blocked while a boss prefab is on it.
	/// </summary>
	public override bool IsBlocked() {
		return m_pathBoss != null;
	}

	/// <summary>
	/// Animated removal: moves the camera here, plays the remove smoke, and hides the image and
	/// effect once the particle finishes. RemovePathBoss(true) runs after startLifetime minus
	/// duration; for example, 2 s minus 1.5 s gives 0.5 s. If the smoke transform or its particle
	/// is missing, removal happens at once.
	/// </summary>
	protected void PlayRemovePathBoss()
	{
		Transform bossSmoke = m_pathBoss.transform.FindChild("EventBossRemove");
		ParticleSystem eff = null;
		if(bossSmoke != null)
		{
			eff = bossSmoke.GetComponent<ParticleSystem>();
			if(eff != null)
			{
				m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), () =>
                               {
                                   GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_SMOKE, false, false, 3);
                                   eff.Play();
                                   float delay = eff.startLifetime - eff.duration;
                                   m_world.WaitForParticleToFinish(eff, () =>
                                                    {
                                                        Transform bossSprite  = m_pathBoss.transform.FindChild("MonsterImage");
                                                        if(bossSprite != null)
                                                        {
                                                            bossSprite.gameObject.SetActive(false);
                                                        }
                                                        
                                                        Transform eventBossEffect = m_pathBoss.transform.FindChild("EventBossEffect");
                                                        
                                                        if(eventBossEffect != null)
                                                        {
                                                            eventBossEffect.gameObject.SetActive(false);
                                                        }
                                                    });

									m_world.WaitForSeconds(delay, () =>
                                                 {
                                                    RemovePathBoss(true);
                                                 });
                               },1f, 0f, null);
			}
			else
			{
				RemovePathBoss(true);
			}
		}
		else
		{
			RemovePathBoss(true);
		}
	}

	/// <summary>
	/// Invalidates like RemovePathBoss, but with no camera moves or popup, refreshing at once. It
	/// does not touch the pickup or countdown widgets.
	/// </summary>
	protected void RemovePathBossAnimationSkip(bool invalidate = false)
	{
		if(m_pathBoss != null)
		{
			GameObject.Destroy(m_pathBoss);
			m_pathBoss = null;
		}
		
		if(invalidate && m_pathBossEvent != null)
		{
			// Zeroing the position means the position match in CheckForPathBoss no longer finds
			// this event when Refresh runs.
			m_pathBossEvent.ExtraWorldPositionId = 0;
			RemoveMissionIcon(true);
			MapObject mobj = m_world.GetAdventMapObject(m_pathBossEvent.WorldPositionId);
			if (mobj != null)
			{
				if(this.IsMissionActive()) {
					mobj.ShowMissionIcon(mobj.GetMissionIconType(), false);
				}
				mobj.Refresh();
				this.Refresh();
				if(this.GetType() == MapObjectType.LEVEL_MARKER) {
					Mission mis = MissionManager.GetTargetStageMission(this.GetID());
					if(mis != null && !mis.IsTreasureBoxHide) {
						this.ShowMissionIcon(mis.MissionRank, false);
					}
				}
			}
		}
		
		m_pathBossEvent = null;
	}

	/// <summary>
	/// Destroys the boss and clears the pickup marker. The countdown text is destroyed only after
	/// it has ended; otherwise it is kept for reuse. With invalidate, the camera moves to the
	/// advent object, which is refreshed and smoked, and then a popup returns the camera here.
	/// m_pathBossEvent is cleared on every path.
	/// </summary>
	protected void RemovePathBoss(bool invalidate = false)
	{
		if(m_pathBoss != null)
		{
			GameObject.Destroy(m_pathBoss);
			m_pathBoss = null;
		}
		if(m_PickUpObject != null) {
			PickupMarker pickup = m_PickUpObject.GetComponent<PickupMarker>();
			pickup.Clear();
		}
		if(m_TimeEventObject != null) {
			TimeEventText text = m_TimeEventObject.GetComponent<TimeEventText>();
			if(text != null && text.IsEnd()) {
				UnityEngine.Object.Destroy(m_TimeEventObject);
			}
		}
		
		if(invalidate && m_pathBossEvent != null)
		{
			m_pathBossEvent.ExtraWorldPositionId = 0;
			RemoveMissionIcon(true);
			MapObject mobj = m_world.GetAdventMapObject(m_pathBossEvent.WorldPositionId);
			if (mobj != null)
			{
				if(this.IsMissionActive()) {
					mobj.ShowMissionIcon(mobj.GetMissionIconType(), false);
				}
				m_world.MoveCameraToObject(mobj, m_world.DefaultZoomToPercent(), () => {
					mobj.Refresh();
					// The cast throws if mobj is not a MapObjectEventLevel. The exception is
					// caught and logged, so the refresh and popup still run.
					try {
						MapObjectEventLevel mlev = (MapObjectEventLevel)mobj;
						mlev.PlaySmoke();
					} catch (Exception e) {
						Debug.LogWarning("boss ran to non-event level! " + e.Message);
					}
					this.Refresh();
					// もしこの面から出現するイベントだった場合はミッションアイコンの出現を調整する
					if(this.GetType() == MapObjectType.LEVEL_MARKER) {
						Mission mis = MissionManager.GetTargetStageMission(this.GetID());
						if(mis != null && !mis.IsTreasureBoxHide) {
							this.ShowMissionIcon(mis.MissionRank, false);
						}
					}
					// 面から消えてから戻ってくるまでの間制御ができないので先に呼ぶ
					UIManager.ShowCommonWindow("PopupPathBossMoved", null, (x) => {
						m_world.MoveCameraToObject(this, m_world.DefaultZoomToPercent(), null, 1f, 0f, null);
					});
				},1f, 0f, null);
			}
			else if(m_pathBossEvent.isguerrillaBoss)
			{
				// A guerrilla boss with no destination only lifts the forced ACTIVE look and
				// redraws.
				m_forceNotClear = false;
				CheckDrawable();
			}
		}
		
		m_pathBossEvent = null;
	}

	/// <summary>
	/// Shows the stage's description on the label and its outline once progress reaches it. Hides
	/// the label before unlock, and also when master data lacks this stage.
	/// </summary>
	protected void SetStageNumber()
	{
		if(GetPathObject() == null) {
			return;
		}
		Transform stageNumLabel = m_gameObject.transform.FindChild("NumberLabel");
		if(stageNumLabel != null)
		{
			int currProgress = GetPathObject().GetProgress();
			if(currProgress < GetUnlockProgress())
			{
				stageNumLabel.gameObject.SetActive(false);
				return;
			}
			stageNumLabel.gameObject.SetActive(true);
			
			TextMesh num = stageNumLabel.GetComponent<TextMesh>();
			if(num != null)
			{
				num.text = GetDescription();
			}
			
			Transform numOutline = stageNumLabel.FindChild("NumberLabelOutline");
			if(numOutline != null)
			{
				TextMesh outline = numOutline.GetComponent<TextMesh>();
				if(outline != null)
				{
					outline.text = GetDescription();
				}
			}
		}
		
		//not in master or not fetched yet
		if(stageNumLabel != null && masterDataManager.Instance != null && masterDataManager.Instance.getWorldStageMasterData(m_id) == null) {
			stageNumLabel.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// True only for a gargoyle stage with unlock progress above 1 and no earlier gargoyle of the
	/// same type on the path. Example: unlock 4 with no gargoyle at indices 0 to 3 gives true.
	/// </summary>
	public bool IsPathFirstBoss()
	{
		if((GetSpecialValue() & IS_GARGOYLE) > 0 && GetUnlockProgress() > 1)
		{
			MapPath path = GetPathObject();
			for(int i = GetUnlockProgress() - 1; i >= 0; i--)
			{
				MapObject mobj = path.GetObjectAt(i);
				if(mobj != null && mobj.GetType() == GetType() 
				   && (mobj.GetSpecialValue() & IS_GARGOYLE) > 0)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Always loads prefab variant 0, whatever the stage ID. It assigns m_gameObject and registers
	/// it for refreshes.
	/// </summary>
	public override GameObject CreateGameObject ()
	{
		//sort out drawables to make sure
		m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.LEVEL_MARKER, 0));
		
		m_world.AddObjectToRefreshList(this);
		SetStageNumber();
		return m_gameObject;
	}

	/// <summary>
	/// Physics2D.OverlapPoint ignores disabled colliders, so stages whose collider was turned off
	/// cannot be touched.
	/// </summary>
	public override bool CheckTouch (Vector2 touchPos)
	{
		if(m_gameObject.collider2D == Physics2D.OverlapPoint(touchPos))
		{
			m_isTouched = true;
			return true;
		}
		return false;
	}//Your basic B&H collision check

	/// <summary>
	/// Ignored while another GUI has focus. An accessible stage with no boss, or with a guerrilla
	/// boss, starts normally, except that stage type 4 opens a selection modal. A non-guerrilla
	/// boss starts its event stage with skipping allowed, and a "didSkip" result triggers the
	/// animated removal. An inaccessible stage points to the last accessible dungeon.
	/// </summary>
	protected override void OnTouch ()
	{
		if(WorldMapStaticInterface.IsOtherGUIFocus()) {
			
		} else if(IsAccessAble) {
			if(m_pathBossEvent == null || (m_pathBossEvent != null && m_pathBossEvent.isguerrillaBoss)) {
				WorldStageMasterData stage = masterDataManager.Instance.getWorldStageMasterData(m_id);
				if(stage != null && stage.Type == 4) {
					// ボーグ特殊処理
					UIManager.ShowModal("ModalBorgSelect");
				} else {
					WorldMapStaticInterface.StartLevel(m_id);
				}
			} else {
				Dictionary<string, object> passParams = new Dictionary<string, object>();
				passParams.Add("Mode", "Event");
				passParams.Add("DungeonID", m_pathBossEvent.WorldStageId);
				passParams.Add("MonsterID", m_pathBossEvent.MonsterId1);
				passParams.Add("Attribute", m_pathBossEvent.Attribute);
				passParams.Add("MonsterName", m_pathBossEvent.MonsterName);
				passParams.Add("EventInfo", m_pathBossEvent);
				passParams.Add("CanSkip", true);
				WorldMapStaticInterface.StartLevel(m_pathBossEvent.WorldStageId, true, passParams, (dict) =>
				{
					if(dict != null && dict.ContainsKey("didSkip"))
					{
						PlayRemovePathBoss();
					}
				});
			}
		} else {
			MapObject lastAccessibleLevel = WorldMapDataManager.Instance.GetAccessableDungeon(GetPathObject(), false);
			WorldMapStaticInterface.ShowNoEntryPopup(lastAccessibleLevel);
		}

		Debug.Log("level " + m_id + " touched (order : " + m_unlockAtProgress + ")");
	}
}
