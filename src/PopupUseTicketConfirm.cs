/**
 *	PopupUseTicketConfirm.cs
 *	@brief System.チケット使用画面
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///チケット使用画面
/// </summary>
public class PopupUseTicketConfirm : UIWindow
{
	// UI要素
	[SerializeField]
	private UILabel		m_Title;
	[SerializeField]
	private UILabel		m_TitleSub;
	/// <summary>
	/// Layout roots indexed by requirement count minus one, so index 0 is the single-item layout.
	/// UseEffect and UpdateRequireItemNum also look up fixed child paths under index 0.
	/// </summary>
	[SerializeField]
	private List<GameObject> ItemRootList;

	/// <summary>
	/// Index 0 is the normal view and index 1 the encounter view. Initialize activates exactly one
	/// of them.
	/// </summary>
	[SerializeField]
	private List<GameObject> UseViewType;

	[SerializeField]
	[HeaderAttribute("Encounter")]
	private UILabel		m_confirmTxt;
	/// <summary>
	/// During encounters, index 0 is shown for STAR requirements and index 1 for every other
	/// category.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_useItemTex;
	[SerializeField]
	private UILabel m_useNum;
	[SerializeField]
	private UILabel m_rateText;
	/// <summary>
	/// Index 0 is the minus button and index 1 the plus button. Greying one sets its sprite alpha
	/// to 0.4 and disables its collider.
	/// </summary>
	[SerializeField]
	private List<GameObject> m_plusMinusBtn;

	[SerializeField]
	private GameObject[] TutorialHelper;
	private enum TUTORIAL_HELPER
	{
		SPAWN_POINT_YES,
		SPAWN_POINT_NO,
	}

	/// <summary>
	/// Particle systems started by UseEffect handlers. WaitEffectEnd polls them until none is
	/// playing.
	/// </summary>
	private List<ParticleSystem>	m_effectAnimation = new List<ParticleSystem>();

	private int						m_stageId = 0;
	private bool					useBoost = false;
	private bool					m_usedBooster = false;
	private WorldStageMasterData	m_stageData = null;
	private bool					m_wasSuccess = false;
	private MapObject				m_mapObject = null;
	private bool					m_isLock = false;
	private GachaList				m_gachaList = null;
	/// <summary>
	/// -1 means no gacha; m_gachaList stays null unless this id exists in the master gacha lists.
	/// </summary>
	private int						m_gachaIndex = -1;
	private int						m_gachaPlayCount = 0;
	/// <summary>
	/// Counts STAR requirements whose cost is zero or less. When it is positive, WaitEffectEnd
	/// waits an extra second.
	/// </summary>
	private int						m_freeItemCount = 0;
	private System.Action			callback	= null;
	/// <summary>
	/// Multicast delegate built by SetReqItem, with one handler per non-free requirement. Each
	/// handler deducts the item locally and plays its coin animation.
	/// </summary>
	private System.Action			UseEffect	= null;

	/// <summary>
	/// Count chosen with the plus and minus buttons, kept between 1 and the lower of
	/// EncounterReqMax and EncounterItemHasNum.
	/// </summary>
	private int						EncounterItemUseNum = 0;
	private int						EncounterReqMax = 99999;
	private int						EncounterItemHasNum = 0;
	private bool					m_isPressed = false;
	private float					m_pressedTime = 0;
	/// <summary>
	/// Hold-to-repeat state: while PlusMinusAction is set, Update calls it each time m_pressedTime
	/// exceeds m_upSpeed. Update lowers m_upSpeed by ACCELERATION only while it is above MAX_SPEED.
	/// At 60 frames per second and a 0.05 s interval, the action fires every three or four frames.
	/// </summary>
	private System.Action			PlusMinusAction = null;
	private float					m_upSpeed = MAX_SPEED;
	private const float				STARTING_SPEED = 0.3f;
	private const float				MAX_SPEED = 0.05f;
	private const float				ACCELERATION = 0.025f;

	/// <summary>
	/// 必要アイテムリスト
	/// </summary>
	private List<WorldStageRequirementItem> m_reqItemList = null;
	/// <summary>
	/// Lazily cached: the list comes first from the "UseItemList" data entry, then from the quest
	/// manager for a positive stage id. A null result is not cached, so it is looked up again on
	/// the next access. m_stageData is assigned only on this fallback path, and Clear resets the
	/// cache.
	/// </summary>
	private List<WorldStageRequirementItem> RequestItemList
	{
		get
		{
			if (null != m_reqItemList)
			{
				return m_reqItemList;
			}

			//必要アイテム情報
			m_reqItemList = UIUtil.GetData<List<WorldStageRequirementItem>>(m_data, "UseItemList", null);
			if (null == m_reqItemList && m_stageId > 0)
			{
				m_stageData = masterDataManager.Instance.getWorldStageMasterData(m_stageId);
				m_reqItemList = QuestManager.Instance.GetNeedItemListForQuest(masterDataManager.Instance.worldQuestData.GetCurrentWorld(), m_stageId);
			}

			return m_reqItemList;
		}
	}

	/// <summary>
	/// Both flags are read from m_data on every access, not stored.
	/// </summary>
	private bool IsEncounter { get { return UIUtil.GetData<bool>(m_data, "Encounter", false); } }
	private bool IsRetry { get { return UIUtil.GetData<bool>(m_data, "IsRetry", false); } }

	/// <summary>
	/// Clear must run first: it empties the cached requirement list and hides every layout, so the
	/// code below reveals only the matching one.
	/// </summary>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		Clear();

		// A positive stage id selects the stage path below; zero selects the path that takes its
		// captions from data.
		m_stageId = UIUtil.GetData<int>(data, "StageId", 0);

		//ブーストを使用するか
		useBoost = UIUtil.GetData<bool>(data, "useBoost", false);

		//チケット使用成功時のコールバック
		callback = UIUtil.GetData<System.Action>(data, "SuccessCallback", null);

		m_gachaIndex = UIUtil.GetData<int>(data, "s_GachaId", -1);
		m_gachaPlayCount = UIUtil.GetData<int>(data, "playNum", 0);

		m_mapObject = UIUtil.GetData<MapObject>(data, "mapObject", null);

		if (m_gachaIndex >= 0 && masterDataManager.Instance.gachaData.gachaLists.ContainsKey(m_gachaIndex))
		{
			m_gachaList = masterDataManager.Instance.gachaData.gachaLists[m_gachaIndex];
		}

		m_TitleSub.text = string.Empty;
		// The encounter view is used only when there is exactly one requirement and the Encounter
		// flag is set; otherwise the normal view stays active.
		UIUtil.SetActive(UseViewType[0], !(null != RequestItemList && RequestItemList.Count == 1 && IsEncounter));
		UIUtil.SetActive(UseViewType[1],  (null != RequestItemList && RequestItemList.Count == 1 && IsEncounter));

		//ワールド、マルチタワーはIDから表示文言設定
		if (m_stageId > 0)
		{
			m_usedBooster = false;

			//レイアウトと各種設定
			if (null != RequestItemList &&	RequestItemList.Count > 0)	
			{
				// With three requirements this activates ItemRootList[2], so ItemRootList needs at
				// least as many entries as there are requirements.
				GameObject viewUseItemNumRoot = ItemRootList[RequestItemList.Count - 1];
				viewUseItemNumRoot.SetActive(true);

				string SmallString = string.Empty;
				for (int index = 0; index < RequestItemList.Count; ++index)
				{
					if (RequestItemList.Count == 1)
					{
						// In the single-item layout, Price sits under "Normal/"; multi-item
						// layouts have Price directly under the root.
						SmallString = "Normal/";
					}

					var useBoxForAnim = viewUseItemNumRoot.transform.FindChild("ItemUse");
					// Child names are two-digit and one-based: index 0 maps to "Use_Item_Box01"
					// and "RefillResult01".
					Transform useBoxRoot = useBoxForAnim.FindChild(string.Format("Use_Item_Box{0:D2}", index + 1));
					Transform priceRoot = viewUseItemNumRoot.transform.FindChild(SmallString + "Price");
					Transform refillResult = priceRoot.transform.FindChild(string.Format("RefillResult{0:D2}", index + 1));
					SetReqItem(RequestItemList[index], useBoxRoot, refillResult);

					if (RequestItemList.Count == 1)
					{
						//アイテム使用の確認文言を設定
						GameObject viewQuestion = viewUseItemNumRoot.transform.FindChild("Normal/Question/Label_ItemUseQuestion").gameObject;
						UILabel ViewQuestion = viewQuestion.GetComponent<UILabel>();
						// コストアイテム
						ViewQuestion.text = UIUtil.Format(UIManager.LocalizeKey("USE_TICKET_MULTIPLE_ITEM_QUESTION"));
					}
				}
			}
		}
		//ワールド、タワー以外はデータから取得
		else
		{
			// キャプション
			m_Title.text = UIUtil.GetData<string>(data, "Title", string.Empty);
			// Only this path fills the subtitle; the stage path leaves it empty.
			m_TitleSub.text = UIUtil.GetData<string>(data, "TitleSub", string.Empty);

			//レイアウトと各種設定
			if (null != RequestItemList &&	RequestItemList.Count > 0)	
			{
				GameObject viewUseItemNumRoot = ItemRootList[RequestItemList.Count - 1];
				viewUseItemNumRoot.SetActive(true);

				string SmallString = string.Empty;
				for (int index = 0; index < RequestItemList.Count; ++index)
				{
					if (RequestItemList.Count == 1)
					{
						SmallString = "Normal/";
					}

					var useBoxForAnim = viewUseItemNumRoot.transform.FindChild("ItemUse");
					Transform useBoxRoot = useBoxForAnim.FindChild(string.Format("Use_Item_Box{0:D2}", index + 1));
					Transform priceRoot = viewUseItemNumRoot.transform.FindChild(SmallString + "Price");
					Transform refillResult = priceRoot.transform.FindChild(string.Format("RefillResult{0:D2}", index + 1));
					SetReqItem(RequestItemList[index], useBoxRoot, refillResult);

					if (RequestItemList.Count == 1)
					{
						//アイテム名称を確認文言に設定
						GameObject viewQuestion = viewUseItemNumRoot.transform.FindChild("Normal/Question/Label_ItemUseQuestion").gameObject;
						UILabel ViewQuestion = viewQuestion.GetComponent<UILabel>();
						// コストアイテム
						ViewQuestion.text = UIUtil.Format(UIManager.LocalizeKey("USE_TICKET_ITEM_QUESTION"), RequestItemList[index].Name);
					}
				}
			}
		}

		//チュートリアルの場合は補助カーソル表示.
		if (true == TutorialManager.isDispExpQuestTuto && 
		    null != m_stageData && 
		    StageMasterData.STAGE_TYPE.TUTORIAL == m_stageData.Type)
		{
			// Runs only when m_stageData was loaded, which happens on the RequestItemList fallback
			// path.
			SetTutorialCursol();
		}
	}

	/// <summary>
	/// Resets per-show state (requirement cache, consumption handlers, effect list, free count) and
	/// hides all layouts, item textures and plus/minus buttons.
	/// </summary>
	private void Clear()
	{
		m_reqItemList = null;
		UseEffect = null;
		m_effectAnimation.Clear();
		m_freeItemCount = 0;

		foreach(GameObject itemNumObj in ItemRootList)
		{
			if(itemNumObj != null)
			{
				itemNumObj.SetActive(false);
			}
		}

		UIUtil.SetActive(UseViewType[0], true);
		UIUtil.SetActive(UseViewType[1], false);

		foreach(GameObject itemtexObj in m_useItemTex)
		{
			UIUtil.SetActive(itemtexObj, false);
		}

		foreach (GameObject btnObj in m_plusMinusBtn)
		{
			UIUtil.SetActive(btnObj, false);
		}
	}

	/// <summary>
	/// チュートリアルカーソル表示.
	/// </summary>
	private void SetTutorialCursol()
	{
		// TutorialOverlayのマネージャ取得
		GameObject tutorialOverlayUI = UIManager.ShowOverlay("TutorialOverlay");
		// The cursor is shown only when the overlay carries a TutorialOverlayManager.
		TutorialOverlayManager tm = tutorialOverlayUI.GetComponent<TutorialOverlayManager>();
		if (null != tm)
		{
			// カーソルはいずれも同じ高さなので、同じ場所に固定で表示するような感じにする.
			Vector3 targetPos = TutorialHelper[(int)TUTORIAL_HELPER.SPAWN_POINT_YES].transform.localPosition;

			// 表示
			tm.ShowCursor(targetPos);
		}
	}

	/// <summary>
	/// 必要アイテムの情報を表示にセットします
	/// </summary>
	private void SetReqItem(WorldStageRequirementItem reqItem, Transform parent, Transform refillResult)
	{
		// This starts as the full cost. For non-STAR encounter items it is replaced by 1 below, so
		// labels and the consumption amount begin at one unit.
		int totalReqNum = reqItem.ReqNum;
		if (IsEncounter)
		{
			// コストの数量
			UIUtil.SetText(m_useNum, totalReqNum.ToString());
			// コストアイテム
			UIUtil.SetText(m_confirmTxt, string.Format(UIManager.LocalizeKey("USE_TICKET_ITEM_QUESTION"), reqItem.Name));
			// Encounter開放率
			UIUtil.SetText(m_rateText, string.Format(UIManager.LocalizeKey("ENCOUNTER_UNLOCK_RAETE", "{0}"), reqItem.AvailableRate));
			// Encounterアイテムタイプ
			int useTicketIndex = (ItemMaterialCategory.STAR == reqItem.Category) ? 0 : 1;
			UIUtil.SetActive(m_useItemTex[useTicketIndex], true);

			// 使用最大数は必要リストの数まで
			EncounterReqMax = reqItem.ReqNum;

			// 使用ボタン
			if (useTicketIndex > 0)
			{
				// 初期値が1、最低が1
				EncounterItemUseNum = 1;
				// Also sets the starting value that UpdateRequireItemNum stores below.
				totalReqNum = EncounterItemUseNum;
				EncounterItemHasNum = reqItem.HasNum;
				UIUtil.SetText(m_useNum, EncounterItemUseNum.ToString());
				foreach(GameObject go in m_plusMinusBtn)
				{
					UIUtil.SetActive(go, true);
				}
				// テクスチャ設定
				AssetManager.SetItemTexture(reqItem.ItemId, m_useItemTex[useTicketIndex].GetComponent<UITexture>());
			}
			else
			{
				// クリスタル開放率設定
				UIUtil.SetText(m_rateText, string.Format(UIManager.LocalizeKey("ENCOUNTER_UNLOCK_RAETE", "{0}"), 100));
			}

			//アイテムを全てセットしてしまっていた場合(プラスが押された場合)
			//プラスボタンをグレーにしてしまう
			if(EncounterItemUseNum >= EncounterReqMax || EncounterItemUseNum >= EncounterItemHasNum)
			{
				UISprite sprite = m_plusMinusBtn[1].GetComponent<UISprite>();
				if(sprite != null)
				{
					sprite.color = new Color(1,1,1,0.4f);
					sprite.collider.enabled = false;
				}
			}

			//マイナスボタンは1以下にはしない。
			UISprite plusSprite = m_plusMinusBtn[0].GetComponent<UISprite>();
			if(EncounterItemUseNum <= 1 && plusSprite != null)
			{
				plusSprite.color = new Color(1,1,1,0.4f);
				plusSprite.collider.enabled = false;
			}
		}
		// Each child name used below must exist under parent or refillResult; FindChild returns
		// null for a missing name, and the following member access then throws.
		Transform itemBg = parent.FindChild("Item_bg");
		Transform possessionBg = parent.FindChild("Possession_Bg");
		Transform movingCoin = parent.FindChild("MovingCoin");
		// The moving coin stays hidden until this item's UseEffect handler activates it.
		movingCoin.gameObject.SetActive(false);
		Transform movingObject = movingCoin.FindChild("MovingObject");

		UILabel itemName = parent.FindChild("ITEM_NAME").gameObject.GetComponent<UILabel>();
		UILabel itemNum = possessionBg.FindChild("ItemNum").gameObject.GetComponent<UILabel>();
		UILabel refillResultNum = refillResult.FindChild("CrystalNum").gameObject.GetComponent<UILabel>();
		UILabel movingCoinNum = movingObject.FindChild("ItemNum").gameObject.GetComponent<UILabel>();

		// All three lists hold four textures in the same order: moving object, item background,
		// possession box, refill result. The category switch activates exactly one list.
		List<GameObject> itemTexList = new List<GameObject>() { movingObject.FindChild("item1").gameObject, itemBg.FindChild("item2").gameObject, possessionBg.FindChild("item3").gameObject, refillResult.FindChild("item1").gameObject };
		List<GameObject> manaTexList = new List<GameObject>() { movingObject.FindChild("mana_texture1").gameObject, itemBg.FindChild("mana_texture2").gameObject, possessionBg.FindChild("mana_texture").gameObject, refillResult.FindChild("mana_texture").gameObject };
		List<GameObject> crystalTexList = new List<GameObject>() { movingObject.FindChild("crystal_texture1").gameObject, itemBg.FindChild("crystal_texture2").gameObject, possessionBg.FindChild("crystal_texture").gameObject, refillResult.FindChild("crystal_texture").gameObject };

		Animation anim = movingCoin.gameObject.GetComponent<Animation>();
		ParticleSystem effect = movingCoin.FindChild("CoinEffect").gameObject.GetComponent<ParticleSystem>();

		itemName.text = reqItem.Name;
		// "n0" adds group separators, so 12345 is shown as "12,345" in an English culture.
		refillResultNum.text = totalReqNum.ToString("n0");
		movingCoinNum.text = string.Empty;
		itemNum.text = reqItem.HasNumString;
		// This stores totalReqNum as the current required number. It runs once per requirement, so
		// the last item's value remains; only single-item layouts read it back.
		UpdateRequireItemNum(totalReqNum);

		bool isFreeItem = false;
		switch (reqItem.Category)
		{
		case ItemMaterialCategory.GAME_MONEY:
			foreach(GameObject tex in itemTexList) tex.SetActive(false);
			foreach(GameObject tex in manaTexList) tex.SetActive(true );
			foreach(GameObject tex in crystalTexList) tex.SetActive(false);
			break;
		case ItemMaterialCategory.STAR:
			foreach(GameObject tex in itemTexList) tex.SetActive(false);
			foreach(GameObject tex in manaTexList) tex.SetActive(false);
			foreach(GameObject tex in crystalTexList) tex.SetActive(true );
			// A STAR cost of zero or less turns the refill number green and counts as free, so no
			// consumption handler is added.
			if (totalReqNum <= 0)
			{
				refillResultNum.color = new Color (0.58f, 0.9f, 0f, 1f);
				isFreeItem = true;
			}
			break;
		default:
			foreach(GameObject tex in itemTexList)
			{
				UserItemData.SetItemTexture(reqItem.ItemId, tex.GetComponent<UITexture>());
				tex.SetActive(true );
			}
			foreach(GameObject tex in manaTexList) tex.SetActive(false);
			foreach(GameObject tex in crystalTexList) tex.SetActive(false);
			break;
		}

		if (isFreeItem)
		{
			++m_freeItemCount;
		}
		else
		{
			// 必要な分移動
			UseEffect += delegate()
			{
				// どのアイテムから消費するか算出する
				int requiredNumber = (RequestItemList.Count > 1) ? totalReqNum : GetCurrentRequiredNumber();   // このクエストで必要なこのアイテムの数
				int oldDisplayedNumber;

				switch (reqItem.Category)
				{
				case ItemMaterialCategory.GAME_MONEY:
					oldDisplayedNumber = masterDataManager.Instance.userDataInfo.Gamemoney;
					masterDataManager.Instance.userDataInfo.Gamemoney -= requiredNumber;
					break;
				case ItemMaterialCategory.STAR:
					oldDisplayedNumber = masterDataManager.Instance.userDataInfo.StarPiece;
					masterDataManager.Instance.userDataInfo.StarPiece -= requiredNumber;
					break;
				default:
					// Items in other categories are only counted for display; userDataInfo is not
					// changed here.
					oldDisplayedNumber = masterDataManager.Instance.userDataInfo.GetItemCount(reqItem.ItemId);
					break;
				}

				// For example, with 3000 game money and a cost of 500, this shows "2,500" and the
				// moving label shows "-500".
				itemNum.text = (oldDisplayedNumber - requiredNumber).ToString("n0");
				// The moving label is looked up under ItemRootList[0]'s first use box.
				UIUtil.SetText((ItemRootList[0].transform.FindChild("ItemUse/Use_Item_Box01/MovingCoin/MovingObject/ItemNum")).gameObject, (-requiredNumber).ToString("n0"));

				movingCoin.gameObject.SetActive(true);
				anim.Play();
				// Stop and Clear before Play restart the particles from an empty state.
				effect.Stop();
				effect.Clear();
				effect.Play();
				// Registers the effect so WaitEffectEnd can wait for it to finish.
				m_effectAnimation.Add(effect);
			};
		}
	}

	// OKボタン
	public void OnOK()
	{
		// Taps are ignored while DataAgent's temporary block is on or this popup is already
		// locked.
		if (DataAgent.Instance.TemporaryBlock)
		{
			return;
		}

		if (m_isLock)
		{
			return;
		}
		// Stage quests start at once through GoQuest. Other uses lock the popup and finish in
		// WaitEffectEnd.
		if (m_stageId > 0)
		{
			// チュートリアルだったらエフェクトの影響でエラーが出ることがあるので
			if (TutorialManager.isDispExpQuestTuto && null != m_stageData && StageMasterData.STAGE_TYPE.TUTORIAL == m_stageData.Type)
			{
				// Clearing the tutorial flag here also lifts Hide's tutorial guard and stops
				// OnFinal's later checks from depending on it.
				TutorialManager.isDispExpQuestTuto = false;
			}
			if (DataAgent.Instance.IsLifeRequire(m_stageId)
				&& DataAgent.Instance.Life < DataAgent.Instance.MaxLife)
			{
				GoQuest();
			}
			else
			{
				GoQuest();
			}
		}
		else
		{
			// エンカウント等の使用チケット数を返す方法が無いので、コールバック時にディクショナリの値を元に各機能で再取得
			m_isLock = true;
			StartCoroutine(WaitEffectEnd());
		}
	}

	/// <summary>
	/// クエストを開始する
	/// </summary>
	private void GoQuest()
	{
		// Consumption runs first, so currency is already deducted locally when the start request
		// goes out. CBError adds it back if the start fails.
		if (null != UseEffect)
		{
			UseEffect();
		}

		if (null != callback)
		{
			// When a success callback was supplied, the caller handles the start and no quest
			// request is sent from here.
			callback();
		}
		else
		{
			// リトライ時の開始SEを分岐するためゲームマネージャーから開始する前にフラグを設定しておく. 
			GameManager.instance.TryAgain = IsRetry;

			//開始のリクエスト
			if (useBoost)
			{
				// The booster price is deducted locally only if affordable. m_usedBooster records
				// the deduction so CBError refunds only what was actually taken.
				ConstantNumberTable.ConstantNumberData boosterPrice = MasterDataAssets.GetConstantNumber("BOOSTER_MANA");
				if (boosterPrice != null &&
					masterDataManager.Instance.userDataInfo.Gamemoney >= boosterPrice.Value)
				{
					m_usedBooster = true;
					masterDataManager.Instance.userDataInfo.Gamemoney -= boosterPrice.Value;
				}
				// This request is sent whether or not the local booster deduction happened.
				QuestManager.Instance.QuestStartWithBooster(1, CBSuccess, CBError);
			}
			else
			{
				QuestManager.Instance.QuestStartWithCB(CBSuccess, CBError);
			}
		}
	}

	/// <summary>
	/// クエスト開始成功
	/// </summary>
	public void CBSuccess()
	{
		// タワー
		if (UIManager.CurrentScreen().GetType() == typeof(ScreenTowerMap))
		{
			// 移動ルートの設定
			TowerMapDataManager.Instance.SetLastPathAndProgress(m_stageId);

			if (null != m_mapObject)
			{
				// 現在地と今後表示するべき地点を算出しておく
				TowerMapDataManager.Instance.SetLastPathAndProgress(m_mapObject);
			}
		}


		// Read by OnFinal to store world map progress once the window finishes.
		m_wasSuccess = true;

		// クエスト開始時SE再生.
		GameSoundManager.Instance.playBGM (GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST);

		//戦闘画面へ遷移
		Dictionary<string, object> changeScreenData = new Dictionary<string, object>();
		changeScreenData.Add("transitionType", UITransitionComponent.TRANSITION_TYPE.SOLO_BATTLE);
		changeScreenData.Add("minWaitTime", masterDataManager.Instance.BATTLE_LOAD_WAIT_TIME);

		UIManager.ChangeScreen("ScreenBattle", changeScreenData, "FadeImage", true);
	}

	/// <summary>
	/// クエスト開始失敗
	/// </summary>
	public void CBError(APIAccessCallbackArgument _arg)
	{
		// Refunds the booster, then adds ReqNum back for each GAME_MONEY and STAR requirement.
		// Other categories were never deducted, so they are skipped.
		if (useBoost && m_usedBooster)
		{
			ConstantNumberTable.ConstantNumberData boosterPrice = MasterDataAssets.GetConstantNumber("BOOSTER_MANA");
			if (boosterPrice != null)
			{
				masterDataManager.Instance.userDataInfo.Gamemoney += boosterPrice.Value;
			}
		}

		// クエスト開始出来なかったので減算したアイテムを戻す
		foreach (WorldStageRequirementItem reqItem in RequestItemList)
		{
			switch (reqItem.Category)
			{
			case ItemMaterialCategory.GAME_MONEY:
				masterDataManager.Instance.userDataInfo.Gamemoney += reqItem.ReqNum;
				break;
			case ItemMaterialCategory.STAR:
				masterDataManager.Instance.userDataInfo.StarPiece += reqItem.ReqNum;
				break;
			default:
				break;
			}
		}
		// The lock must be cleared before Hide, because Hide returns early while locked.
		m_isLock = false;
		Hide();
	}

	// キャンセルボタン
	public void OnCancel()
	{
		// Cancel is ignored while a start or gacha is in progress.
		if (m_isLock)
		{
			return;
		}

		Hide();
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public override void Hide()
	{
		// クエスト開始フラグが立っている時は抜ける
		if (m_isLock)
		{
			// Hide does nothing while locked, so every path that sets the lock must clear it
			// before hiding.
			return;
		}

		// チュートリアルは戻るボタン無効.
		if (TutorialManager.isDispExpQuestTuto
			&& null != m_stageData 
		    && StageMasterData.STAGE_TYPE.TUTORIAL == m_stageData.Type
		    )
		{
			// During the tutorial the popup cannot be closed until OnOK clears the tutorial flag.
			return;
		}

		base.Hide ();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void OnFinal()
	{
		// Runs the base finalisation first, then records map progress only after a successful
		// quest start.
		base.OnFinal();

		// 移動ルートの設定
		if ( m_wasSuccess )
		{
			if (null != m_stageData && StageMasterData.STAGE_TYPE.TUTORIAL == m_stageData.Type)
			{
				// Tutorial stages store -1, -1 instead of the stage id.
				WorldMapDataManager.Instance.SetLastPathAndProgress(-1, -1);   // チュートリアルの場合
			}
			else
			{
				WorldMapDataManager.Instance.SetLastPathAndProgress(m_stageId);
			}
		}
	}

	/// <summary>
	/// エフェクトが終了したらフラグを解除して処理を終える
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitEffectEnd()
	{
		// Runs consumption, then counts registered effects. With no effects the polling loop is
		// skipped entirely.
		if (null != UseEffect)
		{
			UseEffect();
		}

		int playingCount = m_effectAnimation.Count;
		if (0 < m_freeItemCount)
		{
			// 少し間をおく
			yield return new WaitForSeconds(1f);
		}

		while (0 < playingCount)
		{
			playingCount = 0;
			// The count is reset and rebuilt after each frame until every registered particle
			// system has stopped.
			yield return new WaitForEndOfFrame();
			foreach (ParticleSystem anim in m_effectAnimation)
			{
				if (anim.isPlaying)
				{
					++playingCount;
				}
			}
		}

		// アイテムを使用した数を渡す
		AddToReturnData("Response", "success");
		AddToReturnData("UseItemNum", EncounterItemUseNum);

		bool gachaWaiting = false;
		// ガチャのタイトルから呼ばれた場合
		if (null != m_gachaList)
		{
			gachaWaiting = true;
			OnRunGacha();
		}
		// ガチャからの応答を待つ
		while (gachaWaiting)
		{
			playingCount = 0;
			yield return new WaitForEndOfFrame();
		}

		// The success callback runs before the popup unlocks and hides.
		if (null != callback)
		{
			callback();
		}
		m_isLock = false;
		Hide();
	}

	/// <summary>
	/// Builds the gacha request. The cost is Price times m_gachaPlayCount, so a price of 300 with
	/// 10 plays gives 3000.
	/// </summary>
	public void OnRunGacha()
	{
		APIAccessParameter arg = new APIAccessParameter();

		// setup arguments
		arg.m_nGachaId = m_gachaList.GachaThemeId;
		arg.m_cost = m_gachaList.Price * m_gachaPlayCount;
		if (m_data.ContainsKey("playNum"))
		{
			// This cast needs the "playNum" entry to be an int.
			arg.m_nGachaPlayNum = (int)m_data["playNum"];
		}
		else
		{
			arg.m_nGachaPlayNum = 1;
		}
		arg.m_bFree = false;
		arg.m_naCampaignList = m_gachaList.campaignIds;

		// The && short-circuits, so "isFree" is read only for the 3000-mana theme, and it must
		// then be present and a bool.
		if (arg.m_nGachaId == GachaData.GACHA_THEMA_ID_3000MANA && (bool)m_data["isFree"])
		{
			arg.m_nGachaId = GachaData.GACHA_THEMA_ID_FREE;
			arg.m_nGachaPlayNum = 1;
			arg.m_bFree = true;
		}

		// カスタムパラメータ
		arg.m_parameterDictionary = new Dictionary<string, object>();
		if (m_gachaList.IsSetting(GachaList.GachaSettings.IS_STEPUP_GACHA))
		{
			// ステップアップガチャ
			arg.m_parameterDictionary.Add("isStepupGacha", true);
		}

		//ユーザーの当たったカードを保存するタイプ
		arg.m_nBindType = 0;

		// 区切り文字列以外が入らないようにしてください.
		LocalQuestMgr.Add_OtherSaveData("GachaThemeId", m_gachaIndex);
		// The theme id and the GachaResult entry are saved locally before the request is sent.
		LocalQuestMgr.Add_OtherSaveData("GachaResult", "Resume", true);
		LocalQuestMgr.Save_OhterFileData();

		// API call
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_PLAY, this, "gachaPlaySuccess", "gachaPlayError", arg, false);
	}

	/// <summary>
	/// Moves to the gacha machine screen. The "Price" entry passes Price10, not Price.
	/// </summary>
	private void gachaPlaySuccess()
	{
		// ガチャマシン画面への遷移情報を作成
		Dictionary<string, object> screenData = new Dictionary<string, object>();
		screenData.Add("GachaIndex", m_gachaIndex);
		screenData.Add("playNum", m_gachaPlayCount);
		screenData.Add("CallBy", "GACHACONFIRM");
		screenData.Add("GachaList", m_gachaList);
		screenData.Add("Price", m_gachaList.Price10);

		UIManager.ChangeScreen("ScreenGachaMachine", screenData, null, true);
	}

	/// <summary>
	/// If the gacha data is flagged for reload, this deletes the saved gacha files and requests the
	/// information list under a spinner; otherwise it unlocks and closes.
	/// </summary>
	private void gachaPlayError()
	{
		// データのリロードフラグが立っていたら再リクエスト
		if (masterDataManager.Instance.gachaData.isDataReload)
		{
			// 送ったパラメータ
			LocalQuestMgr.DeleteOtherDataFile();
			// 返答のパラメータ
			LocalQuestMgr.DeleteFileByName("GachaResult");

			UIManager.ShowOverlay("SpinnerBottomLeft");
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_INFORMATION_LIST, this, "ReloadSuccess", "ReloadError");
		}
		else
		{
			// 使用チケット数を削る方法が無いので、閉じる
			m_isLock = false;
			Hide();
		}
	}

	/// <summary>
	/// Needs an "ErrorCB" entry in m_data holding an Action; the cast fails otherwise.
	/// </summary>
	private void ReloadSuccess()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		// 呼び出し元のエラーコールバック
		((Action)m_data["ErrorCB"])();
		m_isLock = false;
		Hide();
	}

	private void ReloadError()
	{
		UIManager.CloseOverlay("SpinnerBottomLeft");
		m_isLock = false;
		Hide();
	}

	/// <summary>
	/// A tap only clears hold state; counting happens only through the hold repeat in Update.
	/// </summary>
	public void OnTapPlus()
	{
		if (m_isLock)
		{
			return;
		}
		m_isPressed = false;
		m_pressedTime = 0;
		PlusMinusAction = null;
	}

	public void OnTapMinus()
	{
		if (m_isLock)
		{
			return;
		}
		m_isPressed = false;
		m_pressedTime = 0;
		PlusMinusAction = null;
	}

	/// <summary>
	/// Starts a hold that repeats OnAddItem from Update. A second press is ignored until a tap or
	/// release clears m_isPressed.
	/// </summary>
	public void OnOnPressPlus()
	{
		if (m_isLock)
		{
			return;
		}

		if(m_isPressed)
		{
			return;
		}
		m_isPressed = true;
		m_pressedTime = 0;
		PlusMinusAction = OnAddItem;
	}

	public void OnOnPressMinus()
	{
		if (m_isLock)
		{
			return;
		}

		if(m_isPressed)
		{
			return;
		}
		m_isPressed = true;
		m_pressedTime = 0;
		PlusMinusAction = OnMinusItem;
	}

	/// <summary>
	/// Adds one while under both caps and re-enables minus above 1. With ReqMax 10 and HasNum 4,
	/// the fourth step greys the plus button.
	/// </summary>
	void OnAddItem()
	{
		if(EncounterItemUseNum < EncounterReqMax
		   && EncounterItemUseNum < EncounterItemHasNum)
		{
			EncounterItemUseNum++;
			UIUtil.SetText(m_useNum, EncounterItemUseNum.ToString());
			SetEncounterOpenRate(EncounterItemUseNum);

			//操作可能になるのでマイナスボタンを押せるようにする
			if(EncounterItemUseNum > 1)
			{
				UISprite sprite = m_plusMinusBtn[0].GetComponent<UISprite>();
				if(sprite != null)
				{
					sprite.color = Color.white;
					sprite.collider.enabled = true;
				}
			}
		}

		//上限に達したか判定
		if(EncounterItemUseNum >= EncounterReqMax
		   || EncounterItemUseNum >= EncounterItemHasNum)
		{
			//アイテムを全てセットしてしまっていた場合
			//プラスボタンをグレーにしてしまう
			UISprite sprite = m_plusMinusBtn[1].GetComponent<UISprite>();
			if(sprite != null)
			{
				sprite.color = new Color(1,1,1,0.4f);
				sprite.collider.enabled = false;
			}

			return;
		}
	}

	/// <summary>
	/// Subtracts one down to a floor of 1. Plus is re-enabled whenever the count is below
	/// EncounterReqMax, without checking EncounterItemHasNum.
	/// </summary>
	void OnMinusItem()
	{
		if(EncounterItemUseNum > 1)
		{
			EncounterItemUseNum --;
			UIUtil.SetText(m_useNum, EncounterItemUseNum.ToString());
			SetEncounterOpenRate(EncounterItemUseNum);

			//プラスボタンが使用になる可能性があるので使えるようにしておく
			if(EncounterItemUseNum < EncounterReqMax)
			{
				UISprite sprite = m_plusMinusBtn[1].GetComponent<UISprite>();
				if(sprite != null)
				{
					sprite.color = Color.white;
					sprite.collider.enabled = true;
				}
			}
		}

		//1以下にはできないようにしておく
		UISprite minussprite = m_plusMinusBtn[0].GetComponent<UISprite>();
		if(EncounterItemUseNum <= 1)
		{
			if(minussprite != null)
			{
				minussprite.color = new Color(1,1,1,0.4f);
				minussprite.collider.enabled = false;
			}

			return;
		}
	}

	/// <summary>
	/// Commits the held count through UpdateRequireItemNum, which is where single-item UseEffect
	/// handlers read their amount.
	/// </summary>
	public void OnReleaseBtn()
	{
		m_isPressed = false;
		PlusMinusAction = null;
		UpdateRequireItemNum(EncounterItemUseNum);
	}

	/// <summary>
	/// Drives hold-to-repeat: time accumulates every frame, and the action fires each time it
	/// passes m_upSpeed.
	/// </summary>
	void Update()
	{
		if(PlusMinusAction != null)
		{
			m_pressedTime += Time.deltaTime;
			if(m_pressedTime > m_upSpeed)
			{
				m_pressedTime = 0;
				if (m_upSpeed > MAX_SPEED)
				{
					m_upSpeed -= ACCELERATION;
				}
				PlusMinusAction();
			}
		}
	}

	/// <summary>
	/// Ecount用のカウントを設定
	/// </summary>
	/// <param name="itemNun"></param>
	private void SetEncounterOpenRate(int itemNun)
	{
		// Uses float division, then floor: 1 of 3 gives 33.33, shown as 33.
		decimal countNum  = System.Math.Floor((decimal)((float)itemNun / (float)EncounterReqMax * 100));
		UIUtil.SetText(m_rateText, string.Format(UIManager.LocalizeKey("ENCOUNTER_UNLOCK_RAETE", "{0}"), ((int)countNum).ToString()));
	}

	/// <summary>
	/// 必要な数を更新
	/// </summary>
	/// <param name="reqNum"></param>
	private void UpdateRequireItemNum(int reqNum)
	{
		// The value is stored before the null check, so GetCurrentRequiredNumber reflects it even
		// without a requirement list. Only single-item layouts update labels; two or more
		// requirements change nothing here.
		currentRequiredNumber = reqNum;
		if (null == RequestItemList) { return; }

		int itemCount = RequestItemList.Count;

		switch (itemCount)
		{
		case 1:
		{
			if(IsEncounter)
			{
				// Encounter views show the count in the possession box and recompute the unlock
				// rate.
				UIUtil.SetText(ItemRootList[0].transform.FindChild("Encounter/Possession_Bg/ItemNum").gameObject, reqNum.ToString("n0"));
				SetEncounterOpenRate(reqNum);
			}
			else
			{
				UIUtil.SetText(ItemRootList[0].transform.FindChild("Normal/Price/RefillResult01/CrystalNum").gameObject, reqNum.ToString("n0"));
			}
		}
		break;
		case 2:
		case 3:
		default:
			break;
		}
	}

	/// <summary>
	/// Starts at 1 and is overwritten by every UpdateRequireItemNum call.
	/// </summary>
	private int currentRequiredNumber = 1;
	private int GetCurrentRequiredNumber()
	{
		return currentRequiredNumber;
	}
}
