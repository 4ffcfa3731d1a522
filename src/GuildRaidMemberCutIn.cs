/*
 * Fills a guild raid cut-in for one member, or for a group when otherNum is above zero, and plays
 * its show clip. SetUp fills the icon, name, damage and badge widgets, stores an optional damage
 * callback and rewinds the clip. PlayCutInAnim then rewinds again and plays the clip once, and
 * cb_SetShowDamage invokes the stored callback. ClearAnimation and PlayCutInAnim do nothing until
 * SetUp has fetched the Animation component.
 */
using UnityEngine;

public class GuildRaidMemberCutIn : MonoBehaviour {
	#region 公開変数
	/// <summary>カットイン本体.</summary>
	[SerializeField] 
	GameObject m_warp;
	/// <summary>モンスターアイコン</summary>
	[SerializeField]
	UITexture m_monsterIcon;	
	/// <summary>ユーザー名</summary>
	[SerializeField]
	UILabel m_userName;
	/// <summary>ダメージ</summary>
	[SerializeField]
	UILabel m_damage;
	/// <summary>ダメージ</summary>
	[SerializeField]
	UILabel m_damage2;
	/// <summary>討伐ラストアタック</summary>
	[SerializeField]
	GameObject m_killerIcon;	
	/// <summary>総合貢献度ボーダーアイコン</summary>
	[SerializeField]
	UISprite m_totalDmgIcon;
	/// <summary>新規ギルド参加アイコン</summary>
	[SerializeField]
	GameObject m_newJoinIcon;
	/// <summary>背景スプライト</summary>
	[SerializeField]
	UISprite[] m_bgSprite;
	/// <summary>他メンバー数プレハブ</summary>
	[SerializeField]
	GameObject m_otherMemberNumObject;
	/// <summary>他メンバー数ラベル</summary>
	[SerializeField]
	UILabel m_otherMemberNumLabel;
	/// <summary>他メンバー総括ダメージプレハブ</summary>
	[SerializeField]
	GameObject m_otherMemberTotalDamageObject;
	#endregion

	#region 定数
	/// <summary>カットインアニメーション再生</summary>
	const string m_cutinAnimName = "GuidRaidMemberCutIn_Show";
	#endregion

	#region プライベート変数
	Animation m_animation;
	/// <summary>
	/// Kept across SetUp calls, so passing a null callback leaves the previous one in place.
	/// </summary>
	System.Action m_damageCallBack;
	#endregion

