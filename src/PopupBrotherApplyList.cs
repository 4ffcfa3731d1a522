/*
 * Shows the pending brother applications as a scrolling list, or a no-applications message when
 * there are none. Initialize stores an optional callback. If the manager allows a fresh fetch,
 * Initialize also requests the list and sets isWaitAPI. A coroutine waits for the open animation
 * and that request, then builds the list from the manager's WAITING_APPROVE dictionary. A
 * successful fetch may also call the mark-update API, after which the new-application count is
 * zeroed and the callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherApplyList : UIWindow 
{
	[SerializeField] [Header("ControlActive")] private GameObject m_TxtNoApply;		// 申請なし用
	[SerializeField] private GameObject m_ScrollBarContainer;						
	[SerializeField] private GameObject m_ScrollViewSystem;							// 表示物

	[SerializeField] [Header("SetDepth")]private UIScrollView m_scrollView;
	[SerializeField] private UIPanel m_scrollBar;

	[SerializeField] [Header("CreateChildren")] private UIWrapContentMulti m_wrap;

	#region const member

	private BrotherManager BM{ get{ return Singleton<BrotherManager>.Instance; } }

	/// <summary>
	/// Read through the manager on every access, so it reflects whatever the last list request
	/// stored.
	/// </summary>
	private Dictionary<int, BrotherData> ApplyDic{ get{ return BM.GetList( BrotherManager.ListViewType.WAITING_APPROVE ); } }

	private int PartHeight{ get{ return 150; } }

	#endregion

	// Member
	private bool isWaitAPI = false;
	/// <summary>
	/// Optional action taken from the "callback" key. It runs after the list is fetched and marked,
	/// and it is chained with Hide when the popup reopens itself.
	/// </summary>
	private System.Action callback;



	/////////////////////////////////////////////////////////////////////////

	// Ctor

	public PopupBrotherApplyList()
	{

	}

	/////////////////////////////////////////////////////////////////////////

	// Unityコールバック

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		// ポップアップをセットアップ
		base.Initialize(data, cb);


		if( data != null && data.ContainsKey("callback") )
		{

			callback = (System.Action)data["callback"];

		}


		//キャッシュのリストデータ時間判定
		if( BM.CanGetApplyList )
		{
			BM.requestListViewType = BrotherManager.ListViewType.WAITING_APPROVE;

			APIAgent.Instance.Access( APIAccessId.ID.BROTHER_LIST, this, "cbListSuccess", "cbListFail");
			// While this flag is set, the coroutine keeps waiting and Hide and the hint button do
			// nothing; only the list callbacks clear it.
			isWaitAPI = true;
		}

		StartCoroutine( WaitForAnimation() );
	}

	IEnumerator WaitForAnimation()
	{
		//⇒getList呼出が重なることがあるため
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Polls every frame until the open animation ends and any list request has returned, so
		// the list is built from fetched data.
		while( IsAnimationPlaying() || isWaitAPI )
			yield return new WaitForEndOfFrame();

		//⇒listの描画タイミングを遅らせる 通常なら処理負荷が減る
		yield return new WaitForEndOfFrame();

		CreateApplyList();
	}

	// ポップアップが削除される前にコールバックされます
	public override void OnFinal()
	{
		base.OnFinal();
	}


	//自身を閉じる
	override public void Hide()
	{
		// Closing is refused while a request is pending, so the named callbacks still find this
		// window.
		if( isWaitAPI )
		{
			return;
		}
		base.Hide();				
	}

	/////////////////////////////////////////////////////////////////////////

	// ボタンコールバック

	public void OpenPopupBrotherHint()
	{
		if( isWaitAPI )
		{
			return;
		}

		Dictionary<string,object> data = new Dictionary<string,object>();
		data.Add("route", PopupBrotherHint.BeforeRoute.Brother);


		UIManager.ShowModal("PopupBrotherHint", data, null, false);

	}


	#region 個別関数

	/// <summary>
	/// リスト表記を更新する
	/// </summary>
	private void UpdateList()
	{
		Dictionary<string,object> data = new Dictionary<string,object>();
		// Delegate addition: with a null callback the result is just Hide. Otherwise the new popup
		// runs the old callback and then closes this one.
		data.Add("callback", callback + Hide);

		UIManager.ShowModal("PopupBrotherApplyList", data, null, false);
	}

	#endregion


	#region 個別IO関数

	private void cbListSuccess()
	{
		isWaitAPI = false;
		BrotherManager.GetApplyListTimer = UIUtil.UtcNowTime;


		if( BM.IsIncludeNewAtList( BrotherManager.ListViewType.WAITING_APPROVE ) )
		{
			BM.requestListViewType = BrotherManager.ListViewType.WAITING_APPROVE;
			// Only a success handler is passed, so if this request fails the count is not reset
			// and the callback is not run.
			APIAgent.Instance.Access( APIAccessId.ID.BROTHER_UPDATE_MARK, this, "cbUpdateSuccess");
		}
		else
		{
			cbUpdateSuccess();//呼出元を親で見てる場合は新し時間のキャッシュデータが保持されるのでここで処理する
		}

	}

	private void cbListFail()
	{
		Debug.LogWarning( "cbListFail" );
		// Only clears the flag, which lets the coroutine build from whatever the manager already
		// holds; the callback is not run.
		isWaitAPI = false;
	}

	private void cbUpdateSuccess()
	{
		BM.NewApplyCnt = 0;

		if( callback != null )
		{
			callback();
		}
	}



	#endregion


	#region この画面固有の処理関数

	/// <summary>
	/// 申請リスト生成
	/// </summary>
	private void CreateApplyList()
	{
		// Scroll panel depths are set only when there is data to show.
		if( ApplyDic == null || ApplyDic.Count == 0 )
		{
			m_TxtNoApply.SetActive (true);
			m_ScrollBarContainer.SetActive (false);
			m_ScrollViewSystem.SetActive (false);
		}
		else
		{
			m_TxtNoApply.SetActive (false);
			m_ScrollBarContainer.SetActive (true);
			m_ScrollViewSystem.SetActive (true);

			SetPanelDepthByParent(m_scrollView.panel, 1);

			SetPanelDepthByParent(m_scrollBar, 1);
		}

		// A null dictionary stops here after the message is shown; an empty one continues and
		// registers a group of zero cells.
		if( ApplyDic == null ) return;

		List<BrotherData> brotherList = new List<BrotherData>();
		foreach( KeyValuePair<int, BrotherData> item in ApplyDic )
		{
			brotherList.Add( item.Value );
		}


		GameObject goParam = Resources.Load<GameObject>( "UIWidgets/LIstPartBrother" );

		// At most 6 cells are created and reused while scrolling; for example, 3 applications give
		// 3 cells and 10 give 6.
		m_wrap.RegisterGroup("ListPartBrother"
			, PartHeight															// 高さ
			, brotherList.Count < 6 ? brotherList.Count : 6			// 表示最大数
			, brotherList.Count														// createData.SourceList.Count
			, goParam																	// createData.GoCell
			, null																		// コールバック
			, (GameObject go, int index, int rIndex) =>						// リスト初期化コールバック
				{
					// A negative rIndex is folded to its absolute value, and indexes past the end
					// of the list leave the cell untouched.
					int idx = rIndex < 0 ? -rIndex : rIndex;
					if( brotherList.Count > idx )
					{
						InitListPartObject( go, brotherList[idx] );
					}
				}
				, false
		);


		// The scroll bar appears only above 5 entries: 6 applications turn it on, while 5 keep it
		// off.
		m_scrollBar.gameObject.SetActive( ApplyDic.Count > 5 );

	}


	/// <summary>
	/// 兄弟データの初期化
	/// </summary>
	/// <param name="gameObject">GameObject.ListData</param>
	/// <param name="brotherData">表示する兄弟データ</param>
	private void InitListPartObject( GameObject gameObject, BrotherData brotherData )
	{
		// Each cell receives UpdateList, which reopens this popup with a fresh list when the cell
		// invokes it.
		System.Action callback = UpdateList;

		Dictionary<string,object> data = new Dictionary<string,object>();
		data.Add( "type", ListPartBrother.ListType.ApplyList );
		data.Add( "brotherData", brotherData );
		data.Add( "callback", callback );

		ListPartBrother part = gameObject.GetComponent<ListPartBrother>();

		part.UpdateData( data, null );
	}

	#endregion
}
