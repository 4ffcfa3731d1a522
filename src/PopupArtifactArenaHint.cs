/*
 * Web-view hint window that shows a page from the given url, with a title, and offers one
 * navigation button. The button leads to the championship when it is available and to the arena
 * otherwise. m_isLock is set by the first navigation tap, so later taps neither hide the window
 * again nor change the screen twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupArtifactArenaHint : ModalWebWindow
{
	[Header("ControlActive")]
	[SerializeField] private GameObject m_BtnArena;
	[SerializeField] private GameObject m_BtnChampionship;

	[Header("WebView")]
	[SerializeField] private UIWidget	widgetWebviewSize;
 
	[Header("")]
	[SerializeField] private UILabel	m_title;

	bool m_isLock;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb){
		// Writes the value back so the "url" key exists, as an empty string when absent, before
		// base.Initialize runs.
		data["url"] = UIUtil.GetData<string>( data, "url", string.Empty );
		m_title.text = UIUtil.GetData<string>( data, "title", string.Empty );
		// The web view rectangle comes from the placeholder widget's local position and size, and
		// is set before base.Initialize.
		setWindowRect(new Rect(this.widgetWebviewSize.transform.localPosition.x, this.widgetWebviewSize.transform.localPosition.y, this.widgetWebviewSize.width, this.widgetWebviewSize.height));
		base.Initialize( data, cb );
		m_isLock = false;

		SetUp();
	}
	private Vector3 GetPosition(Transform transform)
	{		
		// Recursion ends at the root with zero. The result sums localPosition up the parent chain
		// and ignores rotation and scale.
		if(transform == null)
			return Vector3.zero;

		Vector3 pos = transform.localPosition ;
		return pos + GetPosition( transform.parent );
	}
	
	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{	
		base.Hide();
		return;
	}

	private void SetUp()
	{
		var isEnabled = ChampionshipDataManager.Instance.CommonInfo.CanGoToChampionship ;

		// Exactly one of the two buttons is active.
		if(isEnabled)
		{
			m_BtnArena.SetActive(false);
			m_BtnChampionship.SetActive(true);
		}
		else
		{
			m_BtnArena.SetActive(true);
			m_BtnChampionship.SetActive(false);
		}
	}

	//! 対戦アリーナへ移動
	public void GoToBattleArena() {
		if( m_isLock ) {
			return;
		}

		m_isLock = true;
		Hide();
		
		UIManager.ChangeScreen( "ScreenArena", null, null, false);
	}

	//! チャンピオンシップへ移動
	public void GoToChampionship() {
		if( m_isLock ) {
			return;
		}

		m_isLock = true;
		Hide();
		
		UIManager.ChangeScreen("ScreenChampionship", null, null, false);
	}
}