	#region 公開関数
	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="monsterId">モンスターID</param>
	/// <param name="_skinId">SkinID</param>
	/// <param name="name">ユーザーネーム</param>
	/// <param name="damage">ダメージ</param>
	/// <param name="killer">モンスター討伐担当か否か</param>
	/// <param name="newJoin">新規加入メンバーか否か</param>
	/// <param name="dmgEffLevel">ダメージ計算式変更レベル</param>
	/// <param name="dmgCallBack">ダメージ表示時コールバック</param>
	public void SetUp(int monsterId, int _skinId, string name, int damage, int totalDamage, bool killer, bool newJoin, int dmgEffLevel, int otherNum, System.Action dmgCallBack = null)
	{
		m_animation = GetComponent<Animation>();
		
		//モンスターアイコン
		MonsterManager.SetMonsterIconTexture(monsterId, m_monsterIcon, _skinId);

		//ユーザーネーム
		if(m_userName != null)
		{
			m_userName.text = name;
		}


		// ダメージ
		if(dmgEffLevel == 0)
		{
			if(m_damage != null)
			{
				m_damage.text = UIUtil.Format("{0:n0}",damage);
				m_damage.gameObject.SetActive(true);
			}

			if(m_damage2 != null)
			{
				m_damage2.gameObject.SetActive(false);
			}
		}
		else
		{
			if(m_damage2 != null)
			{
				m_damage2.text = UIUtil.Format("{0:n0}",damage);
				m_damage2.gameObject.SetActive(true);
			}

			if(m_damage != null)
			{
				m_damage.gameObject.SetActive(false);
			}
		}
		

		// 討伐ラストアタック表示
		if( m_killerIcon != null )
		{
			// 討伐者数に対応して表示
			if(otherNum <= 0)
			{
				m_killerIcon.GetComponent<UISprite>().enabled = true;
				m_killerIcon.SetActive( killer );
			}
			else
			{
				m_killerIcon.GetComponent<UISprite>().enabled = false;
				m_killerIcon.SetActive( true );
			}
		}

		// 新規加入メンバーアイコン表示
		if( m_newJoinIcon != null )
		{
			m_newJoinIcon.SetActive( newJoin );
		}

		// 総合貢献度ボーダーアイコン
		if( m_totalDmgIcon != null )
		{
			// Shown only for a single member whose border level is above 0, as the sprite
			// ScoreBumb_ plus the level, e.g. ScoreBumb_100.
			int borderLv = GetBattleGuildRaidDmgIconBorder( totalDamage );

			if( borderLv > 0 && otherNum <= 0)
			{
				m_totalDmgIcon.gameObject.SetActive( true );
				m_totalDmgIcon.spriteName = "ScoreBumb_" + borderLv;
			}
			else
			{
				m_totalDmgIcon.gameObject.SetActive( false );
			}
		}

		// 背景スプライト色反映
		for( int i=0; i<m_bgSprite.Length; i++ )
		{
			if( m_bgSprite[i] != null )
			{
				// Red for a killer or for any group display, black otherwise.
				if(otherNum <= 0)
				{
					if( killer == true )
					{
						m_bgSprite[i].color = Util.convertColor(255,0,0,255);
					}
					else
					{
						m_bgSprite[i].color = Util.convertColor(0,0,0,255);
					}
				}
				else
				{
					m_bgSprite[i].color = Util.convertColor(255,0,0,255);
				}
			}
		}

		// 他メンバー数
		if (m_otherMemberNumObject != null && m_otherMemberNumLabel != null)
		{
			if (otherNum > 0)
			{
				//他メンバーラベル整形
				const string numText = "GUILD_RAID_OTHER_MEMBER_NUM";
				string memberLabelText = UIManager.LocalizeKey(numText);
				// The localized text receives otherNum as its first format argument.
				m_otherMemberNumLabel.text = string.Format(memberLabelText, otherNum);
				
				//表示
				m_otherMemberNumObject.SetActive(true);

			}
			else
			{
				//非表示
				m_otherMemberNumObject.SetActive(false);
			}
		}

		// 他メンバー総括ダメージ
		if (m_otherMemberTotalDamageObject != null)
		{
			if (otherNum > 0)
			{
				m_otherMemberTotalDamageObject.SetActive(true);
			}
			else
			{
				m_otherMemberTotalDamageObject.SetActive(false);
			}
		}

		if(dmgCallBack != null)
		{
			m_damageCallBack = dmgCallBack;
		}

		// アニメーションクリア
		ClearAnimation ();

	}
	
	
	/// <summary>
	/// アニメーション後始末
	/// </summary>
	public void ClearAnimation()
	{
		if (m_animation != null)
		{
			m_animation.Stop();
			// Rewinds the clip to its start, so the next Play begins from the first frame.
			m_animation[m_cutinAnimName].time = 0;
		}
	}

	/// <summary>
	/// アニメ再生
	/// </summary>
	public void PlayCutInAnim()
	{
		// アニメーションクリア
		ClearAnimation ();
		
		if (m_animation != null)
		{
			m_animation.Play(m_cutinAnimName);
			m_animation.wrapMode = WrapMode.Once;
		}
	}

	/// <summary>
	/// Shows or hides the cut-in body held in m_warp.
	/// </summary>
	public void WrapObjSetActive(bool _isActive)
	{
		m_warp.SetActive(_isActive);
	}
	#endregion

	#region コールバック関数
	/// <summary>
	/// ダメージ表示時コールバック
	/// </summary>
	public void cb_SetShowDamage()
	{
		if(m_damageCallBack != null)
		{
			m_damageCallBack();
		}
	}
	#endregion

	#region プライベート関数

	/// <summary>
	/// 総合ダメージボーダーアイコン
	/// </summary>
	private int GetBattleGuildRaidDmgIconBorder(int totalDmg = 0)
	{
		// Returns the highest threshold not above totalDmg, divided by 10000. Thresholds rise, so
		// the last match wins. 1,200,000 passes 0, 300,000, 500,000 and 1,000,000 and gives 100.
		// 250,000 passes only 0 and gives 0, which hides the icon. A negative total matches
		// nothing and also gives 0.
		int borderLv = 0;

		var dmgBorder = new int[]
		{
			0,
			300000,
			500000,
			1000000,
			1500000,
			2000000
		};

		// 超過した最高スコアを保持
		// 0 or 未設定の場合は一番低い border値(0を設定しておく)
		// 表示用に xx 万 を付加
		for( int i=0; i<dmgBorder.Length; i++)
		{
			if(dmgBorder[i] <= totalDmg)
			{
				borderLv = (dmgBorder[i] <= 0) ? 0 : (dmgBorder[i]/10000);
			}
		}

		return borderLv;
	}
	#endregion
}
