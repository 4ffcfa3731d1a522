/*
 * Shows a confirmation popup that exchanges cost assets for a prize, lets the player choose how
 * many exchanges to make, sends the exchange request and then plays the reward animations before
 * hiding itself. Initialize reads the caller's data and builds the prize icon, then hands off to
 * BuildUI. BuildUI fills the cost rows, works out the maximum exchange count and sets up the plus
 * and minus buttons, and UpdateConsumeAmount keeps the cost labels in step with the chosen count.
 * Trade sends the request; SuccessTrade queues the received assets by category and starts
 * ItemGetAnimation, which ends in RanAnimation, and that chains the per-category animations until
 * Hide. The isLock flag is shared by ShowDetail, Trade, OnPlusCount, OnMinusCount, OnClose and
 * OnBack, so they do nothing while a request or detail modal is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 交換確認
public class PopupTradeConfirm : UIWindow
{
    const int NEED_ASSET_MAX = 5;
    /// <summary>
    /// Hold-to-repeat timing in seconds: the first repeat fires after STARTING_SPEED, and each
    /// repeat shortens the interval by ACCELERATION while it is still above MAX_SPEED, e.g. 0.3 s,
    /// then 0.275 s, then 0.25 s.
    /// </summary>
    const float STARTING_SPEED = 0.3f;
    const float MAX_SPEED = 0.05f;
    const float ACCELERATION = 0.025f;

    /// <summary>
    /// Caller-supplied exchange kind; the only check on it is in SuccessTrade, for the value 4, to
    /// reset a PlayerPrefs flag.
    /// </summary>
    int m_exchangeType = 1;

    [SerializeField] UILabel	m_exchangeCountLbl;		// 取引数
	[SerializeField] UILabel	m_limitCountLbl;		// 期間中の交換上限
	[SerializeField] GameObject	m_itemBox;				// 交換品BOX

	[SerializeField] GameObject	ConfirmBox;				// 交換BOX
	[SerializeField] GameObject	m_soulCoutionObject;	// 魂注意

	[SerializeField] GameObject m_detailBtn;			// 「その他 x種類を獲得できます！」が含まれたドロップアイテムボタン
	[SerializeField] GameObject	m_wrapSingle;
	[SerializeField] GameObject[] m_needIconPosSingle;	// 必要品アイテム
	[SerializeField] UILabel m_needCountSingle;			// 消費数
	[SerializeField] UILabel m_needHaveSingle;				// 所持数
	[SerializeField] GameObject m_wrapMultiple;
	[SerializeField] GameObject[] m_needWrapList;			// 交換アイテムラップリスト
	[SerializeField] GameObject[] m_needIconPosList;		// 必要品アイテム
	[SerializeField] UILabel[] m_needCountList;				// 消費数
	[SerializeField] UILabel[] m_needHaveList;				// 所持数

	[SerializeField] GameObject m_ButtonYes;			// 決定ボタン
	[SerializeField] GameObject m_ButtonNo;				// 戻るボタン

	ExchangeRewardData m_exchangeData = null;

    [SerializeField] UISprite m_plusCountButton;
    [SerializeField] UISprite m_minusCountButton;

    int m_exchangeCount = 1;
    /// <summary>
    /// Upper bound for m_exchangeCount. BuildUI lowers it to the smallest per-cost-asset limit; it
    /// starts at int.MaxValue so the first limit always replaces it.
    /// </summary>
    int m_exchangeMaxCount = int.MaxValue;
    /// <summary>
    /// Tint for a disabled count button; its 0.4 alpha dims the sprite, while the collider is
    /// switched off separately.
    /// </summary>
    Color m_offColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);

	/// <summary>
	/// Per-exchange amount of each cost asset, in needAssetGroup order, so index i matches
	/// m_needCountList[i]; UpdateConsumeAmount multiplies these by the count.
	/// </summary>
	List<int> m_needNumList = new List<int>();

    /// <summary>
    /// Rewards from a successful trade, queued by asset category (monster, material, item) and
    /// drained one modal at a time by the animation chain.
    /// </summary>
    Dictionary<int, Queue<AssetData>> m_assetData = new Dictionary<int, Queue<AssetData>>();

    /// <summary>
    /// A value of 0 or more sends the trade through the special-gacha exchange API instead of the
    /// normal one.
    /// </summary>
    int m_spGachaThemeId = -1;		// 特別召喚テーマID

	// 魂氣交換を行ったか
	public ExtraRewardOverall exchangeExtraRewardOverall = null;

    DropItem m_dropItem = null;			// アイテムデータ（交換される物）

    /// <summary>
    /// Used as the owned count for SUMMON_POINT cost assets in place of AssetData.GetHaveCount; it
    /// stays -1 when the caller does not pass it.
    /// </summary>
    int m_spHaveCount = -1;				// 特別召喚ポイント所持数

    /// <summary>
    /// Long-press state read each frame by Update: m_fluctuationParam picks the direction (0 plus,
    /// 1 minus), m_pressedTime collects time since the last step and m_upSpeed is the current
    /// repeat interval.
    /// </summary>
    bool m_isPressed = false;
    int m_fluctuationParam = 0;
    float m_upSpeed = STARTING_SPEED;
    float m_pressedTime = 0.0f;
    /// <summary>
    /// Set while a trade request or detail modal is pending; the button handlers return early while
    /// it is true.
    /// </summary>
    bool isLock;
	bool m_isTutorial;

    /// <summary>
    /// Reads the caller's dictionary, builds the prize icon and then the cost rows; without
    /// ExchangeRewardData only Clear runs and nothing else is built.
    /// </summary>
    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        if (null != data)
        {
			m_exchangeType = GetData<int>("ExchangeType", 1);
            m_exchangeData = GetData<ExchangeRewardData>("ExchangeRewardData", null);
            m_spGachaThemeId = GetData<int>("SpGachaThemeId", -1);
            m_spHaveCount = GetData<int>("SpHaveCount", -1);
			// Tutorial mode disables the back button here and also makes OnBack do nothing.
			m_isTutorial = UIUtil.GetData<bool>( data, "isTuto", false );
			UIUtil.SetDisableButtonWithLabel( m_ButtonNo, m_isTutorial, m_isTutorial , 0.6f, false );
        }

		// Clear runs before the null check, so the confirm box and soul caution start hidden in
		// every case.
		Clear();
		if (null == m_exchangeData)
			return;

        Dictionary<string, object> dropItemBasDic = new Dictionary<string, object>();
		// 各種奥義書の場合に表示を切りかえるため初期値はNONEからにしてます
		if( null != m_exchangeData.iconAssetData )
		{
			// An explicit icon asset takes priority: it is shown without text and, from the check
			// below, gets a tap action that opens the prize list.
			m_dropItem = new DropItem(m_exchangeData.iconAssetData.AssetCategoryId, m_exchangeData.iconAssetData.AssetValue, string.Empty, DropItem.ITEM_STATE.NONE );
			dropItemBasDic.Add( "IsUseText", false );
		}
		else if ( 1 < m_exchangeData.prizeAssetGroup.Count ) 
		{
			// Several prizes are shown as one pack item whose ID comes from the
			// DEFAULT_PACK_ITEM_ID constant, with 1 passed as the default.
			int itemId = UIUtil.GetConstantNumber( "DEFAULT_PACK_ITEM_ID", 1 );
			m_dropItem = new DropItem( AssetData.CATEGORY.ITEM, itemId, string.Empty, DropItem.ITEM_STATE.NONE );
			dropItemBasDic.Add( "IsUseText", false );
		}
		else
		{
			// A single prize shows its own asset with its quantity and text.
			m_dropItem = new DropItem( m_exchangeData.prizeAssetGroup[0].AssetCategoryId, m_exchangeData.prizeAssetGroup[0].AssetValue, string.Empty, DropItem.ITEM_STATE.NONE );
			m_dropItem.Num = m_exchangeData.prizeAssetGroup[0].AssetNum;
			dropItemBasDic.Add( "IsUseText", true);
		}

		if (null != m_dropItem)
        {
            dropItemBasDic.Add("DropItem", m_dropItem);
			// The tap action opening OnPrizeDetail is added only for several prizes or an icon
			// asset; a plain single prize gets none.
			if( 1 < m_exchangeData.prizeAssetGroup.Count || null != m_exchangeData.iconAssetData )
			{
                dropItemBasDic.Add("onTap", new System.Action(delegate () { OnPrizeDetail(); }));
			}
            UIBase dropItemObjectUI = UIManager.LoadCommonWidget("DropItemObject", dropItemBasDic, m_itemBox.transform);
			DropItemObject dropItemObject = dropItemObjectUI.transform.GetComponent<DropItemObject>();

            if (null != dropItemObject)
            {
                dropItemObject.setTouchenabled(true);
            }
        }

		// Reset on each open; SuccessTrade fills it again from the response.
		exchangeExtraRewardOverall = null;

        BuildUI();
    }

    /// <summary>
    /// Drives hold-to-repeat. While a count button is held, each time the accumulated time passes
    /// the interval it steps the count once and shortens the interval, so holding speeds up from
    /// one step per 0.3 s toward one per 0.05 s.
    /// </summary>
    void Update()
    {
        if (m_isPressed)
        {
            m_pressedTime += Time.deltaTime;

            if (m_pressedTime > m_upSpeed)
            {
                m_pressedTime = 0.0f;

                if (m_upSpeed > MAX_SPEED)
                    m_upSpeed -= ACCELERATION;

                if (m_fluctuationParam == 0)
                    OnPlusCount();
                else if (m_fluctuationParam == 1)
                    OnMinusCount();
            }
        }
    }

    /// <summary>
    /// Hides the confirm box and the soul caution; BuildUI may turn the caution back on.
    /// </summary>
    void Clear()
    {
		ConfirmBox.SetActive( false );
		m_soulCoutionObject.SetActive(false);
    }

    /// <summary>
    /// Fills the cost section either with one row per cost asset (m_wrapMultiple) or with the
    /// single layout (m_wrapSingle). In both cases it works out m_exchangeMaxCount and the button
    /// states from owned counts.
    /// </summary>
    void BuildUI()
    {
		string exchangeStr = UIManager.LocalizeKey("POPUP_TRADE_CONFIRM", "交換確認");
		string needNumStr = UIManager.LocalizeKey ("TRADE_NEED_NUM", "{0}消費数");
		string hasNumStr = UIManager.LocalizeKey ("TRADE_HAS_NUM", "{0}所持数");

		//魂氣交換の場合
		if (m_exchangeData.prizeAssetGroup[0].AssetCategoryId == AssetData.CATEGORY.MONSTER)
		{
			MonsterTable.MonsterData MonsterData = MasterDataAssets.GetMonsterRecord(m_exchangeData.prizeAssetGroup[0].AssetValue);
			if (MonsterData != null)
			{
				// Shows the soul caution when the first prize is a monster whose DropPosition has
				// the 1024 bit set.
				bool NotSoul = (MonsterData.DropPosition & 1024) > 0;
				if (NotSoul)
				{
					m_soulCoutionObject.SetActive(true);
				}
			}
		}

		//報酬が複数あったら、その他Ｘ種類を表示する
		if (m_exchangeData.prizeAssetGroup.Count > 1)
		{
			// The detail button is shown only when there is more than one prize.
			UIUtil.SetActive(m_detailBtn, true);
		}
		else
		{
			UIUtil.SetActive(m_detailBtn, false);
		}

		//交換に必要なものが複数ある時
		if (m_exchangeData.needAssetGroup.Count > 1)
		{
			UIUtil.SetActive(m_wrapSingle, false);
			UIUtil.SetActive(m_wrapMultiple, true);

			// All row wrappers are hidden first, so only rows that receive a cost asset below
			// become visible.
			foreach (GameObject wrapObject in m_needWrapList)
			{
				UIUtil.SetActive(wrapObject, false);
			}

			// i is the row index shared by the icon slot, the owned label, m_needNumList and the
			// wrapper list.
			int i = 0;
			foreach (AssetData asset in m_exchangeData.needAssetGroup)
			{
				DropItem needDropItem = new DropItem(asset.AssetCategoryId, asset.AssetValue, asset.AssetName, DropItem.ITEM_STATE.NONE);

                Dictionary<string, object> dropItemBasDic = new Dictionary<string, object>();
                dropItemBasDic.Add("IsUseText", true);
				dropItemBasDic.Add("IsMonsterInfoRebirthTab", true);
				dropItemBasDic.Add("DropItem", needDropItem);
				dropItemBasDic.Add("useBgFrame", false);


				DropItemObject need = UIManager.LoadCommonWidget("DropItemObject", dropItemBasDic, m_needIconPosList[i].transform)as DropItemObject;
				if (need != null)
				{
					need.setTouchenabled(true);
				}


				int haveCount = 0;
				// Summon points come from the count the caller passed, not from
				// AssetData.GetHaveCount.
				if(asset.AssetCategoryId == AssetData.CATEGORY.SUMMON_POINT)
				{
					haveCount = m_spHaveCount;
				}
				else
				{
					haveCount = AssetData.GetHaveCount(asset.AssetCategoryId, asset.AssetValue);
				}

				if(m_needHaveList.Length > i)
				{
					UIUtil.SetText(m_needHaveList[i], haveCount.ToString("#,0"));
				}

				m_needNumList.Add(asset.AssetNum);

				m_limitCountLbl.text = string.Format( UIManager.LocalizeKey( "PVP_TRADE_LIST_LIMIT", null ), m_exchangeData.remainNum );

				// Exchanges this asset alone allows. With no period limit (limitNum 0) it is owned
				// / needed, e.g. 23 owned at 5 each gives 4, and the limit label is hidden.
				// Otherwise it is capped by remainNum, e.g. remainNum 3 with 23 owned gives 3,
				// while 12 owned gives 12 / 5 = 2.
				int limit = 0;
				if (m_exchangeData.limitNum == 0)
				{
					limit = haveCount / asset.AssetNum;
					m_limitCountLbl.gameObject.SetActive(false);
				}
				else
				{
					if (haveCount < (m_exchangeData.remainNum * asset.AssetNum))
					{
						limit = haveCount / asset.AssetNum;
					}
					else
					{
						limit = m_exchangeData.remainNum;
					}
				}

				// Keeps the smallest limit over all cost assets, e.g. limits 4 and 2 give a
				// maximum of 2.
				if(m_exchangeMaxCount > limit)
				{
					m_exchangeMaxCount = limit;
				}

				// The count starts at 1, so minus always starts disabled; plus is disabled when
				// the maximum is 1 or less.
				m_minusCountButton.color = m_offColor;
				m_minusCountButton.collider.enabled = false;
				if(m_exchangeCount >= m_exchangeMaxCount)
				{
					m_plusCountButton.color = m_offColor;
					m_plusCountButton.collider.enabled = false;
				}

				if(m_needWrapList.Length > i)
				{
					UIUtil.SetActive(m_needWrapList[i], true);
				}

				// No later row re-enables the Yes button once a row disables it, so a shortage in
				// any row or a zero remainNum blocks the trade.
				if (null != m_needHaveList[i])
				{
					//足りない場合は需要な色にする
					if (asset.AssetNum > haveCount)
					{
						m_needHaveList[i].color = new Color(1.0f, 0.7f, 0.0f);
						// 必要数より所持数が足りない場合はボタン押せなくする
						UIUtil.SetDisableButtonWithLabel( m_ButtonYes, true, true, 0.6f, false );
					}
					else if (m_exchangeData.remainNum == 0)
					{
						m_needHaveList[i].color = new Color(1.0f, 1.0f, 1.0f);
						// 交換数が0だとボタン押せない(サーバーチェックで残数が減りすぎているので)
						UIUtil.SetDisableButtonWithLabel( m_ButtonYes, true, true, 0.6f, false );
					}
					else
					{
						m_needHaveList[i].color = new Color(1.0f, 1.0f, 1.0f);
					}
				}

				i++;
			}
		}
		//交換に必要なものが１つの場合
		else if (m_exchangeData.needAssetGroup.Count > 0)
		{
			// Does the same calculations as the multi-asset branch for the one cost asset; the
			// same icon is placed in every m_needIconPosSingle slot.
			UIUtil.SetActive(m_wrapSingle, true);
			UIUtil.SetActive(m_wrapMultiple, false);

			AssetData asset = m_exchangeData.needAssetGroup[0];
			DropItem needDropItem = new DropItem(asset.AssetCategoryId, asset.AssetValue, asset.AssetName, DropItem.ITEM_STATE.NONE);

            Dictionary<string, object> dropItemBasDic = new Dictionary<string, object>();
            dropItemBasDic.Add("IsUseText", true);
			dropItemBasDic.Add("IsMonsterInfoRebirthTab", true);
			dropItemBasDic.Add("DropItem", needDropItem);
			dropItemBasDic.Add("useBgFrame", false);

            foreach(GameObject iconPosObj in m_needIconPosSingle){
				DropItemObject need = UIManager.LoadCommonWidget("DropItemObject", dropItemBasDic, iconPosObj.transform)as DropItemObject;
				if (need != null)
				{
					need.setTouchenabled(true);
				}
            }




			int haveCount = 0;
			if(asset.AssetCategoryId == AssetData.CATEGORY.SUMMON_POINT)
			{
				haveCount = m_spHaveCount;
			}
			else
			{
				haveCount = AssetData.GetHaveCount(asset.AssetCategoryId, asset.AssetValue);
			}

            UIUtil.SetText(m_needHaveSingle, haveCount.ToString("#,0"));

			m_needNumList.Add(asset.AssetNum);

			m_limitCountLbl.text = string.Format( UIManager.LocalizeKey( "PVP_TRADE_LIST_LIMIT", null ), m_exchangeData.remainNum );

			int limit = 0;
			if (m_exchangeData.limitNum == 0)
			{
				limit = haveCount / asset.AssetNum;
				m_limitCountLbl.gameObject.SetActive(false);
			}
			else
			{
				if (haveCount < (m_exchangeData.remainNum * asset.AssetNum))
				{
					limit = haveCount / asset.AssetNum;
				}
				else
				{
					limit = m_exchangeData.remainNum;
				}
			}

			// With one asset the maximum is simply this limit, since m_exchangeMaxCount starts at
			// int.MaxValue.
			if(m_exchangeMaxCount > limit)
			{
				m_exchangeMaxCount = limit;
			}

			m_minusCountButton.color = m_offColor;
			m_minusCountButton.collider.enabled = false;
			if(m_exchangeCount >= m_exchangeMaxCount)
			{
				m_plusCountButton.color = m_offColor;
				m_plusCountButton.collider.enabled = false;
			}

			if(m_needHaveSingle != null)
			{
				//足りない場合は需要な色にする
				if (asset.AssetNum > haveCount)
				{
					m_needHaveSingle.color = new Color(1.0f, 0.7f, 0.0f);
					// 必要数より所持数が足りない場合はボタン押せなくする
					UIUtil.SetDisableButtonWithLabel( m_ButtonYes, true, true, 0.6f, false );
				}
				else if (m_exchangeData.remainNum == 0)
				{
					m_needHaveSingle.color = new Color(1.0f, 1.0f, 1.0f);
					// 交換数が0だとボタン押せない(サーバーチェックで残数が減りすぎているので)
					UIUtil.SetDisableButtonWithLabel( m_ButtonYes, true, true, 0.6f, false );
				}
				else
				{
					m_needHaveSingle.color = new Color(1.0f, 1.0f, 1.0f);
				}
			}
		}

		// Sets the cost labels for the starting count of 1.
		UpdateConsumeAmount();
    }

	// 魂魄交換時に進化後の名前を表示する
	monsterMasterData GetMonsterData(int _id){
		monsterMasterData retData = masterDataManager.Instance.getMonsterMasterData(_id);
		if(retData != null && retData.EvolutionAfterID > 0){
			retData = GetMonsterData(retData.EvolutionAfterID);	
		}
		return retData;
	}

    //交換されるアイテムの詳細を表示する
    public void ShowDetail()
    {
		// isLock blocks re-entry while a modal or API request is open. The modal callbacks clear
		// it, and when no modal opens the lock is cleared at once.
		if (isLock)
			return;

		isLock = true;

        // Only the first prize is inspected. Monsters open the monster information modal for the
        // final evolved form, materials open the item detail modal with the material's name, and
        // any other category just releases the lock.
        AssetData.CATEGORY category = m_exchangeData.prizeAssetGroup[0].AssetCategoryId;
        int itemId = m_exchangeData.prizeAssetGroup[0].AssetValue;
        if(category == AssetData.CATEGORY.MONSTER)
        {
            monsterMasterData monsterData = GetMonsterData(itemId);
            if(monsterData != null){
                var monsterBasedata = new Dictionary<string, object>();
                monsterBasedata.Add ("MonsterId", monsterData.MonsterId);
                monsterBasedata.Add ("GachaTop", true);
                UIManager.ShowModal("ModalMonsterInformation", monsterBasedata, delegate(Dictionary<string, object> returnValue){isLock=false;}, false);
            } else {
                isLock = false;
            }
        } 
        else if(category == AssetData.CATEGORY.MATERIAL)
        {
            var materialData = new Dictionary<string, object>();
            DropItem dropItem = new DropItem();
            dropItem.AssetCategory = AssetData.CATEGORY.MATERIAL;
            MaterialTable.MaterialData eData = MasterDataAssets.GetEvolutionMaterialRecord(itemId);
            if(eData != null){
                dropItem.Info = eData.Name;
            } else {
                dropItem.Info = string.Empty;
            }
            dropItem.IconID = itemId;
            materialData.Add("DropItem", dropItem);
            UIManager.ShowModal("PopupItemListDetail", materialData, delegate(Dictionary<string, object>returnValue){isLock=false;}, false);
        }
        else
        {
            isLock = false;
        }
    }

	/// <summary>
	/// Sends the request for m_exchangeCount exchanges; SuccessTrade or FailTrade releases the lock
	/// when the API answers.
	/// </summary>
	public void Trade()
	{
		if (isLock)
			return;

		isLock = true;

		exchangeExtraRewardOverall = null;

		//リクエストパラメータ
		APIAccessParameter parameter = new APIAccessParameter();

		parameter.m_nShopAssetIdForExchange = m_exchangeData.rewardId;
		parameter.m_nPurchaseNum = m_exchangeCount;
		parameter.m_gachaThemeId = m_spGachaThemeId;

		parameter.m_parameterDictionary = new Dictionary<string, object>();
		parameter.m_parameterDictionary.Add("prizeAssetGroup", m_exchangeData.prizeAssetGroup);
        parameter.m_parameterDictionary.Add("rewardIdType", m_exchangeData.rewardIdType);

		// For monster prizes without a quest monster image, the final evolved monster ID is sent
		// in m_naMonsterIdsForConsume; with several such prizes, the last one overwrites the
		// array.
		foreach( AssetData data in m_exchangeData.prizeAssetGroup )
		{
			if( data.AssetCategoryId == AssetData.CATEGORY.MONSTER )
			{
				monsterMasterData monosData= GetMonsterData( data.AssetValue );
				if( null != monosData )
				{
					// 画像が存在しない場合は考慮モンスターとして渡す
					string path = "Images/QuestMonster/monster_" + data.AssetValue.ToString("D4");
					// ToString("D4") zero-pads the ID, e.g. 12 gives monster_0012.
					if( !AssetManager.IsImageExists( path ) )
					{
						List<int> monsterIds = new List<int>();
						monsterIds.Add( monosData.MonsterId );
						parameter.m_naMonsterIdsForConsume = monsterIds.ToArray();
					}
				}
			}
		}

		//リクエストパラメータ
		if( m_spGachaThemeId >= 0 )
		{
			// SP都度
			APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_GACHA_SP_REWARD,this,"SuccessTrade","FailTrade",parameter, false);
		}
		else
		{
			// The callbacks are passed as method-name strings, so renaming SuccessTrade or
			// FailTrade means changing both Access calls.
			APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_REWARD,this,"SuccessTrade","FailTrade",parameter, false);
		}
	}

    /// <summary>
    /// Refreshes monster data, flags the shop list for reloading, queues received monsters,
    /// materials and items by category, keeps the extra reward data and starts the animations;
    /// other categories in exchangeAssetList are not queued.
    /// </summary>
    void SuccessTrade()
    {
		isLock = false;

        MonsterManager.UpdateMonsterData();

		masterDataManager.Instance.shopData.needRequestShopList = true;

		foreach (AssetData data in masterDataManager.Instance.exchangeData.exchangeAssetList)
        {
            if (data.AssetCategoryId == AssetData.CATEGORY.MONSTER)
            {
                if (!m_assetData.ContainsKey((int)AssetData.CATEGORY.MONSTER))
                {
                    m_assetData[(int)AssetData.CATEGORY.MONSTER] = new Queue<AssetData>();
                }

                m_assetData[(int)AssetData.CATEGORY.MONSTER].Enqueue(data);
            }
            else if (data.AssetCategoryId == AssetData.CATEGORY.MATERIAL)
            {
                if (!m_assetData.ContainsKey((int)AssetData.CATEGORY.MATERIAL))
                {
                    m_assetData[(int)AssetData.CATEGORY.MATERIAL] = new Queue<AssetData>();
                }

                m_assetData[(int)AssetData.CATEGORY.MATERIAL].Enqueue(data);
            }
            else if (data.AssetCategoryId == AssetData.CATEGORY.ITEM)
            {
                if (!m_assetData.ContainsKey((int)AssetData.CATEGORY.ITEM))
                {
                    m_assetData[(int)AssetData.CATEGORY.ITEM] = new Queue<AssetData>();
                }

                m_assetData[(int)AssetData.CATEGORY.ITEM].Enqueue(data);
            }
        }

		// 獲得した魂氣アイテムを代入しておく
		if( null != masterDataManager.Instance.exchangeData.extraRewardOverall )
		{
			exchangeExtraRewardOverall = masterDataManager.Instance.exchangeData.extraRewardOverall;
		}


        // Started after exchangeExtraRewardOverall is set, since the weapon and artifact branches
        // of ItemGetAnimation look their rewards up in it.
        StartCoroutine(ItemGetAnimation());

		// コイン交換の場合は必ず、コイン専用交換購入限定アイテムセットbadgeを消す
		if( m_exchangeType == 4 )
		{
			// For exchange type 4, this flag is cleared on every successful trade.
			PlayerPrefs.SetInt( "KEY_LOGIN_BONUS_COIN_USE_ALERTFLG", 0 );
		}


    }

	// API接続中の解除処理
    void FailTrade()
    {
		isLock = false;
    }

    /// <summary>
    /// Shows one monster get modal per queued monster. Each modal's close callback calls this
    /// again, and once the queue is empty RanAnimation moves on to the next category.
    /// </summary>
    void AnimationGetMonster()
    {
        if (!m_assetData.ContainsKey((int)AssetData.CATEGORY.MONSTER))
        {
            return;
        }

        Queue<AssetData> soulData = m_assetData[(int)AssetData.CATEGORY.MONSTER];

        if(soulData.Count > 0)
        {
			GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_PVP_ITEM_EXCHANGE, false, false, GameSoundManager.SOUND_CHANNEL.UI);
            AssetData soul = soulData.Dequeue();
            m_assetData[(int)AssetData.CATEGORY.MONSTER] = soulData;

            Dictionary<string, object> monsterGetData = new Dictionary<string, object>();
            monsterGetData.Add("MonsterBaseId", soul.AssetValue);
            monsterGetData.Add("SoulNum", soul.AssetNum);

			UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", monsterGetData, delegate(Dictionary<string, object> returnValue) { AnimationGetMonster(); });
        }
        else
        {
            RanAnimation();
        }
    }

    /// <summary>
    /// Runs the same chain for the given category, using the stage-clear item modal with the
    /// asset's texture; RanAnimation only calls it for materials.
    /// </summary>
    void AnimationGetAsset(int _category)
    {
        if (!m_assetData.ContainsKey(_category))
        {
            return;
        }

        Queue<AssetData> assetData = m_assetData[_category];

        if (assetData.Count > 0)
        {
            AssetData get = assetData.Dequeue();
            m_assetData[_category] = assetData;

            Dictionary<string, object> itemGetData = new Dictionary<string, object>();
            itemGetData.Add("IsTreasure", false);

			UIBase get_tex = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", itemGetData, delegate(Dictionary<string, object> returnValue) { AnimationGetAsset(_category); });
            get_tex.GetComponent<ModalStageClearItemGet>().SetMaterialTexture(get.AssetValue);
        }
        else
        {
            RanAnimation();
        }
    }

	/// <summary>
	/// Runs the same chain for items, with a sound, item master data and a quantity title.
	/// </summary>
	void AnimationGetItem()
    {
        if (!m_assetData.ContainsKey((int)AssetData.CATEGORY.ITEM))
        {
            return;
        }

        Queue<AssetData> assetData = m_assetData[(int)AssetData.CATEGORY.ITEM];

        if (assetData.Count > 0)
        {
			//エフェクト表示時に音を再生
			GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_PVP_ITEM_EXCHANGE, false, false, GameSoundManager.SOUND_CHANNEL.UI );

            AssetData get = assetData.Dequeue();
            m_assetData[(int)AssetData.CATEGORY.ITEM] = assetData;

            Dictionary<string, object> itemGetData = new Dictionary<string, object>();
			ItemTable.ItemData itemdata = MasterDataAssets.GetItemData( get.AssetValue );
            itemGetData.Add("itemData", itemdata);
            
            // 同意IDの複数所持
            if (get.AssetNum > 1)
            {
                // Quantities above 1 add a title, e.g. a name Potion with 3 gives Potion×3.
                string title = string.Format("{0}×{1}", itemdata.Name, get.AssetNum);
                itemGetData.Add("itemTitle", title);
            }

            UIManager.ShowModalNoBgmFade("ModalCommonItemGet", itemGetData, delegate(Dictionary<string, object> returnValue) { AnimationGetItem(); });
        }
        else
        {
            RanAnimation();
        }
    }

    /// <summary>
    /// Starts the chain for the first category that still has queued rewards and returns. Each
    /// chain calls back here when its queue empties, so categories play one after another, and Hide
    /// runs once all queues are empty.
    /// </summary>
    void RanAnimation()
    {
        foreach (int category in m_assetData.Keys)
        {
            if (m_assetData[category].Count > 0)
            {
                if (category == (int)AssetData.CATEGORY.MONSTER)
                {
                    AnimationGetMonster();
                }
                else if (category == (int)AssetData.CATEGORY.MATERIAL)
                {
                    AnimationGetAsset(category);
                }
                else if (category == (int)AssetData.CATEGORY.ITEM)
                {
                    AnimationGetItem();
                }

                return;
            }
        }

        Hide();
    }

	/// <summary>
	/// Ignored while a request or modal holds the lock.
	/// </summary>
	public void OnClose()
    {
		if (isLock)
			return;

		Hide();
    }

    // 獲得アニメーション
    public IEnumerator ItemGetAnimation()
    {
        foreach (AssetData data in m_exchangeData.prizeAssetGroup)
        {
            if (data.AssetCategoryId == AssetData.CATEGORY.ARTIFACT_BOX)
            {
                // The weapon is matched by afterWeaponId against the prize value, using the extra
                // reward data saved by SuccessTrade.
                ExtraRewardWeapon extraRewardWeapon = exchangeExtraRewardOverall.weaponList.Find(x =>
                {
                    return x.afterWeaponId == data.AssetValue;
                });

                Dictionary<string, object> getData = new Dictionary<string, object>();
                getData.Add("extraRewardWeapon", extraRewardWeapon);
                getData.Add("getType", ModalWeaponGetAnimation.GET_TYPE.TRADE);

                yield return UIManager.ShowModalNoBgmFade("ModalWeaponGetAnimation", getData, (returnValue) =>
                {
                    // Each close callback refreshes user data.
                    MonsterManager.UpdateUserData();
                }, false);
            }
            else if(data.AssetCategoryId == AssetData.CATEGORY.ARTIFACT_BOX2)
            {
                ExtraRewardArtifact extraRewardArtifact = exchangeExtraRewardOverall.artifactList.Find(x=>
                {
                    return x.afterArtifactId == data.AssetValue;
                });

                Dictionary<string, object> getData = new Dictionary<string, object>();
                getData.Add("extraRewardArtifact", extraRewardArtifact);
                getData.Add("getType", ModalArtifactGetAnimation.GET_TYPE.TRADE);
                yield return UIManager.ShowModalNoBgmFade("ModalArtifactGetAnimation", getData, (returnValue) =>
                {
                    MonsterManager.UpdateUserData();
                }, false);
            }
			else if( data.AssetCategoryId == AssetData.CATEGORY.GOLD )
			{
				Dictionary<string, object> getData = new Dictionary<string, object>();
				getData.Add( "getValue", data.AssetNum );
				yield return UIManager.ShowModalNoBgmFade( "ModalGoldGetAnimation", getData, (returnValue) =>
		        {
					MonsterManager.UpdateUserData();
				}, false );
			}
			else if( data.AssetCategoryId == AssetData.CATEGORY.ASCENT_POINT )
			{
				Dictionary<string, object> getData = new Dictionary<string, object>();
				getData.Add( "getValue", data.AssetNum );
				yield return UIManager.ShowModalNoBgmFade( "ModalAscentPointGetAnimation", getData, (returnValue) =>
		        {
					MonsterManager.UpdateUserData();
				}, false );
			}
			else if( data.AssetCategoryId == AssetData.CATEGORY.SUMMON_POINT )
			{
				Dictionary<string, object> getData = new Dictionary<string, object>();
				getData.Add( "getValue", data.AssetNum );
				yield return UIManager.ShowModalNoBgmFade( "ModalSummonPointGetAnimation", getData, (returnValue) =>
				{
					MonsterManager.UpdateUserData();
				}, false );
			}
			else if( data.AssetCategoryId == AssetData.CATEGORY.GACHA_SP_POINT )
			{
				// GACHA_SP_POINT uses the same summon point animation as SUMMON_POINT.
				Dictionary<string, object> getData = new Dictionary<string, object>();
				getData.Add( "getValue", data.AssetNum );
				yield return UIManager.ShowModalNoBgmFade( "ModalSummonPointGetAnimation", getData, (returnValue) =>
				{
					MonsterManager.UpdateUserData();
				}, false );
			}
			else if (data.AssetCategoryId == AssetData.CATEGORY.MATERIAL_MOVE_TM)
			{
				Dictionary<string, object> getData = new Dictionary<string, object>();
				getData.Add("IsTreasure", false);

				// This branch does not yield, so the loop goes on to the next prize while this
				// modal is open.
				UIBase get_tex = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", getData, delegate(Dictionary<string, object> returnValue) { });
				get_tex.GetComponent<ModalStageClearItemGet>().SetMaterialTexture(data.AssetValue);
			}
            else if(data.AssetCategoryId == AssetData.CATEGORY.LOGIN_BONUS_SP_CONSUME_STAMPPANEL)
            {
                // 交換したスタンプがスタンプ交換をトリガーにしたものだった場合に、スタンプリストを表示する
                var sma = new Dictionary<string, object>();
                sma.Add("exchangeType", LoginBonusModal.ExchangeType.SP);
                yield return UIManager.ShowModalNoBgmFade("ModalStampFinish", sma, (returnValue) =>
                {
                    // Adds the stamp modal's exchange type and the prize value to this window's
                    // return data.
                    if (returnValue.ContainsKey("exchangeType"))
                    {
                        AddToReturnData("exchangeType", (int)returnValue["exchangeType"]);
                        AddToReturnData("itemId", data.AssetValue);
                    }
                });
            }
			else if( data.AssetCategoryId == AssetData.CATEGORY.LOGIN_BONUS_COIN_CONSUME_STAMPPANEL )
			{
				// 交換したスタンプがスタンプ交換をトリガーにしたものだった場合に、スタンプリストを表示する
				var sma = new Dictionary<string, object>();
				sma.Add("exchangeType", LoginBonusModal.ExchangeType.COIN);
				yield return UIManager.ShowModalNoBgmFade("ModalStampFinish", sma, (returnValue) => 
				{ 
					if (returnValue.ContainsKey("exchangeType"))
					{
						AddToReturnData("exchangeType", (int)returnValue["exchangeType"]);
						AddToReturnData("itemId", data.AssetValue);
					}
				});
			}


        }
        // Runs after every prize is handled; with no queued rewards it hides the popup at once.
        RanAnimation();
    }

    /// <summary>
    /// Raises the count by one up to m_exchangeMaxCount, refreshes the cost labels and updates both
    /// buttons, e.g. with a maximum of 3, going from 2 to 3 disables plus and leaves minus enabled.
    /// </summary>
    public void OnPlusCount()
    {
		if (isLock)
			return;

        if (m_exchangeCount < m_exchangeMaxCount)
        {
            m_exchangeCount++;
            UpdateConsumeAmount();
            
            if (m_exchangeCount >= m_exchangeMaxCount)
            {
                m_plusCountButton.color = m_offColor;
                m_plusCountButton.collider.enabled = false;
            }

            if (m_exchangeCount > 1)
            {
                m_minusCountButton.color = Color.white;
                m_minusCountButton.collider.enabled = true;
            }
        }
    }

    // 長押し処理
    public void OnPressCountFluctuation(int param)
    {
        if (m_isPressed == true)
            return;

        m_isPressed = true;
        m_fluctuationParam = param;
        m_pressedTime = 0.0f;
        m_upSpeed = STARTING_SPEED;
    }

    // 長押し処理中断
    public void OnReleaseCountFluctuation(int param)
    {
        if (m_isPressed == false)
            return;

        if (m_fluctuationParam != param)
            return;

        m_isPressed = false;
        m_pressedTime = 0.0f;
    }

    /// <summary>
    /// Lowers the count by one down to 1 and updates the buttons the same way, e.g. going from 2 to
    /// 1 disables minus and, if the maximum is above 1, enables plus.
    /// </summary>
    public void OnMinusCount()
    {
		if (isLock)
			return;

        if (m_exchangeCount > 1)
        {
            m_exchangeCount--;
            UpdateConsumeAmount();

            if (m_exchangeCount <= 1)
            {
                m_minusCountButton.color = m_offColor;
                m_minusCountButton.collider.enabled = false;
            }

            if (m_exchangeCount < m_exchangeMaxCount)
            {
                m_plusCountButton.color = Color.white;
                m_plusCountButton.collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Writes the count with group separators and each cost row as count times the per-exchange
    /// amount, e.g. count 3 at 500 each gives 1,500. Rows beyond m_needNumList are skipped, and the
    /// single-asset label always uses the first amount.
    /// </summary>
    void UpdateConsumeAmount()
    {
        m_exchangeCountLbl.text = string.Format("{0:n0}", m_exchangeCount);

        for (int i = 0; i < m_needCountList.Length; i++)
        {
			if (i >= m_needNumList.Count)
				break;

			UIUtil.SetText(m_needCountList[i],(m_exchangeCount * m_needNumList[i]).ToString("#,0"));
        }

		UIUtil.SetText(m_needCountSingle,(m_exchangeCount * m_needNumList[0]).ToString("#,0"));
    }

    /// <summary>
    /// Opens the full prize list; it is reached from the prize icon's tap action set up in
    /// Initialize.
    /// </summary>
    public void OnPrizeDetail()
    {
        Dictionary<string, object> itemBonus = new Dictionary<string, object>();
        itemBonus.Add("DataList", m_exchangeData.prizeAssetGroup);
        itemBonus.Add("IsExchange", true);
        UIManager.ShowModal("ModalPrizeOverview", itemBonus);
    }
	// バック操作を無効化
	public override void OnBack()
	{
		if(isLock)
			return;
		if(m_isTutorial)
			return;
		base.OnBack ();
	}
}
