/// <summary>
/// Holds the extra rewards parsed from a present-receive response; each parse first clears the
/// previous result, leaving null for null JSON.
/// </summary>
public class EventCompletionPresentInfo
{
    public EventCompletionPresentInfo()
    {
    }

    // 現状はExtraRewardのみしか存在しないので、それしか取得していないけど、
    // Presentのほうは同じような構造なので、変わったらこっちも変えてください。
    public ExtraRewardOverall ExtraReward       { get; private set; }

    public void ParsePresentReceiveJson(JSONObject json) {
        ExtraReward = null;
        if (json != null) {
            this.ExtraReward = ExtraRewardOverall.CreateExtraRewardsByJson(json);
        }
    }
}
