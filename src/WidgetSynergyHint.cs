/*
 * Shows one synergy hint panel, filled from a world-advice record found by the integer "hintId" in
 * the init data. Initialize first resets the panel: it hides the white-fill panel and every
 * ability slot. It then looks up the record and, only if one is found, SetHintData writes it into
 * the panel: ability icons, child monster widgets, texts, the wiki button and the movie objects.
 * The record stays in m_hintData, and the button handlers OnMovieBrowser and OnWikiUrl read it
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetSynergyHint : UICommonWidget
{
	// 相性UIで使用するウィジェット用

	[SerializeField]
	private UILabel PickupLabel;			// ピックアップ(日本語で表示されちゃうので)

	[SerializeField]
	private UITexture[] m_abilityIcons;			// アビリティアイコン

	[SerializeField]
	private UILabel m_titleLabel;			// タイトル(コンボダメージアップシナジーを10にする)

	[SerializeField]
	private UILabel m_subTitleLabel;		// サブタイトル(会心ゲージ増加量25%+スキル発動時の追加効果)

	[SerializeField]
	private UILabel m_buttonTitleLabel;		// ボタン文言

	[SerializeField]
	private UILabel m_descriptionLabel;		// ヒント説明文(パネルの下に表示される)

	[SerializeField]
	private GameObject m_wikiButtonObj;		// Wikiボタン用

	[SerializeField]
	private GameObject m_moviePlayObj;		// 動画再生ボタン

	[SerializeField]
	private GameObject m_movieNonObj;		// パネル白塗り用

	[SerializeField]
	private GameObject[] m_monsterIcons;		// モンスターアイコン
	
	// シナジーヒントのデータ
	private WorldAdviceResultTable.WorldAdviceResultData m_hintData = null;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		InitUI();

		// A missing key, zero or a negative ID skips the lookup, so m_hintData stays null and the
		// panel keeps only its reset state.
		if (data.ContainsKey("hintId") == true && (int)data["hintId"] > 0)
		{
			int hintId = (int)data["hintId"];
			m_hintData = MasterDataAssets.GetWorldAdviceResultData(hintId);
		}

		if (m_hintData == null) return;

		SetHintData();
	}
	// シナジーモンスター
	private void SetSynergyMonsters()
	{
		// With no monster slots there is nothing to attach child widgets to, so the ID string is
		// not parsed.
		if (m_monsterIcons.Length == 0) return;

		int[] monsters = new int[]{};
		// The IDs are comma-separated: "101,205" becomes [101, 205]. A null or empty string, or
		// the literal text "NULL", means no monsters. An entry that int.Parse cannot read throws.
		if(m_hintData.RecommendMonsterIds != null && m_hintData.RecommendMonsterIds != "NULL" && m_hintData.RecommendMonsterIds.Length > 0)
		{
			string[] recommendArray = m_hintData.RecommendMonsterIds.Split(',');
			monsters = System.Array.ConvertAll(recommendArray, value => int.Parse(value));
		}

		// Extra IDs are dropped and the first null slot ends the loop. For example, 5 IDs with 3
		// slots fills only the first 3.
		for (int i = 0; i < monsters.Length; i++)
		{
			if (i >= m_monsterIcons.Length)
			{
				break;
			}
			if (m_monsterIcons[i] == null)
			{
				break;
			}
			// Pickup is off and skillPosition is 1, so each child WidgetSynergyMonster shows its
			// monster's ActionSkillId1 skill.
			Dictionary<string, object> synergyParam = new Dictionary<string, object>();
			synergyParam.Add("monsterId", monsters[i]);
			synergyParam.Add("isPickuped", false);
			synergyParam.Add("skillPosition", 1);

			UIManager.LoadCommonWidget("WidgetSynergyMonster", synergyParam, m_monsterIcons[i].transform, true);
		}
	}
	// アビリティアイコン
	private void SetAbilityIcons()
	{
		// Same parsing rules as SetSynergyMonsters. Unlike that method, there is no early exit
		// when there are no slots, because the loop's bound check covers it.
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
			// InitUI hid every slot, so only slots that get an ID here become visible.
			m_abilityIcons[i].gameObject.SetActive(true);
			Debug.LogWarning("abilityid:"+abilitys[i]);
			MonsterManager.SetAbilityIconTexture(abilitys[i], m_abilityIcons[i]);
		}
	}

	// データ設定
	void SetHintData()
	{
		// 表示上書き
		SetAbilityIcons();
		SetSynergyMonsters();

		m_titleLabel.text = 	m_hintData.Title;
		m_subTitleLabel.text = 	m_hintData.SubTitle;
		// Only the description goes through UIUtil.ReplaceLine; the title and subtitle are shown
		// as stored.
		m_descriptionLabel.text = UIUtil.ReplaceLine(m_hintData.Description);

		// The button is shown whenever ButtonText has content. The URL it opens is WikiUrl, which
		// this check does not look at.
		if (m_hintData.ButtonText != null && m_hintData.ButtonText != "NULL" && m_hintData.ButtonText.Length > 0)
		{
			m_wikiButtonObj.SetActive(true);
			m_buttonTitleLabel.text = m_hintData.ButtonText;
		}
		else
		{
			// Wikiなしか・・・。
			m_wikiButtonObj.SetActive(false);
		}

		SetMovieButton();
	}
	// 動画
	void SetMovieButton()
	{
		// 動画はヒントシーンではActiveをfalseにして隠す
		if (m_hintData.MovieUrl != null && m_hintData.MovieUrl != "NULL" && m_hintData.MovieUrl.Length > 0)
		{
			// Both branches hide the play button. When a movie URL is present, the white-fill
			// panel is hidden as well.
			m_moviePlayObj.SetActive(false);
			m_movieNonObj.SetActive(false);	
		} 
		else 
		{
			m_moviePlayObj.SetActive(false);
		}
	}

	public void OnMovieBrowser()
	{
		// An empty URL does nothing.
		if(m_hintData.MovieUrl.Length == 0) return;
		Application.OpenURL(m_hintData.MovieUrl);
	}

	public void OnWikiUrl()
	{
		if(m_hintData.WikiUrl.Length == 0) return;

		Application.OpenURL(m_hintData.WikiUrl);
	}

	// 初期化
	private void InitUI()
	{
		// 動画はヒントシーンではActiveをfalseにして隠す
		m_movieNonObj.SetActive(false);
		
		// Null slots are skipped here, but in SetAbilityIcons the first null slot stops filling.
		for (int i = 0; i < m_abilityIcons.Length; i++)
		{
			if (m_abilityIcons[i] != null)
			{
				m_abilityIcons[i].gameObject.SetActive(false);
			}
		}
	}
}
