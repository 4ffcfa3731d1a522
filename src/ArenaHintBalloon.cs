/*
 * Fills a hint balloon with monster icon textures and two text labels; icons are matched to IDs by
 * index, and icon slots beyond the supplied array keep their current texture.
 */
using UnityEngine;

public class ArenaHintBalloon : MonoBehaviour {

	[SerializeField]
	private UITexture[] m_MonsterIcons = null;
	[SerializeField]
	private UILabel m_LabelTop = null;
	[SerializeField]
	private UILabel m_LabelBottom = null;

	public void SetMonsterIcons( int[] _iconIDArray ) {
		if( _iconIDArray == null ) {
			return;
		}
		for( int i = 0; i < m_MonsterIcons.Length; i++ ) {
			if( i < _iconIDArray.Length ) {
				MonsterManager.SetMonsterIconTexture( _iconIDArray[i], m_MonsterIcons[i] );
			}
		}
	}

	public void SetLabels( string _top, string _bottom ) {
		m_LabelTop.text = _top;
		m_LabelBottom.text = _bottom;
	}
}
