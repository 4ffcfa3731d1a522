/*
 * Drives the in-battle option window. It shows the stage, world and wave or battle count, and
 * fills a challenge or encounter mission panel. It also offers a gimmick hint banner, retire and
 * close buttons, and BGM/SE volume sliders. Initialize reads the caller's data into fields that
 * the button handlers use later: mode picks the retire window and hint behaviour, and wave picks
 * the enemy skills shown. Retire and close report the choice to the caller as "ButtonIndex" 0 or 1
 * in the return data before hiding. The sliders mirror the stored volume settings and write them
 * back immediately.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// GameOption画面のクラス
public class ModalGameOption : UIWindow
{
    [SerializeField]
    private UISprite[] m_challengeStars;
    [SerializeField]
    private UILabel[] m_challengeStarLabels;
    [SerializeField]
    private GameObject m_challengeComplete;
    [SerializeField]
    private GameObject m_challengeRewardLabel;
    [SerializeField]
    private GameObject m_challengeRewardItem;
    [SerializeField]
    private GameObject[] m_challengeRewardItemDouble;


    [SerializeField]
    private GameObject m_gimmickHelpBanner;


    [SerializeField]
    private GameObject m_retireButton;

    [SerializeField]
    [Header("Wrap")]
    /// <summary>
    /// チャレンジ型のミッション表示時のルートオブジェクト
    /// </summary>
    private GameObject m_challengeMissionWrap;

    /// <summary>
    /// エンカウント型のミッション表示時のルートオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_encounterMissionWrap;

    [SerializeField]
    [Header("For Encounter")]
    private WidgetEncounterMission m_widgetEncounterMission;

    /// <summary>
    /// Mode is an integer from the caller. Modes 3 and 4 use the PvP retire window and their own
    /// label layout, and only mode 1 enables the gimmick hint.
    /// </summary>
    private int mode;
    private int wave;
    private int stageid;
    private int battleNum;
    private int battleMax;
    private UILabel comWaveNum;
    private UILabel comStageName;
    private UILabel comWorldName;
    /// <summary>
    /// isLock blocks a second retire confirmation while one is open. isProtectRetire disables
    /// retire for the whole lifetime of the window.
    /// </summary>
    private bool isLock = false;
    private bool isProtectRetire = false;

    /// <summary>
    /// 表示するパターン
    /// </summary>
    private VIEW_TYPE m_viewType = VIEW_TYPE.NORMAL;

    /// <summary>
    /// Kept so closeWindow can hide an open retire confirmation before closing this window.
    /// </summary>
    private ModalRetireConfirmation retireWindow;
    
    private UISlider comBGMSlider;
    private UISlider comSESlider;

    private void Awake()
    {
        // Labels and sliders are found by hierarchy path under "Wrap", so renaming those child
        // objects breaks Awake.
        var wrap = transform.FindChild("Wrap");
        comWaveNum = wrap.FindChild("StageName/WaveNum").GetComponent<UILabel>();
        comStageName = wrap.FindChild("StageName/StageName").GetComponent<UILabel>();
        comWorldName = wrap.FindChild("StageName/WorldName").GetComponent<UILabel>();
	    comSESlider  = wrap.FindChild( "SE/SE_ON/SE_ON_Bg"  ).GetComponent<UISlider>();
	    comBGMSlider = wrap.FindChild( "BGM/BGM_ON/BGM_ON_Bg").GetComponent<UISlider>();
        retireWindow = null;
    }

    //リタイアボタン押下
    /// <summary>
    /// リタイアボタンが押された時の処理
    /// </summary>
    public void RetireButtonPressed()
    {
        if (isProtectRetire) return;
        if (isLock) return;
        isLock = true;

        string windowName;
        // For modes 3 and 4, an extra message is written into m_data before it is passed to the
        // confirmation. A solo lobby gets the coin message. A group championship lobby gets the
        // daily message, but only on a qualifying-round day.
        if (mode == 3 || mode == 4)
        {
            windowName = "ModalPvPRetireConfirmation";
            if (PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.SOLO)
            {
                if (m_data.ContainsKey("addMessage"))
                {
                    m_data["addMessage"] = UIManager.LocalizeKey("PVP_RETIRECHECK_MESSAGE_COIN");
                }
                else
                {
                    m_data.Add("addMessage",
                        UIManager.LocalizeKey("PVP_RETIRECHECK_MESSAGE_COIN"));
                }
            }
            else if (PvPSystem.LobbyInfo.LobbyType == PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.GROUP &&
                PvPSystem.PvPInfo.CurrentPvPType == PvPInfomation.PvPType.CHAMPIONSHIP)
            {
                ChampionshipScheduleInfo schedule = Singleton<ChampionshipDataManager>.Instance.GetData<ChampionshipScheduleInfo>(APIAccessForChampionship.ManagementKey.SCHEDULE);
                if (schedule != null && schedule.TodaySchedule != null && schedule.TodaySchedule.RoundType == PvPInfomation.RoundType.QUALIFYING)
                {
                    if (m_data.ContainsKey("addMessage"))
                    {
                        m_data["addMessage"] = UIManager.LocalizeKey("PVP_RETIRECHECK_MESSAGE_DAILY");
                    }
                    else
                    {
                        m_data.Add("addMessage",
                            UIManager.LocalizeKey("PVP_RETIRECHECK_MESSAGE_DAILY"));
                    }
                }
            }
        }
        else
        {
            windowName = "ModalRetireConfirmation";
        }
        // The confirmation receives this window's own data. Only ButtonIndex 0 from it ends the
        // battle. Any other answer just unlocks and leaves the option window open.
        retireWindow = (ModalRetireConfirmation) UIManager.ShowModal(windowName, m_data, ((_param) =>
        {
            isLock = false;
            if (_param.ContainsKey("ButtonIndex") && (int)_param["ButtonIndex"] == 0)
            {
                if (m_returnData != null)
                {
                    // Return data is cleared so the caller sees only the ButtonIndex set here.
                    m_returnData.Clear();
                }
                AddToReturnData("ButtonIndex", 0);
                Hide();
            }
        }));
    }

    //閉じるボタン押下
    public void CloseButtonPressed()
    {
        if (m_returnData != null)
        {
            m_returnData.Clear();
        }
        AddToReturnData("ButtonIndex", 1);
        Hide();
    }

    public void GimmickHintButtonPressed()
    {
        // The hint popup only opens in mode 1, matching the banner that SetUpGimmickHelp shows.
        if (mode != 1)
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        // Enemy skills for the current wave are passed only if the dungeon defines them for that
        // wave; otherwise the popup gets empty data.
        if (masterDataManager.Instance.battleData.battleInfo.DungeonEnemySkill != null && masterDataManager.Instance.battleData.battleInfo.DungeonEnemySkill.ContainsKey(wave))
        {
            data.Add("EnemySkillList", masterDataManager.Instance.battleData.battleInfo.DungeonEnemySkill[wave]);
        }
        UIManager.ShowModal("PopupGimmickIcon", data);
    }

    //蟹スライド - 最下レイヤース　- でこのウインドウまで来た時の処理
    public override void OnBack()
    {
        // Back behaves like the close button and reports ButtonIndex 1.
        m_returnData.Clear();
        AddToReturnData("ButtonIndex", 1);
        base.OnBack();
    }

    //初期化
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        isLock = false;

        // These five keys are cast directly and must be present with the right types. The later
        // keys are optional and fall back to their defaults.
        mode = (int)data["mode"];
        stageid = (int)data["stageid"];
        var worldAreaName = (string)data["areaName"];
        var guildWorldAreaName = (string)data["guildWarName"];
        var stageName = (string)data["stageName"];

        m_viewType = UIUtil.GetData(data, "viewType", VIEW_TYPE.NORMAL);
        isProtectRetire = UIUtil.GetData<bool>(data, "isProtectRetire", false);
        wave = UIUtil.GetData<int>(data, "wave", 0);
        battleNum = UIUtil.GetData<int>(data, "battleNum", 0);
        battleMax = UIUtil.GetData<int>(data, "battleMax", 0);


        //表示 WAVE or 挑戦数
        if (mode == 3)
        {
            comStageName.text = stageName;
            comWorldName.text = worldAreaName;
            UIUtil.SetText(comWaveNum, string.Empty);
        }
        else if (mode == 4)
        {
            comStageName.text = stageName;
            comWorldName.text = guildWorldAreaName;

            UIUtil.SetLocalizeMessage(comWaveNum, "OPTION_BATTLE_NUM", battleNum, battleMax);
        }
        else
        {
            WorldStageMasterData worldStageMasterData = null;
            WorldAreaTable.WorldAreaData worldAreaData = null;
            worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(stageid);

            if (worldStageMasterData != null)
            {
                worldAreaData = MasterDataAssets.GetWorldArea(worldStageMasterData.WorldAreaID);
                comStageName.text = worldStageMasterData.Name;
            }
            else
            {
                comStageName.text = string.Empty;
            }

            if (worldAreaData != null)
            {
                comWorldName.text = worldAreaData.Name;
            }
            else
            {
                comWorldName.text = string.Empty;
            }
            UIUtil.SetLocalizeMessage(comWaveNum, "BATTLE_WAVE_NUM", this.wave, masterDataManager.Instance.battleData.battleInfo.FloorMax);
        }

        SetUpMission();
        SetUpGimmickHelp();

        if (null != m_retireButton)
        {
            // A protected retire button is shown disabled, matching the early return in
            // RetireButtonPressed.
            UIUtil.SetDisableButtonWithLabel(m_retireButton, isProtectRetire, false, 0.6f);
        }

		// 画面を開いたら必ず最新のSE/BGM値を設定しておく
	    comBGMSlider.value = (float)ClientDataMgr.GetClientData( ClientDataMgr.DATA_ID.OPTION_BGM, 0 ) * 0.01f;
	    comSESlider.value  = (float)ClientDataMgr.GetClientData( ClientDataMgr.DATA_ID.OPTION_SE,  0 ) * 0.01f;
    }

    /// <summary>
    /// ミッション表示初期化
    /// </summary>
    private void SetUpMission()
    {
        // Each wrap is active only for its own view type, so NORMAL hides both.
        if (m_challengeMissionWrap != null)
        {
            m_challengeMissionWrap.SetActive(m_viewType == VIEW_TYPE.CHALLENGE);
        }
        if (m_encounterMissionWrap != null)
        {
            m_encounterMissionWrap.SetActive(m_viewType == VIEW_TYPE.ENCOUNTER);
        }

        switch (m_viewType)
        {
            case VIEW_TYPE.CHALLENGE:
                var data = MasterDataAssets.GetStageChallengeData(stageid);
                ModalChallenge.LoadChallenges(data, stageid,
                    m_challengeStars, m_challengeStarLabels, m_challengeComplete, m_challengeRewardLabel,
                    m_challengeRewardItem, m_challengeRewardItemDouble);
				break;
            case VIEW_TYPE.ENCOUNTER:
                // The widget is taken from the encounter wrap object. Its inputs come from this
                // window's data, with 0 or null when a key is absent.
                var widgetEncounterMission = m_encounterMissionWrap.GetComponent<WidgetEncounterMission>();
                var encounterParam = new Dictionary<string, object>
                {
                    { "StageNo", GetData("StageNo", 0) },
                    { "CurrentPoint", GetData("CurrentPoint", 0) },
                    { "FloorMissionList", GetData<List<BattleFloorMission>>("FloorMissionList", null) },
                    { "RewardInfoList", GetData<List<BattleEncounterInfo.RewardInfo>>("RewardInfoList", null) },
                    { "GetChestTexture", GetData<Func<int, Texture>>("GetChestTexture", null) },
                };
                widgetEncounterMission.gameObject.SetActive(true);
                widgetEncounterMission.UpdateData(encounterParam, null);
                break;
        }

    }

    /// <summary>
    /// ギミックヒント初期化
    /// </summary>
    private void SetUpGimmickHelp()
    {
        // The banner shows only in mode 1 and only when the texture loads; otherwise it is hidden.
        if (mode == 1)
        {
            Texture tex = null;
            tex = AssetManager.LoadGameObject("Images/EventBanners/Bnr_gimmick_hint", "Bnr_gimmick_hint", typeof(Texture)) as Texture;

            if (tex != null)
            {
                m_gimmickHelpBanner.GetComponent<UITexture>().mainTexture = tex;
                UIUtil.SetActive(m_gimmickHelpBanner, true);
            }
            else
            {
                UIUtil.SetActive(m_gimmickHelpBanner, false);
            }
        }
        else
        {
            UIUtil.SetActive(m_gimmickHelpBanner, false);
        }


    }

    public enum VIEW_TYPE
    {
        /// <summary>
        /// 通常
        /// </summary>
        NORMAL = 0,

        /// <summary>
        /// チャレンジミッションあり
        /// </summary>
        CHALLENGE = 1,

        /// <summary>
        /// エンカウントバトルで表示するミッション
        /// </summary>
        ENCOUNTER = 2,
    }

    public void closeWindow()
    {
        // An open retire confirmation is hidden first, then the window closes with ButtonIndex 1.
        if (retireWindow != null) retireWindow.Hide();
        CloseButtonPressed();
    }

    //--------------
    //	コールバック群です。
    //--------------

	public void SetBGM()
	{
		// ボリュームの取得
		float volume = comBGMSlider.value;

		// ユーザーデータの保存
		ClientDataMgr.SetClientData( ClientDataMgr.DATA_ID.OPTION_BGM, (int)(volume * 100) );

		// 即反映させるためにサウンドマネージャを叩いておきます。
		GameSoundManager.Instance.updateBGMSetting();
	}

    /// <summary>
    /// Mirrors SetBGM. The slider value is scaled to an integer and truncated, e.g. 0.555 is stored
    /// as 55, then the sound manager is updated so the change applies at once.
    /// </summary>
    public void SetSE()
	{
		// ボリュームの取得
		float volume = comSESlider.value;
		
		// ユーザーデータの保存
		ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.OPTION_SE, (int)(volume * 100));
		
		// 即反映させるためにサウンドマネージャを叩いておきます。
		GameSoundManager.Instance.updateSESetting();
	}
}
