/*
 * Shows an announcement overlay that slides in from above and picks one of three layouts by
 * announcement type: the mission notice, the reserved-event view with monster icons and banner, or
 * the default message view. Initialize must run first, because it stores the announcement every
 * later handler reads, clears the shared click guard and starts the slide-in. The hide and go-to
 * taps set that guard, so only the first tap acts. Navigation first checks the current screen,
 * tutorial state and sockets. Tween durations come from master data through a static per-key
 * cache.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class OverlayGlobalAnnouncement : UIWindow
{
	/// <summary>
	/// Sentinel for an empty cache slot; GetConstNumber compares a slot against it to decide
	/// whether master data still has to be read.
	/// </summary>
	private const int NONE_VAL = -9999;

	/// <summary>
	/// Keys into m_constNumberKeys; MAX has no entry in that dictionary, so passing it to
	/// GetConstNumber throws KeyNotFoundException.
	/// </summary>
	public enum CONST_ID
	{
		GANNOUNCE_TWEEN_IN_TIME_MSEC = 0,
		GANNOUNCE_TWEEN_OUT_TIME_MSEC,

		MAX
	}

	/// <summary>
	/// Cache entry pairing a master-data key with its loaded value. Because it is a struct, reading
	/// it from the dictionary yields a copy, so GetConstNumber must store the changed copy back for
	/// the cache to keep it.
	/// </summary>
	private struct CONST_DATA
	{
		public int cacheVal;
		public string masterKey;

		public CONST_DATA(string _masterKey)
		{
			cacheVal = OverlayGlobalAnnouncement.NONE_VAL;
			masterKey = _masterKey;
		}
	}

	/// <summary>
	/// Calls to this method, including evaluation of their arguments, are removed at compile time
	/// unless DEBUG_OVERLAY_GLOBAL_ANNOUNCE is defined.
	/// </summary>
	[ConditionalAttribute("DEBUG_OVERLAY_GLOBAL_ANNOUNCE")]
	private static void _DebugLog(object message)
	{
		UnityEngine.Debug.Log("<color=lime>" + message + "</color>");
	}

	/// <summary>
	/// Used as an index into m_viewObject: DEFAULT is 0 and RESERVED_EVENT is 1, so that array
	/// needs at least two entries.
	/// </summary>
	public enum VIEWTYPE
	{
		DEFAULT,
		RESERVED_EVENT
	}

	[SerializeField]
	private GameObject[] m_viewObject;
	[SerializeField]
	private GameObject m_tweenObject;
	[SerializeField]
	private GameObject m_normalParent;
	[SerializeField]
	private UILabel m_messageLabel;
	[SerializeField]
	private UILabel m_buttonLabel;
	[SerializeField]
	private GameObject m_iconRoot;
	[SerializeField]
	private UITexture m_icon;
	[SerializeField]
	private GameObject m_buttonObject;

	/// <summary>
	/// InitMonsterIcons loads one icon widget under each of these anchors, so their count sets how
	/// many monster icons the reserved view can show.
	/// </summary>
	[SerializeField]
	private GameObject[] m_reservedMonsterIconPos;
	[SerializeField]
	private UITexture m_reservedBanner;

	// リアルタイムミッション告知用
	[SerializeField]
	private GameObject m_missionParent;
	[SerializeField]
	private UISprite m_missionBg;
	[SerializeField]
	private GameObject m_clearIcon;
	[SerializeField]
	private GameObject m_newIcon;
	[SerializeField]
	private GameObject m_recommendIcon;
	[SerializeField]
	private UILabel m_missionTypeLabel;
	[SerializeField]
	private UILabel m_missionDescriptionLabel;
	[SerializeField]
	private GameObject m_newCountIcon;
	[SerializeField]
	private UILabel m_newCountLabel;
	[SerializeField]
	private GameObject m_clearCountIcon;
	[SerializeField]
	private UILabel m_clearCountLabel;

	/// <summary>
	/// Set by Initialize from the "Announcement" data key; all handlers below read it.
	/// </summary>
	private UIGlobalAnnouncement m_announcement = null;

	/// <summary>
	/// Shared by OnClick_Hide and OnClick_GotoButton; once set, later taps are ignored until
	/// Initialize clears it again.
	/// </summary>
	private bool m_hasClicked = false;

	// キャッシュ化対象のコンスト値
	private static Dictionary<CONST_ID, CONST_DATA> m_constNumberKeys = new Dictionary<CONST_ID, CONST_DATA>()
	{
		{ OverlayGlobalAnnouncement.CONST_ID.GANNOUNCE_TWEEN_IN_TIME_MSEC, new CONST_DATA("G_ANNOUNCE_TWEEN_IN_MSEC") },
		{ OverlayGlobalAnnouncement.CONST_ID.GANNOUNCE_TWEEN_OUT_TIME_MSEC, new CONST_DATA("G_ANNOUNCE_TWEEN_OUT_MSEC") }
	};

	/// <summary>
	/// Filled only on the first InitMonsterIcons call and reused by later Initialize calls on the
	/// same window.
	/// </summary>
	private List<MonsterIconLight> monsterIconTextures = new List<MonsterIconLight>();

	/// <summary>
	/// Returns the cached value for constId and loads it from master data on first use. Example:
	/// with no master entry for the tween-in key and defaultVal 1000, the slot stores 1000, and
	/// later calls return 1000 without reading master data, even if they pass a different default.
	/// </summary>
	private static int GetConstNumber(CONST_ID constId, int defaultVal)
	{
		CONST_DATA data = m_constNumberKeys[constId];

		// キャッシュされてない -> セット
		if(data.cacheVal == OverlayGlobalAnnouncement.NONE_VAL)
		{
			// マスターデータを取得
			var constData = MasterDataAssets.GetConstantNumber(data.masterKey);

			// nullだったら引数で渡された値を使用
			data.cacheVal = defaultVal;

			// nullじゃなかったら値をマスターのものに
			if (constData != null) {
				data.cacheVal = constData.Value;
			}

			// データを再代入
			m_constNumberKeys[constId] = data;

			return m_constNumberKeys[constId].cacheVal;
		}

		// キャッシュされている場合はケース化処理分岐無しで値を返す
		return data.cacheVal;
	}

	/// <summary>
	/// Clears the click guard, then returns without starting any tween if no announcement was
	/// supplied. The mission types use the separate mission layout and skip the button setup below.
	/// All other types build the normal layout and then set the button's visibility by type.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		m_hasClicked = false;

		m_announcement = UIUtil.GetData<UIGlobalAnnouncement>(data, "Announcement", null);
		if(m_announcement == null)
		{
			return;
		}

		// ローカル通知フィールドミッション表示
		if (m_announcement.GetAnnouncementType() == UIGlobalAnnouncement.AnnouncementType.MISSION_NEW ||
			m_announcement.GetAnnouncementType() == UIGlobalAnnouncement.AnnouncementType.MISSION_CLEAR ||
			m_announcement.GetAnnouncementType() == UIGlobalAnnouncement.AnnouncementType.MISSION_RECOMMEND)
		{
			UIUtil.SetActive(m_normalParent, false);
			UIUtil.SetActive(m_missionParent, true);
			if (m_missionBg != null) {
				m_missionBg.SetAtlasByName("ATLAS_Mission");
				m_missionBg.spriteName = "Mission_window_paper";
			}
			InitMission();
			SetupTween();
			return;
		}

		// リアルタイムミッション以外は通常表示を使用する
		UIUtil.SetActive(m_normalParent, true);
		UIUtil.SetActive(m_missionParent, false);

		// Runs for every non-mission type; widgets are created only once because InitMonsterIcons
		// returns as soon as its list is non-empty.
		InitMonsterIcons();

		if (m_announcement.GetAnnouncementType() == UIGlobalAnnouncement.AnnouncementType.ORDEAL_RESERVED)
		{
			UIUtil.SetActive(m_viewObject[(int)VIEWTYPE.DEFAULT], false);
			UIUtil.SetActive(m_viewObject[(int)VIEWTYPE.RESERVED_EVENT], true);
			SetReservedAnnouncement();
		}
		else
		{
			UIUtil.SetActive(m_viewObject[(int)VIEWTYPE.DEFAULT], true);
			UIUtil.SetActive(m_viewObject[(int)VIEWTYPE.RESERVED_EVENT], false);

			m_messageLabel.text = m_announcement.GetMessage();
			m_buttonLabel.text = m_announcement.GetButtonMessage();

			//icon
			int scheduleId = m_announcement.GetIconId();
			// An icon id of zero or less hides the icon. Otherwise the id is padded to two digits,
			// so id 7 loads "ScheduleIcon_07" and id 123 loads "ScheduleIcon_123".
			if (scheduleId <= 0)
			{
				if (m_iconRoot != null)
				{
					m_iconRoot.SetActive(false);
				}
			}
			else
			{
				if (m_iconRoot != null)
				{
					m_iconRoot.SetActive(true);
				}
				AssetManager.SetGeneralIcon("ScheduleIcon_" + m_announcement.GetIconId().ToString("D2"), m_icon);
			}
		}

		// ボタンによって処理内容を変更する
		switch (m_announcement.GetAnnouncementType())
		{
			// Announcement types without a case here leave m_buttonObject in whatever active state
			// it already had.
			case UIGlobalAnnouncement.AnnouncementType.GENERAL:
			{
				m_buttonObject.SetActive(false);
				break;
			}
			case UIGlobalAnnouncement.AnnouncementType.WORLD_MAP:
			{
				// 拡張パラメータが正常に設定されていないなら非表示
				if (m_announcement.GetExtraParameter() <= 0 )
				{
					m_buttonObject.SetActive(false);
					break;
				}

				// 表示状態を初期化
				m_buttonObject.SetActive(CanMoveFromCurrentScreen() && CanUseWorldGotoButton());

				break;
			}
			// ガシャボタン
			case UIGlobalAnnouncement.AnnouncementType.GACHA:
			{
				m_buttonObject.SetActive(CanMoveFromCurrentScreen());
				break;
			}
			case UIGlobalAnnouncement.AnnouncementType.ORDEAL_RESERVED:
			{
				// The reserved-event button shows only outside the tutorial while the world map
				// screen is current.
				m_buttonObject.SetActive(CanOpenEventList());
				break;
			}
			case UIGlobalAnnouncement.AnnouncementType.ARENA:
			{
				m_buttonObject.SetActive(true);
				break;
			}
		}

		SetupTween();
	}

	//ふわっ
	private void SetupTween()
	{
		// フェードに使うms数をマスターデータから取得する
		int timeMSec = OverlayGlobalAnnouncement.GetConstNumber(OverlayGlobalAnnouncement.CONST_ID.GANNOUNCE_TWEEN_IN_TIME_MSEC, 1000);

		//マスターでミリ秒指定になったので、秒に変換
		float time = (float)timeMSec / 1000.0f;

		// The object is then placed 500 units above and eased down to local y 0. Example: a master
		// value of 1500 ms gives a 1.5 s slide, and the default 1000 ms gives 1 s.
		iTween.Stop(m_tweenObject);//idがなぜかきかないので、そこに対して止めるようにしてみる。
		m_tweenObject.transform.localPosition = new Vector3(0.0f, 500.0f, 0.0f);
		iTween.MoveTo(m_tweenObject, iTween.Hash(
			"y", 0
			, "islocal", true
			, "time", time
			, "delay", 0.0f
			, "easetype", iTween.EaseType.easeOutBack
			));

	}

	/// <summary>
	/// Clears the message, shows the button text, fills the monster icons and loads the fixed
	/// reserved-boss banner; if the load yields no Texture, the banner keeps its previous texture.
	/// </summary>
	private void SetReservedAnnouncement()
	{
		m_messageLabel.text = string.Empty;
		m_buttonLabel.text = m_announcement.GetButtonMessage();

		SetMonsterIconTextures();

		string assetName = "Ordeal_Boss_Reserved_logo";
		Texture texture = AssetManager.LoadGameObject(string.Format("Images/EventBanners/{0}",assetName), assetName, typeof(Texture), false, false, false, false, null) as Texture;
		if (texture != null)
		{
			m_reservedBanner.mainTexture = texture;
		}
	}

	/// <summary>
	/// Loads one light icon widget under each anchor, but only when the list is still empty. A load
	/// whose result is null is still added to the list, which is why SetMonsterIconTextures checks
	/// each entry for null.
	/// </summary>
	private void InitMonsterIcons()
	{
		if (monsterIconTextures.Count > 0)
		{
			return;
		}
		for (int i = 0; i < m_reservedMonsterIconPos.Length; ++i)
		{
			MonsterIconLight monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_reservedMonsterIconPos[i].transform, true);
			monsterIconTextures.Add(monsterIconLight);
		}
	}

	/// <summary>
	/// Pairs widgets with monster ids by index. Example: with three widgets and two ids, widgets 0
	/// and 1 get those monsters and widget 2 is hidden.
	/// </summary>
	private void SetMonsterIconTextures()
	{
		int[] monsterMasterIds = m_announcement.GetMonsterIcons();

		for (int i = 0; i < monsterIconTextures.Count; ++i)
		{
			if (monsterMasterIds.Length - 1 < i)
			{
				if (monsterIconTextures[i] != null)
				{
					monsterIconTextures[i].gameObject.SetActive(false);
				}
				continue;
			}

			if (monsterIconTextures[i] == null)
			{
				continue;
			}
			monsterIconTextures[i].SetMonster(monsterMasterIds[i], false);
		}
	}

	/// <summary>
	/// ミッションのお知らせ配置を初期化
	/// </summary>
	private void InitMission()
	{
		// Each mission type shows exactly one of the clear, new and recommend icons. The count
		// badge appears only for the new or clear type and only when that count is above zero, but
		// its label text is set either way.
		switch (m_announcement.GetAnnouncementType())
		{
			// 新規ミッション配置
			case UIGlobalAnnouncement.AnnouncementType.MISSION_NEW:
				UIUtil.SetActive(m_clearIcon, false);
				UIUtil.SetActive(m_newIcon, true);
				UIUtil.SetActive(m_recommendIcon, false);
				UIUtil.SetActive(m_newCountIcon, MissionManager.NewCount > 0);
				UIUtil.SetText(m_newCountLabel, MissionManager.NewCount.ToString());
				UIUtil.SetActive(m_clearCountIcon, false);
				break;
			// クリアミッション配置
			case UIGlobalAnnouncement.AnnouncementType.MISSION_CLEAR:
				UIUtil.SetActive(m_clearIcon, true);
				UIUtil.SetActive(m_newIcon, false);
				UIUtil.SetActive(m_recommendIcon, false);
				UIUtil.SetActive(m_clearCountIcon, MissionManager.ClearCount > 0);
				UIUtil.SetText(m_clearCountLabel, MissionManager.ClearCount.ToString());
				UIUtil.SetActive(m_newCountIcon, false);
				break;
			// おすすめミッション配置
			case UIGlobalAnnouncement.AnnouncementType.MISSION_RECOMMEND:
				UIUtil.SetActive(m_clearIcon, false);
				UIUtil.SetActive(m_newIcon, false);
				UIUtil.SetActive(m_recommendIcon, true);
				UIUtil.SetActive(m_newCountIcon, false);
				UIUtil.SetActive(m_clearCountIcon, false);
				break;
		}

		// The extra parameter is read here as a MissionTabType; OnTapMission passes the same value
		// as the default tab of the mission popup.
		UIUtil.SetText(m_missionTypeLabel, MissionManager.GetMissionTabName((MissionTabType)m_announcement.GetExtraParameter()));
		UIUtil.SetText(m_missionDescriptionLabel, m_announcement.GetMessage());
	}

	/// <summary>
	/// Stops any slide still running on m_tweenObject before the base teardown; the null check
	/// covers an unassigned reference.
	/// </summary>
	public override void OnFinal()
	{
		if (m_tweenObject != null)
		{
			iTween.Stop(m_tweenObject);
		}

		base.OnFinal();
	}

	/// <summary>
	/// Starts the slide-out and then opens the mission popup on the tab given by the extra
	/// parameter. The popup opens even when the click guard was already set, because only
	/// OnClick_Hide returns early.
	/// </summary>
	public void OnTapMission()
	{
		OnClick_Hide();
		var param = new Dictionary<string, object>();
		param.Add("DefaultTab", (MissionTabType)m_announcement.GetExtraParameter());
		UIManager.ShowModal("PopupMission", param);
	}

	/// <summary>
	/// Slides the overlay 500 units up over the master tween-out time, 1000 ms by default, and
	/// calls Dismiss on the announcement when the tween completes.
	/// </summary>
	public void OnClick_Hide()
	{		
		//連打対策
		if (m_hasClicked)
		{
			return;
		}
		m_hasClicked = true;

		// フェードに使うms数をマスターデータから取得する
		int timeMSec = OverlayGlobalAnnouncement.GetConstNumber(OverlayGlobalAnnouncement.CONST_ID.GANNOUNCE_TWEEN_OUT_TIME_MSEC, 1000);
		float time = (float)timeMSec / 1000.0f;
		iTween.MoveTo(m_tweenObject, iTween.Hash(
			"y", 500
			, "islocal", true
			, "time", time
			, "delay", 0.0f
			, "easetype", iTween.EaseType.easeInBack
			, "oncomplete", (System.Action<float>)(value => {
				m_announcement.Dismiss();
			})
			));
	}

	/// <summary>
	/// お知らせから各画面への遷移処理
	/// </summary>
	public void OnClick_GotoButton()
	{
		// Tutorial taps return before the guard is set, so the button still works after the
		// tutorial. Once the guard is set, a null announcement also ends the call, and later taps
		// stay blocked.
		if (TutorialManager.Instance.IsTutorial)
		{
			return;
		}

		//連打対策
		if (m_hasClicked)
		{
			return;
		}
		m_hasClicked = true;

		if (m_announcement == null)
		{
			return;
		}

		// ボタンによって処理内容を変更する
		switch (m_announcement.GetAnnouncementType())
		{
			// If the world map is loaded but its object is inactive, the first window found among
			// the underground collabo, underground and guild top windows receives GotoWorldMap
			// through its OnTapWorldMap. If none is found, or if the map is active or not loaded,
			// GotoWorldMap runs directly.
			case UIGlobalAnnouncement.AnnouncementType.WORLD_MAP:
			{
				WorldMap worldMap = null;
				if (WorldMapDataManager.IsCreated && WorldMapDataManager.Instance.IsWorldMapLoaded())
				{
					worldMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
				}

				if (worldMap != null && !worldMap.gameObject.activeSelf)
				{
					ModalUndergroundCollabo undergroundModal = (ModalUndergroundCollabo)UIManager.GetWindowLike("ModalUndergroundCollabo");
					if (undergroundModal != null)
					{
						undergroundModal.OnTapWorldMap((x) => { GotoWorldMap(); });
					}
					else
					{
						ModalUnderground undergroundModal2 = (ModalUnderground)UIManager.GetWindowLike("ModalUnderground");
						if (undergroundModal2 != null)
						{
							undergroundModal2.OnTapWorldMap((x) => { GotoWorldMap(); });
						}
						else
						{
							ModalGuildTop guildModal = (ModalGuildTop)UIManager.GetWindowLike("ModalGuildTop");
							if (guildModal != null)
							{
								guildModal.OnTapWorldMap((x) => { GotoWorldMap(); });
							}
							else
							{
								GotoWorldMap();
							}
						}
					}
				}
				else
				{
					GotoWorldMap();
				}
			}
			break;
			// ガシャボタン
			case UIGlobalAnnouncement.AnnouncementType.GACHA:
				{
					GotoGacha();
					break;
				}
			case UIGlobalAnnouncement.AnnouncementType.ORDEAL_RESERVED:
				{
					// With a positive extra parameter and a passing facility check, this travels
					// on the world map. Otherwise it opens the event list, which OpenEventList
					// allows only on the world map screen.
					if (m_announcement.GetExtraParameter() > 0 && CanUseWorldGotoButton())
					{
						GotoWorldMap();
					}
					else
					{
						OpenEventList();
					}
				}
				break;
			case UIGlobalAnnouncement.AnnouncementType.ARENA:
				// バトルアリーナ開催中告知
				{
					var param = new Dictionary<string, object>();
					param.Add("isOpenIsland", true);
					UIManager.ShowModal("PopupArenaSelect", param);

					//連打対策
					m_hasClicked = false;
					// Clearing the guard lets OnClick_Hide, which checks the same flag, still
					// slide the overlay out after the arena popup opens.
					OnClick_Hide();
				}
				break;
		}
	}

	/// <summary>
	/// マップ移動のボタンを表示するか判別
	/// </summary>
	private bool CanUseWorldGotoButton()
	{
		// Returns false when there is no current screen or no positive extra parameter. If the
		// facility is found on the loaded map, the button is hidden only when its own screen is
		// already current, such as a battle arena object while ScreenArena shows. If it is not
		// found, the button shows on the tower map (except for the solo tower type value) and on
		// the underground screen, and is hidden elsewhere.
		MapObject mapObj = null;

		UIBase uiScreen = UIManager.CurrentScreen();
		if (uiScreen == null)
		{
			return false;
		}

		// 表示してよい場所かどうか
		if (m_announcement.GetExtraParameter() <= 0 )
		{
			UnityEngine.Debug.LogWarning(">> no extra parameter");
			return false;
		}

		// 該当施設が取得できないなら非表示
		if (WorldMapDataManager.Instance.IsWorldMapLoaded())
		{
			WorldMap worldMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
			if (worldMap != null)
			{
				mapObj = worldMap.GetAdventMapObject(m_announcement.GetExtraParameter());
			}
		}

		// 該当施設が取得できない場合マスター上の施設IDかどうか
		if(mapObj == null )
		{
			// 塔ならしょうがないので表示
			if(uiScreen.GetType() == typeof(ScreenTowerMap))
			{
				if(m_announcement.GetExtraParameter() == (int)MapObject.MapObjectType.GLOTAMA_SOLOTOWER)
				{
					return false;
				}

				return true;
			}
			else if(uiScreen.GetType() == typeof(ScreenUnderground))
			{
				return true;
			}

			UnityEngine.Debug.LogWarning(">> no map object found");
			return false;
		}

		// These are exact type comparisons, so a subclass of a listed map object type does not
		// match and leaves the button shown.
		if(((object)mapObj).GetType() == typeof(MapObject_Glotama_BattleArena) && uiScreen.GetType() == typeof(ScreenArena))
		{
			return false;
		}

		if(((object)mapObj).GetType() == typeof(MapObject_Glotama_SoloTower) && uiScreen.GetType() == typeof(ScreenSoloTower))
		{
			return false;
		}

		if(((object)mapObj).GetType() == typeof(MapObject_Glotama_TowerEvent) && uiScreen.GetType() == typeof(ScreenTowerMap))
		{
			return false;
		}

		if(((object)mapObj).GetType() == typeof(MapObject_Glotama_DivinePalace) && uiScreen.GetType() == typeof(ScreenDivinePalace))
		{
			return false;
		}

		if(((object)mapObj).GetType() == typeof(MapObject_Glotama_GuildRaid) && uiScreen.GetType() == typeof(ScreenGuildRaid))
		{
			return false;
		}

		if (((object)mapObj).GetType() == typeof(MapObject_Glotama_Encounter) && uiScreen.GetType() == typeof(ScreenEncounter))
		{
			return false;
		}

		// 該当施設が取得できたなら向かう場所が別にあるのでボタンを表示
		return true;
	}

	/// <summary>
	/// ワールドマップに遷移
	/// </summary>
	private void GotoWorldMap()
	{
		// From any other screen, it dismisses the announcement and changes to the world map,
		// passing the extra parameter as JumpToWorldPosition when it is positive. On the world map
		// itself, it hides all modals, marks the announcement as moving and dismisses it once the
		// camera reaches the facility. If the facility cannot be found, this method does not
		// dismiss it.
		UIBase uiScreen = UIManager.CurrentScreen();
		if (uiScreen == null)
		{
			return;
		}

		if (CanMoveFromCurrentScreen() == false)
		{
			return;
		}

		// ワールドマップ以外なら一旦一番上のワールドマップに遷移してから
		if( uiScreen.GetType() != typeof(ScreenWorldMap) )
		{
			m_announcement.Dismiss();

			Dictionary<string, object> p = new Dictionary<string, object>();
			if(m_announcement.GetExtraParameter() > 0 )
			{
				p["JumpToWorldPosition"] = m_announcement.GetExtraParameter();
			}

			UIManager.ChangeScreen("ScreenWorldMap", p);
			return;
		}

		// 向かう場所が未設定か取得できないならそのまま閉じるだけにしておく
		if( m_announcement.GetExtraParameter() <= 0)
		{
			return;
		}


		// ここまできたらワールドマップから該当施設の位置に移動する
		if( WorldMapDataManager.Instance.IsWorldMapLoaded())
		{
			WorldMap worldMap = WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
			if(worldMap != null)
			{
				MapObject mapObj = worldMap.GetAdventMapObject(m_announcement.GetExtraParameter());
				if(mapObj != null)
				{
					UIManager.HideAllModals();
					m_announcement.SetToMoving();

					// カメラを対象の位置に移動する
					worldMap.MoveCameraToObject(mapObj, worldMap.DefaultZoomToPercent(), ()=>{
						m_announcement.Dismiss();
					});
				}
			}
		}
	}

	private void OpenEventList()
	{
		// CanOpenEventList already requires the world map screen, so the type check below repeats
		// that condition before opening the event list popup.
		if (CanOpenEventList() == false)
		{
			return;
		}
		m_announcement.Dismiss();

		if (UIManager.CurrentScreen().GetType() == typeof(ScreenWorldMap))
		{
			var screen = (ScreenWorldMap) UIManager.CurrentScreen();
			screen.OpenEventListPopup();
		}
	}

	/// <summary>
	/// ガシャに遷移
	/// </summary>
	private void GotoGacha()
	{
		// CanMoveFromCurrentScreen already refuses while the gacha top screen is current, so this
		// never changes to the screen already shown.
		if(CanMoveFromCurrentScreen() == false)
		{
			return;
		}

		m_announcement.Dismiss();

		UIManager.ChangeScreen("ScreenGachaTop");
	}

	private bool CanOpenEventList()
	{
		// Returns true only outside the tutorial while the current screen is exactly
		// ScreenWorldMap.
		if(TutorialManager.Instance.IsTutorial)
		{
			return false;
		}

		UIBase uiScreen = UIManager.CurrentScreen();
		if (uiScreen == null)
		{
			return false;
		}

		if (uiScreen.GetType() == typeof(ScreenWorldMap))
		{
			return true;
		}

		return false;
	}

	private bool CanMoveFromCurrentScreen()
	{
		// Blocks navigation during the tutorial, when there is no current screen, on any of the
		// listed screens (matched by exact type), and while the multiplayer or PvP socket is
		// active; every other screen allows it.
		if(TutorialManager.Instance.IsTutorial)
		{
			return false;
		}

		UIBase uiScreen = UIManager.CurrentScreen();
		if (uiScreen == null)
		{
			return false;
		}

		if (uiScreen.GetType() == typeof(ScreenGachaTop))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenArtifactGachaAnimation))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenBattle))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenDownloadTitle))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenGachaMachineMain))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenEvolve))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenRebirthAnimation))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenRebirthQuestOpen))
		{
			return false;
		}
		if (uiScreen.GetType() == typeof(ScreenPassthrough))
		{
			return false;
		}

		if (MultiplayerSystem.IsSocketActive || PvPSystem.isSocketActive())
		{
			return false;
		}

		return true;
	}
}
