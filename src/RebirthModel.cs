/*
 * Works out where a user's monster of one category stands on its rebirth path and, when
 * requirements apply, checks each one against the user's current items and monsters. The
 * constructor resolves the owned monster, its master data and its next evolution, then derives a
 * state through GetRebirthState. Only in NEED_REQUIREMENTS does it build one RequirementInfo per
 * rebirth relation row, sorted by Idx, and tally counts and flags from them. Each RequirementInfo
 * first finds the owned monster for its category, then picks a monster to display from that
 * result, then sets State by NeedType. In every other state the list stays null and the counts
 * stay 0.
 */
using System;
using System.Collections.Generic;

public class RebirthModel
{
    public List<RequirementInfo> RequirementInfoList
    {
        get;
        private set;
    }

    public int RequirementCount
    {
        get;
        private set;
    }

    public UserMonster.REBIRTH_STATE RebirthState
    {
        get;
        private set;
    }

    public int RequirementSoulCount
    {
        get;
        private set;
    }

    public int CompletionCount
    {
        get;
        private set;
    }

    public int ExtraCount
    {
        get;
        private set;
    }

    public int DispExtraCount
    {
        get;
        private set;
    }

    public bool SoulReqAllSatisfy
    {
        get;
        private set;
    }

    public bool SoulReqAllExtra
    {
        get;
        private set;
    }

    /// <summary>
    /// Copied from the next evolution's master data. It stays false when there is no next
    /// evolution, and it switches the soul requirement into plain satisfy-or-not checking.
    /// </summary>
    public bool UnuseDifficultyChange
    {
        get;
        private set;
    }

    private userMonsterData userMonster;

    private monsterMasterData haveMonsterData;

    private monsterMasterData nextEvoMonsterData;

    /// <summary>
    /// Each lookup depends on the one before it, so a missing user monster leaves all three
    /// references null. GetRebirthState then reports NONE.
    /// </summary>
    public RebirthModel(int monsterCategoryId)
    {
        userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(monsterCategoryId);
        if (userMonster != null)
        {
            haveMonsterData = masterDataManager.Instance.getMonsterMasterData(userMonster.MonsterId);
        }

        if (haveMonsterData != null)
        {
            nextEvoMonsterData = haveMonsterData.NextEvolveMonster;
        }

        if (nextEvoMonsterData != null)
        {
            UnuseDifficultyChange = nextEvoMonsterData.UnuseDifficultyChange;
        }

        // The state must be computed before the requirement list, because the list is built only
        // for NEED_REQUIREMENTS.
        RebirthState = GetRebirthState();
        if (RebirthState != UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS)
        {
            return;
        }

        List<MonsterRebirthRelationTable.MonsterRebirthRelationData> list =
            MasterDataAssets.GetMonsterRebirthDataList(monsterCategoryId);
        // Sorts ascending by Idx, so RequirementInfoList follows the table's Idx order rather than
        // the load order.
        list.Sort((MonsterRebirthRelationTable.MonsterRebirthRelationData a,
            MonsterRebirthRelationTable.MonsterRebirthRelationData b) => a.Idx - b.Idx);
        RequirementInfoList = new List<RequirementInfo>();
        foreach (MonsterRebirthRelationTable.MonsterRebirthRelationData item in list)
        {
            RequirementInfoList.Add(new RequirementInfo(item, UnuseDifficultyChange));
        }

        RequirementCount = RequirementInfoList.Count;
        // Counts rows whose NeedType is 1. SoulReqAllSatisfy and SoulReqAllExtra use the same
        // test.
        RequirementSoulCount = RequirementInfoList.FindAll((RequirementInfo x) => x.Requirement.NeedType == 1).Count;
        CompletionCount = RequirementInfoList.FindAll((RequirementInfo x) => x.IsSatisfy).Count;
        ExtraCount = RequirementInfoList.FindAll((RequirementInfo x) => x.IsExtra).Count;
        // Caps the displayed count. With ExtraCount 4 and REBIRTH_COND_DOWN_MAX 3, the display
        // shows 3.
        DispExtraCount = Math.Min(ExtraCount, masterDataManager.Instance.REBIRTH_COND_DOWN_MAX);
        // True when no NeedType-1 row is still Unsatisfy, which includes the case where no such
        // row exists.
        SoulReqAllSatisfy = RequirementInfoList.Find((RequirementInfo x) =>
            x.Requirement.NeedType == 1 && x.State == RequirementInfo.RequirementState.Unsatisfy) == null;
        // Compares the number of NeedType-1 rows with the Extra count taken across all rows. With
        // two such rows and both Extra, the result is true.
        SoulReqAllExtra = RequirementSoulCount == ExtraCount;
        // Satisfy and Extra both count as met. When every row is met, or the list is empty, the
        // state moves on to CAN_BATTLE.
        if (RequirementInfoList.Find((RequirementInfo x) => !x.IsSatisfy) == null)
        {
            RebirthState = UserMonster.REBIRTH_STATE.CAN_BATTLE;
        }
    }

