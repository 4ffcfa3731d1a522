/*
 * Lists followed and follower brothers so the user can pick whom to call, and shows how many are
 * picked against the per-send maximum. Initialize reads an optional callback and stage ID, and
 * requests a fresh list when the manager allows it for that stage. It then clears the manager's
 * request-user list and starts a coroutine that builds the list once the open animation and the
 * request are done. Update polls the picked count each frame to refresh the counter label. The
 * send button opens the confirm popup, which reads the same request-user list, and this popup also
 * closes if that one reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherCallList : UIWindow 
{
    /// <summary>
    /// Data key for the stage ID. When the key is absent the value is 0, which is also what is
    /// passed to the manager and the API.
    /// </summary>
    public const string INITKEY_CALL_STAGE_ID = "cstageId";

	[SerializeField] [Header("ControlActive")] private GameObject m_TxtNoBrother;		// 兄弟なし用
	[SerializeField] private GameObject m_ScrollBarContainer;
	[SerializeField] private GameObject m_ScrollViewSystem;							// 表示物

	[SerializeField] [Header("SetDepth")]private UIScrollView m_scrollView;
	[SerializeField] private UIPanel m_scrollBar;

	[SerializeField] [Header("CreateChildren")] private UIWrapContentMulti m_wrap;

	[SerializeField] [Header("VariableLabel")] private UILabel m_bottomDescriptionLabel = null;
	[SerializeField] private UILabel m_sendLimitLabel = null;							// 押した数を把握

	#region const member
	
	private BrotherManager BM{ get{ return Singleton<BrotherManager>.Instance; } }
	
	private Dictionary<int, BrotherData> FollowDic{ get{ return BM.GetList( BrotherManager.ListViewType.BRO_FOLLOW ); } }
	
	private Dictionary<int, BrotherData> FollowerDic{ get{ return BM.GetList( BrotherManager.ListViewType.BRO_FOLLOWER ); } }
	
	private int PartHeight{ get{ return 150; } }
	
	#endregion

	// Member
	private bool isWaitAPI = false;
	/// <summary>
	/// Optional action from the "callback" key; it runs only after a successful list fetch.
	/// </summary>
	private System.Action callback;

    private int m_callStageId = 0;
    /// <summary>
    /// Last count shown on the label. Starting at -1 makes the first Update refresh the label
    /// whatever the count is.
    /// </summary>
    private int m_sendCheckedNum = -1;

	/////////////////////////////////////////////////////////////////////////

	// Ctor

	public PopupBrotherCallList()
	{

	}

	/////////////////////////////////////////////////////////////////////////

	// Unityコールバック

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		// ポップアップをセットアップ
		base.Initialize(data, cb);

        m_callStageId = 0;//指定なし
		if( data != null )
		{
			if( data.ContainsKey("callback") )
			{
				callback = (System.Action)data[ "callback" ];
			}

            if( data.ContainsKey( INITKEY_CALL_STAGE_ID ))//冒険画面のみ
            {
                // The cast throws unless the value is a boxed int.
                m_callStageId = (int)data[INITKEY_CALL_STAGE_ID];
            }
		}



		//キャッシュのリストデータ時間判定
		if( BM.CanGetListWithStageId( m_callStageId ) )
		{
			BM.requestListViewType = BrotherManager.ListViewType.BRO_ALL;
			//a.trueは未フォロー者のみ
            //b.m_callStageId:呼ぶステージ
            APIAccessParameter param = new APIAccessParameter();
			param.m_parameterDictionary = new Dictionary<string, object>();
			param.m_parameterDictionary["a"] = true;
			param.m_parameterDictionary["b"] = m_callStageId;

			APIAgent.Instance.Access( APIAccessId.ID.BROTHER_LIST, this, "cbListSuccess", "cbListFail", param);
			isWaitAPI = true;
		}


		// 表示指定
		if( m_bottomDescriptionLabel != null )
		{
			// Fills the description with the per-send maximum from the manager.
			m_bottomDescriptionLabel.text = string.Format( UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION"), BM.BROTHER_PUSH_CALL_ONCE_MAX );
		}

		// Runs before the request list is cleared, so the label may show the previous count for a
		// frame until Update sees the change.
		UpdateDispSendLimit();
		// Every opening starts with nobody picked; the confirm popup later filters brothers by
		// this same list.
		BM.ClearReqUserIdList();

		StartCoroutine( WaitForAnimation() );
	}

	IEnumerator WaitForAnimation()
	{
		//⇒getList呼出が重なることがあるため
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// Waits until the open animation finishes and any list request has returned, so the list
		// is built from fetched data.
		while( IsAnimationPlaying() || isWaitAPI )
			yield return new WaitForEndOfFrame();
		
		//⇒listの描画タイミングを遅らせる 通常なら処理負荷が減る
		yield return new WaitForEndOfFrame();
		
		CreateBrotherList();
	}
	
	// ポップアップが削除される前にコールバックされます
	public override void OnFinal()
	{
		base.OnFinal();
	}

	//自身を閉じる
	override public void Hide()
	{
		// Closing is refused while the list request is pending.
		if( isWaitAPI )
		{
			return;
		}
		base.Hide();				
	}

	/////////////////////////////////////////////////////////////////////////

	void Update()
	{
		// Compares against the cached count every frame and rewrites the label only when the count
		// has changed.
		if( m_sendCheckedNum != Singleton<BrotherManager>.Instance.CountReqUserIdList() )
			UpdateDispSendLimit();
	}

	// ボタンコールバック
	public void OnSendBtn()
	{
		if( isWaitAPI )
		{
			return;
		}

        // With nobody picked, an error message is shown and the confirm popup is not opened.
        if (BM.CountReqUserIdList() <= 0)
        {
            Dictionary<string, object> argDict = new Dictionary<string, object>();
            argDict.Add("Title", UIManager.LocalizeTitleKey("ERROR_BROTHER_PUSH_INVALID_USER_NUM"));
            argDict.Add("Message", UIManager.LocalizeKey("ERROR_BROTHER_PUSH_INVALID_USER_NUM"));
            UIManager.ShowModal("ModalMessage", argDict);
            return;
        }

        Dictionary<string, object> data = null;

        // The confirm popup receives no data and rebuilds its targets from the manager's request
        // list. Only a "success" response closes this list too.
        UIManager.ShowModal("PopupBrotherCallConfirm", data, (result) =>
            {
                if(result.ContainsKey("Response"))
                {
                    if( ((string)result["Response"]).Equals("success") )
                    {
                        Hide();         //この呼出元も閉じる
                    }
                }

            }, false);
        
	}

	#region 個別関数

	/// <summary>
	/// 送信数を表示する
	/// </summary>
	private void UpdateDispSendLimit()
	{
		
		// The cached count is updated even when the label is missing, so Update stops re-running
		// this until the count changes again.
		m_sendCheckedNum = Singleton<BrotherManager>.Instance.CountReqUserIdList ();
		if( m_sendLimitLabel != null )
		{
			m_sendLimitLabel.text = string.Format( UIManager.LocalizeKey("BROTHER_CALL_LIST_ATTENTION_NUMS"), m_sendCheckedNum, BM.BROTHER_PUSH_CALL_ONCE_MAX );
		}
	}

	#endregion

	#region 個別IO関数

	private void cbListSuccess()
	{
		isWaitAPI = false;
		// Records the fetch time in the static list timer, then runs the optional callback.
		BrotherManager.GetListTimer = UIUtil.UtcNowTime;

		cbUpdateSuccess();
	}
	
	private void cbListFail()
	{
		Debug.LogWarning( "cbListFail" );
		// The callback is left unrun, and the coroutine builds from whatever the manager already
		// holds.
		isWaitAPI = false;
	}
	
	private void cbUpdateSuccess()
	{
		if( callback != null )
		{
			callback();
		}
	}
	
	#endregion
	
	#region この画面固有の処理関数
	
	/// <summary>
	/// 兄弟リスト生成
	/// </summary>
	private void CreateBrotherList()
	{
		int brothersCount = 0;
		if( FollowDic != null )
		{
			brothersCount += FollowDic.Count;
		}
		if( FollowerDic != null )
		{
			brothersCount += FollowerDic.Count;
		}
		
		// When neither dictionary holds anyone, the no-brother text is shown and no cells are
		// registered.
		if( brothersCount == 0 )
		{
			m_TxtNoBrother.SetActive (true);
			m_ScrollBarContainer.SetActive (false);
			m_ScrollViewSystem.SetActive (false);

			return;
		}



		m_TxtNoBrother.SetActive (false);
		m_ScrollBarContainer.SetActive (true);
		m_ScrollViewSystem.SetActive (true);
		
		SetPanelDepthByParent(m_scrollView.panel, 1);
		
		SetPanelDepthByParent(m_scrollBar, 1);

		
		List<BrotherData> brotherList = new List<BrotherData>();
		// Follow entries are added before follower entries, in dictionary enumeration order; that
		// order decides which row each index shows.
		if( FollowDic != null )
		{
			foreach( KeyValuePair<int, BrotherData> item in FollowDic )
			{
				brotherList.Add( item.Value );
			}
		}
		if( FollowerDic != null )
		{
			foreach( KeyValuePair<int, BrotherData> item in FollowerDic )
			{
				brotherList.Add( item.Value );
			}
		}
		
		GameObject goParam = Resources.Load<GameObject>( "UIWidgets/LIstPartBrotherCall" );
		
		// At most 5 cells are created and reused while scrolling; for example, 3 brothers give 3
		// cells and 12 give 5.
		m_wrap.RegisterGroup("ListPartBrotherCall"
		                     , PartHeight															// 高さ
		                     , brotherList.Count < 5 ? brotherList.Count : 5			// 表示最大数
		                     , brotherList.Count														// createData.SourceList.Count
		                     , goParam																	// createData.GoCell
		                     , null																		// コールバック
		                     , (GameObject go, int index, int rIndex) =>						// リスト初期化コールバック
		{
			// A negative rIndex is folded to its absolute value, and indexes past the list leave
			// the cell as it was.
			int idx = rIndex < 0 ? -rIndex : rIndex;
			if( brotherList.Count > idx )
			{
				InitListPartObject( go, brotherList[idx] );
			}
		}
		, false
		);
		
		
		// Uses the combined count, so 5 brothers show the bar while 4 do not.
		m_scrollBar.gameObject.SetActive( brothersCount > 4 );		// 表示数が4より多ければスクロールバーを表示
		
	}
	
	
	/// <summary>
	/// 兄弟データの初期化
	/// </summary>
	/// <param name="gameObject">GameObject.ListData</param>
	/// <param name="brotherData">表示する兄弟データ</param>
	private void InitListPartObject( GameObject gameObject, BrotherData brotherData )
	{
        // Unlike the apply list, no callback is passed to the cell.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add( "brotherData", brotherData );
		
		ListPartBrotherCall part = gameObject.GetComponent<ListPartBrotherCall>();
		
		part.UpdateData( data, null );
	}
	
	#endregion
}
