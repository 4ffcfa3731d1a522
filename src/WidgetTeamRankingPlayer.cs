/*
 * Shows one player's entry in a guild raid battle result ranking, then animates its damage
 * figures. Initialize reads the MVP data and maps ranks 1 to 3 to their own slot and every other
 * rank to one shared slot. It then calls SetRankingData, which fills and shows that slot with
 * zeroed damage. CountupAnimation is called repeatedly with a progress fraction, and
 * FinishAnimation writes the exact totals. Every serialized array is indexed by the chosen slot,
 * and the animation methods rely on Initialize having run first.
 */
using UnityEngine;

public class WidgetTeamRankingPlayer : UICommonWidget
{

	/// <summary>
	/// 順位の種類.
	/// </summary>
	private enum RANK
	{
		/// <summary>
		/// Values are used as indexes into every serialized array, so each array needs four entries
		/// in this order, and index 3 serves all ranks outside 1 to 3.
		/// </summary>
		FIRST = 0,
		SECOND,
		THIRED,
		ANOTHER
	}
	[SerializeField]
	GameObject[] goRankingPartsList;
	[SerializeField]
	UILabel[] lbName;
	[SerializeField]
	UITexture[] txMonsterIcon;
	[SerializeField]
	UILabel[] lbDamage;
	[SerializeField]
	UILabel[] lbDamagePercent;
	[SerializeField]
	UIProgressBar[] damagePercentBar;
	[SerializeField]
	UILabel lbRank;

	GuildRaidBattleResultMvpData mvpData;
	int rankType;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="cb">Cb.</param>
	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);

		mvpData = UIUtil.GetData<GuildRaidBattleResultMvpData>(data, "mvpData");
		// Example: Rank 2 maps to index 1, while Rank 7 (or 0) maps to ANOTHER, index 3.
		switch (mvpData.Rank) {
		case 1:
			rankType = (int)RANK.FIRST;
			break;
		case 2:
			rankType = (int)RANK.SECOND;
			break;
		case 3:
			rankType = (int)RANK.THIRED;
			break;
		default:
			rankType = (int)RANK.ANOTHER;
			break;
		}
		SetRankingData();
	}

	/// <summary>
	/// ランキング項目単体のデータをセットする.
	/// </summary>
	void SetRankingData()
	{
		UIUtil.SetText(lbName[rankType], mvpData.Name);
		if (txMonsterIcon[rankType] != null) {
			MonsterManager.SetMonsterIconTexture(mvpData.LeaderMonsterId, txMonsterIcon[rankType], 0);
		}
		// Damage starts at zero so the count-up can grow it, and the fallback format shows one
		// decimal, such as "0.0%".
		UIUtil.SetText(lbDamagePercent[rankType], UIUtil.Format(UIManager.LocalizeKey(@"GUILD_RAID_SCORE_DMG_PER", @"{0:n1}%"), 0));
		UIUtil.SetText(lbDamage[rankType], "0");
		if (damagePercentBar[rankType] != null) {
			damagePercentBar[rankType].value = 0f;
		}
		// Only the shared slot prints the rank number, since the first three slots each stand for
		// a fixed rank.
		if (rankType == (int)RANK.ANOTHER) {
			UIUtil.SetText(lbRank, mvpData.Rank.ToString());
		}
		// Only the chosen slot is activated here, and the other slots are left as they are.
		UIUtil.SetActive(goRankingPartsList[rankType], true);
	}

	/// <summary>
	/// カウントアップする.
	/// </summary>
	/// <param name="x">ダメージ率の進捗割合.</param>
	public void CountupAnimation(float x)
	{
		// Example: x = 0.5 and Point = 12345 gives (int)6172.5 = 6172, shown as "6,172", so the
		// value truncates rather than rounds.
		UIUtil.SetText(lbDamage[rankType], string.Format(@"{0:#,0}", (int)(x * mvpData.Point)));

		// DamageRate is treated as a percentage: DamageRate 40 at x = 0.5 shows "20.0%" and sets
		// the bar to 0.2.
		float percent = x * mvpData.DamageRate;
		UIUtil.SetText(lbDamagePercent[rankType], UIUtil.Format(UIManager.LocalizeKey(@"GUILD_RAID_SCORE_DMG_PER", @"{0:n1}%"), percent));
		//ゲージ
		if (damagePercentBar[rankType] != null) {
			damagePercentBar[rankType].value = percent / 100;
		}
	}

	/// <summary>
	/// カウントアップ終了.
	/// </summary>
	public void FinishAnimation()
	{
		// Writes the exact totals, so the display ends on the true values whatever fraction was
		// last passed in.
		UIUtil.SetText(lbDamage[rankType], string.Format(@"{0:#,0}", mvpData.Point));

		UIUtil.SetText(lbDamagePercent[rankType], UIUtil.Format(UIManager.LocalizeKey(@"GUILD_RAID_SCORE_DMG_PER", @"{0:n1}%"), mvpData.DamageRate));
		//ゲージ
		if (damagePercentBar[rankType] != null) {
			damagePercentBar[rankType].value = mvpData.DamageRate / 100f;
		}
	}
}
