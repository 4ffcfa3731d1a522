/*
 * Shows the monsters, artifacts and override weapons of one rental deck, and lets the player pick
 * that deck. Initialize reads the deck and a selection callback from the window data. It greys out
 * the rental button when no uses remain, then sends a monster search request. The scroll list is
 * built only when that request succeeds. Tapping select passes the deck to the callback and closes
 * the window through the base Hide, so the HaltPurchase check in this class's Hide does not apply
 * on that path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupRentalPartyDetail : UIWindow
{
	[SerializeField]
	private ScrollViewSystem m_scrollView;
	[SerializeField]
	private UIPanel m_scrollBarPanel;
	[SerializeField]
	private UILabel m_limitLabel = null;
	[SerializeField]
	private UIButton m_rentalBtn;
	[SerializeField]
	private UILabel m_rentalBtnLabel;

	/// <summary>
	/// Must be supplied under "deckDetail": Initialize reads remainNum right after fetching it,
	/// with no null check.
	/// </summary>
	private RentalDeckDetail deckDetail = null;			//	デッキ情報

	/// <summary>
	/// Optional callback from "OnRentalDeckChanged" that receives the chosen deck; when it is
	/// absent, selecting just closes the popup.
	/// </summary>
	private Action<RentalDeckDetail> m_RentalDeckChanged = null;

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		deckDetail = GetData( "deckDetail", (RentalDeckDetail)null );
		m_RentalDeckChanged = GetData("OnRentalDeckChanged", (Action<RentalDeckDetail>)null);

		// A remaining count of zero or below means the deck can no longer be rented, so the limit
		// label is shown and the button is disabled.
		if( deckDetail.remainNum <= 0 )
		{
			UIUtil.SetActive( m_limitLabel, true );
			m_rentalBtn.SetState( UIButtonColor.State.Disabled, true );
			// The disabled state alone does not stop taps; turning off the collider stops NGUI
			// from routing clicks to the button.
			m_rentalBtn.GetComponent<BoxCollider>().enabled = false;
			m_rentalBtnLabel.color = m_rentalBtn.disabledColor;
		}
		else
		{
			UIUtil.SetActive( m_limitLabel, false );
		}

		// Runs after the button state is set, so the button reflects the limit even if the request
		// fails.
		ApiAccess();
	}

	void ApiAccess()
	{
		//	リストを作る為の調達候補IDを取得	
		List<int> monsters = new List<int>();
		// Each level is checked for null, so a missing party sends an empty id list rather than
		// throwing.
		if( deckDetail != null && deckDetail.MonsterParty != null && deckDetail.MonsterParty.monsterData != null )
		{
			foreach( UIMonsterData md in deckDetail.MonsterParty.monsterData )
			{
				monsters.Add( md.data.MonsterId );
			}
		}
		APIAccessParameter param = new APIAccessParameter();
		param.m_parameterDictionary = new Dictionary<string, object>();
		param.m_parameterDictionary.Add( "monsterIds", monsters );
		// The strings name the methods below, so renaming ApiSuccess or ApiFailed breaks the
		// response handling.
		APIAgent.Instance.Access( APIAccessId.ID.MONSTER_SEARCH_GACHA, this, "ApiSuccess", "ApiFailed", param );
	}

	void ApiSuccess()
	{
		CreateList();
	}

	/// <summary>
	/// On failure nothing is built, and the scroll view stays empty.
	/// </summary>
	void ApiFailed()
	{
	}

	public override void Hide()
	{
		// While a purchase is halted, ordinary close requests are ignored and the popup stays
		// open.
		if( DataAgent.Instance.HaltPurchase )
			return;

		base.Hide();
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	/// <summary>
	/// リスト作成.
	/// </summary>
	void CreateList()
	{
		// Rows follow a fixed order: every monster, then valid artifacts, then the weapons of the
		// monsters that have one. Each row is a single-key dictionary, and the key tells
		// ListPartRentalPartyDetail what kind of row it is. For example, 3 monsters, 2 artifacts
		// of which one has id 0, and 1 weapon give 3 + 1 + 1 = 5 rows.
		List<Dictionary<string, object>> scrollData = new List<Dictionary<string, object>>();
		foreach( UIMonsterData monster in deckDetail.MonsterParty.monsterData )
		{
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add( "monster"
						, monster
						);

			scrollData.Add( _params );
		}
		foreach( UserArtifactData userArtifactData in deckDetail.ArtifactDeck.RefUserArtifactDatas )
		{
			// Empty artifact slots appear either as null or as an id of zero or below; both are
			// skipped.
			if( userArtifactData == null ) continue;
			if( userArtifactData.ArtifactId <= 0 ) continue;
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add( "artifact"
						, userArtifactData
						);

			scrollData.Add( _params );
		}
		foreach( UIMonsterData monster in deckDetail.MonsterParty.monsterData )
		{
			if( monster.data.OverrideWeaponData == null )
			{
				continue;
			}
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add( "weapon"
						, monster.data.OverrideWeaponData
						);

			scrollData.Add( _params );
		}

		// The view is reset before data is assigned.
		m_scrollView.Init();
		m_scrollView.SetData( typeof( ListPartRentalPartyDetail ).Name, scrollData );
		
	}

	/// <summary>
	/// 選択ボタン押した時
	/// </summary>
	public void OnTapSelectBtn()
	{
		//	選択したデッキを返す
		if( m_RentalDeckChanged != null )
		{
			m_RentalDeckChanged( deckDetail );
		}

		//	自分を閉じる
		base.Hide();
	}
}
