/*
 * Shows the bonus table for a monster's rebirth stage, with one row per required soul count plus a
 * row for the maximum bonus. Initialize builds a RebirthModel from the monster's category, sets
 * the banner, and trims the layout in InitUI. It then requests the stage status with UpdateUI
 * named as the callback. UpdateUI reads the status from masterDataManager, fills the rows through
 * BonusValues.Set, and shows the list. If the status is missing or empty, the list stays hidden.
 */
using UnityEngine;

public class WindowRebirthDetail : UIWindow {
	[System.Serializable]
	public class BonusValues
	{
		public GameObject m_obj;
		public UILabel m_numLabel;
		public UILabel m_attackLabel;
		public UILabel m_damageLabel;
		public UILabel m_coreLifeLabel;
		public GameObject m_blackObj;
		public GameObject m_currentObj;
		public GameObject m_targetObj;

		public UITexture m_leaderTexture;

		/// <summary>
		/// Passing null hides the row. Each UI reference is optional and is null-checked before
		/// use.
		/// </summary>
		public void Set(RebirthStageStatus.BonusValues values, bool showCurrent = false, bool black = false, bool showTarget = false){
			if(values == null){
				if(m_obj){
					m_obj.SetActive(false);
				}
				return;
			}

			if(m_numLabel){
				m_numLabel.text = string.Format(UIManager.LocalizeKey("MONSTER_NUM"), values.SoulNum);
			}
			if(m_attackLabel){
				m_attackLabel.text = values.AtkBonus.ToString();
			}
			if(m_damageLabel){
				m_damageLabel.text = values.DamageBonus.ToString();
			}
			if(m_coreLifeLabel){
				// The core bonus is always shown with a leading minus sign, for example 3 becomes
				// "-3".
				m_coreLifeLabel.text = string.Format("-{0}", values.coreBonus);
			}
			if(m_currentObj){
				m_currentObj.SetActive(showCurrent);
			}
			if(m_blackObj){
				m_blackObj.SetActive(black);
			}
			if(m_targetObj){
				m_targetObj.SetActive(showTarget);
			}
			// The current-progress row also shows the user's leader monster icon.
			if(showCurrent && m_leaderTexture){
				MonsterManager.SetMonsterIconTexture(masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, m_leaderTexture);
			}
		}
	}

	[Header ("Revirth Detail")]
	[SerializeField]
	UITexture m_titleTexture ;

	[Header ("Values List")]
	[SerializeField]
	GameObject m_listObj;
	[SerializeField]
	System.Collections.Generic.List<BonusValues> m_valuesList;
	[SerializeField]
	BonusValues m_maxValues;

	[Header ("Layout")]
	[SerializeField]
	UISprite m_bgSprite;
	
	monsterMasterData m_monsterData = null;
	RebirthModel m_rebirthModel;

	// Initialize
	public override void Initialize(System.Collections.Generic.Dictionary<string, object> data, System.Action<System.Collections.Generic.Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		m_monsterData = UIUtil.GetData<monsterMasterData> (data, "MonsterMaster");
		m_rebirthModel = new RebirthModel(m_monsterData.MonsterCategoryId);

		// set title texture
		AssetManager.SetEventBannerTexture(m_titleTexture, "Bnr_rebirth_hint");

		InitUI();
		APIAccessParameter param = new APIAccessParameter();
		param.m_nWorldDungeonId = m_monsterData.RebirthStageId;
		// Both callback-name arguments are "UpdateUI", and UpdateUI checks for missing status data
		// itself.
		APIAgent.Instance.Access( APIAccessId.ID.WORLD_REBIRTH_STAGE_STATUS, this, "UpdateUI", "UpdateUI", param, false );
	}

	void InitUI(){
		m_listObj.SetActive(false);
		// offset required count
		if(m_rebirthModel.RequirementSoulCount < 5){
			int offset = 76 * (5 - m_rebirthModel.RequirementSoulCount);
			m_bgSprite.height -= offset;
			this.transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - offset/2);

			// m_valuesList needs at least five entries.
			for(int i = 0; i < 5; i++){
				if(i >= m_rebirthModel.RequirementSoulCount){
					m_valuesList[i].Set(null);
				}else{
					m_valuesList[i].m_obj.transform.localPosition = new Vector2(m_valuesList[i].m_obj.transform.localPosition.x,
					                                                            m_valuesList[i].m_obj.transform.localPosition.y + offset);
				}
			}
		}
	}
	void UpdateUI(){

		RebirthStageStatus rebirthStageStatus = masterDataManager.Instance.worldQuestData.RebirthStageStatus;
		if(rebirthStageStatus == null)	return;
		if(rebirthStageStatus.BonusList == null)	return;
		if(rebirthStageStatus.BonusList.Count == 0)	return;

		// i is a 1-based soul count, and rows with no bonus entry or beyond the requirement are
		// hidden.
		for(int i = 1; i <= 5; i++){
			if(rebirthStageStatus.BonusList.Count < i ||
			   i > m_rebirthModel.RequirementSoulCount){
				m_valuesList[i-1].Set(null);
				continue;
			}
			// Example: AchieveSoulNum 2 without AllAchieveFlg shades row 1 as achieved and marks
			// row 2 as current. With AllAchieveFlg every row is shaded and none is current.
			bool showCurrent = (i == rebirthStageStatus.AchieveSoulNum && !rebirthStageStatus.AllAchieveFlg);
			bool isAchievedState = (i < rebirthStageStatus.AchieveSoulNum || rebirthStageStatus.AllAchieveFlg);
			m_valuesList[i-1].Set(rebirthStageStatus.BonusList[i-1], showCurrent, isAchievedState);
		}
		// The max row is never shaded. It shows the current marker once everything is achieved,
		// and the target marker until then.
		m_maxValues.Set(rebirthStageStatus.MaxValues, rebirthStageStatus.AllAchieveFlg, false, (!rebirthStageStatus.AllAchieveFlg));
		
		// The list becomes visible only after every row has been filled.
		m_listObj.SetActive(true);
	}
}
