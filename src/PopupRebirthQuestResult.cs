/*
 * Shows the result popup for a rebirth quest. Initialize reads the monster record and title from
 * the data dictionary, then loads the background, the icon and the evolved-form textures and fills
 * the description. It also lowers the next BGM volume and plays a clear sound effect. OnTapRebirth
 * restores the BGM volume to 1.0 and moves to the monster management screen with the same monster
 * record.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupRebirthQuestResult : UIWindow {
	[Header("Set Monster Image")]
	[SerializeField]
	UITexture monsterTexture;

	[SerializeField]
	UITexture evolvedMonsterTexture;
	[SerializeField]
	UITexture m_background;

	[Header("Set Label")]
	[SerializeField]
	UILabel m_titleLable;
	
	[SerializeField]
	UILabel m_descriptionLabel;
	
	private userMonsterData m_userMonsterData = null;
	private string m_titleName = string.Empty;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string,object>> cb) {
		base.Initialize(data, cb);
		
		if(data != null) {
			if(data.ContainsKey("UserMonsterData")) {
				m_userMonsterData = (userMonsterData)data["UserMonsterData"];
			}

			if(data.ContainsKey("TitleName")) {
				m_titleName = (string)data["TitleName"];
			}
		} else {
			Debug.LogWarning("notfound param");
			// With no data, nothing else is set up: no textures, labels or sound.
			return;
		}
		AssetManager.SetGeneralTexture("Single_Rebirth_Bg", m_background);

		m_titleLable.text = m_titleName;

		// モンスター
		var monsterMasterData = masterDataManager.Instance.getMonsterMasterData(m_userMonsterData.MonsterId);
		if(monsterMasterData != null) {
			MonsterManager.SetMonsterIconTexture(monsterMasterData.MonsterId, monsterTexture);
			// An EvolutionAfterID of 0 or below leaves evolvedMonsterTexture untouched.
			if (monsterMasterData.EvolutionAfterID > 0) {
				MonsterManager.SetMonsterTexture(monsterMasterData.EvolutionAfterID, evolvedMonsterTexture,null,true);
			}
			// The monster name fills the placeholder of the localized REBIRTH_ABLE_MONSTER text.
			m_descriptionLabel.text = UIUtil.Format(UIManager.LocalizeKey("REBIRTH_ABLE_MONSTER"), monsterMasterData.MonsterName);
		}

		// SE 再生
		float bgmVolume = masterDataManager.Instance.REBIRTH_ANIMATION_BGM_VOLUME;
		GameSoundManager.Instance.setBgmNextVol(bgmVolume);
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_BATTLE_CLEAR,false, false, 3);
	}
	
	// 転生ボタン押下時
	public void OnTapRebirth() {
		// Undoes the lowered volume set in Initialize before leaving this popup.
		GameSoundManager.Instance.setBgmNextVol(1.0f);
		Dictionary<string,object> data = new Dictionary<string, object>();
		data.Add("userMonsterData", m_userMonsterData);

		UIManager.ChangeScreen("ScreenMonsterManage", data);
	}
}
