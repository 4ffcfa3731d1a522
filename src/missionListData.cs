/*
 * Holds one mission entry read from a JSON object, with read-only properties set by the
 * constructors and nested lists of challenge stages and prizes. The category and the limitation
 * flag come from the caller, not from the JSON. The category decides whether each prize is built
 * as a guild prize. Integer flags in the JSON become booleans by testing for values above zero.
 * SetListNewFlgToRead is the only public method that changes a property after construction.
 * IsSetting and IsContainSelectablePrize answer queries over the stored bitmask and the prizes'
 * selection data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionListData {
    public enum MISSION_CATEGORY {
        PERSONAL = 0,
        GUILD,
    }

    public enum MISSION_HEADER_TYPE {
        NORMAL = 0,
        MY_MONSTER,
        GRADE_UP,
        SPECIAL,
        ANNIVERSARY,
        GUILD,
    }

    /// <summary>
    /// IsSetting uses these members as bit masks against actionFlgs; IS_CLEAR_IN_TOWER is bit 0.
    /// </summary>
    public enum ACTION_FLAG_TYPE {
        IS_CLEAR_IN_TOWER = 1,
    }

    /// <summary>
    /// Both lists start empty rather than null, so a default instance can still be iterated by
    /// IsContainSelectablePrize and other list users. weeklyFlg is not assigned here and keeps the
    /// bool default, false.
    /// </summary>
    public MissionListData() {
        this.eventType = 0;
        this.eventId = 0;
        this.segmentId = 0;
        this.prizeExtraValue = 0;
        this.missionId = 0;
        this.missionCategoryId = 0;
        this.worldAnimationType = 0;
        this.worldAnimationValue = 0;
        this.clearFlg = false;
        this.receivePrizeFlg = false;
        this.border = 0;
        this.description = string.Empty;
        this.hintMessage = string.Empty;
        this.remainingSecond = 0;
        this.newFlg = false;
        this.dailyFlg = false;
        this.category = MISSION_CATEGORY.PERSONAL;
        this.limitationFlg = false;
        this.destinationId = 0;
        this.destinationType = 0;
        this.webViewFlg = false;
        this.webImageFlg = false;
        this.webImagePath = string.Empty;
        this.webImageSlot = 0;
        this.message = string.Empty;
        this.selectionId = 0;
        this.missionRank = 0;
        this.missionIconCategoryText = string.Empty;
        this.noticeViewType = 0;
        this.newMissionHeaderType = 0;
        this.listNewFlg = false;
        this.worldPopupType = 0;
        this.treasureBoxHideFlg = false;
        this.tutorialMissionWebViewFlg = false;
        this.actionFlgs = 0;

        this.missionDecentList = new List<MissionDecentData>();
        this.missionPrizeList = new List<MissionPrizeData>();
    }

    /// <summary>
    /// categoryNum is cast directly to MISSION_CATEGORY, where 0 is PERSONAL and 1 is GUILD, and
    /// limitation is stored as limitationFlg. Each key missing from json falls back to 0 or an
    /// empty string.
    /// </summary>
    public MissionListData(JSONObject json, int categoryNum = 0, bool limitation = false) {
        this.eventType = json.GetInt("eventType", 0);
        this.eventId = json.GetInt("eventId", 0);
        this.segmentId = json.GetInt("segmentId", 0);
        this.prizeExtraValue = json.GetInt("prizeExtraValue", 0);
        this.missionId = json.GetInt("missionId", 0);
        this.missionCategoryId = json.GetInt("missionCategoryId", 0);
        this.worldAnimationType = json.GetInt("worldAnimationType", 0);
        this.worldAnimationValue = json.GetInt("worldAnimationValue", 0);
        // Flags arrive as integers: any value above zero gives true, so 0 and negative numbers
        // both give false.
        this.clearFlg = json.GetInt("clearFlg", 0) > 0;
        this.receivePrizeFlg = json.GetInt("receivePrizeFlg", 0) > 0;
        this.border = json.GetInt("border", 0);
        this.description = json.GetString("description", string.Empty);
        this.hintMessage = json.GetString("hintMessage", string.Empty);
        this.remainingSecond = json.GetInt("remainingSecond", 0);
        this.newFlg = json.GetInt("new", 0) > 0;
        this.dailyFlg = json.GetInt("dailyFlg", 0) > 0;
        this.weeklyFlg = json.GetInt("weeklyFlg", 0) > 0;
        this.category = (MISSION_CATEGORY)categoryNum;
        this.limitationFlg = limitation;
        this.destinationId = json.GetInt("destinationId", 0);
        this.destinationType = json.GetInt("destinationType", 0);
        this.webViewFlg = json.GetInt("webViewFlg", 0) > 0;
        this.webImageFlg = json.GetInt("webImageFlg", 0) > 0;
        this.webImagePath = json.GetString("webImagePath", string.Empty);
        this.webImageSlot = json.GetInt("webImageSlot", 0);
        this.message = json.GetString("message", string.Empty);
        this.selectionId = json.GetInt("selectionId", 0);
        this.missionRank = json.GetInt("missionRank", 0);
        this.missionIconCategoryText = json.GetString("missionIconCategoryText", string.Empty);
        this.noticeViewType = json.GetInt("noticeViewType", 0);
        this.newMissionHeaderType = json.GetInt("newMissionHeaderType", 0);
        // listNewFlg comes from the "newReadFlg" key; newFlg comes from the separate "new" key.
        this.listNewFlg = json.GetInt("newReadFlg", 0) > 0;
        this.actionFlgs = json.GetInt("actionFlgs", 0);
        this.worldPopupType = json.GetInt("worldPopupType", 0);
        this.treasureBoxHideFlg = json.GetInt("treasureBoxHideFlg", 0) > 0;
        this.tutorialMissionWebViewFlg = json.GetInt("tutorialMissionWebViewFlg", 0) > 0;

        // Turns each pair of characters backslash and n in the description into a real line break.
        // hintMessage and message are kept as received.
        this.description = this.description.Replace("\\n", "\n");

        // チャレンジミッション対応
        this.missionDecentList = new List<MissionDecentData>();
        // A missing "descentList" leaves the list empty; otherwise elements are read by index from
        // 0 to Count-1, in order.
        var missionDescentListData = json.GetJSONObject("descentList");
        if (missionDescentListData != null) {
            for (int i = 0; i < missionDescentListData.Count; ++i) {
                MissionDecentData data = new MissionDecentData(missionDescentListData[i]);
                this.missionDecentList.Add(data);
            }
        }

        // ミッション報酬
        this.missionPrizeList = new List<MissionPrizeData>();
        var missionPrizeListData = json.GetJSONObject("prizeList");
        if (missionPrizeListData != null) {
            for (int i = 0; i < missionPrizeListData.Count; ++i) {
                // Each prize gets this mission's id and whether the category is GUILD, so both
                // must be assigned before this loop runs.
                MissionPrizeData data = new MissionPrizeData(missionPrizeListData[i], this.missionId, this.category == MISSION_CATEGORY.GUILD);
                this.missionPrizeList.Add(data);
            }
        }
    }

    public int eventType { get; private set; }
    public int eventId { get; private set; }
    public int segmentId { get; private set; }
    public int prizeExtraValue { get; private set; }
    public int missionId { get; private set; }
    public int missionCategoryId { get; private set; }
    public int worldAnimationType { get; private set; }
    public int worldAnimationValue { get; private set; }
    public bool clearFlg { get; private set; }
    public bool receivePrizeFlg { get; private set; }
    public int border { get; private set; }
    public string description { get; private set; }
    public string hintMessage { get; private set; }
    public int remainingSecond { get; private set; }
    public bool newFlg { get; private set; }
    public bool dailyFlg { get; private set; }
    public bool weeklyFlg { get; private set; }
    public MISSION_CATEGORY category { get; private set; }
    public bool limitationFlg { get; private set; }
    public int destinationType { get; private set; }
    public int destinationId { get; private set; }
    public bool webViewFlg { get; private set; }
    public bool webImageFlg { get; private set; }
    public string webImagePath { get; private set; }
    public int webImageSlot { get; private set; }
    public string message { get; private set; }
    public int selectionId { get; private set; }
    public int missionRank { get; private set; }
    public string missionIconCategoryText { get; private set; }
    public int noticeViewType { get; private set; }
    public int newMissionHeaderType { get; private set; }
    public bool listNewFlg { get; private set; }
    public int worldPopupType { get; private set; }
    public bool treasureBoxHideFlg { get; private set; }
    public bool tutorialMissionWebViewFlg { get; private set; }
    public List<MissionDecentData> missionDecentList { get; private set; }
    public List<MissionPrizeData> missionPrizeList { get; private set; }
    private int actionFlgs;

    /// <summary>
    /// Tests one bit of actionFlgs. With actionFlgs 3, 3 &amp; 1 = 1, so IS_CLEAR_IN_TOWER is set;
    /// with 2, the result is 0 and it is not.
    /// </summary>
    public bool IsSetting(ACTION_FLAG_TYPE type) {
        return (this.actionFlgs & (int)type) > 0;
    }

    public void SetListNewFlgToRead() {
        this.listNewFlg = false;
    }

    /// <summary>
    /// Returns true at the first prize whose selection data has noticeViewType equal to SELECT (1).
    /// Prizes without selection data are skipped, and an empty prize list gives false.
    /// </summary>
    public bool IsContainSelectablePrize() {
        foreach (var prize in this.missionPrizeList) {
            if (prize.selectData != null && prize.selectData.noticeViewType == (int)MissionPrizeSelectData.NOTICE_VIEW_TYPE.SELECT) {
                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// One stage of a challenge mission: stage id, cleared flag and monster id. clearFlg is true for
/// any value above zero, and missing keys read as 0.
/// </summary>
public class MissionDecentData {
    public MissionDecentData() {
        this.stageId = 0;
        this.clearFlg = false;
        this.monsterId = 0;
    }

    public MissionDecentData(JSONObject json) {
        this.stageId = json.GetInt("stageId", 0);
        this.clearFlg = json.GetInt("clearFlg", 0) > 0;
        this.monsterId = json.GetInt("monsterId", 0);
    }

    public int stageId { get; private set; }
    public bool clearFlg { get; private set; }
    public int monsterId { get; private set; }
}
