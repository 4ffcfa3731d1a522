/// <summary>
/// Describes one mission prize (category, value, count and extra value) plus optional selection
/// data read from "selectionData", which stays null when that key is absent. The three-argument
/// constructor also records the owning mission id and whether it is a guild mission. The JSON-only
/// constructor leaves missionId at 0 and isGuildMission false. resultMessage is a public writable
/// field that always starts empty. MissionPrizeSelectData holds the selection details; its
/// selectionFlg is read from the "selectPrizeFlg" key and is true for any value above zero. Its
/// noticeViewType is stored as a plain int, which callers compare with NOTICE_VIEW_TYPE values such
/// as SELECT (1).
/// </summary>
public class MissionPrizeData {
    public MissionPrizeData() {
        this.prizeCategory = 0;
        this.prizeValue = 0;
        this.prizeNum = 0;
        this.prizeExtraValue = 0;
        this.resultMessage = string.Empty;
        this.selectData = null;
    }

    public MissionPrizeData(JSONObject json, int missionId, bool isGuildMission = false) {
        this.prizeCategory = json.GetInt("prizeCategory", 0);
        this.prizeValue = json.GetInt("prizeValue", 0);
        this.prizeNum = json.GetInt("prizeNum", 0);
        this.prizeExtraValue = json.GetInt("prizeExtraValue", 0);
        this.resultMessage = string.Empty;
        this.missionId = missionId;
        this.isGuildMission = isGuildMission;

        // 選択報酬
        this.selectData = null;
        var prizeSelectData = json.GetJSONObject("selectionData");
        if (prizeSelectData != null) {
            this.selectData = new MissionPrizeSelectData(prizeSelectData);
        }
    }

    public MissionPrizeData(JSONObject json) {
        this.prizeCategory = json.GetInt("prizeCategory", 0);
        this.prizeValue = json.GetInt("prizeValue", 0);
        this.prizeNum = json.GetInt("prizeNum", 0);
        this.prizeExtraValue = json.GetInt("prizeExtraValue", 0);
        this.resultMessage = string.Empty;

        // 選択報酬
        this.selectData = null;
        var prizeSelectData = json.GetJSONObject("selectionData");
        if (prizeSelectData != null) {
            this.selectData = new MissionPrizeSelectData(prizeSelectData);
        }
    }

    public int prizeCategory { get; private set; }
    public int prizeValue { get; private set; }
    public int prizeNum { get; private set; }
    public int prizeExtraValue { get; private set; }
    public int missionId { get; private set; }
    public bool isGuildMission { get; private set; }
    public MissionPrizeSelectData selectData { get; private set; }
    public string resultMessage;
}

public class MissionPrizeSelectData {

    public MissionPrizeSelectData() {
        this.missionId = 0;
        this.eventType = 0;
        this.selectionFlg = false;
        this.selectionId = 0;
        this.noticeViewType = 0;
    }

    public MissionPrizeSelectData(JSONObject json) {
        this.missionId =    json.GetInt("missionId", 0);
        this.eventType =    json.GetInt("eventType", 0);
        this.selectionFlg = json.GetInt("selectPrizeFlg", 0) > 0;
        this.selectionId =  json.GetInt("selectionId", 0);
        this.noticeViewType = json.GetInt("noticeViewType", 0);
    }

    public enum NOTICE_VIEW_TYPE {
        NONE = 0,
        SELECT = 1,
        SECOND = 2,
    }

    public int missionId { get; private set; }
    public int eventType { get; private set; }
    public bool selectionFlg { get; private set; }
    public int selectionId { get; private set; }
    public int noticeViewType { get; private set; }
}
