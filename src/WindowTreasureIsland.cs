/*
 * Treasure island info window. Initialize reads an optional message, hint image, banner image and
 * info id from its data, fills the textures and label, and sets the wrap panel's depth from the
 * indicator header. OpenEventWebView opens the news popup for the information entry that matches
 * the stored id. Hide plays a close sound and may first ask the server for gacha merchant info for
 * a stored dungeon id. Both API outcomes end in _Hide, and on success the merchant popup is shown
 * when items exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowTreasureIsland : UIWindow
{
	[SerializeField]
	private UITexture	IslandHintTexture;
	[SerializeField]
	private UITexture	BannerTexture;
	[SerializeField]
	private	UILabel	IslandHintLabel;
	[SerializeField]
	private	UIPanel WrapPanel;
	[SerializeField]
	private	GameObject	DailyDropArea;

	/// <summary>
	/// Stays 0 when the data has no InfoID; OpenEventWebView then searches for an entry whose id is
	/// 0.
	/// </summary>
	int InfoID;



	public override void Initialize(Dictionary<string, object> data = null, System.Action<Dictionary<string, object>> cb = null)
	{
		base.Initialize(data, cb);

		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_OPEN, false, false, 3 );

		string Message = string.Empty;
		string Hint = string.Empty;
		string Banner = string.Empty;
		if (data != null)
		{
			if (data.ContainsKey ("Message"))
				Message = (string)data ["Message"];
			if (data.ContainsKey ("HintImage"))
				Hint = (string)data ["HintImage"];
			if (data.ContainsKey ("BannerImage"))
				Banner = (string)data ["BannerImage"];
			if (data.ContainsKey ("InfoID"))
				InfoID = (int)data ["InfoID"];
		}
		BuildUI (Hint, Message, Banner);

		WindowIndicator indicator = (WindowIndicator)UIManager.GetWindow (UIWindowType.WindowIndicator);
		int d = indicator.header.GetComponent<UIPanel>().depth;

		// Passes the header depth plus one, so a header depth of 10 gives 11.
		SetPanelDepthByParent(WrapPanel, ++d);
	}

	public void OpenEventWebView()
	{
		for (int infoIndex = 0; infoIndex < masterDataManager.Instance.userEtcData.informationListItems.Length; infoIndex++)
		{
			// Stops at the first match; the popup receives the array position as "index", not the
			// information id.
			if (masterDataManager.Instance.userEtcData.informationListItems [infoIndex].InformationId == InfoID)
			{
				Dictionary<string, object> param = new Dictionary<string, object> ();
				param.Add ("index", infoIndex);
				UIManager.ShowModal ("PopupNewsInfo", param);
				break;
			}
		}
	}

	void BuildUI(string Hint, string Message, string Banner)
	{
		SetTutorialTexture(Hint, IslandHintTexture);
		SetTexture(Banner, BannerTexture);
		IslandHintLabel.text = Message;
	}

	void SetTutorialTexture(string File, UITexture Tex)
	{
		Tex.mainTexture = AssetManager.Tutorial.GetTexture(File);
	}

	void SetTexture(string File, UITexture Tex)
	{
		Tex.mainTexture = AssetManager.LoadTexture(File, 1, 1, TextureFormat.RGBA4444, false);
	}

	public override void Hide()
	{
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_DIALOG_CLOSE );

		// A missing DungeonId, or one of 0 or less, skips the API call and hides at once.
		if (m_data.ContainsKey ("DungeonId")) {
			APIAccessParameter param = new APIAccessParameter ();
			param.m_nWorldDungeonId = (int)m_data ["DungeonId"];
			if (param.m_nWorldDungeonId > 0) {
				// The result callbacks are given by name as strings, so renaming
				// GachaMerchantSuccess or GachaMerchantFail breaks this call.
				APIAgent.Instance.Access (
					APIAccessId.ID.WORLD_GET_GACHA_MERCHANT_INFO, 
					this,
					"GachaMerchantSuccess",
					"GachaMerchantFail",
					param
				);
			} else {
				_Hide ();
			}
		} else {
			_Hide ();
		}
	}
	public void GachaMerchantSuccess(){
		// The window is hidden before the check, so the merchant popup opens after it has closed.
		_Hide ();
		// レジーナのガチャがあったりしたら表示する
		if (masterDataManager.Instance.secretGachaMerchantInfo != null && masterDataManager.Instance.secretGachaMerchantInfo.ItemList != null && masterDataManager.Instance.secretGachaMerchantInfo.ItemList.Count > 0) {
			UIManager.ShowModal (UIWindowType.PopupGachaMerchant, null);
		}
	}
	public void GachaMerchantFail(){
		_Hide ();
	}
	public void _Hide(){
		base.Hide ();
		// After the base hide, Unity frees assets that are no longer referenced.
		Resources.UnloadUnusedAssets ();
	}
}
