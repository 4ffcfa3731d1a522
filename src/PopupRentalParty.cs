/*
 * Lists the rental decks the server offers for one event type and reports the player's choice.
 * Initialize reads the change callback, event type and current deck, then requests the list.
 * ApiSuccess builds one row per deck, marks the current deck and shows the slide help once, using
 * a stored flag. Picking a row or cancelling calls the callback, passing null for a cancel, and
 * then runs the base OnBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupRentalParty : UIWindow {
	[SerializeField] private ScrollViewSystem	m_scrollView;
	[SerializeField] private UIPanel			m_scrollBarPanel;						//<! スクロールバー

	/// <summary>
	/// Receives the chosen deck, or null when the player chooses not to rent.
	/// </summary>
	private Action<RentalDeckDetail>			m_RentalDeckChanged;
	private RentalDeckDetail					m_CurrentRentalDeck;
	private EventData.EVENT_TYPE				m_eventType;

	public override void Initialize( Dictionary< string, object> data, Action< Dictionary< string, object> > cb)
	{
		base.Initialize( data, cb);
		m_RentalDeckChanged 	= GetData< Action<RentalDeckDetail> >( "OnRentalDeckChanged");
		// Defaults to NONE when absent. The same value is sent in the request, filters the list
		// and goes to each row.
		m_eventType				= GetData< EventData.EVENT_TYPE >( "EventType", EventData.EVENT_TYPE.NONE);
		m_CurrentRentalDeck 	= GetData< RentalDeckDetail >( "CurrentRentalDeck");

		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add("eventType", m_eventType);
		APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_RENTAL_DECK_LIST, this, "ApiSuccess", "ApiFailed", param);
	}
	
	/// <summary>
	/// API受け取り時
	/// </summary>
	private void ApiSuccess()
	{
		response_RENTAL_DECK_LIST rental = masterDataManager.Instance.RentalPartyList;
		CreateList( masterDataManager.Instance.RentalPartyList.GetList(m_eventType));

		#region サブチュトリアル
		//新規借り入れパーティー一覧画面来たよ分岐ないよ
		if(TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.RENTAL_PARTY)==0)
		{
			// The flag is saved before the help opens, so it opens automatically only once;
			// OnClickHelp can reopen it.
			TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.RENTAL_PARTY,1);
			TeldevoPrefs.Save();
			SubTuto();
		}
		#endregion
	}
	
	/// <summary>
	/// API受け取り失敗時
	/// </summary>
	private void ApiFailed()
	{
	}
	public override void Hide()
	{
		// While HaltPurchase is set, closing is refused.
		if(DataAgent.Instance.HaltPurchase){
			return;
		}
		
		base.Hide();
	}
	
	public override void OnFinal()
	{
		base.OnFinal();
	}
	
	/// <summary>
	/// 借り入れパーティー一覧の作成する
	/// </summary>
	private void CreateList(List<RentalDeckDetail> deckList)
	{
		var listdata = new List<Dictionary<string, object>>();

		foreach(var deck in deckList)
		{
			var data = new Dictionary<string, object>();
			data.Add("deckDetail",			(object)deck);
			// Every row gets this window's handler, so a pick in any row ends in
			// OnRentalDeckChanged.
			data.Add("OnRentalDeckChanged", (object)new System.Action<RentalDeckDetail>(OnRentalDeckChanged));

			// Rows are matched by rentalDeckId; with no current deck, no row is marked.
			if(m_CurrentRentalDeck != null && deck.rentalDeckId == m_CurrentRentalDeck.rentalDeckId)
			{
				data.Add( "selected", true);
			}
			data.Add( "eventType", m_eventType);

			listdata.Add(data);
		}
		m_scrollView.Init();
		m_scrollView.SetData("ListPartRentalParty", listdata);
		// Runs after every successful list build, with the same event type.
		masterDataManager.Instance.RentalPartyList.UpdateNewTime(m_eventType);
	}
	
	/// <summary>
	/// 借り入れパーティーが変わった際に呼ばれるメソッド
	/// </summary>
	/// <param name="rentalDeck">Rental deck.</param>
	public void OnRentalDeckChanged(RentalDeckDetail rentalDeck)
	{
		if(m_RentalDeckChanged != null)
		{
			m_RentalDeckChanged(rentalDeck);
		}
		// The base OnBack runs after the callback, for both a pick and a cancel.
		base.OnBack();
	}
	/// <summary>
	/// 借りない
	/// </summary>
	public void OnTapRentalCancel()
	{
		OnRentalDeckChanged(null);
	}
	/// <summary>
	/// 「？」ボタン押下時
	/// </summary>
	public void OnClickHelp()
	{
		SubTuto();
	}
	
	/// <summary>
	/// サブチュトリアルに表示する内容をセットし、表示する
	/// </summary>
	private void SubTuto()
	{
		// Two help pages, each given as a pair of strings.
		List<List<string>> stringList = 
			new List<List<string>>(){
				new List<string>(){"TUTORIAL_RENTAL_01", "Rental_Tutorial_01"},
				new List<string>(){"TUTORIAL_RENTAL_02", "Rental_Tutorial_02"},
			};
		UIUtil.OpenSlideHelp(stringList);
	}
}
