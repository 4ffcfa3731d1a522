using UnityEngine;

namespace NativeDialogModes
{
	public enum eModes
	{
		/// <summary>
		/// Dialog mode chosen for a native dialog.
		/// </summary>
		WEBVIEW_DIALOG_MODE = 0,	// WebView Dialog
		FAST_APP_SWITCH_SHARE_DIALOG,	// Facebook アプリから支援のダイアログ
	};
}
