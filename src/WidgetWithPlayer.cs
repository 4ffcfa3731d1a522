/*
 * Shows a player card built from dungeon result user data. After reading "UserData", it shifts its
 * widgets' depth under the parent, sets the frame and name frame by frame id, and fills rank,
 * nickname, leader monster icon and guild marker. Tapping the card opens the player's profile; a
 * lock and a hidden overlay stay in place until the profile closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤー付ウィジェット
/// </summary>
public class WidgetWithPlayer : UICommonWidget
{
	[SerializeField]
	[Header("Frame Parts Objects")]
	private UITexture m_frameBackground = null;
	[SerializeField]
	private UISprite[] m_frameLeftSprites;
	[SerializeField]
	private UISprite[] m_frameRightSprites;
	[SerializeField]
	private GameObject[] m_frameSideObjects;

	[SerializeField]
	[Header("Name Frame Objects")]
	private UISprite m_userNameFrame = null;

	[SerializeField]
	[Header("User Status Disp Objects")]
	private UILabel m_userRankLabel = null;
	[SerializeField]
	private UILabel m_nickNameLabel = null;
	[SerializeField]
	private GameObject m_rootMonsterIcon = null;
	[SerializeField]
	private GameObject m_noGuildObj = null;

	private DungeonResultData.UserData m_resultUserData;
	private MonsterIconLight m_monsterIconLight = null;
	private bool m_isLock = false;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		m_isLock = false;
		// During UI preloading, nothing is read or drawn.
		if (UIManager.IsPreloading ()) {
			return;
		}
		InterpretParam(data);
		// A user id of zero or less means there is no player, so the widget is hidden and the rest
		// of the setup is skipped.
		if(m_resultUserData.UserId <= 0) {
			Hide();
			return;
		}
		OffsetDepth();
		SetupFrame();
		SetupNameFrame();
		SetupUser();
    }

	public override void OnFinal ()
	{
		base.OnFinal ();
		// Dropping the texture reference first lets UnloadUnusedAssets free the frame background.
		m_frameBackground.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}

	private void InterpretParam(Dictionary<string, object> _param)
	{
		m_resultUserData = UIUtil.GetData<DungeonResultData.UserData>(_param, "UserData");
	}

	private void SetupFrame () {
		// フレーム背景設定.
		AssetManager.SetGeneralTexture(UserFrame.GetFrameBackgroundImage(m_resultUserData.FrameId), m_frameBackground);
		m_frameBackground.gameObject.SetActive(true);
		// フレームの左右側の設定.
		foreach(var frameLeftSprite in m_frameLeftSprites) {
			frameLeftSprite.spriteName = UserFrame.GetFrameLeftImage(m_resultUserData.FrameId);
		}
		foreach(var frameRightSprite in m_frameRightSprites) {
			frameRightSprite.spriteName = UserFrame.GetFrameRightImage(m_resultUserData.FrameId);
		}
		// フレームの下部の装飾設定.
		int decorationIndex = (m_resultUserData.FrameId - 1) % 3;
		for(int i = 0; i < m_frameSideObjects.Length; i++) {
			m_frameSideObjects[i].SetActive(i == decorationIndex);
		}
	}

	/// <summary>
	/// プレイヤー名前フレームの設定
	/// </summary>
	private void SetupNameFrame () {
		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(m_resultUserData.FrameId);
	}

	private void SetupUser() {
		m_userRankLabel.text = m_resultUserData.Level.ToString();
		m_nickNameLabel.text = m_resultUserData.NickName;

		// The icon widget is created once under m_rootMonsterIcon and reused on later setups.
		if(m_monsterIconLight == null) {
			m_monsterIconLight = (MonsterIconLight)UIManager.LoadCommonWidget ("WidgetMonsterIconLight", null, m_rootMonsterIcon.transform);
		}
		if (m_monsterIconLight != null)
		{
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(m_resultUserData.LeaderMonster.MonsterId);
			if (mmd != null)
			{
				m_monsterIconLight.SetMonster(m_resultUserData.LeaderMonster);

				bool bIsChased = m_resultUserData.LeaderMonster.MonsterAwakend;
				bool bIsEx = m_resultUserData.LeaderMonster.MonsterExUnlock;
				// Awakened leaders get a border for their attribute, while others get 0.
				MonsterManager.SetMonsterBorderTexture(bIsChased ? mmd.Attribute : 0, m_monsterIconLight.MonsterBorder, m_monsterIconLight.MonsterKakusei, bIsEx);
			}
		}

		m_noGuildObj.SetActive (m_resultUserData.GuildId <= 0);
	}

	public void OffsetDepth()
	{
		if (this.transform.parent != null)
		{
			// Includes this object's own widgets, and inactive ones too because of the true
			// argument.
			UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget>(true);

			UIWidget parentWidget = this.transform.parent.GetComponent<UIWidget>();
			if (parentWidget != null && widgets != null && widgets.Length > 0)
			{
				foreach (UIWidget w in widgets)
				{
					// Each call adds the parent depth again: a widget at depth 5 under a parent at
					// 100 becomes 105, then 205 if this is called twice.
					w.depth = w.depth + parentWidget.depth;
				}
			}
		}
	}

	public void OnTapIcon()
	{
		// The lock stops repeated taps from opening a second profile before the first one closes.
		if (m_isLock) {
			return;
		}
		m_isLock = true;
		GameObject stretch = UIManager.Internal.GetOverlay("MultiPlayerBtnOverlay", false);
		if (stretch != null) {
			stretch.SetActive(false);
		}
		Dictionary<string,object> dateParam = new Dictionary<string,object>();
		dateParam.Add("userId", m_resultUserData.UserId);
		UIManager.ShowModal("PopupUserProfile", dateParam, (x) => {
			m_isLock = false;
			if (stretch != null) {
				stretch.SetActive(true);
			}
			return;
		});
	}
}
