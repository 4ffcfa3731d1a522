using UnityEngine;

/// <summary>
/// One reward row; the required fields state what must be paid or held to get it.
/// </summary>
public interface IRewardItem
{
	/// <summary>
	/// 報酬ステータス
	/// </summary>
	EventCompletionRewardData.RewardStatus Status { get; }
	/// <summary>
	/// タイトル
	/// </summary>
	string Title { get; }
	/// <summary>
	/// メッセージ
	/// </summary>
	string Message { get; }

	/// <summary>
	/// 報酬アイテム：カテゴリID
	/// </summary>
	int AssetCategoryId { get; }
	/// <summary>
	/// 報酬アイテム：カテゴリ値
	/// </summary>
	int AssetValue { get; }
	/// <summary>
	/// 報酬アイテム：カテゴリ数
	/// </summary>
	int AssetNum { get; }

	/// <summary>
	/// 必要条件アイテム：カテゴリID
	/// </summary>
	int RequiredAssetCategory { get; }
	/// <summary>
	/// 必要条件アイテム：カテゴリ値
	/// </summary>
	int RequiredAssetValue { get; }
	/// <summary>
	/// 必要条件アイテム：カテゴリ数
	/// </summary>
	int RequiredAssetNum { get; }

	/// <summary>
	/// 追加報酬フラグ
	/// </summary>
	int ExValue { get; }

	/// <summary>
	/// 必要条件アイテム表示
	/// </summary>
	string DisplayRequiredNum { get; }

	/// <summary>
	/// 累積報酬 : 順位以上
	/// </summary>
	int RankingUpper { get; }
	/// <summary>
	/// 累積報酬 : 順位以下
	/// </summary>
	int RankingLower { get; }
}
