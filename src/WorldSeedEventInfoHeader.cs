using UnityEngine;

/// <summary>
/// Holds only the WebView launch flag, which starts off in the constructor.
/// </summary>
public class WorldSeedEventInfoHeader
{
/* WorldSeedEventInfoHeader.constructer */

	public WorldSeedEventInfoHeader()
	{
		WebviewFlg = false;
	}

/* フィールド */

	/// <summary>
	/// WebViewの起動フラグ：オンで、詳細表示順にWebViewが起動
	/// </summary>
	private bool m_webviewFlg;

/* プロパティ */

	/// <summary>
	/// WebViewの起動フラグ
	/// </summary>
	public bool WebviewFlg
    {
		get {
			return m_webviewFlg;
		}
		set {
			m_webviewFlg = value;
		}
	}
}
