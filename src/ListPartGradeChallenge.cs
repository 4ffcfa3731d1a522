/*
 * Shows one grade-challenge condition as a list entry. Initialize reads the condition and an
 * animation flag from the data dictionary. With no condition it hides every wrap and both clear
 * markers and stops there. Otherwise SetupUI shows the clear state and picks one of three wraps by
 * condition type: arena conditions show class icons, world-map conditions show one sprite per
 * attribute, and every other type shows a title, a progress label and one preset icon.
 * PlayClearAnimation and PlayClearSound are separate public calls, and the animation choice
 * depends on the flag Initialize stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//=============================================================================
/**
 * 段位チャレンジ枠のためのクラス
 */
//=============================================================================
public class ListPartGradeChallenge : UICommonWidget
{
	/// <summary>
	/// SetupNormal casts these members to int to index m_normalIcons, so their order must match the
	/// order of the objects in that array; GRAND_SLAM is 7, so that case needs at least eight
	/// elements.
	/// </summary>
	private enum NormalIcons
	{
		RANK,
		SHIREN,
		TOWER,
		TROPHY,
		STAR,
		CHAMPIONSHIP,
		SOULS,
		GRAND_SLAM,
	}

	[SerializeField, Header("Common")] private GameObject m_clearIcon = null;
	[SerializeField] private GameObject m_clearBg = null;

	// 通常枠
	[SerializeField,Header("Normal Wrap")] private GameObject m_normalwrap = null;
	[SerializeField] private UILabel m_normalTitle = null;
	[SerializeField] private UILabel m_normalProgress = null;
	[SerializeField] private GameObject[] m_normalIcons = null;

	// アリーナ枠
	[SerializeField, Header("Arena Wrap")] private GameObject m_arenawrap = null;
	[SerializeField] private UISprite m_arenaCurrentSprite = null;
	[SerializeField] private UISprite m_arenaConditionSprite = null;
	[SerializeField] private UILabel m_arenaTitle = null;

	// ワールド枠
	[SerializeField, Header("World Wrap")] private GameObject m_worldwrap = null;
	[SerializeField] private UISprite[] m_worldSpriteList = null;
	[SerializeField] private UILabel m_worldTitle = null;

	/// <summary>
	/// Set by Initialize. When it is null, SetupUI and the three wrap setups are never reached,
	/// which is why they use it without null checks.
	/// </summary>
	private FrameConditionTable.FrameConditionData m_condition;
	/// <summary>
	/// Picks between the two clear animation clips; it stays false when the data has no
	/// "useMinimumAnimation" entry.
	/// </summary>
	private bool m_useMinimumAnimation = false;

	//=========================================================================
	// 初期化
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize( data, cb );
		m_condition = UIUtil.GetData<FrameConditionTable.FrameConditionData>(data, "Condition", null);
		m_useMinimumAnimation = UIUtil.GetData<bool>( data, "useMinimumAnimation", false );
		// With no "Condition" in the data, everything condition-specific is switched off, so the
		// entry shows no content and no clear mark.
		if (m_condition == null)
		{
			m_normalwrap.SetActive( false );
			m_arenawrap.SetActive(false);
			m_worldwrap.SetActive(false);
			m_clearIcon.SetActive(false);
			m_clearBg.SetActive(false);
			return;
		}

