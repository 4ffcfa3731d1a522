/*
 * Shows a quest hint window with a title from "tipsKey" and either a game-over hint or the
 * localized tip text. It also offers a Lobi share button and a button that opens the tips list.
 * m_Lock blocks all button and back input while the tips list modal is open. Initialize expects
 * "tipsKey" and "lobiOnly" in the data, and the casts fail if either is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class WindowQuestTips : UIWindow
{	
	[SerializeField]
	private GameObject m_LobiBtnObject;
	[SerializeField]
	private GameObject m_TipsBtnObject;
	[SerializeField]
	private GameObject m_TitleLabel;
	[SerializeField]
	private GameObject m_MessageLabel;
	[SerializeField]
	private GameObject m_TipsBgObject;
	private bool m_Lock;

	// 外部参照用メソッド
	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		
		// This visibility can be overridden below by the "blockade" option.
		m_LobiBtnObject.SetActive(masterDataManager.Instance.lobiUseFlg);

		string tipsKey = (string)data["tipsKey"];
		m_TitleLabel.GetComponent<UILabel>().text = UIManager.LocalizeTitleKey(tipsKey);

		// GameOverの理由がある場合は、そちらを表示する.
		if (data.ContainsKey("gameOverHint"))
		{
			m_MessageLabel.GetComponent<UILabel>().text = (string)data["gameOverHint"];
		}
		else {
			m_MessageLabel.GetComponent<UILabel>().text = UIManager.LocalizeKey(tipsKey);	
		}
		
		// The unboxing cast needs a bool under "lobiOnly", and a missing key throws.
		bool lobiOnly = (bool)data["lobiOnly"];
		if(lobiOnly){
			Util.SetX(m_LobiBtnObject.transform, 0f);
			m_TipsBtnObject.SetActive(false);
		}

		// 侵入を考慮して初期化
		if(data.ContainsKey("blockade"))
		{	
			m_LobiBtnObject.SetActive(false);
			m_TipsBtnObject.SetActive(false);
			m_TipsBgObject.GetComponent<UIWidget>().height = 350;
		}
		
		// Starts unlocked so a reused window does not keep a lock from an earlier modal.
		m_Lock = false;
	}
	// ボタン押下 
	public void LobiButtonPressed()
	{
		// This handler checks the lock but never sets it.
		if ( m_Lock ){
			return;
		}

		// 応援してね
		WorldStageMasterData currentWorldSTGMaster = masterDataManager.Instance.getWorldStageMasterData(GameManager.instance.lobiStageId);
		// If no stage master data matches lobiStageId, the press does nothing.
		if (currentWorldSTGMaster != null)
		{
			// Builds a one-field JSON object with spaces removed, for example area "Dark Forest"
			// plus stage "Stage 3" gives {"stage":"DarkForestStage3"}.
			StringBuilder optionString = new StringBuilder();
			optionString.Append("{");
			string stageName = string.Empty;
			WorldAreaTable.WorldAreaData WorldAreaExcel = MasterDataAssets.GetWorldArea( currentWorldSTGMaster.WorldAreaID );
			if (WorldAreaExcel != null)
			{
								stageName = WorldAreaExcel.Name + currentWorldSTGMaster.Name;
			}
			else
			{
							stageName = currentWorldSTGMaster.Name;
			}
			optionString.Append("\"stage\":");
			optionString.Append("\"");
			optionString.Append(stageName.Replace(" ", string.Empty));
			optionString.Append("\"");
			optionString.Append("}");
			RecWrapper.Instance.PresentLobiPlay(optionString.ToString());
		}
	}

	public void TipsButtonPressed()
	{
		if ( m_Lock ){
			return;
		}
		
		// 連打防止
		m_Lock = true;

		// The lock is released only in the modal's result callback, so input stays blocked until
		// the tips list closes.
		UIManager.ShowModal("PopupTipsList", null,
		                    (result) =>
		                    {
			m_Lock = false;
			return;
		});
	}
	
	public void CloseButtonPressed()
	{
		if ( m_Lock ){
			return;
		}
		
		// Hide関数は、非同期モーダルウィンドウなので、呼び出し側で連打防止は行わない
		Hide();
	}
	
	public override void OnBack()
	{
		if ( m_Lock ){
			return;
		}
		
		base.OnBack();
	}
}
