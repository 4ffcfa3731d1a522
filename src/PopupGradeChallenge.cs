/*
 * Shows the grade challenge widget for one grade. Initialize reads "FrameId", defaulting to 1, and
 * passes it to a "WidgetGradeChallenge" widget placed under m_widgetLocator. OnClick_OpenGradeList
 * opens the grade list popup and hides this one.
 */
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// グレードチャレンジ表示ウィジェット
/// </summary>
public class PopupGradeChallenge : UIWindow {

	#region Serialize Variable




	// ウィジェット設置場所を参照
	[SerializeField] private Transform m_widgetLocator;

	#endregion Serialize Variable

	#region Private Variable

	private int m_frameId = 1;	// 対象グレード








	#endregion Private Variable

	#region Initialize / Final

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb )
	{
		base.Initialize( data, cb );

		// 対象グレードIDの取得
		m_frameId = UIUtil.GetData<int>( data, "FrameId", 1 );

		Dictionary<string, object> param = new Dictionary<string, object>();

		param.Add( "FrameId", m_frameId );

		UIManager.LoadCommonWidget( "WidgetGradeChallenge", param, m_widgetLocator, true );
	}

	#endregion Initialize / Final

	#region Events

	public void OnClick_OpenGradeList()
	{
		UIManager.ShowModal( "PopupGradeList" );
		// Hides after opening the list, so the grade list takes this popup's place.
		Hide();
	}

	#endregion Event

}
