/// <summary>
/// チャンピオンシップ報酬情報
/// </summary>
public class ChampionshipRewardItem
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ChampionshipRewardItem(int id, JSONObject json)
    {
        RewardId = id;
        // Missing fields default to 0 or an empty string.
        AssetCategoryId = json.GetInt("assetCategoryId", 0);
        AssetValue = json.GetInt("assetValue", 0);
        AssetNum = json.GetInt("assetNum", 0);
        RewardText = json.GetString("rewardText", string.Empty);

        int status = json.GetInt("status", 0);

        // Status is set only when the number equals a RewardStatus value. Anything else, for
        // example 5, leaves Status at its default 0, which is NOT_RECEIVED.
        foreach (ChampionshipRewardData.RewardStatus st in System.Enum.GetValues(typeof(ChampionshipRewardData.RewardStatus)))
        {
            if (status == (int)st)
            {
                Status = st;
                break;
            }
        }
    }

    /// <summary>
    /// 報酬のID
    /// </summary>
    public int RewardId { get; private set; }

    /// <summary>
    /// 受取報酬カテゴリ.
    /// </summary>
    public int AssetCategoryId { get; private set; }

    /// <summary>
    /// 報酬ID
    /// </summary>
    public int AssetValue { get; private set; }

    /// <summary>
    /// 報酬数
    /// </summary>
    public int AssetNum { get; private set; }

    /// <summary>
    /// 報酬アイテムの表示テキスト
    /// </summary>
    public string RewardText { get; private set; }

    /// <summary>
    /// 報酬の状態
    /// </summary>
    public ChampionshipRewardData.RewardStatus Status{ get; private set;}

    /// <summary>
    /// 報酬の状態を変更する
    /// </summary>
    public void ChangeStatus(ChampionshipRewardData.RewardStatus _state)
    {
        // Changes only this in-memory object; the method sends nothing anywhere.
        Status = _state;
    }
}