		SetupUI();
	}

	//=========================================================================
	// クリアアニメーションの再生
	public void PlayClearAnimation()
	{
		// Nothing is played when the animation reference is null.
		if( this.animation != null )
		{
			if( !m_useMinimumAnimation )
			{
				this.animation.Play( "ListPartMissionGradeClear" );
			}
			else
			{
				this.animation.Play( "ListPartMissionGradeClear2" );
			}
		}
	}

	//=========================================================================
	// サウンドの再生
	public void PlayClearSound()
	{
		// レベルアップの時と同じサウンド
		GameSoundManager.Instance.playSE(
			GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_UP,
			false, false, 3);
	}
	
	//=========================================================================
	// UI設定を行う
	private void SetupUI()
	{
		// 達成状態を元にチェックマークを表示
		UserFrame.ConditionType t = (UserFrame.ConditionType)m_condition.FrameConditionType;
		// Both branches set the check mark and its background explicitly, so each call leaves them
		// matching IsConditionCleared.
		if( UserFrame.IsConditionCleared(m_condition) )
		{
			m_clearIcon.SetActive(true);
			m_clearBg.SetActive(true);
		}
		else
		{
			m_clearIcon.SetActive(false);
			m_clearBg.SetActive(false);
		}

		// 内容を元にUIの表示を切り替え
		switch( t )
		{
		// After this switch exactly one of the three wraps is active; only ARENA_CLASS and
		// WORLD_MAP_CLEAR have their own wraps, and every other type falls through to the normal
		// wrap.
		case UserFrame.ConditionType.ARENA_CLASS:
			m_normalwrap.SetActive( false );
			m_arenawrap.SetActive(true);
			m_worldwrap.SetActive(false);
			SetupArena();
			break;
		case UserFrame.ConditionType.WORLD_MAP_CLEAR:
			m_normalwrap.SetActive( false );
			m_arenawrap.SetActive(false);
			m_worldwrap.SetActive(true);
			SetupWorld();
			break;
		default:// 全て通常枠
			m_normalwrap.SetActive( true );
			m_arenawrap.SetActive(false);
			m_worldwrap.SetActive(false);
			SetupNormal();
			break;
		}
	}

	//=========================================================================
	// 通常枠の処理
	private void SetupNormal()
	{
		m_normalTitle.text = UIUtil.ReplaceLine( m_condition.Description );
		
		UserFrame.ConditionType t = (UserFrame.ConditionType)m_condition.FrameConditionType;
		int[] progress = UserFrame.GetCurrentProgression( m_condition );
		
		// When GetCurrentProgression returns null, the progress label is not cleared and keeps its
		// earlier text.
		if( progress != null )
		{
			string descText = null;
			switch (t)
			{
			// 固定区分系
			case UserFrame.ConditionType.THREE_STAR_EVENT:
			case UserFrame.ConditionType.FOUR_STAR_EVENT:
			case UserFrame.ConditionType.FIVE_STAR_EVENT:
			case UserFrame.ConditionType.SOLO_TOWER:
			case UserFrame.ConditionType.SIX_STAR_EVENT:
			case UserFrame.ConditionType.OVER_FIVE_EVENT:
				// The target text uses a localized unit format chosen by condition type. The
				// default branch formats the raw target with the current culture's group
				// separators, for example 12345 as "12,345".
				descText = UIUtil.Format( UIManager.LocalizeKey("CATEGORY_NUM"), m_condition.ConditionValue);
				break;
			case UserFrame.ConditionType.TROPHY_COUNT:
			case UserFrame.ConditionType.CHALLENGE_STAR:
				descText = UIUtil.Format( UIManager.LocalizeKey("ITEM_NUM"), m_condition.ConditionValue);
				break;
			case UserFrame.ConditionType.MONSTER_SOUL_99:
				descText = UIUtil.Format( UIManager.LocalizeKey("MONSTER_NUM"), m_condition.ConditionValue);
				break;
			case UserFrame.ConditionType.CHAMPIONSHIP_QUALIFIER_ENTRY:
			case UserFrame.ConditionType.CHAMPIONSHIP_QUALIFIER_VICTORY:
			case UserFrame.ConditionType.CHAMPIONSHIP_SEMIFINAL_WIN:
			case UserFrame.ConditionType.CHAMPIONSHIP_FINAL_TOP_100:
			case UserFrame.ConditionType.CHAMPIONSHIP_FINAL_TOP_50:
			case UserFrame.ConditionType.GRANDSLAM_TOP:
			case UserFrame.ConditionType.CHAMPIONSHIP_FINAL_VICTORY:
				descText = UIUtil.Format( UIManager.LocalizeKey("USE_COUNT"), m_condition.ConditionValue);
				break;
			default:
				descText = m_condition.ConditionValue.ToString("n0");
				break;
			}
			// Only progress[0] is used, as the numerator; DEVIDE_2_VALUES combines it with the
			// target text built above.
			m_normalProgress.text = UIUtil.Format( UIManager.LocalizeKey("DEVIDE_2_VALUES"), progress[0].ToString("n0"), descText);
		}
		
		// All preset icons are hidden first, so at most one is shown. Types with no case below
		// keep every icon hidden. SOLO_TOWER shares the event text format above but has its own
		// icon here.
		foreach (GameObject g in m_normalIcons)
		{
			g.SetActive(false);
		}
		
		// 通常枠のアイテムはテクスチャを貼っておらず、アイテムを前もって用意しておいて切り替えている
		switch (t)
		{
			// player rank
			case UserFrame.ConditionType.PLAYER_RANK:
				m_normalIcons[(int)NormalIcons.RANK].SetActive(true);
				break;
			case UserFrame.ConditionType.THREE_STAR_EVENT:
			case UserFrame.ConditionType.FOUR_STAR_EVENT:
			case UserFrame.ConditionType.FIVE_STAR_EVENT:
			case UserFrame.ConditionType.SIX_STAR_EVENT:
			case UserFrame.ConditionType.OVER_FIVE_EVENT:
				m_normalIcons[(int)NormalIcons.SHIREN].SetActive(true);
				break;
			// 試練の塔
			case UserFrame.ConditionType.SOLO_TOWER:
				m_normalIcons[(int)NormalIcons.TOWER].SetActive(true);
				break;
			case UserFrame.ConditionType.TROPHY_COUNT:
				m_normalIcons[(int)NormalIcons.TROPHY].SetActive(true);
				break;
			// 挑戦でゲットした星
			case UserFrame.ConditionType.CHALLENGE_STAR:
				m_normalIcons[(int)NormalIcons.STAR].SetActive(true);
				break;
			// 選手権出場
			case UserFrame.ConditionType.CHAMPIONSHIP_QUALIFIER_ENTRY:
			case UserFrame.ConditionType.CHAMPIONSHIP_QUALIFIER_VICTORY:
			case UserFrame.ConditionType.CHAMPIONSHIP_SEMIFINAL_WIN:
			case UserFrame.ConditionType.CHAMPIONSHIP_FINAL_TOP_100:
			case UserFrame.ConditionType.CHAMPIONSHIP_FINAL_TOP_50:
			case UserFrame.ConditionType.CHAMPIONSHIP_FINAL_VICTORY:
				m_normalIcons[(int)NormalIcons.CHAMPIONSHIP].SetActive(true);
				break;
			// モンスターソウル
			case UserFrame.ConditionType.MONSTER_SOUL_99:
				m_normalIcons[(int)NormalIcons.SOULS].SetActive(true);
				break;
			case UserFrame.ConditionType.GRANDSLAM_TOP:
				m_normalIcons[(int)NormalIcons.GRAND_SLAM].SetActive(true);
				break;
		}
	}

	//=========================================================================
	// アリーナ枠の処理
	private void SetupArena()
	{
		m_arenaTitle.text = UIUtil.ReplaceLine( m_condition.Description );

		// 今のクラスの画像を設定する
		int[] progress = UserFrame.GetCurrentProgression( m_condition );
		if( progress != null )
		{
			// progress[0] is treated as the current class value. The same sprite lookup then turns
			// ConditionValue into the target class icon.
			m_arenaCurrentSprite.spriteName = PvPUserClassInfo.GetClassIconSpriteName( progress[0] );
		}

		// 条件クラスの画像を貼る
		m_arenaConditionSprite.spriteName = PvPUserClassInfo.GetClassIconSpriteName( m_condition.ConditionValue );
	}

	//=========================================================================
	// ワールド枠の処理
	private void SetupWorld()
	{
		m_worldTitle.text = UIUtil.ReplaceLine( m_condition.Description );
		
		// 現時点での属性の制覇状況を見て、シルエットなどをつける
		int[] progress = UserFrame.GetCurrentProgression( m_condition );
		// With null progress, the world sprites keep whatever state and colour they had before.
		if( progress != null )
		{
			// progress needs at least as many entries as m_worldSpriteList, and every entry i is
			// compared with the same ConditionValue. Sprite names use a 1-based suffix: i = 0
			// gives "MonsterAttribute_1".
			for( int i=0; i<m_worldSpriteList.Length; i++)
			{
				m_worldSpriteList[i].gameObject.SetActive( true );
				m_worldSpriteList[i].spriteName = "MonsterAttribute_" + (i+1);
				// Attributes that reach the target are drawn white; the others are dimmed to 40%
				// grey at full alpha.
				if( progress[i] >= m_condition.ConditionValue )
				{
					m_worldSpriteList[i].color = Color.white;
				}
				else
				{
					m_worldSpriteList[i].color = new Color(0.4f,0.4f,0.4f,1f);
				}
			}			
		}
	}
}
