/*
 * Lets the local user edit their profile name, leader monster and title, then saves the changes
 * with one API call. Initialize takes a snapshot of the current name, leader and TitleId, and
 * draws the name, leader and title list. A leader choice comes back from the PopupMonsterAlbumList
 * callback into m_currentLeader. AcceptChanges compares the current values with the snapshot and
 * either hides at once or sends SYSTEM_SET_USER_PROFILE. EntrySuccess reports userDataChanged to
 * the caller and notifies the guild manager and the world map, while Hide restores TitleId to the
 * snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupUserProfileEdit : UIWindow {
	
	/// <summary>
	/// 名前ラベル
	/// </summary>
	[SerializeField] UILabel m_nameLabel;
	
	/// <summary>
	/// ユーザー名前フレーム
	/// </summary>
	[SerializeField] UISprite m_userNameFrame;
	
	/// <summary>
	/// 名前入力
	/// </summary>
	[SerializeField] UIInput m_nameInput;
	
	/// <summary>
	/// リーダーモンスター名ラベル
	/// </summary>
	[SerializeField] UILabel m_leaderName;
	
	/// <summary>
	/// リーダーモンスターレベルラベル
	/// </summary>
	[SerializeField] UILabel m_leaderLevel;
	
	/// <summary>
	/// リーダーモンスターソウル数ラベル
	/// </summary>
	[SerializeField] UILabel m_leaderSouls;
	
	[SerializeField] GameObject m_noTitlesObject;
	
	[SerializeField] UIPanel		m_scrollPanel;
	[SerializeField] UIPanel		m_scrollBarPanel;

	/// <summary>
	/// Wrap Content
	/// </summary>
	[SerializeField] UIWrapContent  m_wrapContent;
	
	[SerializeField] Transform		m_monsterIconLocator;
	
	[SerializeField] GameObject m_soulContainer;
	[SerializeField] GameObject m_soulBurst;

	MonsterIconLight		m_monsterIcon;
	
	userData 				m_userData;
	/// <summary>
	/// The snapshot taken in Initialize. AcceptChanges compares against these values to decide
	/// whether a save is needed, and Hide restores m_beforeTitle.
	/// </summary>
	string					m_beforeName;
	LeaderMonsterData		m_beforeLeader;
	int 					m_beforeTitle;
	LeaderMonsterData		m_currentLeader;

	bool					m_apiLock;
	
	/// <summary>
	/// The parts list holds at most six recycled rows, while m_paramList holds one entry per title
	/// that has master data.
	/// </summary>
	List<ListPartUserProfileTitle> m_partList = new List<ListPartUserProfileTitle>();
	List<Dictionary<string, object>> m_paramList = new List<Dictionary<string, object>>();
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);
		
		m_apiLock = false;

		m_userData = masterDataManager.Instance.userDataInfo;

		SetPanelDepthByParent(m_scrollPanel, 1);
		SetPanelDepthByParent(m_scrollBarPanel, 3);
		
		if(m_userData != null) {
			m_beforeName = m_userData.Name;
			m_currentLeader = m_beforeLeader = m_userData.LeaderMonster;
			m_beforeTitle = m_userData.TitleId;
	
			SetupName();
			SetupLeader();
			SetupTitles();
		}
	}
	
	// 名前設定
	public void SetupName() {
		//名前表示
		m_nameLabel.text = m_userData.Name;
		m_nameInput.value = m_userData.Name;
		
		//名前テクスチャ設定
		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite( m_userData.FrameId );
	}
	
	public void SetupLeader() {
		// リーダーアイコン
		monsterMasterData mData = masterDataManager.Instance.getMonsterMasterData(m_currentLeader.MonsterId);
		// An unknown MonsterId has no master data, so setup stops here.
		if(mData == null)
			return;
		// The user's monster is matched by category, not by exact id.
		userMonsterData data = masterDataManager.Instance.userMonster.getMonsterByCategory(mData.MonsterCategoryId);
		
		// When there is no owned monster of that category, the error is logged and the leader
		// labels keep their previous values.
		if(data == null) {
			Debug.LogError("no user monster: " + m_currentLeader);
			return;
		}
		
		// 特殊能力開放
		bool isAbilityUnlock = MonsterManager.IsAbilityUnlocked(data, mData.SecretAbilityId1);
		//Download Icon
		if(m_monsterIcon == null) {
			//要求　モンスターアイコンの読み込み
			m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, m_monsterIconLocator, true);
		}
		// The skin comes from m_currentLeader, while level, souls and EX unlock come from the
		// owned monster found by category.
		m_monsterIcon.SetMonster(mData.MonsterId, true, isAbilityUnlock, data.ExUnlock, m_currentLeader.MonsterSkinId);
		
		m_leaderName.text = mData.MonsterName;
		m_leaderLevel.text = data.Level.ToString("n0");
		// A soul-burst monster shows its own marker in place of the soul count.
		if(data.IsSoulBurst) {
			m_soulContainer.SetActive(false);
			m_soulBurst.SetActive(true);
		} else {
			m_soulContainer.SetActive(true);
			m_soulBurst.SetActive(false);
			m_leaderSouls.text = data.Souls.ToString("n0");
		}
	}
	
	public void SetupTitles() {
		// A null or empty list, or a first id of 0 or less, counts as having no titles and hides
		// the scroll bar panel.
		if(m_userData.HoldingTitles == null || m_userData.HoldingTitles.Length <= 0 || m_userData.HoldingTitles[0] <= 0) {
			m_noTitlesObject.SetActive(true);
			m_scrollBarPanel.gameObject.SetActive(false);
		}
		else {
			m_noTitlesObject.SetActive(false);
			
			m_paramList.Clear();
			
			int count = 0;
			foreach(int titleId in m_userData.HoldingTitles) {
				Dictionary<string, object> titleParam = new Dictionary<string, object>();
				TitleTable.TitleData titleData = MasterDataAssets.GetTitleById(titleId);
				if(titleData == null)
					continue;

				titleParam.Add("TitleData", titleData);
				// count advances only for titles that have master data, so HoldingTitlesCount is
				// indexed by kept titles. With ids [5, 99, 7] where 99 is unknown, title 7 gets
				// HoldingTitlesCount[1]. When there is no count entry, Count is simply left out.
				if (m_userData.HoldingTitlesCount != null && count < m_userData.HoldingTitlesCount.Length)
				{
					titleParam.Add("Count", m_userData.HoldingTitlesCount[count]);
				}
				titleParam.Add("Parent", this);
				m_paramList.Add(titleParam);
				count++;
			}
			
			// Only six row parts are created, stacked downward by itemSize; the wrap content
			// reuses them while scrolling.
			int max = 6;
			
			//初期化
			for(int i=0; i < m_paramList.Count && i < max; i++) {
				//要求　リストパーツの読み込み
				ListPartUserProfileTitle part = (ListPartUserProfileTitle)UIManager.LoadCommonWidget("ListPartUserProfileTitle", null, m_wrapContent.transform, true);
				m_partList.Add(part);
				GameObject partObj = part.gameObject;
				float y = m_wrapContent.itemSize * -i;
				partObj.transform.localPosition = new Vector3(partObj.transform.localPosition.x, y, 0);

				UpdateTitleListPart(partObj, i, i);
			}
			
			m_wrapContent.ResetFirstTime();
			m_wrapContent.onInitializeItem = UpdateTitleListPart;
			// Wrap indexes run from 0 down to minIndex, which uses the full HoldingTitles length
			// including skipped ids. UpdateTitleListPart negates the index and ignores any that
			// fall past m_paramList.
			m_wrapContent.minIndex = -(m_userData.HoldingTitles.Length-1);
			m_wrapContent.InitialSetup();
		}
	}
	
	/// <summary>
	/// リストの内容更新
	/// </summary>
	public void UpdateTitleListPart(GameObject gobj, int index, int realIndex) {
		// Negative wrap indexes map to list positions, so -3 becomes 3.
		realIndex = (realIndex < 0)? -realIndex: realIndex;
		if(realIndex >= 0 && realIndex < m_paramList.Count) {
			Dictionary<string, object> param = m_paramList[realIndex];

			ListPartUserProfileTitle part = gobj.GetComponent<ListPartUserProfileTitle>();
			if(part != null) {
				part.UpdateData(param);
			}
		}
	}
	
	/// <summary>
	/// After a pick, each created part rechecks its own selected state.
	/// </summary>
	public void OnTitleListPartSelected() {
		foreach(ListPartUserProfileTitle part in m_partList) {
			part.CheckSelected();
		}
	}
	
	private bool IsNameValid(string nickname) {
		bool result = true;
		
		// Only null or empty names are rejected; any other text passes.
		if(string.IsNullOrEmpty(nickname)){
			result = false;
		}
		
		return result;
	}

	/// <summary>
	/// リーダー変更
	/// </summary>
	public void OnClick_ChangeLeader() {
		if(m_userData == null) {
			return;
		}
		
		// パラメーターを構築
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("SelectLeader", true);
		dict.Add("MonsterOnly", true);
		
		// Only a result containing leaderMonsterChanged replaces m_currentLeader and redraws the
		// leader. The snapshot stays untouched, so AcceptChanges sees the difference.
		System.Action<Dictionary<string, object>> cb = delegate(Dictionary<string, object> dictionary) {
			if(dictionary != null) {
				if(dictionary.ContainsKey("leaderMonsterChanged")) {
					m_currentLeader = (LeaderMonsterData)dictionary["leaderMonsterChanged"];
					SetupLeader();
				}
			}
		};
		
		//モンスター一覧ポップアップを開く
		UIManager.ShowModal("PopupMonsterAlbumList", dict, cb);
	}

	/// <summary>
	/// 変更を確定
	/// </summary>
	public void AcceptChanges() {
		if(m_apiLock) {
			return;
		}
		
		// 名前が無効なら元に戻す
		if( !IsNameValid(m_nameLabel.text)) {
			// An invalid name is reset to the stored name before the comparison, so an emptied
			// field alone never triggers a save.
			m_nameLabel.text = m_userData.Name;
			m_nameInput.value = m_userData.Name;
		}

		if(m_beforeName != m_nameLabel.text ||
			m_beforeLeader != m_currentLeader ||
			m_beforeTitle != m_userData.TitleId) {
			// 変更してたらAPIで確定
			APIAccessParameter accessParam = new APIAccessParameter();
			accessParam.m_parameterDictionary = new Dictionary<string, object>();
			
			// Name, monster and skin are always sent; titleId is added only when it differs from
			// the snapshot.
			accessParam.m_parameterDictionary.Add("nickname", m_nameLabel.text);
			accessParam.m_parameterDictionary.Add("monsterId", m_currentLeader.MonsterId);
			accessParam.m_parameterDictionary.Add("skinId", m_currentLeader.MonsterSkinId);
			if(m_beforeTitle != m_userData.TitleId) {
				accessParam.m_parameterDictionary.Add("titleId", m_userData.TitleId);
			}
			
			m_apiLock = true;
			APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_SET_USER_PROFILE, this, "EntrySuccess", "EntryError", accessParam, false);
		} else {
			// With nothing changed, the popup closes through base.Hide and skips the title restore
			// in Hide.
			base.Hide();
		}
	}
	
	public override void Hide() {
		if(m_apiLock) {
			return;
		}
		// Cancelling puts TitleId back to the Initialize value. EntrySuccess calls base.Hide
		// directly, so a saved title is kept.
		m_userData.TitleId = m_beforeTitle;
		base.Hide();
	}
	
	/// <summary>
	/// Only the lock is released, so the popup stays open for another try or a cancel.
	/// </summary>
	private void EntryError() {
		// APIロック解除
		m_apiLock = false;
	}

	/// <summary>
	/// The userDataChanged entry in the return data makes PopupUserProfile redraw its header from
	/// masterDataManager.
	/// </summary>
	private void EntrySuccess() {
		// APIロック解除
		m_apiLock = false;
		
		//変更フラグ追加
		AddToReturnData("userDataChanged", true);
		
		//ギルド関連マスターからリーダー等に関して情報更新を行う
		Singleton<GuildManager>.Instance.AddDirtyData(GuildManager.DIRTY.MEMBER_LIST);
		
		//ワールドマップ側への連絡
		WorldMap wm = WorldMapManager.GetNowWorldMap();
		if(wm != null) {
			wm.UpdateAvatar();
		}
		
		base.Hide();
	}
}
