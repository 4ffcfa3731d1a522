/*
 * Builds and serves the player's monster lists, party slots and icon callbacks for the UI, and
 * keeps one cached aura particle effect. UpdateMonsterData and UpdateMonsterParty rebuild their
 * lists from the user-monster store only while it flags them dirty, then mark it clean.
 * GetMonsterDataList picks one of three sources (a cached ability-filtered list, a one-shot
 * recommendation list, or the full list) and sorts it in place before returning it.
 * storeCacheAuraEffect fills the three render-queue components that ConfigureMonsterAuraDepth
 * writes to, and ConfigureMonsterAura derives the aura settings from master data. Static callback
 * fields hold the actions run on icon tap, long press and party save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public partial class MonsterManager : Singleton<MonsterManager>
{
    /// <summary>
    /// 各モンスターのオーラを演出する
    /// </summary>
    public void ConfigureMonsterAura(userMonsterData umd, monsterMasterData maxEvoMaster, MonsterAuraCombo auraCombo)
    {
        // Size, colour and awakening all come from this master record, looked up by the user
        // monster's MonsterId.
        monsterMasterData monster_m = masterDataManager.Instance.getMonsterMasterData(umd.MonsterId);

        // Size
        MonsterAuraCombo.AuraSize size = MonsterAuraCombo.AuraSize.Med;
        // Size values 1 to 3 map to Small, Med and Big; any other value keeps the Med default.
        switch (monster_m.Size)
        {
            case 1:
                size = MonsterAuraCombo.AuraSize.Small;
                break;
            case 2:
                size = MonsterAuraCombo.AuraSize.Med;
                break;
            case 3:
                size = MonsterAuraCombo.AuraSize.Big;
                break;
        }
        // level
        MonsterAuraCombo.AuraLevel level = MonsterAuraCombo.AuraLevel.None;
        // Both sides are cast to float so the ratio is not cut to zero by integer division. Each
        // upper bound is exclusive: level 30 of 100 gives 0.3, which fails the 0.3 test and lands
        // on Strong, and level 99 of 99 gives 1.0, which is Strongest.
        float lvFlit = (float)umd.Level / (float)maxEvoMaster.MaxLevel;
        if (lvFlit < 0.1)
        {
            level = MonsterAuraCombo.AuraLevel.None;
        }
        else if (lvFlit < 0.3)
        {
            level = MonsterAuraCombo.AuraLevel.Normal;
        }
        else if (lvFlit < 0.6)
        {
            level = MonsterAuraCombo.AuraLevel.Strong;
        }
        else if (lvFlit < 1.0)
        {
            level = MonsterAuraCombo.AuraLevel.Stronger;
        }
        else
        {
            level = MonsterAuraCombo.AuraLevel.Strongest;
        }
        // color
        MonsterAuraCombo.AuraColor color = MonsterAuraCombo.AuraColor.Red;
        // Attribute values 1 to 5 select the five colours; any other value keeps Red.
        switch (monster_m.Attribute)
        {
            case 1:
                color = MonsterAuraCombo.AuraColor.Red;
                break;
            case 2:
                color = MonsterAuraCombo.AuraColor.Blue;
                break;
            case 3:
                color = MonsterAuraCombo.AuraColor.Green;
                break;
            case 4:
                color = MonsterAuraCombo.AuraColor.Yellow;
                break;
            case 5:
                color = MonsterAuraCombo.AuraColor.Purple;
                break;
        }
        // awake
        int awakeCount = 0;
        // Counts every entry in AbilityIdList that equals SecretAbilityId1, so a repeated id is
        // counted once per occurrence.
        if (umd != null && umd.AbilityIdList != null)
        {
            for (int i = 0; i < umd.AbilityIdList.Length; i++)
            {
                if (monster_m.SecretAbilityId1 == umd.AbilityIdList[i])
                {
                    awakeCount++;
                }
            }
        }
        MonsterAuraCombo.AwakenLevel awaken = MonsterAuraCombo.AwakenLevel.None;
        // Any count from 1 to 3 gives Hyper; 0, or a count above 3, leaves None.
        switch (awakeCount)
        {
            case 0:
                awaken = MonsterAuraCombo.AwakenLevel.None;
                break;
            case 1:
            case 2:
            case 3:
                awaken = MonsterAuraCombo.AwakenLevel.Hyper;
                break;
        }

        // foot pos
        int footOffsetX = (monster_m.FocusPointX == 0) ? REFRESH_MONSTER_ICON : monster_m.FocusPointX;
        int footOffsetY = (monster_m.FocusPointY == 0) ? REFRESH_MONSTER_ICON : monster_m.FocusPointY;

        // set
        auraCombo.SetAura(size, level, awaken, color, footOffsetX, footOffsetY);
    }

    /// <summary>
    /// 画面情報からUI要素の深度進行順序を受取り、そこからオーラの深度に用いるリストキューの数値を算出する。
    /// </summary>
    public void ConfigureMonsterAuraDepth(UIPanel frontPanel, UIPanel middlePanel, UIPanel bottomPanel)
    {
        // panelのrenderQueueは randerQueue.startrenderQueue <= crownRenderQueue(==startRenderQueue<=renderQueue) <= endRenderQueue-1 となる区間
        comAuraFront.UpdateRenderQueue(frontPanel.startingRenderQueue + frontPanel.drawCalls.Count + 1, false);
        // The middle and bottom layers follow the same sum as the front one. For example, a panel
        // starting at 3000 with 4 draw calls puts its aura layer at 3005, past every queue the
        // panel's own draw calls can use.
        comAuraMiddle.UpdateRenderQueue(middlePanel.startingRenderQueue + middlePanel.drawCalls.Count + 1, false);
        comAuraBottom.UpdateRenderQueue(bottomPanel.startingRenderQueue + bottomPanel.drawCalls.Count + 1, false);
    }

    /// <summary>
    /// モンスター周りの情報を初期化する。
    /// </summary>
    public static void SetupMonsterManager()
    {
        // Brings the monster list and lookups up to date (only if dirty) before the new-monster
        // list is loaded.
        UpdateMonsterData();
        Singleton<MonsterManager>.Instance.LoadNewMonstersList();

        // Every DrumRollView drag now reports to this instance's release handler.
        DrumRollView.CallBackInDrag = Singleton<MonsterManager>.Instance._MonsterIconOnRelease;

        comDefaultMonsterIconTexture = AssetManager.LoadTexture("Images/NonBundle/Border_Normal", 1, 1, TextureFormat.RGBA4444, false, false);

        // The default icon texture is loaded here, while the default monster texture is reset to
        // null.
        comDefaultMonsterTexture = null;

        // storeCacheAuraEffect parents the cached effect under this transform, so it takes its
        // parent from here.
        Singleton<MonsterManager>.Instance.rootTransform = UIManager.Internal.transform.FindChild("Root");

        // 通常版を設定
        MonsterManager.SetMonsterInformationCallback(true);
        MonsterManager.SetMonsterCampCallback(false);
    }

    /// <summary>
    /// オーラのパーティクルをキャッシュする
    /// </summary>
    public static void storeCacheAuraEffect()
    {
        // While a cache exists, repeated calls do nothing; discardCacheAuraEffect nulls the field
        // so the next call rebuilds it.
        if (Singleton<MonsterManager>.Instance.auraEffectCache != null)
        {
            return;
        }
        // The prefab is instantiated once, kept inactive under rootTransform, and its children
        // named Front, Middle and Bottom must each carry a ParticleRenderQueue.
        Singleton<MonsterManager>.Instance.auraEffectCache = Object.Instantiate(AssetManager.LoadGameObject("Effects/UI/MonsterAuraCombo")) as GameObject;
        Singleton<MonsterManager>.Instance.auraEffectCache.transform.parent = Singleton<MonsterManager>.Instance.rootTransform;
        Singleton<MonsterManager>.Instance.auraEffectCache.SetActive(false);

        Singleton<MonsterManager>.Instance.comAuraEffect = Singleton<MonsterManager>.Instance.auraEffectCache.GetComponent<MonsterAuraCombo>();
        Singleton<MonsterManager>.Instance.comAuraFront = Singleton<MonsterManager>.Instance.comAuraEffect.transform.FindChild("Front").GetComponent<ParticleRenderQueue>();
        Singleton<MonsterManager>.Instance.comAuraMiddle = Singleton<MonsterManager>.Instance.comAuraEffect.transform.FindChild("Middle").GetComponent<ParticleRenderQueue>();
        Singleton<MonsterManager>.Instance.comAuraBottom = Singleton<MonsterManager>.Instance.comAuraEffect.transform.FindChild("Bottom").GetComponent<ParticleRenderQueue>();
    }
    /// <summary>
    /// キャッシュしてあるパーティクルを破棄する
    /// </summary>
    public static void discardCacheAuraEffect()
    {
        if (Singleton<MonsterManager>.Instance.auraEffectCache == null)
        {
            return;
        }
        // Unity destroys the object at the end of the frame, but the field is nulled at once so
        // storeCacheAuraEffect can create a new one.
        Object.Destroy(Singleton<MonsterManager>.Instance.auraEffectCache);
        Singleton<MonsterManager>.Instance.auraEffectCache = null;
    }


    #region callbackセット
    // イベントをセットする。
    static public void SetMonsterInformationCallback(bool isOnClick, WindowMonsterPartyEdit monsterpartyedit = null)
    {
        // The lambda captures monsterpartyedit, so each call builds a callback bound to that
        // window; the monster's current and base data are passed to the modal under these keys.
        System.Action<UIMonsterData> tmpCB = (monster) =>
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("monster:userMonsterData", monster.data);
            dic.Add("monster:bkUserMonsterData", monster.baseData);

            if (monsterpartyedit != null)
            {
                // Only one of the two keys is added, chosen by whether the party hint is still
                // showing.
                if (DataAgent.Instance.ShowPartyHint)
                {
                    // チュートリアルが終わっていないのにウィンドウからのイベント
                    dic.Add("QuestPartyEditTutorialStage3", monsterpartyedit);
                }
                else
                {
                    // 普通のイベント
                    dic.Add("QuestPartyEdit", monsterpartyedit);
                }
            }

            // Aメソッドコールで、戻ってきたときのコールバック
            UIManager.ShowModal("ModalMonsterInformation", dic, (d) =>
            {
                // On close, the editor is told only if one was captured and it is in the READY
                // state.
                if (monsterpartyedit != null && monsterpartyedit.CurrentState == UIBase.UIState.READY)
                {
                    monsterpartyedit.NoticeMonsterInfoClosed();
                }
            });
        };

        // isOnClick chooses the tap slot or the long-press slot; the other slot keeps its current
        // action.
        if (isOnClick)
        {
            monsterIconOnTouch = tmpCB;
        }
        else
        {
            monsterIconOnPress = tmpCB;
        }
    }
    static public void SetPartySaveCallback(System.Action func)
    {
        partySaveCallback = func;
    }
    /// <summary>
    /// Despite its name, this runs the stored save callback instead of returning it, and the
    /// callback stays set for later calls.
    /// </summary>
    static public void GetPartySaveCallback()
    {
        if (partySaveCallback != null)
        {
            partySaveCallback();
        }
    }
    static public void SetPartySaveSuccessCallback(System.Action func)
    {
        PartySaveSuccessCallback = func;
    }
    static public void GetPartySaveSuccessCallback()
    {
        // The success callback runs at most once: it is cleared right after it is invoked.
        if (PartySaveSuccessCallback != null)
        {
            PartySaveSuccessCallback();
            SetPartySaveSuccessCallback(null);
        }
    }

    static public void SetPartySaveFaildCallback(System.Action func)
    {
        PartySaveFaildCallback = func;
    }
    static public void GetPartySaveFaildCallback()
    {
        // Like the success callback, the failure callback is one-shot and is cleared after it
        // runs.
        if (PartySaveFaildCallback != null)
        {
            PartySaveFaildCallback();
            SetPartySaveFaildCallback(null);
        }
    }
    static public FROM_PARTY_EDIT PartyEditFrom { get; set; }

    // イベントをセットする。
    static public void SetMonsterCampCallback(bool isOnClick)
    {
        // Unlike the information callback, this one sends only the monster's data and changes the
        // whole screen instead of opening a modal.
        System.Action<UIMonsterData> tmpCB = (monster) =>
        {
            // 送る値をセットする。
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("userMonsterData", monster.data);
            UIManager.ChangeScreen("ScreenMonsterManage", dic);
        };

        if (isOnClick)
        {
            monsterIconOnTouch = tmpCB;
        }
        else
        {
            monsterIconOnPress = tmpCB;
        }
    }


    #endregion callbackセット

    /// <summary>
    /// 自分のmonsterデータを取得する
    /// </summary>
    public static void SetMyMonsterList()
    {
        // Each list is replaced by the store's result for status 1 or status 3; the two getters
        // below read only the first entry of each.
        m_myMonsterList.Clear();
        m_myMonsterList = masterDataManager.Instance.userMonster.GetUserMonsterListByStatus(1);
        m_secondMonsterList.Clear();
        m_secondMonsterList = masterDataManager.Instance.userMonster.GetUserMonsterListByStatus(3);
    }
    /// <summary>
    /// 自分のmonsterデータを取得するとき
    /// </summary>
    /// <returns>userMonsterData型で返して来る</returns>
    public static userMonsterData getMyMonsterUserData()
    {
        // Returns null when the list is unset or empty.
        if(m_myMonsterList != null && m_myMonsterList.Count > 0)
        {
            return m_myMonsterList[0]; 
        }
        return null;
    }
    /// <summary>
    /// 自分のフレンドmonsterデータを取得する
    /// </summary>
    public static userMonsterData getSecondMonsterUserData()
    {
        if (m_secondMonsterList != null && m_secondMonsterList.Count > 0)
        {
            return m_secondMonsterList[0];
        }
        return null;
    }

    /// <summary>
    /// UIMonsterData型のmasterデータを取得
    /// </summary>
    public static void UpdateMonsterData()
    {
        // When the store is not dirty, the whole rebuild is skipped, including the refresh of the
        // two status lists at the end.
        if (!masterDataManager.Instance.userMonster.IsMonsterListDirty)
            return;

        List<UIMonsterData> list = new List<UIMonsterData>();

        // The lookups are created once and kept across rebuilds, which is what lets the next
        // rebuild spot user monsters that were not there before.
        if (Singleton<MonsterManager>.Instance.m_monsterListLookup == null)
        {
            Singleton<MonsterManager>.Instance.m_monsterListLookup = new Dictionary<int, UIMonsterData>();
        }
        if (Singleton<MonsterManager>.Instance.m_userMonsterListLookup == null)
        {
            Singleton<MonsterManager>.Instance.m_userMonsterListLookup = new Dictionary<int, UIMonsterData>();
        }

        // Dictionary型から取得する場合、Keyを指定すると大量にメモリを消費する可能性あり
        foreach (var key in masterDataManager.Instance.userMonster.GetUserMonsterDataList().Keys)
        {
            UIMonsterData uIMonsterData = new UIMonsterData();
            var dic = masterDataManager.Instance.userMonster.GetUserMonsterDataList();

            uIMonsterData.data = dic[key];
            list.Add(uIMonsterData);

            // New-monster detection runs only after the first rebuild and only when the lookup
            // already has entries. If it holds user ids 101 and 102 and the store now also has
            // 103, the MonsterId of 103 goes to AddMonsterToNewList.
            if (!Singleton<MonsterManager>.Instance.IsFirstTime)
            {
                int checkCount = Singleton<MonsterManager>.Instance.m_userMonsterListLookup.Count;
                if (checkCount > 0 && !Singleton<MonsterManager>.Instance.m_userMonsterListLookup.ContainsKey(uIMonsterData.data.UserMonsterId))
                {
                    Singleton<MonsterManager>.Instance.AddMonsterToNewList(uIMonsterData.data.MonsterId);
                }
            }

            // Remove before Add makes each Add an overwrite, since Add throws on an existing key.
            // Two user monsters with the same MonsterId leave only the later one in this lookup.
            Singleton<MonsterManager>.Instance.m_monsterListLookup.Remove(uIMonsterData.data.MonsterId);
            Singleton<MonsterManager>.Instance.m_monsterListLookup.Add(uIMonsterData.data.MonsterId, uIMonsterData);
            Singleton<MonsterManager>.Instance.m_userMonsterListLookup.Remove(uIMonsterData.data.UserMonsterId);
            Singleton<MonsterManager>.Instance.m_userMonsterListLookup.Add(uIMonsterData.data.UserMonsterId, uIMonsterData);
        }
        // The fresh list replaces the old one, the store is marked clean, and IsFirstTime is
        // cleared so later rebuilds report new monsters.
        Singleton<MonsterManager>.Instance.monsterDataList = list;
        masterDataManager.Instance.userMonster.SetMonsterListClean();
        Singleton<MonsterManager>.Instance.IsFirstTime = false;

        SetMyMonsterList();
    }

    /// <summary>
    /// 売却、合成時のリストの同期を改善対処
    /// </summary>
    /// <param name="masterMonsterId"></param>
    public static void removeMonsterListLookup(int masterMonsterId)
    {
        // Lets callers drop a MonsterId entry after selling or fusing, since UpdateMonsterData
        // only adds or overwrites lookup entries.
        if(Singleton<MonsterManager>.Instance.m_monsterListLookup.ContainsKey(masterMonsterId))
        {
            Singleton<MonsterManager>.Instance.m_monsterListLookup.Remove(masterMonsterId);
        }
    }

    public static void dump()
    {
    }

    /// <summary>
    /// 強制的に能力カテゴリに新たに追加されているかのチェック
    /// </summary>
    public static void setForceAbilityGrep(bool flg)
    {
        // While this is set, GetMonsterDataList serves the cached ability-filtered list.
        m_forceAbilityGrep = flg;
    }

    public static bool getForceAbilityGrep()
    {
        return m_forceAbilityGrep;
    }

    public static void setRecommendedMonsterGrep(int rarity)
    {
        // A value above zero makes the next GetMonsterDataList call return the recommendation list
        // once.
        m_recommendedMonsterGrep = rarity;
    }

    public static void setRecommendedMonsterAbilityTypes(int[] typeArray)
    {
        m_recommendMonsterAbilityTypes = typeArray;
    }

    public static void setRecommendedMonsterAbilityTypesForFilter(int[] typeArray)
    {
        m_recommendMonsterAbilityTypesForFilter = typeArray;
    }

    public static void setRecommendedMaxMonsters(int max)
    {
        // Caps the recommendation list's length; zero or less returns the whole list.
        m_recommendMaxMonsters = max;
    }

    public static void SetForceOpenRefine
        (
            List<int> _attr, List<int> _rarity, List<int> _soul, List<int> _etc
        )
    {
        // The four lists are stored as references, so later changes made by the caller show
        // through these properties.
        m_ForceOpenRefineAttrList = _attr;
        m_ForceOpenRefineRarityList = _rarity;
        m_ForceOpenRefineSoulList = _soul;
        m_ForceOpenRefineEtcList = _etc;
    }
    public static List<int> m_ForceOpenRefineAttrList { get; private set; }
    public static List<int> m_ForceOpenRefineRarityList { get; private set; }
    public static List<int> m_ForceOpenRefineSoulList { get; private set; }
    public static List<int> m_ForceOpenRefineEtcList { get; private set; }
    
    public static bool IsAscending
    {
        // The stored sort direction; GetMonsterDataList inverts it only for the attribute sort.
        get { return m_isAscending; }
        set { m_isAscending = value; }
    }

    public static List<UIMonsterData> GetMonsterDataList(MONSTER_SORT_BEHAVIOUR behaviour = MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ID)
    {
        if (m_forceAbilityGrep)
        {
            // The filtered list is built once and reused, sorted in place, on every call until
            // ResetGrepdList clears it.
            if (Singleton<MonsterManager>.Instance.LastGrepdList == null)
            {
                Singleton<MonsterManager>.Instance.LastGrepdList = MonsterManager.GetAbiltyGrepIdsNew();
            }

            // As on the path below, the attribute sort inverts the direction only for that one
            // sort, without changing the stored flag.
            bool reverse = (behaviour == MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTRIBUTE) ? !IsAscending : IsAscending;

            MonsterManager.SortMonsterData(Singleton<MonsterManager>.Instance.LastGrepdList, behaviour, reverse);
            return Singleton<MonsterManager>.Instance.LastGrepdList;
        }

        // レアリティの置き換え
        if (m_recommendedMonsterGrep > 0)
        {
            // This path is one-shot: the rarity is set to -1 afterwards, so the next call falls
            // through to the full list. With a cap of 5, a 12-entry list returns its first 5, and
            // a 3-entry list returns all 3.
            List<UIMonsterData> list = MonsterManager.GetKakuseiRecommendList();
            MonsterManager.SortMonsterData(list, MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_KAKUSEI_RECOMMEND, IsAscending);
            m_recommendedMonsterGrep = -1;

            if (m_recommendMaxMonsters > 0)
            {
                List<UIMonsterData> result = new List<UIMonsterData>();
                for (int i = 0; i < m_recommendMaxMonsters && i < list.Count; ++i)
                {
                    result.Add(list[i]);
                }
                return result;
            }
            else
            {
                return list;
            }
        }

        if (behaviour == MONSTER_SORT_BEHAVIOUR.SORT_BEHAVIOUR_ATTRIBUTE)
        {
            // The shared monsterDataList itself is sorted and returned, so every caller holds the
            // same list instance.
            MonsterManager.SortMonsterData(Singleton<MonsterManager>.Instance.monsterDataList, behaviour, !IsAscending);
        }
        else
        {
            MonsterManager.SortMonsterData(Singleton<MonsterManager>.Instance.monsterDataList, behaviour, IsAscending);
        }
        return Singleton<MonsterManager>.Instance.monsterDataList;
    }

    public void ResetGrepdList()
    {
        // Clearing empties the list object itself, so a caller still holding the list returned
        // earlier sees it empty.
        if ((LastGrepdList != null) == true)
            LastGrepdList.Clear();

        LastGrepdList = null;
    }

    public static List<UIMonsterData> SortMonsterListByEntryLimit(List<UIMonsterData> baseList, int stageId)
    {
        // Categories from NEED_OR and NEED_AND limits go to idList and those from DENY limits go
        // to decideIdList; other limit types are ignored.
        List<int> idList = new List<int>();
        List<int> decideIdList = new List<int>();

        IStageInfo stageinfo = masterDataManager.Instance.worldQuestData.GetStageInfo(stageId);
        // With no stage info or no limits, the caller gets back the same list instance it passed
        // in.
        if ((stageinfo == null) || (stageinfo.EntryLimitList.Count <= 0))
        {
            // チェック対象がない場合は、元のリストをそのまま返す。
            return baseList;
        }

        foreach (EntryLimitData entry in stageinfo.EntryLimitList)
        {
            foreach (int id in entry.MonsterCategoryList)
            {
                switch (entry.LimitType)
                {
                    case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_OR:
                    case EntryLimitData.ENTRY_LIMIT_TYPE.NEED_AND:
                        idList.Add(id);
                        break;
                    case EntryLimitData.ENTRY_LIMIT_TYPE.DENY:
                        decideIdList.Add(id);
                        break;
                }
            }
        }

        List<UIMonsterData> resultList = new List<UIMonsterData>();

        List<UIMonsterData> otherList = new List<UIMonsterData>();

        List<UIMonsterData> undecideList = new List<UIMonsterData>();

        // Monsters are bucketed as required, other or denied, and the result is in that order,
        // keeping the input order within each bucket. Entries with no data or no master record are
        // dropped. With A required and B denied, [B1, C1, A1] becomes [A1, C1, B1]; a category in
        // both lists counts as required because it is checked first.
        foreach (UIMonsterData md in baseList)
        {
            if (md == null || md.data == null)
            {
                continue;
            }

            monsterMasterData monster_m = masterDataManager.Instance.getMonsterMasterData(md.data.MonsterId);
            if (monster_m == null)
                continue;

            if (idList.Contains(monster_m.MonsterCategoryId))
            {
                resultList.Add(md);
            }
            else if (decideIdList.Contains(monster_m.MonsterCategoryId))
            {
                undecideList.Add(md);
            }
            else
            {
                otherList.Add(md);
            }
        }

        resultList.AddRange(otherList);
        resultList.AddRange(undecideList);
        return resultList;
    }

    /// <summary>
    /// モンスターパーティーの情報を更新
    /// </summary>
    public static void UpdateMonsterParty()
    {
        // isForceUpdate makes the rebuild run even when the party data is not dirty.
        if (!isForceUpdate && !masterDataManager.Instance.userMonster.IsMonsterPartyDirty)
            return;

        // The list is refilled with DeckNumMax empty parties, and each stored party then
        // overwrites slot DeckId - 1, so DeckId 1 fills slot 0.
        Singleton<MonsterManager>.Instance.monsterPartyList = new List<UIMonsterParty>();
        for (int idxDeck = 0; idxDeck < masterDataManager.Instance.userDataInfo.DeckNumMax; idxDeck++)
        {
            Singleton<MonsterManager>.Instance.monsterPartyList.Add(new UIMonsterParty());
        }

        foreach (userMonsterPartyData party_d in masterDataManager.Instance.userMonster.monsterPartyDataList)
        {
            int idxDeck = party_d.DeckId - 1;

            Singleton<MonsterManager>.Instance.monsterPartyList[idxDeck] = party_d.ToUIMonsterParty(UIMonsterParty.ePartyType.Normal);
        }
        masterDataManager.Instance.userMonster.SetMonsterPartyClean();
    }

    /// <summary>
    /// ユーザーのモンスターとパーティーの情報を更新 (each list is rebuilt only if marked dirty)
    /// </summary>
    public static void UpdateUserData()
    {
        UpdateMonsterData();
        UpdateMonsterParty();
    }

    public static void AddMonsterParty()
    {
        UserMonster master = masterDataManager.Instance.userMonster;

        // First makes sure the store has a party record for every deck from 1 to DeckNumMax,
        // creating empty ones for any gaps.
        for (int idxDeck = 0; idxDeck < masterDataManager.Instance.userDataInfo.DeckNumMax; idxDeck++)
        {
            userMonsterPartyData party_d = master.getMonsterPartyData(idxDeck + 1);
            if (party_d == null)
            {
                party_d = new userMonsterPartyData();
                party_d.DeckId = idxDeck + 1;
                master.addMonsterPartyData(party_d);
            }
        }

        Singleton<MonsterManager>.Instance.monsterPartyList.Add(new UIMonsterParty());
        // Only the slot just appended is filled. With 3 slots and DeckNumMax now 4, the list grows
        // to 4 and tmp is 3, so only the party with DeckId 4 is copied; out-of-range DeckIds are
        // skipped.
        int tmp = Singleton<MonsterManager>.Instance.monsterPartyList.Count() - 1;
        foreach (userMonsterPartyData party_d in masterDataManager.Instance.userMonster.monsterPartyDataList)
        {
            int idxDeck = party_d.DeckId - 1;
            if (idxDeck < 0)
            {
                continue;
            }
            if (idxDeck >= masterDataManager.Instance.userDataInfo.DeckNumMax)
            {
                continue;
            }
            if (idxDeck != tmp)
            {
                continue;
            }

            Singleton<MonsterManager>.Instance.monsterPartyList[idxDeck] = party_d.ToUIMonsterParty(UIMonsterParty.ePartyType.Normal);
        }
    }

    public UIMonsterParty GetPartyByNo(int partyNo)
    {
        UIMonsterParty uiMonsterParty = null;
        // During a guild war the deck comes from GuildWarManager; otherwise it is null when the
        // list is unset or partyNo is past its end.
        if (GuildWarManager.InGuildWar)
        {
            uiMonsterParty = GuildWarManager.Deck.GetMonsterDeck(partyNo);
        }
        else
        {
            if (monsterPartyList == null)
            {
                return null;
            }
            if (monsterPartyList.Count <= partyNo)
            {
                return null;
            }
            uiMonsterParty = monsterPartyList[partyNo];
        }
        return uiMonsterParty;
    }
    public List<UIMonsterData> GetExceptListAtPartyNo(int partyNo)
    {
        List<UIMonsterData> list = null;
        // Outside a guild war this always returns null.
        if (GuildWarManager.InGuildWar)
        {
            list = GuildWarManager.Deck.GetExceptMonsterForDeck(partyNo);
        }
        return list;
    }

    /*monsterのMasterデータから、IDを指定してgetする処理*/
    public static UIMonsterData CreateMD_FromMID(int mid)
    {
        // Each factory gives the new UIMonsterData a fresh temporary id from GetTempUniqueID.
        return new UIMonsterData(GetTempUniqueID(), mid);
    }

    public static UIMonsterData CreateMD_FromLeader(LeaderMonsterData leader)
    {
        return new UIMonsterData(GetTempUniqueID(), leader);
    }

    public static UIMonsterData CreateMD_FromDungeonDeckMonster(DungeonDeckMonster dungeonDeckMonster)
    {
        UIMonsterData monsterData = new UIMonsterData(GetTempUniqueID(), dungeonDeckMonster);
        // A MonsterId of 0 marks an empty deck slot, shown as a blank icon; any other id is shown
        // as a PvP enemy.
        if (dungeonDeckMonster.MonsterId == 0)
        {
            monsterData.IconState = UIMonsterData.ICON_STATE.BLANK;
        }
        else
        {
            monsterData.IconState = UIMonsterData.ICON_STATE.PVP_ENEMY_MONSTER;
        }
        return monsterData;
    }
    void Update()
    {
        // Polled every frame: after 0.5 seconds of holding, the long-press callback fires with the
        // selected monster and isOnPressCallbackLaunched is set. The press flag is then cleared,
        // even when no callback is set, so it fires only once per press.
        if (isMonsterIconPressed)
        {
            if (Time.time - monsterIconPressStartTicker > 0.5f)  //longPressの効果時間
            {
                if (monsterIconOnPress != null)
                {
                    isOnPressCallbackLaunched = true;
                    MonsterManager.monsterIconOnPress(monsterDataSelection);
                }
                isMonsterIconPressed = false;
            }
        }
    }
}
