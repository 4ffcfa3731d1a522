/*
 * Fills a table with grade list parts, one per group of three frames in master data, then
 * repositions the table. Each part gets its 1-based "Category" and this window. OpenFrameDetails
 * opens the challenge popup for a frame no more than one past the user's current one, then hides.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// グレード一覧リストを扱うウィジェット
/// </summary>
public class PopupGradeList : UIWindow {

	#region Serialize Variable

	[SerializeField] private UIPanel m_scrollPanel;
	[SerializeField] private UIPanel m_scrollBarPanel;
	[SerializeField] private UITable m_table;

	#endregion Serialize Variable

	#region Initialize

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		SetPanelDepthByParent( m_scrollPanel, 1 );
		SetPanelDepthByParent( m_scrollBarPanel, 2 );

		int count = MasterDataAssets.GetAllFrames().Length;
		// iMax is the frame count divided by three, rounded up; seven frames give three parts,
		// categories 1 to 3.
		for( int i = 0, iMax = ( ( count / 3 ) + ( ( count % 3 ) == 0 ? 0 : 1 ) ); i < iMax; i++ ) {

			Dictionary<string, object> dicData = new Dictionary<string, object>();
			dicData.Add( "Category", i + 1 );
			dicData.Add( "ParentList", this );

			var listPart = ( ListPartGradeList )UIManager.LoadCommonWidget( "ListPartGradeList", dicData, m_table.transform, true );
			// Zero-padded names such as 00000012 keep alphabetical order the same as numeric
			// order.
			listPart.name = i.ToString( "D8" );
		}

		m_table.Reposition();
	}
	#endregion Initialize

	public void OpenFrameDetails( int targetFrameId )
	{
		// Frames beyond the next one are ignored; a user at frame 4 can open frame 5 but not 6.
		if( targetFrameId > masterDataManager.Instance.userDataInfo.FrameId + 1 ) {
			return;	// 未開放(この条件はガードくぐれた理由を考えたら分かる)
		}

		Dictionary<string, object> dicData = new Dictionary<string, object>();
		{
			dicData.Add( "FrameId", targetFrameId );
		}
		UIManager.ShowModal( "PopupGradeChallenge", dicData );
		Hide();
	}
}
