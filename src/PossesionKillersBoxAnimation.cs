/*
 * Runs a box cut-in that reveals defeated monster icons one by one with a running count. SetUp
 * fills up to m_monsterIcons.Length icons from the list, counts how many got a texture, hides all
 * of them and resets the label. ShowBox plays the entry clip, and StartActiveAnimDelay or
 * StartActiveAnimDelayAll reveal icons below that count. ActiveFinishEffect shows the finish
 * effect and plays the exit clip one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PossesionKillersBoxAnimation : MonoBehaviour 
{
	#region 公開変数
	/// <summary>討伐君モンスターアイコン.</summary>
	[SerializeField]
	GameObject[] m_monsterIcons;	
	/// <summary>討伐君モンスター倒した数ラベル</summary>
	[SerializeField]
	UILabel m_monsterNumLabel;	
	/// <summary>討伐君全部倒したエフェクト</summary>
	[SerializeField]
	GameObject m_finishEffect;
	/// <summary>RearObj位置調整用</summary>
	[SerializeField]
	GameObject m_wrapIcons;
	#endregion

	#region プライベート変数
	Animation m_animation;
	/// <summary>
	/// Number of icons that received a texture in SetUp; reveal requests at or above it are
	/// ignored.
	/// </summary>
	int m_monsterNum;
	/// <summary>
	/// Highest count shown in the label so far, so the label only ever goes up.
	/// </summary>
	int m_setMonserNum;
	#endregion

	#region 公開関数
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="_monsterInfo">倒したモンスターの情報.</param>
	public void SetUp(List<BattlePossessionKillerMonsterInfo> _monsterInfo)
	{
		m_monsterNum = 0;
		m_setMonserNum = 0;
		m_animation = GetComponent<Animation>();

		// モンスターアイコンをセットする
		for( int i=0; i <m_monsterIcons.Length; i++ )
		{
			// null は処理しない
			if(m_monsterIcons[i] == null)
			{
				continue;
			}

			UITexture tex = m_monsterIcons[i].transform.FindChild("wrap/MonsterIconTexture").GetComponent<UITexture>();

			// Slots beyond the list get id 0 and stay empty.
			int monsterId = ( _monsterInfo.Count <= i ) ? 0 : _monsterInfo[i].MonsterId;

			// 表示するデータがなければ表示しない
			if( monsterId > 0 && tex != null )
			{
				MonsterManager.SetMonsterIconTexture(_monsterInfo[i].MonsterId, tex, _monsterInfo[i].SkinId);
				m_monsterNum++;
			}
			// アニメーションの初期状態をAllFalseにしているので再生前に念押ししておく
			m_monsterIcons[i].SetActive(false);
		}

		// アイコン位置調整
		if(m_monsterNum < 5)
		{
			// Shifts the icon row right when there are fewer than five monsters; 2 monsters give
			// (5 - 2) * 45 = 135.
			Util.SetLocalX (m_wrapIcons.transform, (5 - m_monsterNum) * 45);
		}

		// モンスターの数をゼロに
		if(m_monsterNumLabel != null)
		{
			m_monsterNumLabel.text = "0";
		}

		// キルモンスター全回収後演出
		if(m_finishEffect != null)
		{
			m_finishEffect.SetActive(false);
		}
	}	

	
	/// <summary>
	/// 箱アニメーション再生
	/// </summary>
	public void ShowBox()
	{
		if(m_animation != null)
		{
			m_animation.Play("PossesionKillerMonsterBoxCutIn_Show");
			m_animation.wrapMode = WrapMode.Once;
		}
	}	
	/// <summary>
	/// 箱アニメーション再生 _deleayの時間だけ待つ
	/// </summary>
	IEnumerator HideBox(float _delay)
	{
		yield return new WaitForSeconds (_delay);
		// 箱退場アニメーション再生 
		if(m_animation != null)
		{
			m_animation.Play("PossesionKillerMonsterBoxCutIn_Hide");
			m_animation.wrapMode = WrapMode.Once;
		}
	}	
	/// <summary>
	/// 倒したモンスターアニメーションを _deleayの時間だけ待って再生する
	/// </summary>
	public void StartActiveAnimDelay(float _delay, int _monsIndex)
	{
		// 指定オブジェクトがnull or 対象モンスターがいなければアニメは再生しない
		if(m_monsterIcons.Length <= _monsIndex)
		{
			return;
		}
		if(m_monsterNum <= _monsIndex)
		{
			return;
		}

		StartCoroutine( StartActiveAnim( _delay, _monsIndex ) );
	}
	
	
	/// <summary>
	/// キルモンスターモンスターアニメーション開始
	/// 与えられたインデックスから有効なモンスターまでのアニメーションを待機なしで再生する
	/// </summary>
	public void StartActiveAnimDelayAll(int startIdx = 0)
	{
		// Starts every remaining reveal at once with no delay, skipping indices not below
		// m_monsterNum.
		for(int i = startIdx; i < m_monsterIcons.Length; ++i )
		{
			// 有効以上のインデックスは処理しない
			if(m_monsterNum <= i)
			{
				continue;
			}

			StartCoroutine( StartActiveAnim( 0.0f, i ) );

		}
	}

	#endregion
	
	#region プライベート関数

	/// <summary>
	/// _delayの時間だけ待ってモンスターアイコンを表示し、倒した数を更新する
	/// </summary>
	IEnumerator StartActiveAnim( float _delay, int _monsIndex)
	{
		yield return new WaitForSeconds (_delay);

		// nullでなければモンスターオブジェクトアクティブに
		if(m_monsterIcons == null || m_monsterIcons[_monsIndex] == null)
		{
			yield break;
		}

		m_monsterIcons[_monsIndex].SetActive(true);
		Animation anm = m_monsterIcons[_monsIndex].GetComponent<Animation>();
		if(anm != null)
		{
			anm.Play("PossesionKillerMonsterIcon_Show");
		}

		// カウントラベルを変更
		if (m_monsterNumLabel != null)
		{
			// ソートしない
			int monsterNum = _monsIndex + 1;
			// Playされた時にセットしておいた最大値以下であれば表示の更新をしない			
			if (m_setMonserNum < monsterNum)
			{
				m_monsterNumLabel.text = monsterNum.ToString();
				m_setMonserNum = monsterNum;
			}
		}

		
	}

	/// <summary>
	/// 演出終了時、吹き出し演出有効化して1秒後には箱は消える
	/// </summary>
	public void ActiveFinishEffect()
	{
		// 演出有効化
		if(m_finishEffect != null)
		{
			m_finishEffect.SetActive(true);
		}
		// 1.0秒後には箱を消してしまう
		StartCoroutine (HideBox (1.0f));

	}
	#endregion
}
