/*
 * Shows the results of a movie gacha as a vertical list of parts, plays each part's ball-opening
 * animation in turn, then lets the player pick one result or replay the gacha movie. Initialize
 * disables both buttons and starts LoadList, which builds one parameter dictionary per result,
 * spawns the parts and then hands off to PlayWidgetAnims. Only after that coroutine finishes is
 * the replay button enabled and confirmation allowed. The index picked through OnSelectMonster
 * feeds OnTapConfirmButton, and ModalHide returns that result to the caller. Every call to Hide
 * except the one in ModalHide first writes ReturnToMonsterTop into the return data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PopupMovieGachaResultList : UIWindow
{
	[SerializeField] private UIPanel	m_resultPanel;
	[SerializeField] private UIWrapContent m_wrapContentResult;
	[SerializeField] private GameObject	m_confirmButton;
	[SerializeField] private GameObject	m_replayButton;

	/// <summary>
	/// Number of short plays tolerated: once m_movieFailCount reaches 1, the next movie ending that
	/// fails the time check returns to the monster top.
	/// </summary>
	const int MOVIE_PASS_FAIL_COUNT = 1;
	/// <summary>
	/// Movie endings with less than 1 second measured between pause and resume count toward
	/// m_movieFailCount.
	/// </summary>
	const float		MOVIE_FAIL_SECONDS = 1;

	/// <summary>
	/// Set while one list part's open animation runs; that part's completion callback clears it so
	/// PlayWidgetAnims can move on to the next part.
	/// </summary>
	bool			m_waitWidgetAnim = false;
	/// <summary>
	/// Becomes true only after every part has animated; OnTapConfirmButton does nothing until then.
	/// </summary>
	bool			m_finishWidgetAnim = false;
	List<Dictionary<string, object>>	m_paramList = new List<Dictionary<string, object>>();
	List<ListPartMovieGachaResult>		m_listpartList = new List<ListPartMovieGachaResult>();
	int				m_gachaThemeId = -1;
	/// <summary>
	/// -1 means nothing is selected yet; OnSelectMonster uses this to enable the confirm button on
	/// the first pick.
	/// </summary>
	int				m_selectedIndex = -1;
	/// <summary>
	/// Results at or below this index are shown as already opened; -1 opens none.
	/// </summary>
	int				m_openedIndex = -1;

	private bool	m_pauseCheck = false;      //Screenが非表示になった際にチェックするか
    private DateTime m_pauseTime;     //非表示になった時間
    private DateTime m_resumeTime;    //戻ってきた時間

	int 			m_movieFailCount = 0;
	string			m_nextReplayText = string.Empty;

	public int GetSelectIndex()
	{
		return m_selectedIndex;
	}

	//再生や呼び出しもろもろの時にアプリが裏に回った場合の失敗判定
	void OnApplicationPause(bool pauseStatus)
    {
        // Times are recorded only while a replay movie is being measured; the two timestamps bound
        // the time spent in the background.
        if (m_pauseCheck)
        {
	        if(pauseStatus)
	        {
	            m_pauseTime = DateTime.Now;
	        }
	        else
	        {
	            m_resumeTime = DateTime.Now;
	        }
	    }
	}

	public override void OnBack(){}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetPanelDepthByParent( m_resultPanel, 1 );

		// Both buttons start disabled: the replay button is enabled at the end of PlayWidgetAnims
		// and the confirm button on the first selection.
		UIUtil.SetDisableButtonWithLabel( m_confirmButton, true, false, 0.6f, false );
		UIUtil.SetDisableButtonWithLabel( m_replayButton, true, false, 0.6f, false );
		UIManager.ShowOverlay("Spinner",null, null);

		//ガチャテーマID
		m_gachaThemeId = UIUtil.GetData<int>( data, "GachaThemeId", -1 );
		//ムービーからの抜け出し方によっては有効期限が存在する
		m_nextReplayText = UIUtil.GetData<string>( m_data, "NextReplayText", string.Empty );
		//開封された位置をもらう。もらった位置を超えている場合は全開放
		m_openedIndex = UIUtil.GetData<int>( data, "OpenedIndex", -1 );

		m_finishWidgetAnim = false;
		StartCoroutine( LoadList() );
	}

	private IEnumerator LoadList()
	{
		UIManager.ShowOverlay("Spinner",null, null);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		m_paramList.Clear();
		// Old parts are destroyed and the wrap content cleared, so a reload never leaves parts
		// from a previous build.
		foreach( Transform oldTrans in m_wrapContentResult.transform)
		{
			GameObject.Destroy(oldTrans.gameObject);
		}
		m_wrapContentResult.ClearChildren();
		yield return new WaitForEndOfFrame();

		GachaData gachaData = masterDataManager.Instance.gachaData;

		List<GachaResult> gachaResultList = gachaData.m_gachaResultList;
		// Without results there is nothing to pick, so the popup closes and asks the caller to go
		// back to the monster top.
		if( gachaResultList == null )
		{
			AddToReturnData("ReturnToMonsterTop", true);
			Hide();
			yield break;
		}

		List<int> overlapCheckList = new List<int>();

		foreach( GachaResult gachaResultData in gachaResultList )
		{
			Dictionary<string, object> paramList = new Dictionary<string, object>();
			// ListIndex equals the result's position because m_paramList.Count is read before this
			// dictionary is added.
			paramList.Add("ListIndex", m_paramList.Count);
			paramList.Add("GachaResult", gachaResultData);
			paramList.Add("PopupMovieGachaResultList", this);

			// The first occurrence of a monster id is not marked, and each later one gets
			// isOverlap; for example, ids 5, 7, 5 mark only the third.
			if( overlapCheckList.Contains( gachaResultData.m_hitMonsterId ) )
			{
				paramList.Add("isOverlap", true);
			}
			else
			{
				overlapCheckList.Add( gachaResultData.m_hitMonsterId );
			}

			//ムービーから戻った場合の開封の判断
			if( m_paramList.Count <= m_openedIndex )
			{
				// With OpenedIndex 2, results 0, 1 and 2 are marked opened; with the default -1,
				// none are.
				paramList.Add("isOpened", true);
			}

			m_paramList.Add(paramList);
		}

		m_listpartList.Clear();
		int resultCount = 0;
		for( int i = 0 ; i < m_paramList.Count ; i++ )
		{
			GameObject obj = null;

			obj = UIManager.LoadCommonWidget(
				"ListPartMovieGachaResult",
				m_paramList[i],
				m_wrapContentResult.transform,
				true ).gameObject;

			if( obj == null ) continue;

			// Parts are stacked downward by item size, and resultCount only advances for parts
			// that loaded; for example, with itemSize 100 the third loaded part sits at y = -200.
			float posY = m_wrapContentResult.itemSize * -resultCount;
			obj.transform.localPosition = new Vector3( obj.transform.localPosition.x, posY, 0.0f );
			
			resultCount++;

			m_listpartList.Add( obj.GetComponent<ListPartMovieGachaResult>() );
			// Drawn one depth above the result panel so the parts render over it.
			obj.GetComponent<ListPartMovieGachaResult>().GetWrapWidget().depth = m_resultPanel.depth + 1;
		}

		UIManager.CloseOverlay("Spinner");

		StartCoroutine( PlayWidgetAnims() );
	}

	public override void OnFinal()
	{
		UIManager.CloseOverlay("Spinner");
		base.OnFinal();
	}

	private IEnumerator PlayWidgetAnims()
	{
		m_waitWidgetAnim = false;

		foreach( ListPartMovieGachaResult listpart in m_listpartList )
		{
			m_waitWidgetAnim = true;

			// Animations run one at a time: the loop below waits each frame until this part's
			// callback clears m_waitWidgetAnim.
			listpart.PlayAnimGachaBallOpen( delegate(){
				m_waitWidgetAnim = false;
			});
			while( m_waitWidgetAnim )
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// OnFinishAllAnim is called on each part only after all opening animations have completed.
		foreach( ListPartMovieGachaResult listpart in m_listpartList )
		{
			listpart.OnFinishAllAnim();
		}

		m_finishWidgetAnim = true;

		UIUtil.SetDisableButtonWithLabel( m_replayButton, false, false, 0.6f, false );
	}

	public void ModalHide( int index )
	{
		// The chosen result's soul value goes into both AddSoul and MaxSoul, and OpenedIndex lets
		// a later Initialize mark results up to this index as opened.
		if( index > m_paramList.Count ) return;

		GachaResult gachaResult = UIUtil.GetData<GachaResult>( m_paramList[ index ], "GachaResult" );
		AddToReturnData( "GachaResult" , gachaResult );
		AddToReturnData( "AddSoul" , gachaResult.m_hitMonsterSoul );
		AddToReturnData( "MaxSoul" , gachaResult.m_hitMonsterSoul );
		AddToReturnData( "FixedFlag" , false );
		AddToReturnData("AnimType", ScreenGachaMachineMain.AnimType.New );
		AddToReturnData("OpenedIndex", index );

		Hide();

	}

	public void OnTapConfirmButton()
	{
		// Needs both a selection and finished animations.
		if( m_selectedIndex < 0 ) return;
		if( !m_finishWidgetAnim ) return;

		Dictionary < string, object > param = new Dictionary<string, object>();
		param.Add( "SelectedMonster", UIUtil.GetData<GachaResult>( m_paramList[ m_selectedIndex ], "GachaResult" ) );
		param.Add( "PopupMovieGachaResultList", this );
		param.Add( "GachaThemeId", m_gachaThemeId );
		param.Add( "SelectedIndex", m_selectedIndex );
		param.Add( "NextReplayText", m_nextReplayText );
		// The confirm popup receives this window itself along with the selection and the replay
		// text.
		UIManager.ShowModal( "PopupMovieGachaConfirm", param );
	}

	public void OnTapReplayButton()
	{
		string movieUrl = masterDataManager.Instance.gachaData.m_movieGachaUrl;
		// An empty movie URL switches to the no-movie dialog text; if that dialog is confirmed,
		// playback is skipped and the popup returns straight to the monster top.
		string movieTextKey = movieUrl.Length > 0 ? "MOVIE_GACHA_KEEP_SUBMIT":"MOVIE_GACHA_KEEP_SUBMIT_NO_MOVIE";
		Dictionary<string, object> paramsDialog = new Dictionary<string, object>();
		paramsDialog.Add("Title", UIManager.LocalizeTitleKey( movieTextKey ) );
		paramsDialog.Add("Message", UIManager.LocalizeKey( movieTextKey ) );
		paramsDialog.Add("Layout", ModalMessage.Layout.TWO_BUTTON);
		paramsDialog.Add("YesBtnText", UIManager.LocalizeKey("YES") );
		paramsDialog.Add("NoBtnText", UIManager.LocalizeKey("NO") );

		UIManager.ShowModal("ModalMessage", paramsDialog , delegate(Dictionary<string, object> data ){
			if( data.ContainsKey("Response") && (string)data["Response"] == "success" )
			{
				UIManager.ShowOverlay("Spinner",null, null);

				if( movieUrl.Length > 0 )
				{
					bool playStartCheck = false;

					//再生時間計測の開始
					m_pauseCheck = true;

					// Of the three callbacks, the first closes the spinner, clears both timestamps
					// and sets playStartCheck. The second stops measuring and shows the movie
					// fetch error. The third decides the outcome from the measured background
					// time.
					MoviePlayer.PlayMovie( "http", movieUrl,
						delegate(){
							UIManager.CloseOverlay("Spinner");
							// Clearing the timestamps discards any pause recorded before playback
							// started, so an ending without a pause measures 0 seconds.
							m_pauseTime = DateTime.MinValue;
							m_resumeTime = DateTime.MinValue;
							playStartCheck = true;
						},
						delegate()
						{
							UIManager.CloseOverlay("Spinner");
							//計測停止
							m_pauseCheck = false;
						   	Dictionary<string, object> failParams = new Dictionary<string, object>();
							failParams.Add("Title", UIManager.LocalizeTitleKey("ERROR_MOVIE_GET") );
							failParams.Add("Message", UIManager.LocalizeKey("ERROR_MOVIE_GET") );
							UIManager.ShowModal("ModalMessage", failParams );
						},
						delegate(){
							//ムービーは逃げると最初に戻る
							//計測停止
							m_pauseCheck = false;

						    TimeSpan ts = m_resumeTime - m_pauseTime;
						    double totalTime = ts.TotalSeconds;
						    
						    // A started movie that was left in the background longer than
						    // gachaMovieReplaySec counts as watched. Otherwise, with no pause,
						    // totalTime is 0: the count goes from 0 to 1 and the dialog reappears,
						    // and the next such ending returns to the monster top.
						    if( playStartCheck && totalTime > masterDataManager.Instance.gachaMovieReplaySec )
						    {
						    	AddToReturnData("ReturnToMonsterTop", true);
								Hide();
						    }
						    else
						    {
						    	if( m_movieFailCount >= MOVIE_PASS_FAIL_COUNT )
						    	{
					    			AddToReturnData("ReturnToMonsterTop", true);
									Hide();
						    	}
						    	else
						    	{
						    		//失敗回数カウント
						    		if( totalTime < MOVIE_FAIL_SECONDS ) m_movieFailCount++;
						    		// Calling this again re-shows the confirmation dialog and
						    		// starts a new measurement; endings between 1 second and
						    		// gachaMovieReplaySec do not raise the count, so each of them
						    		// re-offers the dialog.
						    		OnTapReplayButton();
						    	}
						    }
						},MoviePlayer.SCREEN_MODE.HIDDEN);
				}
				else
				{
					AddToReturnData("ReturnToMonsterTop", true);
					Hide();
				}
			}
		},false);
	}

	public void MovieGachaFinish()
	{
		// A non-empty next replay text first shows a reminder board containing it; either way the
		// popup then closes toward the monster top.
		if( !m_nextReplayText.Equals( string.Empty ) )
		{
			StartCoroutine( RemaindNextTime() );
		}
		else
		{
			AddToReturnData("ReturnToMonsterTop", true);
			Hide();
		}
	}

	private IEnumerator RemaindNextTime()
	{
		TutorialOverlayManager TOM = null;
		bool tapped = false;

		string Title = string.Empty;
		string Image = string.Empty;
		string Message = string.Empty;

		// TOM starts as null, so the tutorial overlay is always opened here rather than reused.
		if (TOM != null)
		{
			TOM.HideBoard(false);
		}
		else
		{
			TOM = UIManager.ShowOverlay("TutorialOverlay",null, null).GetComponent<TutorialOverlayManager>();
		}
		// Tapping hides the board and releases the wait loop below.
		TOM.OnTap = () =>
		{
			TOM.HideBoard(true);
			tapped = true;
		};

		Title = UIManager.LocalizeTitleKey("MOVIE_GACHA_TUTORIAL_4");
		Image = "Campaign_MovieGacha_04";
		// The next replay text is inserted into the localized message.
		Message = UIUtil.Format(UIManager.LocalizeKey("MOVIE_GACHA_TUTORIAL_4"), m_nextReplayText );

		tapped = false;
		TOM.ShowCommonBoard(Title, Image, Message, false, false, 1.0f);

		while(tapped == false)
		{
			yield return new WaitForEndOfFrame();
		}

		AddToReturnData("ReturnToMonsterTop", true);
		Hide();


	}

	public void OnSelectMonster( int listIndex )
	{
		// A first selection enables the confirm button; later selections leave it as is.
		if( m_selectedIndex < 0 )
		{
			UIUtil.SetDisableButtonWithLabel( m_confirmButton, false, false, 0.6f, false );
		}

		//直前の選択位置を非選択状態に変える
		foreach( ListPartMovieGachaResult listPart in m_listpartList )
		{
			// The part of the previous selection is unselected; the new part's own state is not
			// changed here.
			if( m_selectedIndex == listPart.GetListIndex() )
			{
				listPart.OnUnselect();
				break;
			}
		}

		m_selectedIndex = listIndex;
	}
}
