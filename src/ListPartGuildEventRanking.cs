/*
 * Fills one clan ranking row from RD, which comes from the base class. BuildRanking sets the rank,
 * name, score, background sprite, optional day label and leader monster icon. Initialize and
 * OnUpdateData only forward to the base class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//==============================================================================
/**
 * @file ListPartGuildEventRanking.cs
 * @brief  クランランキングリストのウィジット
 */
//==============================================================================
public class ListPartGuildEventRanking : ListPartRankingBase
{
	[SerializeField,Header("Guild Ranking Parts")] private UITexture MonsterIcon;
	[SerializeField] private UISprite MonsterBorder;
	[SerializeField] private UISprite MonsterAwaken;
	[SerializeField] private UILabel	m_DayLabel = null;
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}
	
	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
	}
	
	protected override void BuildRanking()
	{
		SetupRank ();
		
		m_nameLabel.text = RD.nickName;
		m_scoreLabelNoTexture.text = RD.GetScore();
		m_scoreLabelNoTexture.gameObject.SetActive (true);

		// When the pressable border is inactive, the sprite number is offset by 10 to select the
		// second sprite set; rank 2 then gives "Button_Square_Ranking12" instead of
		// "Button_Square_Ranking02".
		int selfIndex = 0;
		if( !m_pressableBorder.activeSelf )
		{
			selfIndex = 10;
		}

		// A rank of 0 hides the top-rank icon, shows the score in the rank label, moves the name
		// to y = 0 and clears the score label.
		if( RD.rank == 0 )
		{
			m_topRankIcon.gameObject.SetActive(false);
			string n = RD.GetScore();
			if( m_rankLabel != null )
			{
				m_rankLabel.gameObject.SetActive(true);
				m_rankLabel.text = n;
			}
			// スコアラベルの上にランキングを表示するため、名前スプライトを下にずらす
			Vector3 pos = m_nameLabel.transform.localPosition;
			pos.y = 0;
			m_nameLabel.transform.localPosition = pos;
			
			m_scoreLabelNoTexture.text = String.Empty;
		} 

		m_selfRibbon.SetActive(RD.self);
		
		// TOP3
		if(RD.rank >= 1 && RD.rank <= 3) 
		{
			m_topRankOverlay.SetActive(true);
			m_backgroundSprite.spriteName = "Button_Square_Ranking" + (selfIndex + RD.rank).ToString("D2");
		} 
		else 
		{
			m_topRankOverlay.SetActive(false);
			// 一般のユーザー
			if( RD.self ) 
			{
				// Rows outside the top three use 5 for the user's own row and 4 for others, giving
				// for example "05" or "15" for the user's own row.
				m_backgroundSprite.spriteName = "Button_Square_Ranking" + (selfIndex + 5).ToString("D2");
			} 
			else 
			{
				m_backgroundSprite.spriteName = "Button_Square_Ranking" + (selfIndex + 4).ToString("D2");
			}
		}
		
		if (m_DayLabel != null) 
		{
			m_DayLabel.text = RD.GetDisplayValue();
		}
		
		// リーダーモンスターのアイコン
		if( this.MonsterIcon != null )
		{
			int monsterID = RD.LeaderMonster.MonsterId;
			MonsterTable.MonsterData data = MasterDataAssets.GetMonsterRecord( monsterID );
			// The border uses the monster's attribute only when it is awakened; otherwise it is
			// given 0.
			MonsterManager.SetMonsterBorderTexture( RD.LeaderMonster.MonsterAwakend ? data.Attribute : 0 , this.MonsterBorder , this.MonsterAwaken , RD.LeaderMonster.MonsterExUnlock );
			MonsterManager.SetMonsterIconTexture( RD.LeaderMonster , this.MonsterIcon );
		}
	}
}
