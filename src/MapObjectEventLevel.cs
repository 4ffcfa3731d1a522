/*
 * Places an event boss on a world-map action slot and keeps it matched to the current event data.
 * CreateGameObject finds the effect children, then PostCreateGameObject runs PrepareEventIDs,
 * which reads the slot's world position IDs and caches the boss image and its material.
 * RefreshEventLocation then takes the first valid event for the map type at one of those positions
 * and sets the image, auras, lock, bonus banner and pickup marker from it. The matched event is
 * kept in WEI, m_UsingStageID and Param, and OnTouch passes these to StartLevel. The static
 * IsEffectPlaying flag lets only one unlock animation play at a time across all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObjectEventLevel : MapObjectAction
{
	private const float NORMAL_OFFSET = 1.25f;
	private const float NORMAL_SCALE = 2.5f;
	private const float LARGE_OFFSET = 2f;
	private const float LARGE_SCALE = 4f;

	public MapObjectEventLevel()
	{
		this.m_Type = MapObject.MapObjectType.ACTION;
	}

	public MapObjectEventLevel(string[] data, WorldMap world) : base(data, world)
	{
		this.m_Type = MapObject.MapObjectType.ACTION;
	}

	public MapObjectEventLevel(string[] data, WorldMap world, int eventLevel) : base(data, world)
	{
		this.m_Type = MapObject.MapObjectType.ACTION;
	}

	/// <summary>
	/// Holds -1 when the last refresh matched no valid event.
	/// </summary>
	public int StageID
	{
		get
		{
			return this.m_UsingStageID;
		}
	}

	private void OnDestroy()
	{
		// Clearing mainTexture drops the material's reference to the loaded monster texture before
		// the references themselves are released.
		if (this.m_material != null)
		{
			this.m_material.mainTexture = null;
			this.m_material = null;
		}
		this.m_ImageObject = null;
	}

	public override void ClearDrawables()
	{
		base.ClearDrawables();
		if (this.m_material != null)
		{
			this.m_material.mainTexture = null;
			this.m_material = null;
		}
		this.m_ImageObject = null;
	}

	/// <summary>
	/// Returns true only when progress equals the unlock progress exactly. With unlock progress 3:
	/// progress 2 shows the unrevealed drawable and returns false; progress 3 makes the object
	/// accessible, refreshes with the unlock effect, advances the path and returns true; progress 5
	/// makes it accessible and refreshes without the effect, returning false.
	/// </summary>
	public override bool OnProgressionChange(int progress)
	{
		if (this.m_world == null)
		{
			return false;
		}
		// Reset first so that any progress below the unlock value leaves the object inaccessible.
		this.IsAccessAble = false;
		bool flag = false;
		if (progress == this.GetUnlockProgress())
		{
			flag = true;
		}
		bool result = false;
		if (progress < this.GetUnlockProgress())
		{
			this.m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
		}
		else if (progress >= this.GetUnlockProgress())
		{
			// The collider is enabled before the refresh, and RefreshEventLocation turns it off
			// again when no event matches.
			this.m_gameObject.collider2D.enabled = true;
			this.IsAccessAble = true;
			this.RefreshEventLocation(flag);
			if (progress == this.GetUnlockProgress())
			{
				this.m_world.AdvancePathProgress(this.GetPath(), false, true);
				result = true;
			}
		}
		return result;
	}

	public WorldEventInfo GetEventInfo()
	{
		return this.WEI;
	}

	/// <summary>
	/// The action value is a ';'-separated list of integers, for example "101;102" gives {101,
	/// 102}. Each ID is registered with the world so that GetAdventMapObject can find this object
	/// by position. int.Parse throws on an entry that is not a number.
	/// </summary>
	public virtual void PrepareEventIDs()
	{
		if (APIAgent.Instance == null)
		{
			return;
		}
		WorldMapAction actionByID = WorldMapDataManager.Instance.GetActionByID(this.m_id);
		this.m_ImageObject = this.m_gameObject.transform.FindChild("MonsterImage").gameObject;
		// Unity's renderer.material gives this renderer its own material instance, so setting its
		// texture does not affect other objects that share the material.
		this.m_material = this.m_ImageObject.renderer.material;
		string[] array = actionByID.Value.Split(new char[]
		{
			';'
		});
		this.m_possibleEvents = new int[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			this.m_possibleEvents[i] = int.Parse(array[i]);
			this.m_world.InsertAdventMapObject(this.m_possibleEvents[i], this);
		}
		this.RefreshEventLocation(false);
	}

	public override void Refresh()
	{
		this.RefreshEventLocation(false);
	}

	/// <summary>
	/// Hides the boss image while the removal particle plays, then shows it again one second later
	/// through a coroutine hosted on m_drawable.
	/// </summary>
	public void PlaySmoke()
	{
		ParticleSystem component = this.m_gameObject.transform.FindChild("EventBossRemove").GetComponent<ParticleSystem>();
		if (component != null)
		{
			this.m_ImageObject.renderer.enabled = false;
			component.Play();
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_SMOKE, false, false, 3);
			this.m_drawable.StartCoroutine(this.TurnOnImageDelay());
		}
	}

	private IEnumerator TurnOnImageDelay()
	{
		yield return new WaitForSeconds(1f);
		this.m_ImageObject.renderer.enabled = true;
		yield break;
	}

	/// <summary>
	/// A true value for m_saveUseEffect is an unlock effect carried over from an earlier refresh on
	/// path 28 that found no event. It is consumed here even if the method then returns early.
	/// </summary>
	public virtual void RefreshEventLocation(bool useUnlockEffect = false)
	{
		if (this.m_saveUseEffect)
		{
			useUnlockEffect = true;
			this.m_saveUseEffect = false;
		}
		if (APIAgent.Instance == null)
		{
			return;
		}
		// Holds the matched event's MonsterId1. A value of -1 selects the no-event branch further
		// down.
		int num = -1;
		this.m_UsingStageID = -1;
		bool flag = false;
		// Param is cleared first because Dictionary.Add throws on a repeated key, and each match
		// adds the same keys again.
		this.Param.Clear();
		this.Param.Add("Mode", "Event");
		// Red is used only when nothing matches. Otherwise the color comes from
		// skillColors[Attribute - 1], so attribute 1 uses index 0.
		Color color = Color.red;
		this.WEI = null;
		// flag2 means the event needs a key item, and flag3 means that key is not yet held.
		bool flag2 = false;
		bool flag3 = false;
		if (APIAgent.Instance != null)
		{
			Dictionary<int, WorldEventInfo> worldEventInfoByMapType = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(this.m_world.GetMapType());
			if (worldEventInfoByMapType != null && worldEventInfoByMapType.Count > 0)
			{
				foreach (KeyValuePair<int, WorldEventInfo> keyValuePair in worldEventInfoByMapType)
				{
					if (this.WEI != null)
					{
						break;
					}
					WorldEventInfo value = keyValuePair.Value;
					// The inner break only leaves the position loop; the check above ends the
					// dictionary loop once an event has matched, so the first match is kept.
					for (int i = 0; i < this.m_possibleEvents.Length; i++)
					{
						if (value.WorldPositionId == this.m_possibleEvents[i] && value.IsValid)
						{
							this.m_UsingStageID = value.WorldStageId;
							color = MonsterManager.skillColors[value.Attribute - 1];
							this.Param.Add("DungeonID", value.WorldStageId);
							num = value.MonsterId1;
							this.Param.Add("MonsterID", value.MonsterId1);
							this.Param.Add("Attribute", value.Attribute);
							this.Param.Add("MonsterName", value.MonsterName);
							flag = value.ActionFlag;
							this.WEI = value;
							this.Param.Add("EventInfo", value);
							if (value.KeyItemId > 0)
							{
								flag2 = true;
								if (!value.HasKey)
								{
									flag3 = true;
								}
							}
							break;
						}
					}
				}
			}
		}
		if (this.WEI != null)
		{
			this.UpdateLock(this.WEI.RequiredRank);
		}
		else
		{
			this.UpdateLock(-1);
		}
		this.UpdateZoomOutInfoBoard();
		// The marker is cleared on every refresh and filled again below only if a marker case
		// still applies.
		if (this.m_PickUpObject != null)
		{
			PickupMarker component = this.m_PickUpObject.GetComponent<PickupMarker>();
			component.Clear();
		}
		if (num >= 0)
		{
			this.m_drawable.renderer.enabled = true;
			this.m_ImageObject.renderer.enabled = true;
			// NORMAL uses offset 1.25 and scale 2.5, and LARGE uses offset 2 and scale 4. Any
			// other size keeps the transform from the previous refresh.
			WorldEventInfo.MAP_SIZE mapSize = this.WEI.MapSize;
			if (mapSize != WorldEventInfo.MAP_SIZE.NORMAL)
			{
				if (mapSize == WorldEventInfo.MAP_SIZE.LARGE)
				{
					this.m_ImageObject.transform.localPosition = new Vector3(0f, 2f, 0f);
					this.m_ImageObject.transform.localScale = new Vector3(4f, 4f, 1f);
				}
			}
			else
			{
				this.m_ImageObject.transform.localPosition = new Vector3(0f, 1.25f, 0f);
				this.m_ImageObject.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
			}
			// The material is read again when it was released or when the renderer now returns a
			// different instance.
			if (this.m_material == null || this.m_ImageObject.renderer.material != this.m_material)
			{
				this.m_material = this.m_ImageObject.renderer.material;
			}
			// When AssetManager.IsSafeMode() is false, the image stays hidden and the image object
			// is handed to LoadSirenMonsterImage, or it stays hidden if no image exists. When it
			// is true, the icon texture is set directly and the renderer stays enabled.
			if (!AssetManager.IsSafeMode())
			{
				if (MonsterManager.IsMonsterImageExists(num, 0))
				{
					this.m_ImageObject.renderer.enabled = false;
					WorldMapDataManager.Instance.LoadSirenMonsterImage(this.m_ImageObject, num, this.m_material);
				}
				else
				{
					this.m_ImageObject.renderer.enabled = false;
				}
			}
			else
			{
				MonsterManager.SetMonsterIconTexture(num, this.m_material, 0);
			}
			this.m_gameObject.collider2D.enabled = true;
			if (this.m_borgBonus != null)
			{
				// BonusId selects CUSTOM drawable index BonusId - 1, so BonusId 2 gives index 1
				// and label keys ending in "_2". The old banner is destroyed first so that only
				// one exists.
				if (this.WEI.BonusId > 0)
				{
					int type = this.WEI.BonusId - 1;
					this.m_borgBonus.SetCurrentDrawable(MapDrawable.DrawableType.CUSTOM, type);
					if (this.m_borgText != null)
					{
						UnityEngine.Object.Destroy(this.m_borgText);
						this.m_borgText = null;
					}
					this.m_borgText = (UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/BorgIslandInviteTextCampaign")) as GameObject);
					if (this.m_borgText != null)
					{
						// The scale is saved before reparenting and restored afterwards, so the
						// prefab's own scale is kept under the bonus transform.
						Vector3 localScale = this.m_borgText.transform.localScale;
						this.m_borgText.transform.parent = this.m_borgBonus.transform;
						this.m_borgText.transform.localPosition = Vector3.zero;
						this.m_borgText.transform.localScale = localScale;
						this.m_borgText.transform.FindChild("container/HintMessageTopA").GetComponent<UILabel>().textKey = "BORG_BANNER_TOP_" + this.WEI.BonusId;
						this.m_borgText.transform.FindChild("container/HintMessageTopB").GetComponent<UILabel>().textKey = "BORG_BANNER_TOP_" + this.WEI.BonusId;
						this.m_borgText.transform.FindChild("container/HintMessageBotA").GetComponent<UILabel>().textKey = "BORG_BANNER_BOT_" + this.WEI.BonusId;
						this.m_borgText.transform.FindChild("container/HintMessageBotB").GetComponent<UILabel>().textKey = "BORG_BANNER_BOT_" + this.WEI.BonusId;
						Transform transform = this.m_borgText.transform.FindChild("container/BalloonBrotherText");
						if (transform != null)
						{
							transform.gameObject.SetActive(this.m_borgBonus.IsBrotherOnlySprite());
						}
						UIUtil.LocalizeObject(this.m_borgText, false);
					}
				}
				else
				{
					this.m_borgBonus.ToggleRenderer(false);
					if (this.m_borgText != null)
					{
						UnityEngine.Object.Destroy(this.m_borgText);
						this.m_borgText = null;
					}
				}
			}
			// Markers are shown only when the player's level reaches RequiredRank. flag4 also
			// suppresses them while the object registered at this event's position is still ahead
			// of its path's progress.
			if (masterDataManager.Instance.userDataInfo.Lv >= this.WEI.RequiredRank)
			{
				bool flag4 = false;
				MapObject adventMapObject = this.m_world.GetAdventMapObject(this.WEI.WorldPositionId);
				if (adventMapObject != null)
				{
					MapPath pathByNumber = this.m_world.GetPathByNumber(adventMapObject.GetPath());
					if (pathByNumber != null)
					{
						flag4 = (adventMapObject.GetUnlockProgress() > pathByNumber.GetProgress());
					}
				}
				if (!flag4)
				{
					WorldEventInfo worldRecommendEventInfo = masterDataManager.Instance.getWorldRecommendEventInfo(this.WEI.WorldStageId);
					// A recommended event gets a crystal marker for the two crystal-star types and
					// a hand marker for the rest, plus killer and rebirth data. Both this case and
					// the one below skip events that have a bonus.
					if (worldRecommendEventInfo != null && this.WEI.BonusId <= 0)
					{
						this.CreateMarkerIfNeed();
						PickupMarker component2 = this.m_PickUpObject.GetComponent<PickupMarker>();
						WorldEventInfo.RECOMMEND_PRIORITY recommendType = worldRecommendEventInfo.RecommendType;
						if (recommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NOT_CLEAR_CRYSTAL_STAR4 || recommendType == WorldEventInfo.RECOMMEND_PRIORITY.TYPE_NOT_CLEAR_CRYSTAL_STAR5)
						{
							component2.SetPicupCrystal();
						}
						else
						{
							component2.SetPicupHand();
						}
						component2.SetKiller(this.WEI.KillerMonsters);
						int recommendRebirthIconId = this.WEI.GetRecommendRebirthIconId();
						if (recommendRebirthIconId > 0)
						{
							component2.SetPicupRebirth(recommendRebirthIconId);
						}
					}
					else
					{
						WorldEventDifficultyInfo difficultyInfo = this.WEI.GetDifficultyInfo(this.WEI.GetDifficulty());
						if (difficultyInfo != null && this.WEI.BonusId <= 0)
						{
							bool flag5 = QuestManager.Instance.IsStageComplete(difficultyInfo.WorldStageId, 0);
							int recommendRebirthIconId2 = this.WEI.GetRecommendRebirthIconId();
							// In the case that is not recommended, the rebirth icon takes
							// precedence, and the evolve marker appears only when the stage is not
							// yet complete.
							if (this.WEI.KillerMonsters != null)
							{
								this.CreateMarkerIfNeed();
								PickupMarker component3 = this.m_PickUpObject.GetComponent<PickupMarker>();
								component3.SetKiller(this.WEI.KillerMonsters);
							}
							if (recommendRebirthIconId2 > 0)
							{
								this.CreateMarkerIfNeed();
								PickupMarker component4 = this.m_PickUpObject.GetComponent<PickupMarker>();
								component4.SetPicupRebirth(recommendRebirthIconId2);
							}
							else if (!flag5)
							{
								this.CreateMarkerIfNeed();
								PickupMarker component5 = this.m_PickUpObject.GetComponent<PickupMarker>();
								component5.SetPicupEvove();
							}
						}
					}
				}
			}
			if (this.m_PickUpObject != null)
			{
				PickupMarker component6 = this.m_PickUpObject.GetComponent<PickupMarker>();
				component6.StartPop();
			}
			// flag6 becomes false only on path 28 while the path is still below the unlock
			// progress. There everything is hidden and the normal aura branch below is skipped.
			bool flag6 = true;
			MapPath pathObject = base.GetPathObject();
			if (pathObject != null && pathObject.GetPathNumber() == 28)
			{
				if (this.m_PickUpObject != null)
				{
					UnityEngine.Object.Destroy(this.m_PickUpObject);
					this.m_PickUpObject = null;
				}
				if (pathObject.GetProgress() < this.GetUnlockProgress())
				{
					this.m_ImageObject.renderer.enabled = false;
					this.m_gameObject.collider2D.enabled = false;
					if (this.m_borgBonus != null)
					{
						this.m_borgBonus.ToggleRenderer(false);
					}
					if (this.m_borgText != null)
					{
						UnityEngine.Object.Destroy(this.m_borgText);
						this.m_borgText = null;
					}
					this.m_shine.SetActive(false);
					flag6 = false;
				}
			}
			// If the key is required and held, the key aura plays without the lock, and
			// m_keyUnlock lets SetEventAnimation play the lock animation. If the key is required
			// but missing, the key aura plays with the lock shown. Otherwise the normal aura plays
			// if flag6 allows it.
			if (flag2 && !flag3)
			{
				this.m_keyUnlock = true;
				this.m_keyBossAura.Play();
				this.m_keyBossAura.startColor = color;
				this.m_keyBossFog.startColor = color;
				this.m_keyBossShine.SetActive(true);
				this.m_aura.Stop();
				this.m_shine.SetActive(false);
				this.m_lockObject.SetActive(false);
			}
			else if (flag2 && flag3)
			{
				this.m_aura.Stop();
				this.m_shine.SetActive(false);
				this.m_keyBossAura.startColor = color;
				this.m_keyBossFog.startColor = color;
				this.m_keyBossAura.Play();
				this.m_keyBossShine.SetActive(true);
				this.m_lockObject.SetActive(true);
			}
			else if (flag6)
			{
				this.m_aura.Play();
				this.m_aura.startColor = color;
				this.m_shine.SetActive(true);
				this.m_keyBossAura.Stop();
				this.m_keyBossShine.SetActive(false);
				this.m_lockObject.SetActive(false);
			}
			// The unlock effect clears ActionFlag and the local flag, so the flag block below does
			// not also run in the same refresh. On path 28 the camera moves to the boss, and 0.25
			// s later a tutorial board opens. The wait stays locked until a tap on the board calls
			// ReleaseWaitLock.
			if (useUnlockEffect)
			{
				if (this.WEI != null)
				{
					this.WEI.ActionFlag = false;
				}
				flag = false;
				MapPath pathObject2 = base.GetPathObject();
				if (pathObject2 != null && pathObject2.GetPathNumber() == 28)
				{
					this.m_world.MoveCameraToObject(this, this.m_world.DefaultZoomToPercent(), new Action(delegate()
					{
						GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3);
					}), 1f, 0f, null);
					this.m_waitSeconds = this.m_world.WaitForSeconds(0.25f, delegate()
					{
						ScreenWorldMap screenWorldMap = (ScreenWorldMap)UIManager.CurrentScreen();
						if (screenWorldMap != null)
						{
							string result = "tutorial_ordeal";
							string text2 = UIManager.LocalizeKey("MULTI_TUTORIAL_1", "エレストはオンライン上のプレイヤーと");
							TutorialOverlayManager tom = UIManager.ShowOverlay("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager>();
							tom.ShowCommonBoardSmall(result, text2, false, false, false, false, false, false);
							tom.OnTap = delegate
							{
								tom.HideBoard(true);
								UIManager.CloseOverlay("TutorialOverlay");
								this.ReleaseWaitLock();
								WorldMapDataManager.Instance.SaveDataInBackground();
							};
						}
					});
					this.m_waitSeconds.SetLock(true);
				}
			}
			// The drawable becomes active only once the path has reached this object's unlock
			// progress.
			if (base.GetPathObject().GetProgress() < this.GetUnlockProgress())
			{
				this.m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
			}
			else
			{
				this.m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
			}
			// ActionFlag is consumed here and cleared on WEI, so later refreshes do not replay it.
			// SetEventAnimation runs at most once per object. InsertNewEvent is called only on
			// paths other than 28, and only once the object is unlocked.
			if (flag)
			{
				if (this.WEI != null)
				{
					this.WEI.ActionFlag = false;
				}
				flag = false;
				this.SetEventAnimation();
				if (base.GetPathObject().GetProgress() >= this.GetUnlockProgress())
				{
					MapPath pathObject3 = base.GetPathObject();
					if (pathObject3 != null && pathObject3.GetPathNumber() != 28)
					{
						this.m_world.InsertNewEvent(this.WEI);
					}
				}
			}
		}
		else
		{
			// With no matching event, the marker, image, texture, effects and collider are all
			// turned off.
			if (this.m_PickUpObject != null)
			{
				UnityEngine.Object.Destroy(this.m_PickUpObject);
				this.m_PickUpObject = null;
			}
			this.m_ImageObject.renderer.enabled = false;
			this.m_material.mainTexture = null;
			this.m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.UNREVEALED, 0);
			this.m_aura.Stop();
			this.m_shine.SetActive(false);
			this.m_keyBossAura.Stop();
			this.m_keyBossShine.SetActive(false);
			this.m_gameObject.collider2D.enabled = false;
			MapPath pathObject4 = base.GetPathObject();
			// On path 28 the drawable is hidden as well, and a requested unlock effect is saved
			// for the next refresh.
			if (pathObject4 != null && pathObject4.GetPathNumber() == 28)
			{
				this.m_drawable.renderer.enabled = false;
				if (useUnlockEffect)
				{
					this.m_saveUseEffect = true;
				}
			}
			if (this.m_borgBonus != null)
			{
				this.m_borgBonus.ToggleRenderer(false);
				if (this.m_borgText != null)
				{
					UnityEngine.Object.Destroy(this.m_borgText);
					this.m_borgText = null;
				}
			}
			// On path 28, when progress is exactly one past the unlock value (for example unlock 4
			// and progress 5) and the map has event data but none matched, the path is advanced
			// past this slot and saved.
			if (base.GetPathObject().GetProgress() == this.GetUnlockProgress() + 1 && base.GetPathObject().GetPathNumber() == 28 && APIAgent.Instance != null)
			{
				Dictionary<int, WorldEventInfo> worldEventInfoByMapType2 = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(this.m_world.GetMapType());
				if (worldEventInfoByMapType2 != null && worldEventInfoByMapType2.Count > 0 && this.m_UsingStageID < 0)
				{
					this.m_world.AdvancePathProgress(this.GetPath(), false, true);
					WorldMapDataManager.Instance.SaveDataInBackground();
				}
			}
		}
	}

	/// <summary>
	/// The marker is created only once, but it is reparented to the NORMAL NGUI panel and moved to
	/// the pickup position on every call.
	/// </summary>
	private void CreateMarkerIfNeed()
	{
		if (this.m_PickUpObject == null)
		{
			this.m_PickUpObject = (UnityEngine.Object.Instantiate(Resources.Load("UIWidgets/PickupMarker")) as GameObject);
		}
		GameObject nguiattachPoint = this.m_world.GetNGUIAttachPoint(WorldMap.PanelType.NORMAL);
		this.m_PickUpObject.transform.parent = nguiattachPoint.transform;
		this.m_PickUpObject.transform.position = this.m_PicKUpTrans.position;
		this.m_PickUpObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// The Rebirth node is activated only after its charaIcon texture component is found.
	/// </summary>
	private void SetRebirthReccomendBalloon(GameObject popObj, int _monsterId)
	{
		if (popObj == null)
		{
			return;
		}
		Transform transform = popObj.transform.FindChild("position/Rebirth");
		if (transform != null)
		{
			Transform transform2 = transform.FindChild("charaIcon");
			if (transform2 != null)
			{
				UITexture uitexture = transform2.GetComponent<UITexture>();
				if (uitexture != null)
				{
					transform.gameObject.SetActive(true);
					MonsterManager.SetMonsterIconTexture(_monsterId, uitexture, 0);
				}
			}
		}
	}

	protected override void UpdateZoomOutInfoBoard()
	{
		if (this.WEI != null)
		{
			// The stage name may be null if the master data has no entry for m_UsingStageID. The
			// color uses the same Attribute - 1 index as the aura.
			WorldStageTable.WorldStageData worldStageMasterByDungeonID = MasterDataAssets.GetWorldStageMasterByDungeonID(this.m_UsingStageID);
			string text = null;
			if (worldStageMasterByDungeonID != null)
			{
				text = worldStageMasterByDungeonID.Name;
			}
			bool displayRecommendIcon = this.WEI != null && this.WEI.GetRecommendRebirthIconId() > 0;
			base.ShowZoomOutInfoBoard(MonsterManager.skillColors[this.WEI.Attribute - 1], text, displayRecommendIcon, this.WEI.HasKillerMonster, null);
		}
		else
		{
			base.RemoveZoomOutInfoBoard();
		}
	}

	private void EventBannerLock()
	{
		MapPath pathObject = base.GetPathObject();
		if (pathObject != null && pathObject.GetPathNumber() == 28)
		{
			DataAgent.Instance.EventBannerLock = true;
		}
	}

	/// <summary>
	/// Waits frame by frame until no instance holds IsEffectPlaying, then takes it. The coroutine
	/// finishes right away, but the flag stays held through the camera move, the unlock particle
	/// and the new-ordeal window. It is released only when that window's callback runs.
	/// </summary>
	public virtual IEnumerator PlayEventLevelEffect()
	{
		while (MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		MapObjectEventLevel.IsEffectPlaying = true;
		this.m_world.MoveCameraToObject(this, this.m_world.DefaultZoomToPercent(), new Action(delegate()
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3);
			this.m_unlockEffect.Play();
			this.m_world.WaitForParticleToFinish(this.m_unlockEffect, delegate
			{
				this.m_world.SetMapObjectControlToggleEvent(true);
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("EventInfo", this.WEI);
				UIManager.ShowCommonWindow("WindowAdventNewOrdeal", dictionary, delegate(Dictionary<string, object> dict)
				{
					MapObjectEventLevel.IsEffectPlaying = false;
					this.m_world.SetMapObjectControlToggleEvent(false);
				});
			});
		}), 1f, 0f, null);
		yield break;
	}

	/// <summary>
	/// Unlocks and drops the pending wait, so repeated calls do nothing.
	/// </summary>
	public void ReleaseWaitLock()
	{
		if (this.m_waitSeconds != null)
		{
			this.m_waitSeconds.SetLock(false);
			this.m_waitSeconds = null;
		}
	}

	/// <summary>
	/// Waits first for the blast to start, so that a system that has not begun yet is not mistaken
	/// for one that has finished. It then waits for the blast to stop before marking the unlock
	/// finished and showing the active drawable.
	/// </summary>
	public IEnumerator _WaitForShine()
	{
		if (this.m_unlockShine != null)
		{
			while (!this.m_unlockShine.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}
			while (this.m_unlockShine.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		this.unlockFinished = true;
		this.m_drawable.SetCurrentDrawable(MapDrawable.DrawableType.ACTIVE, 0);
		yield break;
	}

	/// <summary>
	/// Loads the prefab for this action id and caches its child effects by path. The key-boss
	/// effects and the lock start switched off, and the BorgBonus child is optional. This must run
	/// before PrepareEventIDs, which uses m_gameObject.
	/// </summary>
	public override GameObject CreateGameObject()
	{
		this.m_gameObject = WorldMapDataManager.Instance.LoadPrefab(WorldMapDataManager.GetPrefrabFromID(MapObject.MapObjectType.ACTION, this.m_id));
		this.m_drawable = this.m_gameObject.GetComponent<MapDrawable>();
		this.m_aura = this.m_gameObject.transform.FindChild("EventBossEffect").GetComponent<ParticleSystem>();
		this.m_shine = this.m_gameObject.transform.FindChild("EventBossEffect/Quad:BossBg").gameObject;
		this.m_keyBossAura = this.m_gameObject.transform.FindChild("EventBossEffect2").GetComponent<ParticleSystem>();
		this.m_keyBossFog = this.m_gameObject.transform.FindChild("EventBossEffect2/Fog").GetComponent<ParticleSystem>();
		this.m_keyBossShine = this.m_gameObject.transform.FindChild("EventBossEffect2/Quad:BossBg").gameObject;
		this.m_unlockEffect = this.m_gameObject.transform.FindChild("EventBossUnlock").GetComponent<ParticleSystem>();
		this.m_unlockShine = this.m_gameObject.transform.FindChild("EventBossUnlock/Blast").GetComponent<ParticleSystem>();
		this.m_PicKUpTrans = this.m_gameObject.transform.FindChild("Pickup_Position");
		this.m_lockObject = this.m_gameObject.transform.FindChild("LockObjects").gameObject;
		if (this.m_keyBossAura != null)
		{
			this.m_keyBossAura.Stop();
		}
		if (this.m_keyBossShine != null)
		{
			this.m_keyBossShine.SetActive(false);
		}
		if (this.m_lockObject != null)
		{
			this.m_lockObject.SetActive(false);
		}
		Transform transform = this.m_gameObject.transform.FindChild("BorgBonus");
		if (transform != null)
		{
			this.m_borgBonus = transform.GetComponent<MapDrawable>();
		}
		return this.m_gameObject;
	}

	protected override void PostCreateGameObject()
	{
		this.PrepareEventIDs();
	}

	/// <summary>
	/// Every 5 seconds while an event is matched, the event's validity is checked again. An event
	/// that expires is therefore cleared by a refresh within about five seconds.
	/// </summary>
	public override void UpdateObject()
	{
		base.UpdateObject();
		if (this.WEI != null)
		{
			this.updateTimer -= Time.deltaTime;
			if (this.updateTimer < 0f)
			{
				this.updateTimer = 5f;
				if (!this.WEI.IsValid)
				{
					this.RefreshEventLocation(false);
				}
			}
		}
	}

	/// <summary>
	/// Taps are ignored without a matched stage or while another GUI has focus. When the object is
	/// accessible, the level starts if m_lockText is null and the rank popup shows otherwise. When
	/// it is not accessible, a no-entry popup points to the dungeon that can be reached on the same
	/// path.
	/// </summary>
	protected override void OnTouch()
	{
		if (this.m_UsingStageID > -1 && !WorldMapStaticInterface.IsOtherGUIFocus())
		{
			if (this.IsAccessAble)
			{
				if (this.m_lockText == null)
				{
					MapObjectEventLevel level = this;
					WorldMapStaticInterface.StartLevel(this.m_UsingStageID, true, this.Param, null, level);
				}
				else
				{
					WorldMapStaticInterface.ShowRankLockedPopup(this, this.WEI.RequiredRank, null);
				}
			}
			else
			{
				MapObject accessableDungeon = WorldMapDataManager.Instance.GetAccessableDungeon(this.GetPathObject(), true);
				WorldMapStaticInterface.ShowNoEntryPopup(accessableDungeon, null);
			}
		}
	}

	/// <summary>
	/// m_setAnimation keeps the lock animation from starting more than once per object.
	/// </summary>
	private void SetEventAnimation()
	{
		if (this.m_setAnimation)
		{
			return;
		}
		this.m_setAnimation = true;
		if (this.m_keyUnlock)
		{
			this.m_drawable.StartCoroutine(this.PlayUnlockEffect());
		}
	}

	/// <summary>
	/// Shows the lock object, then plays its animation once the camera arrives. The shared flag is
	/// released 2.5 s later.
	/// </summary>
	public virtual IEnumerator PlayUnlockEffect()
	{
		while (MapObjectEventLevel.IsEffectPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		MapObjectEventLevel.IsEffectPlaying = true;
		this.m_lockObject.SetActive(true);
		this.m_world.MoveCameraToObject(this, this.m_world.DefaultZoomToPercent(), new Action(delegate()
		{
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_EVENT_BOSS_UNLOCK, false, false, 3);
			Animation component = this.m_lockObject.GetComponent<Animation>();
			if (component != null)
			{
				component.Play();
			}
			this.m_world.WaitForSeconds(2.5f, delegate
			{
				MapObjectEventLevel.IsEffectPlaying = false;
			});
		}), 1f, 0f, null);
		yield break;
	}

	/// <summary>
	/// Shared by every instance so that unlock sequences play one after another.
	/// </summary>
	public static bool IsEffectPlaying = false;

	/// <summary>
	/// World position IDs parsed from the action data. An event matches only at one of these.
	/// </summary>
	protected int[] m_possibleEvents;

	protected ParticleSystem m_aura;

	protected ParticleSystem m_unlockEffect;

	protected ParticleSystem m_unlockShine;

	protected MapDrawable m_borgBonus;

	protected GameObject m_shine;

	private GameObject m_lockObject;

	protected ParticleSystem m_keyBossAura;

	protected ParticleSystem m_keyBossFog;

	protected GameObject m_keyBossShine;

	private bool m_keyUnlock;

	private bool m_setAnimation;

	/// <summary>
	/// The event chosen by the last refresh, or null when none matched.
	/// </summary>
	protected WorldEventInfo WEI;

	protected int m_UsingStageID = -1;

	/// <summary>
	/// Passed to StartLevel. A match adds the DungeonID, MonsterID, Attribute, MonsterName and
	/// EventInfo keys after Mode.
	/// </summary>
	protected Dictionary<string, object> Param = new Dictionary<string, object>();

	protected Material m_material;

	protected GameObject m_ImageObject;

	protected bool IsAccessAble;

	protected GameObject m_borgText;

	/// <summary>
	/// Set when an unlock effect was requested on path 28 while no event matched, and consumed by
	/// the next refresh.
	/// </summary>
	protected bool m_saveUseEffect;

	private Transform m_PicKUpTrans;

	private GameObject m_PickUpObject;

	protected bool unlockFinished = true;

	protected MapEventWaitForSeconds m_waitSeconds;

	/// <summary>
	/// Seconds left until the next validity check in UpdateObject.
	/// </summary>
	private float updateTimer = 5f;
}
