/*
 * Popup that asks the server for synergy monsters of one target monster and shows the results as
 * icons in a scroll list. Initialize checks the target, sends the API request, and sets up the
 * labels, scroll view depths and title icon. On success, SetSynergyMonsterIcons reads the list
 * from MonsterManager and fills the view. On failure, the popup hides. The header buttons switch
 * to the gacha or monster management screens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSynergyMonsterPartyList : UIWindow
{
	[SerializeField]
	private int MonsterListNum = 18;// 最大表示数
	[SerializeField]
	private int enableScrollNumMin = 10;// スクロール有効になる表示数
	[SerializeField]
	private int useScrollBarNumMin = 16;// ScrollBar有効になる表示数

	[SerializeField]
	private UILabel MonsterLabel;
	[SerializeField]
	private UILabel GachaLabel;
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel NoticeLabel;
	[SerializeField]
	private GameObject TitleIconPos;

	[SerializeField]
	private UIPanel m_ScrollBarPanel;		// スクロールバーアイコンのパネル

    private ScrollViewSystem m_viewSystem;
	Transform m_scrollBar;
	int m_targetMonsterId;
	private MonsterIconLight m_monsterIcon;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
		// 対象monsterIdが存在しなければ処理終了
		//常駐ではなくなったので、monsterIdが-1で押されたら処理終了。デバッグ用
        if (data.ContainsKey("targetMonsterId") && (int)data["targetMonsterId"]>0)
        {
			m_targetMonsterId = (int)data["targetMonsterId"];
        } else {
			Hide();
			return;
		}

		// モンスターマスターからモンスターリスト取得
		RequestSynergyMonsterList(m_targetMonsterId);

		// ポップアップHEADERラベル
		MonsterLabel.text = UIManager.LocalizeKey("TOPPAGE_MONSTER");
		GachaLabel.text = UIManager.LocalizeKey("TOPPAGE_SUMMON");
		TitleLabel.text = UIManager.LocalizeKey("SYNERGY_BTN_TEXT");

		// ラベル設定
		NoticeLabel.text = UIManager.LocalizeKey("SYNERGY_MONSTER_NO_TARGET");

        // This lookup happens after the request is sent, and SetSynergyMonsterIcons needs
        // m_viewSystem when the success handler runs.
        m_viewSystem = transform.FindChild("Wrap/ScrollViewSystem").GetComponent<ScrollViewSystem>();
        m_viewSystem.Init();

		// 表示順序設定
		if (m_viewSystem.ScrollView != null)
		{
			SetPanelDepthByParent(m_viewSystem.ScrollView.panel, 1);
		}

		// The scroll bar is found by path and may be null. SetSynergyMonsterIcons deactivates it
		// in the 10-to-15 range without a null check.
		m_scrollBar = transform.FindChild("Wrap/ScrollViewSystem/Drag/ScrollBarContainer");
		if (m_scrollBar != null)
		{
			SetPanelDepthByParent(m_scrollBar.GetComponent<UIPanel>(), 1);
		}
		if (m_ScrollBarPanel != null)
		{
			SetPanelDepthByParent(m_ScrollBarPanel, 1);
		}

		// タイトルアイコンの表示
		m_monsterIcon = (MonsterIconLight)UIManager.LoadCommonWidget ("WidgetMonsterIconLight", null, TitleIconPos.transform);
		if(m_monsterIcon != null){
			// Shows the target monster as the title icon. The three booleans and the 0 are passed
			// as given.
			m_monsterIcon.SetMonster (m_targetMonsterId, false, false, false, 0);
		}
    }

	void RequestSynergyMonsterList(int _targetMonsterId){
		var targetMonsterIdList = new List<int>();
		targetMonsterIdList.Add(_targetMonsterId);
		APIAccessParameter param = new APIAccessParameter ();
		// Only one target ID is sent, wrapped in an array.
		param.m_naMonsterIdsForSynergyMonster = targetMonsterIdList.ToArray();

		// The success and failure handlers are named here by string, so their method names must
		// match these strings.
		APIAgent.Instance.Access (APIAccessId.ID.MONSTER_SYNERGY_MONSTER_PARTY_LIST,
									this, "SuccessSynergyMonsterList", "FailedSynergyMonsterList",
									param);
	}

	void SuccessSynergyMonsterList(){
		SetSynergyMonsterIcons();
	}

	void FailedSynergyMonsterList(){
		Hide ();
	}

	void SetSynergyMonsterIcons(){
		// 対象モンスターマスターIdに対するシナジーモンスターリスト取得
		var dataList = MonsterManager.GetSynergyMonstersByTargetMonsterId(m_targetMonsterId);

		// リストがnullなら処理終了
		if(dataList == null){
			NoticeLabel.gameObject.SetActive(true);
			return;
		}
		var scrollData = new List<Dictionary<string, object>>();
		// ゼロ？
		if (dataList.Count > 0)
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				// Only the first MonsterListNum entries become rows. With 25 results and the
				// default of 18, 18 rows are shown.
				if (i < this.MonsterListNum)
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();

					dictionary.Add("monsterId", dataList[i].MonsterId);
					dictionary.Add("isPickuped", dataList[i].IsGachaPickUp);
					dictionary.Add("skillPosition", 1);
					dictionary.Add("enableType", true);

					scrollData.Add(dictionary);
				}
				NoticeLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			NoticeLabel.gameObject.SetActive(true);
		}

		// シナジーモンスターをリストに設定
		m_viewSystem.SetData("WidgetSynergyMonster", scrollData);
		// スクロール制御
		if(dataList.Count >= useScrollBarNumMin){
			m_viewSystem.ScrollView.GetComponent<UIScrollView> ().enabled = true;
		}else if(dataList.Count >= enableScrollNumMin){
			m_viewSystem.ScrollView.GetComponent<UIScrollView> ().enabled = true;
			m_scrollBar.gameObject.SetActive(false);
		}else{
			m_viewSystem.ScrollView.GetComponent<UIScrollView> ().enabled = true;
		}
	}

	public override void Hide()
    {
        base.Hide();
    }

	// BTN_Gacha
	public void OnClickedGacha()
	{
		UIManager.ChangeScreen("ScreenGachaTop");
	}
	// BTN_Monster
	public void OnClickedMonster()
	{
		// モンスター一覧に遷移
		if(UIManager.CurrentScreen() != null && 
			UIManager.CurrentScreen().GetType() == typeof(ScreenMonsterManage)){
			var screen = (ScreenMonsterManage)UIManager.CurrentScreen();
			screen.ClosePopups();
			Hide();
		}else{
			UIManager.ChangeScreen("ScreenMonsterManage");
		}
	}
}