    /// <summary>
    /// The checks run in a fixed order. A current monster that already has a rebirth stage is
    /// COMPLETE before the next evolution is looked at. Only a next evolution with a positive
    /// RebirthStageId leads on to CAN_EVOLVE or NEED_REQUIREMENTS.
    /// </summary>
    private UserMonster.REBIRTH_STATE GetRebirthState()
    {
        if (userMonster == null)
        {
            return UserMonster.REBIRTH_STATE.NONE;
        }

        if (haveMonsterData == null)
        {
            return UserMonster.REBIRTH_STATE.NONE;
        }

        if (haveMonsterData.RebirthStageId > 0)
        {
            return UserMonster.REBIRTH_STATE.COMPLETE;
        }

        if (nextEvoMonsterData == null)
        {
            return UserMonster.REBIRTH_STATE.NONE;
        }

        if (nextEvoMonsterData.RebirthStageId <= 0)
        {
            return UserMonster.REBIRTH_STATE.NONE;
        }

        // Being able to evolve takes priority over listing requirements, so requirements are
        // evaluated only when the monster cannot evolve yet.
        bool isEvolvable = userMonster.IsEvolvable;
        if (isEvolvable)
        {
            return UserMonster.REBIRTH_STATE.CAN_EVOLVE;
        }

        return UserMonster.REBIRTH_STATE.NEED_REQUIREMENTS;
    }

    /// <summary>
    /// One evaluated rebirth requirement. State starts as Unsatisfy (the enum's first value) and
    /// HaveValue starts at 0, so an unknown NeedType, or a missing monster, leaves the requirement
    /// unmet unless NeedValue is 0 or less.
    /// </summary>
    public class RequirementInfo
    {
        public enum RequirementState
        {
            /// <summary>
            /// 満たしていない状態
            /// </summary>
            Unsatisfy,
            /// <summary>
            /// 満たした状態
            /// </summary>
            Satisfy,
            /// <summary>
            /// 上方修正軌道した状態
            /// </summary>
            Extra
        }

        /// <summary>
        /// 条件
        /// </summary>
        public MonsterRebirthRelationTable.MonsterRebirthRelationData Requirement
        {
            get;
            private set;
        }

        /// <summary>
        /// ユーザーがもっているモンスター
        /// </summary>
        public userMonsterData HaveMonster
        {
            get;
            private set;
        }

        /// <summary>
        /// 条件に満たす要求で表示するためのモンスター
        /// </summary>
        public MonsterTable.MonsterData DispMonster
        {
            get;
            private set;
        }

        public int HaveValue
        {
            get;
            private set;
        }

        public RequirementState State
        {
            get;
            private set;
        }

        public bool IsSatisfy => State != RequirementState.Unsatisfy;

        public bool IsExtra => State == RequirementState.Extra;

