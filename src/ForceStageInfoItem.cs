/// <summary>
/// The price and effect of force-opening one kind of stage: which area and sub kind, how many
/// crystals (or other assets) it costs, how many minutes it stays open, and who may use it.
/// </summary>
public class ForceStageInfoItem
{
	public int areaId { get; private set; }
	public int subId { get; private set; }
	public int assetNum { get; private set; }
	public int effectMin { get; private set; }
	// キャンペーン価格を引く userEtcData の設定キー
	public string assetOverwriteKey { get; private set; }
	public bool campaignFlg { get; private set; }
	public int playableUserLevel { get; private set; }

	public ForceStageInfoItem(int _areaId, int _subId, JSONObject json)
	{
		areaId = _areaId;
		subId = _subId;
		assetNum = json.GetInt("assetNum", 0);
		effectMin = json.GetInt("effectMin", 0);
		assetOverwriteKey = json.GetString("assetOverwriteKey", string.Empty);
		campaignFlg = json.GetInt("campaignFlg", 0) != 0;
		playableUserLevel = json.GetInt("playableUserLevel", 0);
	}
}
