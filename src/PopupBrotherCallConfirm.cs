/*
 * Confirms a multi-user call before it is sent. The popup gathers the followed and follower
 * brothers whose user IDs are in the manager's request list. It shows up to three of them in
 * preloaded slots and labels how many more will also be called. The return data starts as "cancel"
 * and becomes "success" only when the send API succeeds, after which the popup closes itself. A
 * pending request blocks both closing and resending.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherCallConfirm : UIWindow 
{
	/// <summary>
	/// Number of slots that are filled, and also the cutoff for the "others" count.
	/// </summary>
	const int DISP_BROTHER_MAX = 3;

	[SerializeField] [Header("DisplayParameter")] private GameObject[] m_listPartBrothers;	// 表示物

	[SerializeField] private UILabel m_dispMaxOverLabel = null;							// 表示限界を超えている場合にメッセージ
	[SerializeField] private UILabel m_pushMessageLabel = null;							// LIstPartBrotherCallのメッセージ指示がないのでここで直埋め

	#region const member
	
	private BrotherManager BM{ get{ return Singleton<BrotherManager>.Instance; } }

	private Dictionary<int, BrotherData> FollowDic{ get{ return BM.GetList( BrotherManager.ListViewType.BRO_FOLLOW ); } }

	private Dictionary<int, BrotherData> FollowerDic{ get{ return BM.GetList( BrotherManager.ListViewType.BRO_FOLLOWER ); } }

	#endregion
	
	// Member
	private bool isWaitAPI = false;
	
	/////////////////////////////////////////////////////////////////////////
	
	// Ctor

	public PopupBrotherCallConfirm()
	{
		
	}
	
	/////////////////////////////////////////////////////////////////////////
	
	// Unityコールバック
	
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		// ポップアップをセットアップ
		base.Initialize(data, cb);

		foreach( GameObject go in m_listPartBrothers )
		{
			// Each slot gets a LIstPartBrotherCall widget loaded under it, which is later found
			// again by that child name.
			UIManager.LoadCommonWidget( "LIstPartBrotherCall", null, go.transform, true );
		}

		// Stays "cancel" unless cbPushSuccess overwrites it, so closing any other way reports
		// cancel.
		AddToReturnData("Response", "cancel");		// デフォルトはここで

		List<BrotherData> brothers = new List<BrotherData>();
		if( FollowDic != null )
		{
			foreach( KeyValuePair<int, BrotherData> brother in FollowDic )
			{
				if( BM.IsContainsReqUserIdList( brother.Value.UserId ) )
				{
					brothers.Add( brother.Value );
				}
			}
		}
		if( FollowerDic != null )
		{
			foreach( KeyValuePair<int, BrotherData> brother in FollowerDic )
			{
				if( BM.IsContainsReqUserIdList( brother.Value.UserId ) )
				{
					brothers.Add( brother.Value );
				}
			}
		}

		// 対象のbrothers.Countを計算して表示僧によって切り替えるのでここのみ
		int brothersCount = brothers.Count;


		Debug.Log ("will send Brother Count:" + brothersCount);

		// 実際の送信は上限を超えた数でしかもLimitがないので対処
		if( m_dispMaxOverLabel != null )
		{
			// Negative when fewer than three are selected. For example, 5 selected give 2 and the
			// label shows, while 2 selected give -1 and it stays hidden.
			int overCount = brothersCount - DISP_BROTHER_MAX;		//LIstPartBrotherCall はDISP_BROTHER_MAX人のみ

			m_dispMaxOverLabel.text = string.Format( UIManager.LocalizeKey("BROTHER_CALL_CONFIRM_OTHERS"), overCount );
			m_dispMaxOverLabel.gameObject.SetActive( overCount > 0 );
		}


		if( m_pushMessageLabel != null )
		{
			m_pushMessageLabel.text = string.Format( UIManager.LocalizeKey("PUSH_NOTIFICATION_BROTHER_CALL_MULTI"), masterDataManager.Instance.userDataInfo.Name );

		}

		
		for ( int i = 0; i < DISP_BROTHER_MAX; ++i )
		{
			// Missing or null slots are skipped, and slots past the number of selected brothers
			// are hidden.
			if( m_listPartBrothers.Length <= i || m_listPartBrothers[i] == null ) continue;

			if( brothersCount <= i )
			{
				m_listPartBrothers[i].SetActive( false );
			}
			else
			{
				// それぞれに渡してPartDataを作ってもらう
				Dictionary<string,object> setData = new Dictionary<string, object>();
				setData.Add( "brotherData", brothers[i] );
				setData.Add( "isConfirm", true );

				ListPartBrotherCall listPart = m_listPartBrothers[i].transform.FindChild("LIstPartBrotherCall").GetComponent<ListPartBrotherCall>();		// prefabの入れ子構造に依存
				if( listPart != null )
				{
					listPart.UpdateData( setData, null );
				}
			}

		}
	}
	
	// ポップアップが削除される前にコールバックされます
	public override void OnFinal()
	{
		base.OnFinal();
	}
	
	
	//自身を閉じる
	override public void Hide()
	{
		if( isWaitAPI )
		{
			return;
		}
		base.Hide();				
	}
	
	/////////////////////////////////////////////////////////////////////////
	
	// ボタンコールバック

	public void OnTapSend()
	{
		if( isWaitAPI )
		{
			return;
		}


		// Set before the request so repeated taps and Hide are ignored until a callback clears it.
		// No user list is passed from here.
		isWaitAPI = true;

		// 全選択のリストを元に兄弟を押してもらう
		APIAgent.Instance.Access( APIAccessId.ID.BROTHER_PUSH_MULTI_CALL, this, "cbPushSuccess", "cbPushFail");

	}


	#region IO関数

	private void cbPushSuccess()
	{
		// Cleared before Hide, which would otherwise return early and leave the popup open.
		isWaitAPI = false;

		AddToReturnData("Response", "success");
		Hide();
	}

	private void cbPushFail()
	{
		// The popup stays open with "cancel" still in the return data, so the user can tap send
		// again.
		isWaitAPI = false;
	}

	#endregion
}
