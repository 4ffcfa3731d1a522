/*
 * Fills one list row that guides a monster's evolution, fusion, soul rebirth or episode ability,
 * and opens popups when the row or its icon is tapped. Initialize and OnUpdateData read the same
 * keys: monsterData, FusionFlag and rebirthData. Rebirth data sets m_reverseFlag and replaces the
 * master data with the top evolution step of the base category. SetUpEpisode runs first, then
 * SetUpData, which draws the monster, rebirth or episode layout and the explanation labels. The
 * tap handlers pick a popup from the flags those reads set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListPartEvolveNavi : UICommonWidget
{
	[SerializeField] UILabel m_monsterName;
	/// <summary>
	/// SetUpData indexes goRareBase with the same index as goRare, so goRareBase needs at least as
	/// many entries as goRare.
	/// </summary>
	[SerializeField] GameObject[] goRare;
	[SerializeField] GameObject[] goRareBase;
	[SerializeField] GameObject m_monsterSoulObj;
	[SerializeField] UILabel m_detileLabel;
	[SerializeField] GameObject m_detileBlinkParent;
	/// <summary>
	/// Template object that CreateBilnkLabel clones kBlinkLabelNum times under m_detileBlinkParent
	/// for the blinking explanation text.
	/// </summary>
	[SerializeField] GameObject m_detileBlinkLabal;
	[SerializeField] GameObject m_rarityBaseObj;
	[SerializeField] GameObject m_monsterIconPos;
	[SerializeField] GameObject m_EvolveObj;

	//魂による復活
	[Header("RebirthMonster")]
	[SerializeField] GameObject m_soulObjs;
	/// <summary>
	/// Shown instead of m_soulObjs when the owned need-category monster is in soul burst; SetUpData
	/// keeps exactly one of the two active.
	/// </summary>
	[SerializeField] GameObject m_soulBurstObjs;
	[SerializeField] UILabel m_needSoul;
	[SerializeField] UILabel m_haveSoul;
	[SerializeField] GameObject m_reverseMonsterPos;
	[SerializeField] GameObject HasStatusObj;
	[SerializeField] UISprite HaveSprite;
	/// <summary>
	/// SetHaving fills this label and HaveSprite to show whether the base category monster is
	/// owned.
	/// </summary>
	[SerializeField] UILabel HaveLavel;

	// Episode うごく伝説
	[Header("For Episode Ability")]
	[SerializeField] GameObject m_abilityObj;
	[SerializeField] UILabel	m_abilityNameLabel;
	[SerializeField] UILabel	m_abilityDescLabel;
	[SerializeField] UITexture	m_abilityIconTex;

	/// <summary>
	/// Component taken from m_widgetMonsterIcon; SetUpEpisode and SetUpData reuse it instead of
	/// creating a new icon on every refresh.
	/// </summary>
	private MonsterIcon	m_monsterIcon;
	private userMonsterData m_monsterData;
	private monsterMasterData   m_monsterMasterData;
	private monsterMasterData   m_rebirthMonsterMasterData;
	private bool m_fusionFlag = false;
	/// <summary>
	/// True only when rebirthData was passed. It is reset on each Initialize and OnUpdateData, and
	/// it takes priority in both tap handlers.
	/// </summary>
	private bool m_reverseFlag = false;
	/// <summary>
	/// Holds the blink label clones. DetileTextSet destroys and clears them before creating new
	/// ones, so repeated updates do not stack labels.
	/// </summary>
	private List<GameObject> m_detileBlinkLabelList = new List<GameObject>();
	private MonsterRebirthRelationTable.MonsterRebirthRelationData m_rebirthRelationData;
	/// <summary>
	/// DetileTextSet writes to indexes 0 and 1 of the clone list, so at least two clones are
	/// needed.
	/// </summary>
	private const int	kBlinkLabelNum = 2;
	/// <summary>
	/// Created once, by whichever of SetUpEpisode or SetUpData runs first with a monster, and
	/// shared by both afterward.
	/// </summary>
	private GameObject m_widgetMonsterIcon;
	private MonsterIconLight m_monsterIconLight;
	private MonsterIconLight m_reverseMonsterIconLight;

	// Episode edit
	private bool IsEpisode
	{
		get
		{
			// False when no data has been stored yet or the episode key is missing, so normal rows
			// never take the episode paths.
			return m_data != null && UIUtil.GetData<bool>( m_data, "episode", false );
		}
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data"></param>
	/// <param name="cb"></param>
	public override void Initialize(Dictionary<string,object> data, Action<Dictionary<string,object>> cb) 
	{
		// Called first; the later steps here read m_data, for example through IsEpisode and
		// DetileTextSet, as well as the data argument.
		base.Initialize(data, cb);

		// リバースを初期化
		m_reverseFlag = false;

		// Missing monsterData gives null. SetUpData then takes the rebirth branch, or draws
		// nothing if rebirthData is also missing.
		m_monsterData = UIUtil.GetData<userMonsterData>(data, "monsterData", null);
		// 8633: モンスターマスタは優先
		if (m_monsterData != null)
		{
			m_monsterMasterData = masterDataManager.Instance.getMonsterMasterData(m_monsterData.MonsterId);
		}
		m_fusionFlag = UIUtil.GetData<bool>(data, "FusionFlag", false);
		m_rebirthRelationData = UIUtil.GetData<MonsterRebirthRelationTable.MonsterRebirthRelationData>(data, "rebirthData", null);
		// When both keys are present, this replaces the master taken from monsterData. SetUpData
		// still draws the monsterData branch, because that check comes first.
		if(m_rebirthRelationData != null)
		{
			m_reverseFlag = true;
			// Asks for the highest evolution step of the need category and loads that step's
			// master; if the category tops out at step 3, the step-3 master is used.
			int MaxStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_rebirthRelationData.NeedMonsterCategoryId);
			m_rebirthMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(m_rebirthRelationData.NeedMonsterCategoryId,MaxStep);
			MaxStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_rebirthRelationData.BaseMonsterCategoryId);
			m_monsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(m_rebirthRelationData.BaseMonsterCategoryId,MaxStep);
		}

		// SetUpEpisode hides m_EvolveObj. SetUpData turns it back on only when monsterData or
		// rebirthData was given, so an episode row keeps the ability layout.
		SetUpEpisode();
		SetUpData();
	}

	/// <summary>
	/// データ更新時に非同期で呼び出し Callerで呼ぶ
	/// </summary>
	/// <param name="data">更新用の引数と取得したいキー群</param>
	/// <param name="cb">更新時のコールバック</param>
	protected override void OnUpdateData(Dictionary<string,object> data =null,Action<Dictionary<string,object>> cb = null)
	{
		// Repeats Initialize's key handling, so any change to the keys read here must be made in
		// both methods.
		base.OnUpdateData(data, cb);

		// リバースを初期化
		m_reverseFlag = false;

		m_monsterData = UIUtil.GetData<userMonsterData>(data, "monsterData", null);
		// 8633: モンスターマスタは優先
		if (m_monsterData != null)
		{
			m_monsterMasterData = masterDataManager.Instance.getMonsterMasterData(m_monsterData.MonsterId);
		}
		m_fusionFlag = UIUtil.GetData<bool>(data, "FusionFlag", false);
		m_rebirthRelationData = UIUtil.GetData<MonsterRebirthRelationTable.MonsterRebirthRelationData>(data, "rebirthData", null);
		if(m_rebirthRelationData != null)
		{
			m_reverseFlag = true;
			int MaxStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_rebirthRelationData.NeedMonsterCategoryId);
			m_rebirthMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(m_rebirthRelationData.NeedMonsterCategoryId,MaxStep);
			MaxStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_rebirthRelationData.BaseMonsterCategoryId);
			m_monsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(m_rebirthRelationData.BaseMonsterCategoryId,MaxStep);
		}
		SetUpEpisode();
		SetUpData();
	}

	/// <summary>
	/// Order decides the popup: a rebirth row opens monster information even if it is also flagged
	/// for fusion or episode, and the evolve drop list is the fallback.
	/// </summary>
	public void OnTapListButton()
	{
		if (m_reverseFlag)
		{
			MonsterInformationView();
		}
		else if (m_fusionFlag)
		{
			FusionListTap();
		}
		else if (IsEpisode)
		{
			ShowEpisodeEventList();
		}
		else
		{
			EvolveDropListTap();
		}

	}

	/// <summary>
	/// 魂復活時の所持状況確認用ボタン
	/// </summary>
	/// 
	public void OnTapOtherRebirthButton()
	{
		// Looks up the owned monster in the current master's category. If none is owned, the popup
		// gets the master of the form before evolution instead.
		userMonsterData userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(m_monsterMasterData.MonsterCategoryId);
		Dictionary<string,object> CreateMD = new Dictionary<string, object>();

		// 所持情報の取得
		if(userMonster != null)
		{
				CreateMD.Add("userMonsterData",userMonster);
		}
		else
		{
			monsterMasterData MMasterData = masterDataManager.Instance.getMonsterMasterData(m_monsterMasterData.EvolutionBeforeID);
			CreateMD.Add("MMasterData",MMasterData);
		}
		UIManager.ShowModal("PopupRebirthMonster", CreateMD, (x)=>{}, false);
	}

	/// <summary>
	/// HasStatusObj is activated whether or not the monster is owned; only the text and background
	/// sprite change.
	/// </summary>
	public void SetHaving(bool isHaving) {
		HasStatusObj.SetActive(true);
		if (isHaving == true) {
			HaveLavel.text = UIManager.LocalizeKey ("SYNERGY_HAVE_TEXT_1");
			HaveSprite.spriteName = "icon_Bg";
		} else {
			HaveLavel.text = UIManager.LocalizeKey ("SYNERGY_HAVE_TEXT_2");
			HaveSprite.spriteName = "icon_Bg2";
		}
			
	}
		
	/// <summary>
	/// Rebirth rows show the final evolution's information; other rows show the monster from
	/// monsterData or the episode monster ID.
	/// </summary>
	public void OnTapMonsterIcon()
	{
		if (m_reverseFlag)
		{
			MonsterInformationView();
		}
		else
		{
			UserMosterInfoView();
		}
	}
	/// <summary>
	/// モンスターアイコンを押されたとき、アビリティのモンスター詳細を表示。
	/// </summary>
	private void UserMosterInfoView()
	{
		// Stays -1 when neither monsterData nor episode data supplies an ID, so the check below
		// returns without opening anything.
		int monsterId = -1;

		// Episode 専用リストと共用にするため条件分岐
		if( m_monsterData != null )
		{
			monsterId = m_monsterData.MonsterId;
		}
		else if( IsEpisode )
		{
			monsterId = UIUtil.GetData<int>( m_data, "monsterID", -1 );
		}

		// Episode でAbilityは.0になる可能性があるため
		if( monsterId <= 0 )
		{
			// Also covers an ID of 0, which the episode comment above allows for, so no
			// information modal opens for it.
			return;
		}
		
		var dataMonster = MonsterManager.GetMonsterDataByMonsterID( monsterId );
		var dataModal = new Dictionary<string, object>();
		dataModal.Add( "monster:userMonsterData", dataMonster.data );
		// These flags go to the information modal along with the monster data.
		dataModal.Add( "QuestPartySelect", true );
		dataModal.Add( "NoEquip", true );
		UIManager.ShowModal( "ModalMonsterInformation", dataModal, (dict) => {
			return;
		}, false );
	}
	
	/// <summary>
	/// 復活モンスター情報画面表示
	/// </summary>
	private void MonsterInformationView()
	{
		// 対象のモンスター情報画面を表示
		if(m_monsterMasterData != null)
		{
			Dictionary<string,object> data = new Dictionary<string, object>();
			// Uses the last evolution's ID, so the modal shows the final form rather than the form
			// shown in the row.
			data.Add("MonsterId",m_monsterMasterData.LastEvolutionMonsterId);			
			//galacha top 対象モンスター の場合の処理
			data.Add("GachaTop",true);
			UIManager.ShowModal("ModalMonsterInformation",data,(x)=>{ },false);
		}
	}

	/// <summary>
	/// Episodeモンスターのイベントリストを表示
	/// </summary>
	private void ShowEpisodeEventList()
	{
		// Episodeモンスターのマスターデータ
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData( 
			UIUtil.GetData<int>( m_data, "monsterID", -1 ) );
		
		// 成功時コールバック
		ModalSimpleMonsterList.SimpleListCallBack apiSuccess = (_modal) =>
		{
			// Runs once the list modal has its data, from cache or from the API. It sets the
			// titles, then builds one icon entry per episode event stage.
			_modal.TitleStr = UIManager.LocalizeKey("SIMPLE_MONSTER_LIST_TITLE_EX01");
			_modal.SubDesc	= UIManager.LocalizeKey("SIMPLE_MONSTER_LIST_MESSAGE_EX02");
			
			var eventList = Singleton<MonsterManager>.Instance.GetSeasonalExEvent(
				mmd.MonsterCategoryId, SeasonalExInfo.TYPE.EPISODE );
			
			// With no events, the modal keeps its titles and never gets a scroll list.
			if( eventList == null || eventList.Length == 0 )
			{
				return;
			}
			
			// mからの再生成を防ぐためclearしとく
			_modal.ParamList.Clear();
			// ParamList was cleared just above so that a second run of this callback rebuilds the
			// list instead of appending duplicates.
			for( int i=0; i<eventList.Length; ++i )
			{
				WorldStageMasterData worldMaster = masterDataManager.Instance.getWorldStageMasterData( eventList[i] );
				// Stage IDs with no world stage master are skipped, so the list can be shorter
				// than the event array.
				if( worldMaster == null )
				{
					continue;
				}
				
				var dic = new Dictionary<string, object>
				{
					{ "eventInfo",	worldMaster },
					{ "monsterId",	worldMaster.bossMonsterID },
					{ "iconType",	WidgetMonsterIconForceOpen.IconType.EVENT },
					{ "exAbility",	true },
				};
				_modal.ParamList.Add( dic );
			}
			// Called only after ParamList is filled, because the scroll system is built from those
			// entries.
			_modal.SetUpScrollSystem("WidgetMonsterIconForceOpen");
		};
		
		// 失敗時コールバック
		ModalSimpleMonsterList.SimpleListCallBack apiFail = (_modal) =>
		{
			_modal.Hide();
		};
		
		var modalDic = new Dictionary<string, object>();
		
		// APIを叩くかどうかの判定
		bool bHasList = Singleton<MonsterManager>.Instance.GetSeasonalExEvent( 
			mmd.MonsterCategoryId, SeasonalExInfo.TYPE.EPISODE ) != null;
		
		// Uses local data only when completion data is loaded and an event array exists. An empty
		// array still counts as existing here, while null forces the API call.
		if( masterDataManager.Instance.userCompletionData.IsDataAvailable() && bHasList )
		{
			modalDic.Add( "listType", ModalSimpleMonsterList.LIST_TYPE.SET_DATA );
			modalDic.Add( "setUp", apiSuccess );
		}
		else
		{
			var param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string,object>();
			param.m_parameterDictionary.Add( "outOfDivinePalaceFlg",
				true );
			param.m_parameterDictionary.Add( "type",	(int)WorldStageMap.JustInTimeEventType.EPISODE );
			param.m_parameterDictionary.Add( "mCId",	mmd.MonsterCategoryId );
			// Asks the server for trophy data only when completion data is not loaded yet.
			param.m_parameterDictionary.Add( "getTrophy",
				!masterDataManager.Instance.userCompletionData.IsDataAvailable() );
			
			modalDic.Add( "accessId",	APIAccessId.ID.SEASONAL_EVENT_LIST );
			modalDic.Add( "apiParam",	param );
			modalDic.Add( "apiSuccess",	apiSuccess );
			modalDic.Add( "apiFail",	apiFail );
			modalDic.Add( "listType",	ModalSimpleMonsterList.LIST_TYPE.CALL_API );
		}
		
		modalDic.Add( "bLayout",		ModalSimpleMonsterList.BUTTON_LAYOUT.SINGLE );
		// The single button only closes the list.
		modalDic.Add( "singleAction",	new ModalSimpleMonsterList.SimpleListCallBack( _modal => _modal.Hide() ) );
		UIManager.ShowModal( "ModalSimpleMonsterList", modalDic );
	}
	
	/// <summary>
	/// Hides the given modal if there is one, then switches to the gacha top screen.
	/// </summary>
	private void GoToGacha( ModalSimpleMonsterList _modal )
	{
		if( _modal != null )
		{
			_modal.Hide();
		}
		
		UIManager.ChangeScreen( "ScreenGachaTop" );
	}

	/// <summary>
	/// 進化兼のドロップリスト表示
	/// </summary>
	private void EvolveDropListTap()
	{
		// No popup opens when the master record for the row's monster is missing.
		monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(m_monsterData.MonsterId);
		if (mmd == null)
		{
			return;
		}

		Dictionary<string,object> CreateMD = new Dictionary<string, object>();
		CreateMD.Add("userMonsterId",m_monsterData.UserMonsterId);
		UIManager.ShowModal("PopupEvolveInfo",CreateMD,null,false);
	}
	/// <summary>
	/// 合成のドロップリスト表示
	/// </summary>
	private void FusionListTap()
	{
		Dictionary<string,object> CreateMD = new Dictionary<string, object>();
		// The fusion popup gets the whole user monster record; the evolve popup above gets only
		// its user monster ID.
		CreateMD.Add("userMonsterData", m_monsterData);
		UIManager.ShowModal("PopupRebirthMonster",CreateMD, (x)=>{ },false);
	}

	/// <summary>
	/// 説明文表示
	/// </summary>
	private void DetileTextSet()
	{
		// Fusion rows can show either one static label or two blinking clones; the other rows only
		// change the static label's text.
		if(m_fusionFlag == true)
		{
			foreach(GameObject detileBlinkLabel in m_detileBlinkLabelList )
			{
				if(detileBlinkLabel != null)
				{
					// Only existing objects are destroyed, because clones already destroyed
					// elsewhere test as null in Unity.
					GameObject.Destroy(detileBlinkLabel);
				}
			}
			m_detileBlinkLabelList.Clear();

			// Dropable fusion rows use message 4. A monster that can battle after rebirth also
			// blinks it with message 6.
			if(UIUtil.GetData<bool>(m_data, "isDropable", false))
			{
				// 使用から帰ってきた場合
				if(m_monsterData != null && m_monsterData.RebirthState == UserMonster.REBIRTH_STATE.CAN_BATTLE)
				{
					// 点滅表示にする
					UIUtil.SetActive(m_detileLabel, false);
					CreateBilnkLabel();
					if(m_detileBlinkLabelList != null && m_detileBlinkLabelList.Count >= kBlinkLabelNum )
					{
						m_detileBlinkLabelList[0].GetComponent<UILabel>().text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_6", string.Empty);
						m_detileBlinkLabelList[1].GetComponent<UILabel>().text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_4", string.Empty);
						// Both clones are handed to UIUtil.Blink together, with the fixed timing
						// values shown.
						UIUtil.Blink( new List<UIWidget>(){m_detileBlinkLabelList[0].GetComponent<UIWidget>(), m_detileBlinkLabelList[1].GetComponent<UIWidget>()} , (1.4f * 1.0f), (3f / 10.0f));
					}
				}
				else
				{
					UIUtil.SetActive(m_detileLabel, true);
					m_detileLabel.text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_4", string.Empty);
				}
			}
			// 合わせてはいけない進化系
			else if(m_monsterData != null && m_monsterData.RebirthState == UserMonster.REBIRTH_STATE.CAN_BATTLE)
			{
				// Non-dropable monsters that can battle after rebirth check the category's soul
				// requirement. When SoulReqAllExtra is false, messages 6 and 5 blink; otherwise
				// message 6 is shown alone.
				RebirthModel rmodel = new RebirthModel(m_monsterData.MonsterMaster.MonsterCategoryId);
				if(rmodel.SoulReqAllExtra == false)
				{
					// 点滅表示にする ラベルを作成
					UIUtil.SetActive(m_detileLabel, false);
					CreateBilnkLabel();
					if(m_detileBlinkLabelList != null && m_detileBlinkLabelList.Count >= kBlinkLabelNum )
					{
						m_detileBlinkLabelList[0].GetComponent<UILabel>().text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_6", string.Empty);
						m_detileBlinkLabelList[1].GetComponent<UILabel>().text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_5", string.Empty);
						UIUtil.Blink( new List<UIWidget>(){m_detileBlinkLabelList[0].GetComponent<UIWidget>(), m_detileBlinkLabelList[1].GetComponent<UIWidget>()} , (1.4f * 1.0f), (3f / 10.0f));
						
					}
				}
				else
				{
					UIUtil.SetActive(m_detileLabel, true);
					m_detileLabel.text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_6", string.Empty);
				}
				
			}
			else
			{
				// Fusion rows that are neither dropable nor able to battle after rebirth show
				// message 5 only.
				UIUtil.SetActive(m_detileLabel, true);
				m_detileLabel.text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_5", string.Empty);
			}
		}
		else
		{
			// Non-fusion rows only set the text. SetUpData has already activated m_detileLabel
			// before calling this.
			if(UIUtil.GetData<bool>(m_data, "isDropable", false))
			{
				m_detileLabel.text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_1", string.Empty);
			}
			else
			{
				m_detileLabel.text = UIManager.LocalizeKey("EVOLVE_NAVI_INFO_3", string.Empty);
			}
		}
	}

	private void CreateBilnkLabel()
	{
		for(int i = 0; i < kBlinkLabelNum; ++i)
		{
			GameObject detileBlinkLabelObj = GameObject.Instantiate(m_detileBlinkLabal);
			detileBlinkLabelObj.transform.SetParent(m_detileBlinkParent.transform);
			// Position and scale are reset after parenting so that each clone sits at the parent's
			// origin at normal size.
			detileBlinkLabelObj.transform.localPosition = Vector3.zero;
			detileBlinkLabelObj.transform.localScale = Vector3.one;
			UIUtil.SetActive(detileBlinkLabelObj, true);
			m_detileBlinkLabelList.Add(detileBlinkLabelObj);
		}

	}

	#region Episode
	// Episode編集
	
	/// <summary>
	/// Episodeモンスターのセットアップ
	/// </summary>
	private void SetUpEpisode()
	{
		if( IsEpisode == false )
		{
			return;
		}
		
		int monsterID = UIUtil.GetData<int>( m_data, "monsterID", -1 );
		// Only negative IDs stop here. An ID of 0 still hides the evolve layout, although
		// UserMosterInfoView ignores taps for it.
		if( monsterID < 0 )
		{
			return;
		}
		
		var episodeMonster = MonsterManager.GetMonsterDataByMonsterID( monsterID );
		
		// Switches the row to the ability layout before the monster lookup, so this happens even
		// when no monster is found for the ID.
		UIUtil.SetActive( m_EvolveObj, false );
		UIUtil.SetActive( m_abilityObj, true );
		
		if( episodeMonster != null )
		{
			var data = new Dictionary<string, object>();
			episodeMonster.IconState = UIMonsterData.ICON_STATE.MONSTER_LIST;
			// バトル結果報酬のためアイコン作成に渡すのだけ改造
			data.Add( "UIMonsterData", episodeMonster );
			
			if( m_widgetMonsterIcon == null )
			{
				var prefab = MonsterManager.LoadMonsterIconPrefab(
									episodeMonster, null, 0 );
				m_widgetMonsterIcon = NGUITools.AddChildWithoutInstantiate( m_monsterIconPos, prefab );
				m_monsterIcon = m_widgetMonsterIcon.GetComponent<MonsterIcon>();
				
				var col = m_widgetMonsterIcon.GetComponent<BoxCollider>();
				// The icon's own collider is removed so that taps reach the row's handlers instead
				// of the icon.
				if( col != null )
				{
					GameObject.Destroy( col );
				}
			}
			
			// Unlike SetUpData, this initializes the icon on every call, including the call that
			// just created it.
			if( m_monsterIcon != null )
			{
				m_monsterIcon.Initialize( data );
			}
			
			var mmd = masterDataManager.Instance.getMonsterMasterData( monsterID );
			m_monsterName.text = mmd.MonsterName;
			
			// Ability labels and the icon are filled only when a record exists for the monster's
			// extra ability ID; otherwise they keep their earlier content.
			var ability = MasterDataAssets.GetAbilityRecord( mmd.ExAbilityId );
			if( ability != null )
			{
				UIUtil.SetText( m_abilityNameLabel, ability.Name );
				UIUtil.SetText( m_abilityDescLabel, ability.Description );
				MonsterManager.SetAbilityIconTexture( ability.AbilityId, m_abilityIconTex );
			}
		}
	}
	
	#endregion Episode
	
	#region 初期化

	/// <summary>
	/// セットアップ
	/// </summary>
	private void SetUpData()
	{
		// 進化時の演出
		if(m_monsterData != null)
		{
			UIUtil.SetActive(m_EvolveObj, true);
			UIUtil.SetActive(m_abilityObj, false);

			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(m_monsterData.MonsterId);

			UIMonsterData materialMonster = MonsterManager.GetMonsterDataByMonsterID(m_monsterData.MonsterId);
			if( materialMonster != null )
			{
				var data = new Dictionary<string, object>();
				materialMonster.IconState = UIMonsterData.ICON_STATE.MONSTER_LIST;
				// バトル結果報酬のためアイコン作成に渡すのだけ改造
				data.Add( "UIMonsterData", materialMonster );

				// Initialize is called only on the else path below, when the icon already exists;
				// the call that creates it does not initialize it here.
				if( m_widgetMonsterIcon == null )
				{
					var prefab = MonsterManager.LoadMonsterIconPrefab(
										materialMonster, null, 0 );
					m_widgetMonsterIcon = NGUITools.AddChildWithoutInstantiate( m_monsterIconPos, prefab );
					m_monsterIcon = m_widgetMonsterIcon.GetComponent<MonsterIcon>();
					
					var col = m_widgetMonsterIcon.GetComponent<BoxCollider>();
					if( col != null )
					{
						GameObject.Destroy( col );
					}
				}
				else if( m_monsterIcon != null )
				{
					m_monsterIcon.Initialize( data );
				}
			}
			
			// Normal rows show the static explanation label and hide the rarity and soul parts
			// used by rebirth rows.
			UIUtil.SetActive(m_detileLabel.gameObject, true);
			UIUtil.SetActive(m_rarityBaseObj, false);
			UIUtil.SetActive(m_monsterSoulObj, false);
			m_monsterName.text = mmd.MonsterName;
			
			// 説明文を登録
			DetileTextSet();
		}
		else if(m_rebirthRelationData != null)
		{
			// 反転の場合
			UIUtil.SetActive(m_EvolveObj, true);
			UIUtil.SetActive(m_abilityObj, false);
			// Nothing below runs if no display data can be built from the master ID, and the
			// rebirth parts keep their previous state.
			UIMonsterData monster = MonsterManager.CreateMD_FromMID(m_monsterMasterData.MonsterId);
			if(monster != null)
			{
				// キラのワクを作る
				if(m_monsterIconLight == null)
				{
					// Both light widgets are loaded once and then reused; one sits at the row's
					// icon position and one at the reverse position.
					m_monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight",null,m_monsterIconPos.transform,true);
				}

				if(m_reverseMonsterIconLight == null)
				{
					m_reverseMonsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight",null,m_reverseMonsterPos.transform,true);
				}

				UIUtil.SetActive(m_detileLabel.gameObject, false);
				UIUtil.SetActive(m_rarityBaseObj, true);
				UIUtil.SetActive(m_monsterSoulObj, true);
				m_monsterName.text = m_monsterMasterData.MonsterName;
				
				// キラのワク作成
				if(m_monsterIconLight != null)
				{
					 m_monsterIconLight.SetMonster(m_monsterMasterData.MonsterId,true);
					// 当たり判定が重なるのでコリジョンをとる
					BoxCollider col = m_monsterIconPos.GetComponent<BoxCollider>();
					if(col!=null)
					{
					GameObject.Destroy(col);
					}
				}
				if(m_reverseMonsterIconLight != null)
				{
					 // The reverse icon shows the top step of the need category, the monster that
					 // supplies the souls.
					 m_reverseMonsterIconLight.SetMonster(m_rebirthMonsterMasterData.MonsterId,false);
				}
				// Shows one star per rarity point; with Rare 4 and six entries, indexes 0 to 3 are
				// on and 4 to 5 are off.
				for (int i = 0; i < goRare.Length; ++i) {
					goRare [i].SetActive(i < m_monsterMasterData.Rare);
					goRareBase [i].SetActive(i < m_monsterMasterData.Rare);
				}
				UIUtil.SetText (m_needSoul, m_rebirthRelationData.NeedValue.ToString());
				bool isSoulBurst = false;
				int souls = 0;
				List<MonsterTable.MonsterData> ReversMList = MasterDataAssets.GetMonsterRecordsByCategory(m_rebirthRelationData.NeedMonsterCategoryId);
				// For need type 1, the first owned monster in the need category supplies the soul
				// count and burst state. If none is owned, 0 souls and no burst are shown.
				if (m_rebirthRelationData.NeedType == 1) {
					userMonsterData monster2 = null;
					foreach (MonsterTable.MonsterData mon in ReversMList) {
						monster2 = masterDataManager.Instance.userMonster.GetUserMonsterData (mon.MonsterId);
						if (monster2 != null)
							break;
					}
					if (monster2 != null) {
						souls = monster2.Souls;
						isSoulBurst = (monster2 != null && monster2.IsSoulBurst);
					}
					// m_haveSoul is written only for need type 1; for other types it keeps its
					// previous text.
					UIUtil.SetText (m_haveSoul, souls.ToString ());
				}


				// The owned status comes from the base category, not the need category used for
				// souls.
				SetHaving(masterDataManager.Instance.userMonster.getMonsterByCategory(m_rebirthRelationData.BaseMonsterCategoryId) != null);

				if (isSoulBurst == true) {
					m_soulObjs.SetActive (false);
					m_soulBurstObjs.SetActive (true);
				} else {
					m_soulObjs.SetActive (true);
					m_soulBurstObjs.SetActive (false);
				}
			}
		}
	}
	#endregion
}
