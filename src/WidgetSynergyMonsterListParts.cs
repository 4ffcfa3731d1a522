/*
 * Shows one compact hint row with a title, a subtitle and ability icons. Initialize and
 * OnUpdateData run the same steps: reset the icons, look up the record by "hintId", remember the
 * owning PopupSynergyMonsterPartyHint if one was passed, then fill the row. OnOpenPartyHint opens
 * PopupSynergyHint for this single hint while holding the owner window's lock.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetSynergyMonsterListParts : UICommonWidget
{
	// 相性UIで使用するウィジェット用

	[SerializeField]
	private UILabel PickupLabel;            // ピックアップ(日本語で表示されちゃうので)

	[SerializeField]
	private UITexture[] m_abilityIcons;     // アビリティアイコン

	[SerializeField]
	private UILabel m_titleLabel;           // タイトル(コンボダメージアップシナジーを10にする)

	[SerializeField]
	private UILabel m_subTitleLabel;        // サブタイトル(会心ゲージ増加量25%+スキル発動時の追加効果)

	// シナジーヒントのデータ
	private WorldAdviceResultTable.WorldAdviceResultData m_hintData = null;

	/// <summary>
	/// Optional. When it is null, OnOpenPartyHint opens the popup without any locking.
	/// </summary>
	private PopupSynergyMonsterPartyHint	m_listWindow;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		InitUI(); // 各UIの初期化

        // エビデンスからパラメータを取得して、対応するデータを抜き出す

        if ((data.ContainsKey("hintId") == true) && ((int)data["hintId"] > 0))
		{
			int hintId = (int)data["hintId"];
			m_hintData = MasterDataAssets.GetWorldAdviceResultData(hintId);
		}
		if (m_hintData == null) {
			return;
		}
		if (data.ContainsKey("PopupSynergyMonsterPartyHint") && (data["PopupSynergyMonsterPartyHint"] is PopupSynergyMonsterPartyHint))
		{
			// ウインドウからもらったデータにPopupSynergyMonsterPartyHintがある時の処理
			m_listWindow = data["PopupSynergyMonsterPartyHint"] as PopupSynergyMonsterPartyHint;
		}

		SetHintData();
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);

		InitUI(); // 各UIの初期化
		
		// エビデンスからパラメータを取得して、対応するデータを抜き出す
		
		if ((data.ContainsKey("hintId") == true) && ((int)data["hintId"] > 0))
		{
			int hintId = (int)data["hintId"];
			// If the new data has no positive hintId, m_hintData keeps the previous record, and
			// the row redraws that record.
			m_hintData = MasterDataAssets.GetWorldAdviceResultData(hintId);
		}
		if (m_hintData == null) {
			return;
		}
		if (data.ContainsKey("PopupSynergyMonsterPartyHint") && (data["PopupSynergyMonsterPartyHint"] is PopupSynergyMonsterPartyHint))
		{
			// ウインドウからもらったデータにPopupSynergyMonsterPartyHintがある時の処理
			m_listWindow = data["PopupSynergyMonsterPartyHint"] as PopupSynergyMonsterPartyHint;
		}
		
		SetHintData();
	}

	// アビリティアイコン
	private void SetAbilityIcons()
	{
		// The comma-separated list follows the same rules as the other hint widgets. Extra IDs, or
		// those after a null slot, are ignored.
		int[] abilitys = new int[]{};
		if (m_hintData.AbilityIconIds != null && m_hintData.AbilityIconIds != "NULL" && m_hintData.AbilityIconIds.Length > 0)
		{
			string[] abilityArray = m_hintData.AbilityIconIds.Split(',');
			abilitys = System.Array.ConvertAll(abilityArray, value => int.Parse(value));
		}

		for (int i = 0; i < abilitys.Length; i++)
		{
			if (i >= m_abilityIcons.Length)
			{
				break;
			}
			if (m_abilityIcons[i] == null)
			{
				break;
			}
			m_abilityIcons[i].gameObject.SetActive(true);
			MonsterManager.SetAbilityIconTexture(abilitys[i], m_abilityIcons[i]);
		}
	}

	// データ設定
	void SetHintData()
	{
		// 表示上書き
		SetAbilityIcons();

		m_titleLabel.text = 	m_hintData.Title;
		m_subTitleLabel.text = 	m_hintData.SubTitle;
	}

	// 詳細を見る
	public void OnOpenPartyHint()
	{
		if (m_hintData == null)
		{
			return;
		}
		
		// While the owner reports a tips popup as open, taps are ignored. This stops a second
		// popup from stacking.
		if ((m_listWindow != null) && (m_listWindow.IsLockedTipsWindow() == true)) {
			return;
		}

		// PopupSynergyHint takes a list, so this row passes a list with one ID.
		int[] pHintIds = {m_hintData.WorldAdviceResultId};

		if (m_listWindow != null) {
			// The lock is taken before the popup opens and released only in its close callback.
			m_listWindow.SetTipsOpenWindowLock(true);
		}

		Dictionary<string, object> pParams = new Dictionary<string, object>();
		pParams.Add("hintList", pHintIds);
		UIManager.ShowModal("PopupSynergyHint", pParams, delegate(Dictionary<string, object> result)
		{
			if (m_listWindow != null)
			{
				m_listWindow.SetTipsOpenWindowLock(false);
			}
		});

	}

	// 初期化
	private void InitUI()
	{
		// Hides every assigned slot, so a row reused with fewer icons shows no leftovers.
		for (int i = 0; i < m_abilityIcons.Length; i++)
		{
			if (m_abilityIcons[i] != null)
			{
				m_abilityIcons[i].gameObject.SetActive(false);
			}
		}
	}
}
