/*
 * Result popup after an underground battle that shows the boss's state. Initialize reads bossInfo,
 * bossHp, bossMaxHp and bossMonsterId from data. With boss info and master data for that id, it
 * fills the name, attributes, tribe, remaining HP and damage dealt; otherwise it hides the detail
 * panel and shows only the next box.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUndergroundResult : UIWindow
{
	[SerializeField]
	private GameObject m_monsterDeteal = null;
	
	[SerializeField]
	private GameObject m_nextBox = null;
	
	[SerializeField]
	private GameObject m_attributeIcon = null;

	[SerializeField]
	private GameObject m_subAttributeIcon = null;

	[SerializeField]
	private GameObject m_tribeIcon = null;
	
	[SerializeField]
	private GameObject m_monsterName = null;

	[SerializeField]
	private GameObject m_monsterHp = null;

	[SerializeField]
	private GameObject m_monsterDamage = null;
	
	private bool m_bossInfoFlag;
	private int m_bossHp;
	private int m_bossMaxHp;
	private int m_bossMonsterId;
	
	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		m_bossInfoFlag = false;
		// When data is given, all four keys must be present with these types, or the casts throw.
		if( data != null ){
			
			//ボスHPが取れているかどうか
			m_bossInfoFlag = (bool)data["bossInfo"];
			m_bossHp = (int)data["bossHp"];
			m_bossMaxHp = (int)data["bossMaxHp"];
			m_bossMonsterId = (int)data["bossMonsterId"];
		}
		
		if( m_bossInfoFlag)
		{
			monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(m_bossMonsterId);
			if (monsterData != null)
			{

				m_monsterName.GetComponent<UILabel>().text = monsterData.MonsterName;

				// 属性のセット
                MonsterManager.SetAttributeSprite(monsterData.Attribute, m_attributeIcon.GetComponent<UISprite>(),
                    monsterData.AttributeSub, m_subAttributeIcon.GetComponent<UISprite>());

				// 種族のセット
				MonsterManager.SetTribeTexture(monsterData.Tribe, m_tribeIcon.GetComponent<UITexture>());
				
				// HPの設定
				m_monsterHp.GetComponent<UILabel>().text = UIUtil.Format("{0:n0}", m_bossHp);
				
				//HP調整
				int nTmpHp = m_bossMaxHp - m_bossHp;
				// Damage dealt is max HP minus remaining HP, floored at zero: max 10000 and HP
				// 2500 give 7500, and HP above max gives 0.
				if( nTmpHp < 0 ){
					nTmpHp = 0;
				}
				m_monsterDamage.GetComponent<UILabel>().text = UIUtil.Format("{0:n0}", nTmpHp);
				
				//アクティブ化
				m_monsterDeteal.SetActive(true);
				m_nextBox.SetActive(true);

			} else {
				//取得していない場合
				m_monsterDeteal.SetActive(false);//HPを表示していないためフラグを切り替えておく
				m_nextBox.SetActive(true);
			}
			
		}else {
			//ぶっ倒れている場合
			m_monsterDeteal.SetActive(false);//HPを表示していないためフラグを切り替えておく
			// Only when boss info is absent is the next box moved up 165 units into the space of
			// the hidden details; a missing master record leaves it in place.
			m_nextBox.SetActive(true);
			
			//場所調整下にくるよう
			Util.SetLocalY(m_nextBox.transform, m_nextBox.transform.localPosition.y + 165f);

		}

    	
	}
	
	public override void OnFinal()
    {
        base.OnFinal();
    }
}
