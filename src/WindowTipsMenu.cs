/*
 * A tips menu window that fills its scroll list only after its opening animation has ended.
 * Initialize clears the open lock and starts a coroutine. The coroutine waits two frames, then
 * waits until IsAnimationPlaying is false, and then calls cb_ListOK. cb_ListOK sets up the scroll
 * view, builds one parameter map per row and passes the list to SetData under "ListTips". Each row
 * map carries the menu itself. The lock flag is only set and read through the two public
 * accessors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowTipsMenu : UIWindow
{
	[SerializeField]
	private GameObject		goListViewObject = null;
	private ScrollViewSystem m_ViewSystem;

	/// <summary>
	/// Reset to false on every Initialize; it is changed only by SetTipsOpenWindowLock.
	/// </summary>
	private bool		m_tipsOpenLock = false;

	public override void Initialize(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.Initialize(data, cb);

		m_tipsOpenLock = false;
		Wait ();

	}
	public override void OnFinal ()
	{
		base.OnFinal ();
	}

	private void Wait()
	{
		StartCoroutine(WaitForAnimation());
	}

	private IEnumerator WaitForAnimation()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while(IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}

		cb_ListOK ();
	}

	private void cb_ListOK()
	{
		m_ViewSystem = goListViewObject.GetComponent<ScrollViewSystem>();
		m_ViewSystem.Init ();
		if (m_ViewSystem.ScrollView != null) {
			SetPanelDepthByParent (m_ViewSystem.ScrollView.panel, 1);
		}

		List<TipsTable.TipsData> tipsList = MasterDataAssets.GetTipsList ((int)TipsTable.TipsSheetName.All);

		List<Dictionary<string, object>> params_list = new List<Dictionary<string, object>> ();
		// モンスタートップ画面にある推奨パーティボタン
		// サーバからON判定が出ているときのみ表示
		if (masterDataManager.Instance.monsterTopPartyHintButtonFlg) {
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add ("synergyMonsterPartyHint", true);
			param.Add ("WindowTipsMenu", this);
			params_list.Add (param);
		}
		// Tip rows come after the optional hint row, so with the flag on, five tips give six
		// entries.
		for (int tipsCnt = 0; tipsCnt < tipsList.Count; tipsCnt ++) {
			Dictionary<string, object> param = new Dictionary<string, object> ();
			param.Add ("TipsData", tipsList [tipsCnt]);
			param.Add ("WindowTipsMenu", this);							// 各ボタンに親のメニューを渡す
			params_list.Add (param);
		}

		m_ViewSystem.SetData("ListTips", params_list);
	}

	/// <summary>
	/// Opens a fixed website in the system browser.
	/// </summary>
	public void GoWebsite()
	{
		Application.OpenURL ("http://www.publisher.example/");
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public override void Hide ()
	{
		base.Hide ();
	}

	public void SetTipsOpenWindowLock(bool _lock){
		m_tipsOpenLock = _lock;
	}
	public bool IsLockedTipsWindow(){
		return m_tipsOpenLock;
	}
}