        public RequirementInfo(MonsterRebirthRelationTable.MonsterRebirthRelationData req, bool unuseDifficultyChange)
        {
            Requirement = req;
            // SetHaveMonster must run first, because SetDispMonster reads HaveMonster.
            SetHaveMonster();
            SetDispMonster();

            switch (Requirement.NeedType)
            {
                case (int)UserMonster.REBIRTH_REQ_TYPE.ITEM:
                    // For item requirements, NeedMonsterCategoryId is passed as the item key to
                    // GetItemCount.
                    HaveValue = masterDataManager.Instance.userDataInfo.GetItemCount(Requirement.NeedMonsterCategoryId);
                    if (HaveValue >= Requirement.NeedValue)
                    {
                        State = RequirementState.Satisfy;
                    }

                    break;
                case (int)UserMonster.REBIRTH_REQ_TYPE.EVOLVE:
                    if (HaveMonster != null)
                    {
                        HaveValue = HaveMonster.EvolutionStep;
                    }

                    if (HaveValue >= Requirement.NeedValue)
                    {
                        State = RequirementState.Satisfy;
                    }

                    break;
                case (int)UserMonster.REBIRTH_REQ_TYPE.LEVEL:
                    if (HaveMonster != null)
                    {
                        HaveValue = HaveMonster.Level;
                    }

                    if (HaveValue >= Requirement.NeedValue)
                    {
                        State = RequirementState.Satisfy;
                    }

                    break;
                case (int)UserMonster.REBIRTH_REQ_TYPE.SOUL:
                    if (HaveMonster != null)
                    {
                        HaveValue = HaveMonster.Souls;
                    }

                    // With the difficulty change disabled, souls behave like the other types:
                    // reaching NeedValue means Satisfy, and Extra is never set.
                    if (unuseDifficultyChange)
                    {
                        if (HaveValue >= Requirement.NeedValue)
                        {
                            State = RequirementState.Satisfy;
                        }
                        break;
                    }

                    // Otherwise there are two thresholds. With NeedValue 100 and
                    // REBIRTH_REQUIREMENT_MIN_SOUL 50, 120 souls gives Extra, 70 gives Satisfy and
                    // 30 stays Unsatisfy.
                    if (HaveValue >= Requirement.NeedValue)
                    {
                        State = RequirementState.Extra;
                    }
                    else if (HaveValue >= masterDataManager.Instance.REBIRTH_REQUIREMENT_MIN_SOUL)
                    {
                        State = RequirementState.Satisfy;
                    }

                    break;
            }
        }

        /// <summary>
        /// ユーザーがもっているモンスターをセットする
        /// </summary>
        private void SetHaveMonster()
        {
            List<MonsterTable.MonsterData> monsterRecordsByCategory =
                MasterDataAssets.GetMonsterRecordsByCategory(Requirement.NeedMonsterCategoryId);
            userMonsterData result = null;
            // Walks the category's records in list order and keeps the first one the user owns.
            // The result is null when the user owns none of them.
            foreach (MonsterTable.MonsterData item in monsterRecordsByCategory)
            {
                result = masterDataManager.Instance.userMonster.GetUserMonsterData(item.MonsterId);
                if (result != null)
                {
                    break;
                }
            }

            HaveMonster = result;
        }

        /// <summary>
        /// 条件に満たす要求で表示するためのモンスタをセットする
        /// </summary>
        private void SetDispMonster()
        {
            // Picks the record to show. The owned monster's own record comes first. Failing that,
            // NeedType 3 takes the record whose EvolutionStep equals NeedValue, and NeedType 1 or
            // 2 take the record with the highest EvolutionStep. Any other case leaves DispMonster
            // null.
            List<MonsterTable.MonsterData> monkeyRecordsByCategory =
                MasterDataAssets.GetMonsterRecordsByCategory(Requirement.NeedMonsterCategoryId);
            if (monkeyRecordsByCategory == null)
            {
                return;
            }

            if (monkeyRecordsByCategory.Count == 0)
            {
                return;
            }

            if (HaveMonster != null)
            {
                // Find returns null when the owned monster's ID is not among the category's
                // records.
                DispMonster = monkeyRecordsByCategory.Find((MonsterTable.MonsterData x) =>
                    x.MonsterId == HaveMonster.MonsterId);
                return;
            }

            if (Requirement.NeedType == 3)
            {
                DispMonster = monkeyRecordsByCategory.Find((MonsterTable.MonsterData x) =>
                    x.EvolutionStep == Requirement.NeedValue);
                return;
            }

            if (Requirement.NeedType == 2 || Requirement.NeedType == 1)
            {
                // Sorting by descending EvolutionStep puts the most evolved record at index 0. The
                // sort reorders the list object returned by GetMonsterRecordsByCategory.
                monkeyRecordsByCategory.Sort((MonsterTable.MonsterData a, MonsterTable.MonsterData b) =>
                    b.EvolutionStep - a.EvolutionStep);
                DispMonster = monkeyRecordsByCategory[0];
            }
        }
    }
}
