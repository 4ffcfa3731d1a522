/*
 * Places the player's marker on a vertical ranking bar. initUI loads a monster icon under
 * m_playerObj's MonsterIcon child and caches its Upside and Downside children. SetBarPlayerObj
 * picks one of those sides, aligns the icon to that side's IconPos, fills the rank and score
 * labels, and sets the marker's height as a percentage of the widget.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WidgetRankingBarIcon : UICommonWidget
{

	[SerializeField] GameObject m_playerObj				= null;		//	プレイヤーのバー
	[SerializeField] GameObject m_borderObj				= null;		//	ランキングの各境界のバー
	[SerializeField] GameObject m_cutOffLineObj			= null;		//	足切りの境界線のバー
	[SerializeField] GameObject m_topObj				= null;		//	頂上へ行くまでの境界線のバー
	[SerializeField] GameObject m_selfObj				= null;		//	自分のバー

	MonsterIconLight 			m_playerMonsterIcon		= null;
	GameObject 					m_playerUpside			= null;
	GameObject 					m_playerDownSide		= null;
	UILabel 					m_rankLabel				= null;
	UILabel 					m_scoreLabel			= null;


	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		initUI();

	}

	void initUI()
	{
		Transform _targetTransform = 	m_playerObj.transform.FindChild ("MonsterIcon");
		if(_targetTransform != null)
		{
			m_playerMonsterIcon = UIManager.LoadCommonWidget ("WidgetMonsterIconLight",null,_targetTransform,true) as MonsterIconLight;
		}

		_targetTransform = 			m_playerObj.transform.FindChild ("Upside");
		if(_targetTransform != null)
		{
			m_playerUpside =  _targetTransform.gameObject;
		}
		_targetTransform = 			m_playerObj.transform.FindChild ("Downside");
		if(_targetTransform != null)
		{
			m_playerDownSide = _targetTransform.gameObject;
		}
	}

	///<summary>バーにいるプレイヤーオブジェクトをしめる。</summary>
	public void SetBarPlayerObj( bool _isUpside , int _monsterIconId , int _heigttPercentage , float _widgetheight , int _rank , int _score)
	{
		if(m_playerMonsterIcon != null)
		{
			m_playerMonsterIcon.SetMonster (_monsterIconId);
		}
		Transform _targetTransform 		= null;
		// The chosen side supplies the icon height and the labels, and the other side is hidden
		// below.
		if (_isUpside) 
		{
			_targetTransform = 		m_playerObj.transform.FindChild ("Upside/IconPos");
			Transform _targetRank = m_playerObj.transform.FindChild ("Upside/rank");
			if(_targetRank != null)
			{
				// Labels are replaced only when found, so a side without a rank or score child
				// keeps the label from an earlier call.
				m_rankLabel = _targetRank.GetComponent<UILabel>();
			}
			Transform _targetScore = m_playerObj.transform.FindChild ("Upside/score");
			if(_targetScore != null)
			{
				m_scoreLabel = _targetScore.GetComponent<UILabel>();
			}
			
		}
		else 
		{
			_targetTransform = 		m_playerObj.transform.FindChild ("Downside/IconPos");
			Transform _targetRank = m_playerObj.transform.FindChild ("Downside/rank");
			if(_targetRank != null)
			{
				m_rankLabel = _targetRank.GetComponent<UILabel>();
			}
			Transform _targetScore = m_playerObj.transform.FindChild ("Downside/score");
			if(_targetScore != null)
			{
				m_scoreLabel = _targetScore.GetComponent<UILabel>();
			}
		}

		if (_targetTransform != null) 
		{
			
			// Only the y of the MonsterIcon child is matched to IconPos, so its x stays as laid
			// out.
			Util.SetLocalY (m_playerObj.transform.FindChild ("MonsterIcon"), _targetTransform.localPosition.y);

			if(m_playerDownSide != null)
			{
				m_playerDownSide.SetActive(!_isUpside);
			}
			if(m_playerUpside != null)
			{
				m_playerUpside.SetActive(_isUpside);
			}
		}
		else
		{
			Debug.LogWarning("オブジェクトが見つからなかったので非表示非表示に m_infoBarBorderPlayerObj");

			// Without an IconPos on the chosen side, the whole marker is hidden, but the labels
			// and height are still set below.
			m_playerObj.SetActive (false);
		}
		if(m_rankLabel != null)
		{
			m_rankLabel.text = UIUtil.Format( UIManager.LocalizeKey( "RANKING_UNIT" ),_rank);
		}
		if(m_scoreLabel != null)
		{
			m_scoreLabel.text = UIUtil.Format(" {0}pt", _score );
		}



		// The float height keeps the division exact: height 400 at 75% gives 300.
		float yPoint = _widgetheight * _heigttPercentage / 100; 

		// This subtracts half the height so that 0% is the bottom edge and 100% the top. For
		// height 400 at 75%, y is 300 − 200 = 100.
		Util.SetLocalY (m_playerObj.transform , yPoint - _widgetheight*0.5f);

	}
}
