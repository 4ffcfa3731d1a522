/*
 * Shows the rewards of cleared missions in a modal window, then chains follow-up popups when it
 * closes. Initialize hides the window off-screen and waits for its open animation, then shows a
 * clear-list animation modal whose close callback brings the window back and sends the
 * prize-receive API. On success, WaitForAnimation lists every prize of every cleared mission,
 * queues indicator reward animations, and plays each prize's presentation in turn, waiting on
 * m_isAnimationEnd before moving to the next. Flags set during that pass (mana well, evolve, login
 * coin) decide what Hide opens afterward, and Hide does nothing until m_isEnd is set by the end of
 * the pass or by an API error.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ModalMissionResultAll : UIWindow
{
	/* ****************************************************************
	 * UI関連
	 **************************************************************** */
	[SerializeField]
	private ScrollViewSystem	m_ViewSystem				= null;			// スクロールコンポーネント
	[SerializeField]
	private GameObject			m_wrap						= null;			// 表示位置調整用ラッパー
	[SerializeField]
	private GameObject			m_reserveBtn				= null;			// ミッション報酬予約ボタン

	[SerializeField]
	private GameObject			m_CloseBtn					= null;			// 閉じるボタン

	[SerializeField]
	private UILabel			m_titleText					= null;			// タイトル
	[SerializeField]
	private UILabel			m_itemTitleText				= null;			// アイテム取得タイトル
	[SerializeField]
	private UILabel			m_itemTitleBgText				= null;			// アイテム取得タイトル背景側　Bkg
	[SerializeField]
	private GameObject			m_prizeGetTitleObj			= null;			// アイテムタイトルゲットオブジェクト

	[SerializeField]
	private GameObject			m_getWindowEffect			= null;			// ゲット時エフェクト
	
	[SerializeField]
	private GameObject			m_monsterPrizeButton		= null;			// リスト表示ボタン
	
	/// <summary>
	/// Backing field for MissionList, filled on first read and reused afterward, so later changes
	/// to MissionManager data are not picked up.
	/// </summary>
	private List<Mission>		_MissionList				= null;			// クリア済みミッションリスト
	/// <summary>
	/// Rebuilt in WaitForAnimation as one flat list of the prizes of all missions in MissionList,
	/// in mission order.
	/// </summary>
	private List<MissionPrize>	PrizeList					= null;			// 実際に受け取った報酬リスト
	private List<AssetData>		m_animationAssetDataList	= new List<AssetData>();

	/// <summary>
	/// Handshake between AnimationPrize and the WaitForAnimation loop: cleared before each prize,
	/// then set true by AnimationPrize directly or by the close callback of the modal it opens.
	/// </summary>
	private bool				m_isAnimationEnd			= false;		// 各報酬アニメーション終了か否か
	/// <summary>
	/// Also set by ErrorPrizeReceive, so the window can still be closed after a failed request.
	/// </summary>
	private bool				m_isEnd						= false;		// 開始からリストアップ・アニメーションを終え閉じることが可能になったか否か
	/// <summary>
	/// Index into MissionManager.ReceiveReward.RewardMonsterList, so the Nth monster prize uses the
	/// Nth reward entry; reset to 0 in SuccessPrizeReceive.
	/// </summary>
	private int					m_monsterCount				= 0;
	/// <summary>
	/// Index into m_exRewardWeapons, advanced in the weapon modal callback so that one prize can
	/// show several weapons in sequence.
	/// </summary>
	private int					m_weaponCount				= 0;

	/// <summary>
	/// If still true when Hide runs, the next mission notice opens; a mana well prize, an API error
	/// and OpenCanEvoPopup set it to false.
	/// </summary>
	private bool PopNextmission = true;
	/// <summary>
	/// Set during the prize pass and read by Hide, which checks the mana well flag first and the
	/// evolve flag second.
	/// </summary>
	private bool NeedCanEvoPopup = false;
	private bool NeedManawellPopup = false;

	/// <summary>
	/// Built at most once by the coin prize branch and invoked after all prize animations have
	/// finished.
	/// </summary>
	private System.Action LoginCoinPopup = null;
	
	WindowIndicator indicator	= null;
	
	/// <summary>
	/// Only the first matching monster is kept, because the category 12 branch requires this to
	/// still be null.
	/// </summary>
	userMonsterData				m_hitUMD					= null;			// かみわざを習得させれるモンスター
	/// <summary>
	/// Makes repeated taps, or the automatic send from the clear-list callback, result in at most
	/// one pending request; both API callbacks reset it.
	/// </summary>
	bool						IsWaitingResultAPI			= false;		// APIの応答が完了しているか
	/// <summary>
	/// Refilled from the received reward in SuccessPrizeReceive and consumed in order by weapon
	/// prizes.
	/// </summary>
	private List<ExtraRewardWeapon> m_exRewardWeapons		= new List<ExtraRewardWeapon>();

	/// <summary>
	/// 報酬が振り込まれたミッションリスト
	/// 
	/// Arenaの場合、引数にて受け取る事になるが、バトル終了直後にこの画面を表示するときは裏で振り込まれているので参照しなければならない
	/// とりあえずは、一元管理させておくためにこのようなゲッターに
	/// </summary>
    private List<Mission> MissionList
    {
        get
        {
			// With a "MissionList" entry in m_data, the passed list is used as is, even if empty;
			// otherwise every non-null cleared mission in MissionManager.MissionDic is collected.
			if(this._MissionList == null)
			{
				//振り込まれたミッションリストを生成
				if(m_data.ContainsKey("MissionList"))
				{// 引数にミッションリストがある場合はそのまま取る
					_MissionList = UIUtil.GetData<List<Mission>>(m_data, "MissionList", new List<Mission>());
				}
				else
				{// realm上のデータから生成
					_MissionList = new List<Mission>();
					foreach(KeyValuePair<MissionKey, Mission> mission in MissionManager.MissionDic)
					{
						Mission checkMission = mission.Value;
						if(checkMission == null) continue;
						if(checkMission.IsClear == false) continue;
						_MissionList.Add(checkMission);
					}
				}
			}
			return this._MissionList;
		}
	}

	// バックキーで閉じる
	public override void OnBack()
	{
		Hide();
	}

	// ウィンドウの初期化
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		PopNextmission = true;

		// 報酬受け取り前の各ボタン設定
		m_getWindowEffect.SetActive(false);
		m_reserveBtn.SetActive(false);
		m_CloseBtn.SetActive(false);
		m_titleText.gameObject.SetActive(false);
		m_prizeGetTitleObj.SetActive(false);
		UIUtil.SetActive(m_monsterPrizeButton, false);

        // Cached so that header updates can be locked while the API runs, and so that Hide can
        // check or clear queued animations.
        this.indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;

		// ウィンドウを初期化時に見えないようにする
		Util.SetLocalY(m_wrap.transform, 100000.0f);

		// アリーナからのパラメータ処理
		if(UIUtil.GetData(m_data, "IsArena", false))
		{
			// Arena changes only the item title, and the background label gets the same string as
			// the front label.
			m_itemTitleText.text	= UIManager.LocalizeKey("MISSION_RESULTALL_TITLE_ARENA");
            m_itemTitleBgText.text  = m_itemTitleText.text;
		}

		// ウィンドウが開いてアニメーションしてしまわないようにコルーチンを遅延させる
		StartCoroutine(this.WaitForWindowOpenAnimation());
	}

	System.Collections.IEnumerator WaitForWindowOpenAnimation()
	{
		// The two end-of-frame waits come before IsAnimationPlaying is polled, so the loop below
		// starts checking only after the window has had frames to begin opening.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		while(IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("ModalMissionResultAll",this);
		param.Add("DefaultSounds",false);
		// The clear-list modal receives this window itself plus the same arena flag that this
		// window read.
		param.Add("IsArena",UIUtil.GetData(m_data, "IsArena", false));
		UIManager.ShowModal( "WindowMissionClearListAnimation", param ,
			new System.Action<Dictionary<string, object>> ((callback) =>
			{
				// Only after that modal closes is the wrapper moved back to y=0 and the API sent,
				// so prizes never appear before the clear-list animation ends.
				Util.SetLocalY(m_wrap.transform, 0.0f);
				m_prizeGetTitleObj.SetActive(true);

				// 報酬受け取りAPIを発行する
				this.SendPrizeReserveAPI();
				return;
			}),false);
	}

	// 受け取りボタンイベント
	public void OnTapReserveBtn()
	{
		// 報酬受け取りAPIを発行する
		this.SendPrizeReserveAPI();
	}

	// 報酬受け取りAPI 発行
	public void SendPrizeReserveAPI()
	{
        // While a request is pending, further calls are ignored rather than queued.
        if( IsWaitingResultAPI == false )
        {
		    // ローディング表示開始
		    UIManager.ShowOverlay("Spinner");
            if(this.indicator != null)
            {
                // The header stays locked until ClearIndicaterAnime runs from Hide.
                this.indicator.header.LockUpdate = true;
            }

            // 報酬受け取りAPIを呼ぶ
            IsWaitingResultAPI = true;
            APIAccessParameter param			= new APIAccessParameter();
            param.m_parameterDictionary			= new Dictionary<string, object>();
            // The whole MissionList is sent; SuccessPrizeReceive takes no arguments and reads the
            // results from MissionManager.ReceiveReward.
            param.m_parameterDictionary.Add("ClearedMissionData", this.MissionList);
            param.m_parameterDictionary.Add("IsArena", UIUtil.GetData(m_data, "IsArena", false));
            // The success and error handlers are passed by method name, so those names must match
            // the two methods below.
            APIAgent.Instance.Access( APIAccessId.ID.MISSION_PRIZE_RECEIVE, this, "SuccessPrizeReceive", "ErrorPrizeReceive", param, true );
        }
	}

	// 各記事を登録
	private void BuildMissionList()
	{
		m_titleText.gameObject.SetActive(true);
		// For example, with 3 missions the fallback text reads "3件のミッションを\n達成しました".
		m_titleText.text					= UIUtil.Format(UIManager.LocalizeKey("MISSION_RESULTALL_TITLE_BEFORE", "{0}件のミッションを\n達成しました"), MissionList.Count.ToString());

		// スクロールオブジェクトの初期化
		m_ViewSystem.Init();
		if(m_ViewSystem.ScrollView != null)
		{
			// 初めにステータスバーで操作できなくなる問題
			this.SetPanelDepthByParent(m_ViewSystem.ScrollView.panel, 1);
		}

		// こちらでも文字列を取るようにすることにした
		string dailyTitle						= UIManager.LocalizeKey("DAILY_TITLE");
		string clearTitle						= UIManager.LocalizeKey("MISSION_GET_POSSIBLE");
		string limitationTitle					= UIManager.LocalizeKey("MY_MONSTER_MISSION_TO_CLOSE_2");

		// リスト部分の記事生成
		List<Dictionary<string, object>> _parameterList = new List<Dictionary<string, object>>();
		// Each row carries the same three localized labels, which are looked up once before the
		// loop.
		for(int i=0; i<MissionList.Count; i++)
		{
			Dictionary<string, object> _param = new Dictionary<string, object>();
			_param.Add("MissionData",				MissionList[i]);
			_param.Add("DailyLabelText",			dailyTitle);
			_param.Add("ClearLabelText",			clearTitle);
			_param.Add("LimitationLabelText",		limitationTitle);
			_parameterList.Add(_param);
		}
		m_ViewSystem.SetData("ListPartMissionClear", _parameterList, null, true);
	}


	/* ****************************************************************
	 * APIコールバック
	 **************************************************************** */
	// 報酬受け取りAPI成功コールバック用
	void SuccessPrizeReceive()
	{
		// ローディング表示終了
		UIManager.CloseOverlay("Spinner");

		// Both reward counters restart at 0, so each receive begins at the first monster and
		// weapon reward entry.
		m_monsterCount			= 0;
		IsWaitingResultAPI		= false;

		m_reserveBtn.SetActive(false);
		m_CloseBtn.SetActive(true);
		m_titleText.gameObject.SetActive(false);

		// 初期化
		m_ViewSystem.Clear();

		m_weaponCount			= 0;

		m_exRewardWeapons.Clear();
		// A null extra reward or null weapon list leaves m_exRewardWeapons empty, so weapon prizes
		// then skip their animation.
		ExtraRewardOverall exRewardOverall = MissionManager.ReceiveReward.ExtraReward;
		if(exRewardOverall != null)
		{
			List<ExtraRewardWeapon> weaponList = exRewardOverall.weaponList;
			if(weaponList != null) m_exRewardWeapons.AddRange(weaponList);
		} 

		// The close button is already visible here, but Hide stays blocked until the coroutine
		// sets m_isEnd.
		this.Wait();
	}


	// 報酬受け取りAPIエラーコールバック用
	void ErrorPrizeReceive()
	{
		// ローディング表示終了
		UIManager.CloseOverlay("Spinner");

		IsWaitingResultAPI = false;

		// On error, no prizes are shown, the window can close at once, and the next mission notice
		// is suppressed.
		m_isEnd				= true;
		this.PopNextmission = false;
		m_reserveBtn.SetActive(false);
		m_CloseBtn.SetActive(true);
	}

	// 戻るボタンを表示する状態に戻す
	private void Wait()
	{
		StartCoroutine( this.WaitForAnimation() );
	}

	// 各要素のアニメーションが終わるまで待つ
	private IEnumerator WaitForAnimation()
	{
		PrizeList = new List<MissionPrize>();

		// ウィンドウを開いた時の報酬表示演出
		m_getWindowEffect.SetActive(true);
		string resultMessageBase				= UIManager.LocalizeKey("MISSION_RESULT_LISTPART_DESCRIPTION", "【{0}】達成報酬");
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN,false,false,GameSoundManager.VOICE_TYPE.NPCVOICE);

        // 演出用のアセットのリストを作成        
        this.m_animationAssetDataList = new List<AssetData>();
		foreach(Mission mission in MissionList)
		{
			//リストに報酬記事追加
			foreach(MissionPrize prize in mission.PrizeList)
			{
				PrizeList.Add(prize);

                // The prize category is cast straight to AssetData.CATEGORY, so the prize category
                // numbers must match that enum.
                AssetData data = new AssetData( (AssetData.CATEGORY)prize.PrizeCategory, prize.PrizeValue, prize.PrizeNum);
                this.m_animationAssetDataList.Add(data);
			}
		}

        // 表彰用のアニメーションを作成        
        WindowIndicator indicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
        foreach(AssetData data in this.m_animationAssetDataList)
        {
            // One reward animation is queued per prize; Hide later either plays this queue or
            // clears it.
            indicator.CreateNewRewardAnimation(data,WindowIndicator.PresentType.MISSION);
        }

		// スクロールオブジェクトの初期化
		m_ViewSystem.Init();
		if(m_ViewSystem.ScrollView != null)
		{
			// 初めにステータスバーで操作できなくなる問題
			this.SetPanelDepthByParent(m_ViewSystem.ScrollView.panel, 1);
		}

		//リスト登録
		List<Dictionary<string, object>> _parameterList = new List<Dictionary<string, object>>();
		// For example, two missions with 2 and 1 prizes give 3 rows, in mission order.
		for(int i=0; i<PrizeList.Count; i++)
		{
			Dictionary<string, object> _param = new Dictionary<string, object>();
			_param.Add("PrizeData",				PrizeList[i]);
			_parameterList.Add(_param);
		}
		m_ViewSystem.SetData("ListPartNewsPresent", _parameterList, null, true);

		//報酬確認表示
		for(int i=0; i<PrizeList.Count; i++)
		{
			//表示終了フラグ
			m_isAnimationEnd		= false;
			// When AnimationPrize sets the flag synchronously, the wait loop below is skipped and
			// the next prize starts in the same frame.
			this.AnimationPrize(PrizeList[i]);

			while(!m_isAnimationEnd)
			{
				yield return new WaitForEndOfFrame();
			}
		}


		// ウィンドウ終了の準備

		// ログインコイン上限表示
		if(LoginCoinPopup != null)
		{
			// Runs only after every prize has been shown, so the coin popup does not interrupt the
			// sequence.
			LoginCoinPopup();
		}

		// モンスターリスト表示ボタンの表示調整
		List<AssetData> assetDataList		= MissionManager.ReceiveReward.MonsterPrizeList;
		// The monster list button appears only when the received reward holds at least one monster
		// prize entry.
		UIUtil.SetActive(m_monsterPrizeButton, (assetDataList != null && assetDataList.Count > 0));

		// ウィンドウ終了・挿絵おしゃべり処理可能
		m_isEnd					= true;
	}

	// 報酬受け取りアニメーション
	private void AnimationPrize(MissionPrize prizeData)
	{
		// A mana well prize shows nothing here and needs ManaWellCount > 0; Hide later raises the
		// well and replaces the next mission notice.
		if(prizeData.PrizeCategory == 8   // マナウェル
			&& MissionManager.ManaWellCount > 0)	//クミナで入手した預かりマナウェル数を使う
		{
			this.PopNextmission=false;
			NeedManawellPopup = true;

			//Wait for next perfab show.
			m_isAnimationEnd		= true;
		}
		else if(prizeData.PrizeCategory == 1)
		{// モンスター
			int _monsterId			= 0;
			int _soulNum			= 1;

			bool _hasSoulItem		= false;
			// ソウルMAXで無い or ソウルアイテム変換有りの場合にパフォーマンスを表示
			bool playPerformance	= false;

			List<IMissionRewardMonster> rewardList	= MissionManager.ReceiveReward.RewardMonsterList;
			if(rewardList != null && rewardList.Count > 0)
			{
				// m_monsterCount selects the reward entry that matches this prize's position among
				// the monster prizes.
				_monsterId			= rewardList[m_monsterCount].BaseMonster.MonsterId;
				_soulNum			= rewardList[m_monsterCount].HitSouls;

				List<AssetData> assetDataList	= rewardList[m_monsterCount].SoulOverItems;
				_hasSoulItem			= (assetDataList != null && assetDataList.Count > 0);
				// Skipped when no monster id came back, or when the monster is at soul max and its
				// souls were converted to items; for example, IsSoulMax with 2 SoulOverItems gives
				// no modal.
				playPerformance			= (_monsterId > 0 && !(rewardList[m_monsterCount].BaseMonster.IsSoulMax && _hasSoulItem));
			}

			if(playPerformance)
			{
				Dictionary<string, object> param		= new Dictionary<string, object>();
				param.Add("MonsterBaseId",				_monsterId);
				param.Add("SoulNum",					_soulNum);
				// When soul items exist, the modal is told to skip the soul part.
				param.Add("SkipPlaySoul",				_hasSoulItem);

				UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", param,
					new System.Action<Dictionary<string, object>>((x) =>
					{
						// Monster data is refreshed after the modal closes and before the next
						// prize starts.
						MonsterManager.UpdateMonsterData();
						m_isAnimationEnd	= true;
					}));
			}
			else
			{
				//挿絵演出の表示をスキップ
				m_isAnimationEnd	= true;
			}

			// Incremented even when the performance is skipped, so later monster prizes stay
			// aligned with their reward entries.
			m_monsterCount++;
		}
		else if(prizeData.PrizeCategory == 27)
		{// 武器報酬
			// The second condition keeps m_weaponCount inside m_exRewardWeapons.
			if( m_exRewardWeapons.Count > 0 && m_exRewardWeapons.Count > m_weaponCount )
			{
				Dictionary<string, object> param	= new Dictionary<string, object>();
				param.Add("extraRewardWeapon",					m_exRewardWeapons[m_weaponCount]);
				param.Add ("getType",ModalWeaponGetAnimation.GET_TYPE.PRESENT);
				param.Add ("isHideInfo",true);

				UIManager.ShowModalNoBgmFade( "ModalWeaponGetAnimation", param,
					new System.Action<Dictionary<string, object>>((x) =>
					{
						m_weaponCount++;
						// Re-enters this branch for the same prize with the next index until the
						// weapons run out; for example, with 2 extra weapons the first weapon
						// prize shows weapon 0, then weapon 1, then ends, and later weapon prizes
						// skip.
						AnimationPrize(prizeData);
					}));
			}
			else
			{
				//挿絵演出の表示をスキップ
				m_isAnimationEnd = true;
			}
		}
		else if(prizeData.PrizeCategory == 7)
		{// モンスターのかけら
			// For this category, PrizeValue is looked up as a monster chunk record; a missing
			// record skips the presentation.
			MonsterChunkTable.MonsterChunkData chunckData	= MasterDataAssets.GetMonsterChunkRecord(prizeData.PrizeValue);
			if(chunckData != null)
			{
				Dictionary<string, object> param			= new Dictionary<string, object>();
				param.Add("DefaultSounds",				 false);
				UIBase window								= UIManager.ShowModal("ModalMonsterPiece", param);

				List<ResultItem> resultItemList				= new List<ResultItem>();
				// The fragment modal expects result items, so a one-entry reward is built around
				// the chunk id while the other arguments stay fixed.
				DungeonRewardData rewardData				= new DungeonRewardData(
					1, 100, 7, chunckData.MonsterChunkId, 1, 0, 0, 0);
				ResultItem resultItem						= new ResultItem(rewardData);
				resultItemList.Add(resultItem);

				window.GetComponent<ModalMonsterFragment>().Init(resultItemList,
					() =>
					{
                        //挿絵演出の表示をスキップ
                        m_isAnimationEnd							= true;
					});
			}
			else
			{
				//挿絵演出の表示をスキップ
				m_isAnimationEnd			= true;
			}
		}
		else if(prizeData.PrizeCategory == 6)
		{// モンスターアビリティ
			// Here PrizeExtraValue is the monster id, and that monster's SecretAbilityId1 is the
			// ability shown; if the monster or ability is missing, a warning is logged and the
			// prize is skipped.
			monsterMasterData masterData	= masterDataManager.Instance.getMonsterMasterData(prizeData.PrizeExtraValue);
			if(masterData != null)
			{
				AbilityTable.AbilityData abilityData	= MasterDataAssets.GetAbilityRecord(masterData.SecretAbilityId1);
				if(abilityData != null)
				{
					// ギャチャモンスターゲット効果音
					GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_MONSTER_GET);

					Dictionary<string, object> param						= new Dictionary<string, object>();
					param.Add("abilityId",		abilityData.AbilityId);
					param.Add("monsterId",		masterData.MonsterId);
					param.Add("DefaultSounds", false);

					UIManager.ShowModal("ModalMissionAbilityGet", param,
						new System.Action<Dictionary<string, object>>((callback) =>
						{
							m_isAnimationEnd	= true;
						})
					);
				}
				else
				{
					Debug.LogWarning("対象のモンスターの覚醒アビリティが存在しなかった  monsterId:" + prizeData.PrizeExtraValue + " 　SecretAbilityId1:" + masterData.SecretAbilityId1);
					//挿絵演出の表示をスキップ
					m_isAnimationEnd		= true;
				}
			}
			else
			{
				Debug.LogWarning("ミッション報酬：アビリティ　(prizeExtraValueの)モンスターが存在しなかった prizeExtraValue:" + prizeData.PrizeExtraValue);
				//挿絵演出の表示をスキップ
				m_isAnimationEnd		= true;
			}
		}
		else if(prizeData.PrizeCategory == 12)
		{// かみわざ
			userMonsterData hitUMD					= null;
			// 配られたかみわざ
			monsterMasterData materialMonster		= masterDataManager.Instance.getMaterialMonsterMasterData(prizeData.PrizeValue);
			if(materialMonster != null)
			{
				hitUMD			= masterDataManager.Instance.userMonster.getMonsterByCategory(materialMonster.MonsterCategoryId);
			}

			// かみわざ配られた&&モンスターいない&&まだ誰かに配っていない&&進化素材ではない(今後はあり得ない or デバッグ用途)
			if(materialMonster != null && m_hitUMD == null && hitUMD != null && MonsterManager.IsMonsterCanEvolve(hitUMD.MonsterId))
			{
				NeedCanEvoPopup		= true;
				m_hitUMD			= hitUMD;
			}

			//挿絵演出の表示をスキップ
			m_isAnimationEnd	= true;
		}
		else if(prizeData.PrizeCategory == 23)
		{
			Dictionary<string, object> param						= new Dictionary<string, object>();
			param.Add("Type",										prizeData.PrizeCategory);
			param.Add("Num",										prizeData.PrizeNum);
			param.Add("Value",										prizeData.PrizeValue);
			
			// The modal's close callback ends this prize, so the loop waits until the user
			// dismisses it.
			UIManager.ShowModal("ModalMissionClearGradeGet", param,
				new System.Action<Dictionary<string, object>>((callback) =>
				{
					m_isAnimationEnd	= true;
				}),
				false
			);
		}
		else if(prizeData.PrizeCategory == 11)
		{
			// 預かりコイン達成時
			if(prizeData.PrizeValue == 12 && this.LoginCoinPopup == null)
			{
				// The held count is read now and captured by the delegate, so the popup shows the
				// count as it was at this point.
				int itemNum		= masterDataManager.Instance.userDataInfo.GetItemCount(12);
				ItemTable.ItemData coinMaster = MasterDataAssets.GetItemData(12);

				// Built only when the held count has reached MaxNum, and only once, because of the
				// null check above.
				if(coinMaster != null && (itemNum) >= coinMaster.MaxNum)
				{
					// EXCHANGE_ID=4はコインの情報
					this.LoginCoinPopup		= delegate {
						// アイテム詳細表示
						Dictionary<string, object> data		= new Dictionary<string, object>();
						DropItem coinItem					= new DropItem(AssetData.CATEGORY.ITEM, 12, string.Empty, DropItem.ITEM_STATE.NONE, 0);
						coinItem.Owned						= itemNum;
						coinItem.IconID						= 12;
						data.Add("DropItem",				coinItem);
						data.Add("ToExchangeId",			4);
						data.Add("UpdateDescription",		UIManager.LocalizeKey("DESC_ITEM_FULL_COIN"));

						UIManager.ShowModal("PopupItemListDetail", data);
					};
				}
			}
			//挿絵演出の表示をスキップ
			m_isAnimationEnd			= true;
		}
		else
		{
			// 挿絵演出はなし
			m_isAnimationEnd		= true;
		}
	}

	// ウィンドウ終了
	public override void Hide()
	{
		// Until the prize pass or an API error sets m_isEnd, both the back key and the close
		// button do nothing.
		if(!m_isEnd) return;

		base.Hide();

		// At most one follow-up runs: the mana well (which carries the evolve flag along),
		// otherwise the evolve popup, otherwise the next mission notice.
		bool hideIndicator = true;

		//check NeedManawelPopup
		if( NeedManawellPopup )
		{
			ManawellLevelUp(NeedCanEvoPopup);
			hideIndicator = false;
		}else
		if(NeedCanEvoPopup)
		{
			OpenCanEvoPopup();
			hideIndicator=false;
		}else
		if(this.PopNextmission)
		{
			// If indicator animations are still queued, a waiting window opens first and the
			// notice opens from its callback.
			if(indicator != null && indicator.GetCurrentAnimationQueueCount()>0)
			{
				UIManager.ShowCommonWindow("WindowMissionPrizeGetWaiting",null,
				           (cb)=>{
					OpenNextMission();
				});
			}else
			{
				OpenNextMission();
			}
		}


		// Queued present animations play only on the world map or tower map screens and only when
		// no follow-up was started; in every other case they are cleared and the header is
		// unlocked.
		if(hideIndicator)
		{
			UIBase uibase = UIManager.CurrentScreen();
			if(uibase != null &&
				(uibase.GetType() == typeof(ScreenWorldMap) || uibase.GetType() == typeof(ScreenTowerMap))
			)
			{
				WindowIndicator windowIndicator = UIManager.GetWindow("WindowIndicator") as WindowIndicator;
				if(windowIndicator != null)
				{
					windowIndicator.PlayPresentAnimations();
				}
			}else
			{
				ClearIndicaterAnime();
			}
		}else
		{
			ClearIndicaterAnime();
		}

	}

	/// <summary>
	/// Undoes the header lock set in SendPrizeReserveAPI and drops all queued indicator animations.
	/// </summary>
	private void ClearIndicaterAnime()
	{
		if(indicator != null)
		{
			indicator.header.LockUpdate = false;
			indicator.ClearAllAnimations();
		}
	}

	private void OpenNextMission()
	{
		MissionManager.PopupMissionNotice();
	}

	private void OpenCanEvoPopup()
	{
		// Evolvability is checked again at open time; if the check fails, the next mission notice
		// opens instead.
		if(m_hitUMD != null && MonsterManager.IsMonsterCanEvolve(m_hitUMD.MonsterId))
		{
			this.PopNextmission = false;
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("userMonsterId",m_hitUMD.UserMonsterId);
			// Cancelling the evolve popup still leads on to the next mission notice.
			Action cancelCb = ()=>{
				OpenNextMission();
			};
			param.Add("cancelCb",cancelCb);

			UIManager.ShowModal("PopUpEvolveInfo", param);
		}else
		{
			OpenNextMission();
			Debug.LogWarning("m_hitUMD is null");
		}
	}

	public void OnTapMonsterPrizeList()
	{
		List<AssetData> assetDataList				= MissionManager.ReceiveReward.MonsterPrizeList;

		// The overview modal opens only when the received reward has monster prize entries.
		if(assetDataList != null && assetDataList.Count > 0)
		{
			m_isAnimationEnd			= false;

			Dictionary<string, object> param			= new Dictionary<string, object>();
			param.Add("DataList",				assetDataList);
			param.Add("DispType",				ModalPrizeOverview.DISP_TYPE.SHORT_TOTAL);
			param.Add("IsMission",				true);

			UIManager.ShowModalNoBgmFade("ModalPrizeOverview", param);
		}
	}
	private void ManawellLevelUp(bool _NeedCanEvoPopup = false)
	{
		// Off the world map, this switches to the world map with a jump flag, and the evolve
		// follow-up is chained only in the on-map branch.
		if(UIManager.CurrentScreen().GetType() != typeof(ScreenWorldMap))
		{
			//マンナイズミへ移動させる
			Dictionary<string, object> result = new Dictionary<string, object>();
			result.Add("JumpToManaIzumi", true);
			UIManager.ChangeScreen("ScreenWorldMap", result);
		}else
		{
			// On the map, the mana well object is found at the path and progress of the
			// "Action:Mana_Well" action and raised to ManaWellCount; its callback then continues
			// the follow-up chain.
			WorldMap worldMap				= WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>();
			WorldMapAction action			= WorldMapDataManager.Instance.GetActionByTag("Action:Mana_Well");
			int requiredPath				= action.RequiredPath;
			int requiredProgress			= action.RequiredProgress;
			MapObject_Glotama_ManaWell obj	= (MapObject_Glotama_ManaWell)worldMap.GetPathByNumber(requiredPath).GetObjectAt(requiredProgress);
			obj.SetToLevel(MissionManager.ManaWellCount,
				()=>{
					FinishManawellLevelUp(_NeedCanEvoPopup);
				});
		}
	}

	/// <summary>
	/// Ends the mana well follow-up by opening either the evolve popup or the next mission notice,
	/// never both.
	/// </summary>
	private void FinishManawellLevelUp(bool _NeedCanEvoPopup = false)
	{
		if(_NeedCanEvoPopup)
		{
			OpenCanEvoPopup();
		}else
		{
			OpenNextMission();
		}
	}
}
