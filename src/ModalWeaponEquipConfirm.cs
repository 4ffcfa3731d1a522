/*
 * Shows a confirmation window for equipping one owned weapon to one monster. Initialize reads the
 * monster and the weapon master id from the passed dictionary and resolves the user weapon. It
 * then builds or refreshes the weapon icon, the weapon skill widget, the monster icon and the
 * monster skill widget. Deciding sends an equip request, and m_isLock blocks Hide, cancel and
 * repeat taps until the success or failure callback clears it. On success the window returns the
 * EqSuccess flag, closes the weapon information, monster information and monster list windows if
 * they are present, and notifies the monster management screen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 武器装備確認ウィンドウ
/// </summary>

public class ModalWeaponEquipConfirm : UIWindow
{
	#region CONSTANTS	
	/// <summary>
	/// 外部に対して戻したいデータキー(bool)
	/// </summary>
	public const string RETKEY_EQUIP_SUCCESS = "EqSuccess";
	#endregion	
	#region Private Members
	[SerializeField]
	[Header("Attach Root")]
	private GameObject m_rootWeaponSkillComponent;
	[SerializeField]
	private GameObject m_rootWeaponIcon;
	[SerializeField]
	private GameObject m_rootWidgetSkillComponent;

	[SerializeField]
	[Header("Scrolls")]
	private UIPanel m_ScrollPanelSkills;
	[SerializeField]
	private UIPanel m_BarPanelSkills;
	[SerializeField]
	private UITable m_Table;

	// モンスター情報
	[SerializeField]
	[Header("Monster")]
	// モンスターのアイコン
	private UITexture m_monsterIconTexture = null;
	// モンスターの枠
	[SerializeField]
	private UISprite m_monsterBorderSprite = null;
	// モンスターの覚醒表示
	[SerializeField]
	private UISprite m_monsterKakuseiSprite = null;

	// ターゲットになっているモンスターのユーザーデータ
	private userMonsterData m_targetUserMonsterData = null;
	// ターゲットになっている武器のユーザーデータ
	private UserWeaponData m_usrWpnData;
	// 武器のマスターデータ
	private WeaponMasterCache m_wpnMaster;
	// ウィジェット関連
	private WidgetWeaponSkillComponent m_weaponSkillComponent;
	private WidgetWeaponIcon m_weaponIcon;

	// スキル画面のウィジェット化
	private UIBase m_skillWidget;

	#endregion

	// 以下ボタン押下のロック
	private bool m_isLock;
	#region Public Methods
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);

		// Cleared on every Initialize, so a reused window starts unlocked.
		m_isLock = false;

		// データの初期化
		if (!InitializeDictionary(data))
		{
			// InitializeDictionary has already hidden the window on failure, so this return only
			// skips setup.
			return;
		}

		Setup();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		// While an equip request is pending, Hide does nothing, so the window stays open until a
		// callback runs.
		if(m_isLock) { return; }
		base.Hide();
	}
	#endregion
	#region Private Methods

	/// <summary>
	/// Dictionaryからデータをもらう
	/// </summary>
	/// <param name="data"></param>
	/// <returns>false:エラー発生</returns>
	private bool InitializeDictionary(Dictionary<string, object> data)
	{
		// モンスターデータの取得
		m_targetUserMonsterData = UIUtil.GetData<userMonsterData>(data, "userMonsterData");
		// 武器データの取得
		int weaponMstId = UIUtil.GetData<int>(data, "EquipWeaponId");
		// The weapon is looked up by its master id, not by a user weapon id.
		m_usrWpnData = Singleton<WeaponManager>.Instance.GetUserWeaponDataByMasterId(weaponMstId);

		// 所有武器なし
		if(m_usrWpnData == null)
		{
			Debug.LogError("not initialized m_usrWpnData is null");
			this.Hide();
			return false;
		}

		// 武器マスタ
		m_wpnMaster = m_usrWpnData.Master;

		// Both the monster and the weapon's master must exist; otherwise the window hides itself
		// and reports failure.
		if (m_targetUserMonsterData == null || m_wpnMaster == null )
		{
			Debug.LogError("not initialized Weapon param");
			this.Hide ();
			return false;
		}

		return true;
	}

	/// <summary>
	/// セットアップ処理
	/// </summary>
	private void Setup()
	{
		// 装備武器情報の扱い
		var weaponParams = new Dictionary<string, object>();
		weaponParams.Add("UserWeaponData", m_usrWpnData);
		// WEAPON ICON
		if (m_weaponIcon == null) {
			// The first setup loads the widget under its root; later setups update the existing
			// widget with the same parameters.
			m_weaponIcon = (WidgetWeaponIcon)UIManager.LoadCommonWidget ("WidgetWeaponIcon", weaponParams, m_rootWeaponIcon.transform, true);
		} else {
			m_weaponIcon.UpdateData (weaponParams);
		}

		// WPNスキルコンポーネント
		if (m_weaponSkillComponent == null) {
			m_weaponSkillComponent = (WidgetWeaponSkillComponent)UIManager.LoadCommonWidget ("WidgetWeaponSkillComponent", weaponParams, m_rootWeaponSkillComponent.transform, true);
		} else {
			m_weaponSkillComponent.UpdateData (weaponParams);
		}

		// モンスター情報
		SetupMonsterIcon();
		SetupMonsterSkillComponent();

		// The scroll and bar panels get depths 1 and 2 relative to their parent.
		SetPanelDepthByParent(m_ScrollPanelSkills, 1);
		SetPanelDepthByParent(m_BarPanelSkills, 2);
		// The table is laid out before the scroll view resets, so the reset uses the final content
		// size.
		m_Table.Reposition();
		UIScrollView scrollView = m_ScrollPanelSkills.gameObject.GetComponent<UIScrollView>();
		if (scrollView != null) {
			scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// モンスターアイコンのセットアップ
	/// </summary>
	private void SetupMonsterIcon()
	{
		if(m_targetUserMonsterData == null) { return; }
		
		MonsterManager.SetMonsterIconTexture(m_targetUserMonsterData.MonsterId, m_monsterIconTexture);
		// The border call always passes 0 and false here, not values taken from the monster data.
		MonsterManager.SetMonsterBorderTexture(0, m_monsterBorderSprite, m_monsterKakuseiSprite, false);
	}

	/// <summary>
	/// モンスターのスキルコンポーネント
	/// </summary>
	private void SetupMonsterSkillComponent()
	{
		if(m_targetUserMonsterData == null) { return; }

		var param = new Dictionary<string, object>();

		// モンスターのユーザーデータを指定
		param["monster:userMonsterData"] = m_targetUserMonsterData;

		// A widget that already exists is reactivated and initialized again instead of being
		// loaded a second time.
		if(m_skillWidget == null)
		{
			// 参照されていない場合は一旦作成
			m_skillWidget = UIManager.LoadCommonWidget("WidgetSkillComponent", param, m_rootWidgetSkillComponent.transform, true);
			( m_skillWidget ).transform.localScale = Vector3.one;
		}
		else
		{
			// 更新
			(m_skillWidget).gameObject.SetActive(true);
			m_skillWidget.Initialize(param, null);
			( m_skillWidget ).transform.localScale = Vector3.one;
		}
	}

	#endregion

	#region Callbacks

	/// <summary>
	/// 決定ボタンを押したときの
	/// </summary>
	public void OnBtnDecide()
	{
		if(m_isLock) { return; }
		// Set before the request and cleared only by SuccessEquip or FailEquip. Until then it
		// blocks Hide, cancel and repeat taps.
		m_isLock = true;

		// 装備!
		var param = new APIAccessParameter ();

		// パラメータを指定
		param.m_parameterDictionary = new Dictionary<string, object> ();
		param.m_parameterDictionary.Add ("eqType", APIAccessForWeapon.EQUIP_TYPE.EQUIP);	// 装備・装備解除の状態指示
		param.m_parameterDictionary.Add ("eqUWpnId", m_usrWpnData.UserWeaponId);		// USER WEAPON ID
		param.m_parameterDictionary.Add ("eqUMonsId", m_targetUserMonsterData.UserMonsterId);	// USER MONSTER ID

		// The success and failure handlers are passed by name as strings that match SuccessEquip
		// and FailEquip, so these strings must stay in step with the method names.
		APIAgent.Instance.Access (
			APIAccessId.ID.WEAPON_EQUIP,
			this, 
			"SuccessEquip", 
			"FailEquip", 
			param, 
			false);
	}

	public void OnBtnCancel()
	{
		if(m_isLock) { return; }
		this.Hide();
	}

	/// <summary>
	/// 装備に成功した場合のファンクション
	/// </summary>
	private void SuccessEquip()
	{
		// Unlocked before Hide, because Hide ignores calls while the window is locked.
		m_isLock = false;
		// Uses the same key as RETKEY_EQUIP_SUCCESS.
		this.AddToReturnData("EqSuccess", true);
		this.Hide();

		// 親画面を閉じる
		var windowDetail = UIManager.GetWindowLike("ModalWeaponInformation");
		if(windowDetail != null) {
			windowDetail.HideImmediately();
		}

		var windowMonster = UIManager.GetWindowLike("ModalMonsterInformation");
		if(windowMonster != null) {
			windowMonster.HideImmediately();
		}

		var windowList = UIManager.GetWindowLike("ModalMonsterList");
		if(windowList != null) {
			windowList.HideImmediately();
		}

		if(UIManager.CurrentScreen().GetType() == typeof(ScreenMonsterManage)) {
			ScreenMonsterManage screenMonsterManage = (ScreenMonsterManage)UIManager.CurrentScreen();
			screenMonsterManage.NoticeEquipWeaponChange();
		}

        // Shows the success toast on any current screen except one named ScreenGachaMachine.
        if (UIManager.CurrentScreen().Name != "ScreenGachaMachine")
        {
            //トースト
            WeaponManager.ShowToast(UIManager.LocalizeKey("EQUIP_SUCCESS"));
        }
        
	}

	private void FailEquip()
	{
		// Failure only unlocks; the window stays open for another attempt or a cancel.
		m_isLock = false;
	}

	#endregion

	#region Debug Methods

	/// <summary>
	/// Calls to this method are left out unless the DEBUG_WEAPON_EQUIP_CONFIRM symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_WEAPON_EQUIP_CONFIRM")]
	private void _DebugLog(object message)
	{
		Debug.Log("<color=#e6add8ff>[WpnEquipConfirm] " + message + "</color>");
	}
    #endregion
}
