/*
 * Fills a stage-difficulty selection modal from the borg island event info: the event message, the
 * owned count of item 1, and one holder per difficulty slot. Slot i shows difficulty i + 1 and is
 * hidden when that difficulty or its stage master is missing. Tapping a slot starts the stage.
 * While TutorialManager.isDispExpQuestTuto is set, an overlay points at the easy slot, only index
 * 1 is accepted and Hide does nothing. In that case the modal closes only through the base.Hide in
 * OnClick_GoToQuestConfirm.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalBorgSelect : UIWindow {
	enum TUTORIAL_HELPER
	{
		SPAWN_POINT_EASY = 0,
	}

	[SerializeField]
	private UILabel m_currentCoins = null;

	[SerializeField]
	private UILabel m_eventMessage = null;

	[SerializeField]
	private GameObject[] m_stageHolders = null;

	[SerializeField]
	private UILabel[] m_stageName = null;

	[SerializeField]
	private UILabel[] m_stageMessage = null;

	[SerializeField]
	private UILabel[] m_stageCost = null;
	
	[SerializeField]
	private List<UITexture> itemTextureList = null;

    [SerializeField]
    private GameObject[] TutorialHelper = null;

	private TutorialOverlayManager TOM;

	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		WorldEventInfo eventInfo = masterDataManager.Instance.worldQuestData.m_borgIslandInfo;
		if ( eventInfo != null ) {
			m_eventMessage.text = eventInfo.Message;
		}


        // アイテム系
		int CoinId = 1;
		// Every texture in the list gets the icon for item 1.
		foreach (UITexture texture in itemTextureList)
		{
			UserItemData.SetItemTexture(CoinId, texture);
		}

        userData userdata = masterDataManager.Instance.userDataInfo;
        Dictionary<int, int> itemLists = userdata.ItemList;
        if (itemLists != null && itemLists.ContainsKey(CoinId)) {
            // Formatted with "n0": group separators and no decimals, so 12345 shows as 12,345
            // under an English culture.
            m_currentCoins.text = itemLists[CoinId].ToString("n0");
        } else {
            m_currentCoins.text = "0";
        }

		// The name, message and cost arrays are indexed in parallel with m_stageHolders, so each
		// needs at least as many entries.
		for ( int i = 0; i < m_stageHolders.Length; i++ ) {
			WorldEventDifficultyInfo difficultyInfo = null;
			if ( eventInfo != null ) {
				difficultyInfo = eventInfo.GetDifficultyInfo( i + 1);
			}

			if ( difficultyInfo != null ) {
				m_stageHolders[i].SetActive( true );
				WorldStageMasterData worldStageMaster = masterDataManager.Instance.getWorldStageMasterData( difficultyInfo.WorldStageId );
				if ( worldStageMaster != null ) {
					m_stageName[ i ].text = worldStageMaster.Name;
					m_stageMessage[ i ].text = worldStageMaster.BossMessage;
					m_stageCost[ i ].text = difficultyInfo.NeedStamina.ToString("n0");
				} else {
					m_stageHolders[ i ].SetActive( false );	
				}
			} else {
				m_stageHolders[ i ].SetActive( false );
			}
		}

        //ガイドチュートリアルの場合はSubTutoModalを開く
		if (TutorialManager.isDispExpQuestTuto)
        {
            OpenSubTutoModal();
        }
	}

	public void OnClick_GoToQuestConfirm( int index ) {

		// Index is the 1-based difficulty passed to GetDifficultyInfo, matching slot i + 1 in
		// Initialize.
		if (TutorialManager.isDispExpQuestTuto && index != 1)
		{
			return;
		}
		
        WorldEventInfo eventInfo = masterDataManager.Instance.worldQuestData.m_borgIslandInfo;
		WorldEventDifficultyInfo difficultyInfo = null;

        if (TOM != null)
		{
			TOM.HideCursors();
		}
		if ( eventInfo != null ) {
			difficultyInfo = eventInfo.GetDifficultyInfo( index );
		}

		if ( difficultyInfo != null ) { 
			WorldMapStaticInterface.StartLevel(difficultyInfo.WorldStageId);
			// Calls base.Hide directly, which bypasses this class's tutorial guard in Hide.
			base.Hide();
		}
	}

    public void OpenSubTutoModal()
    {
        TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
        TOM.ShowMessage(UIManager.LocalizeKey("EXP_QUEST_MODAL_MESSAGE"), TutorialOverlayManager.Middle, true);
        // The first tap on the overlay hides the message board and shows a cursor at the easy
        // slot's helper position.
        TOM.OnTap = delegate() {
            TOM.HideBoard(true);
            Vector3 cursorPosition = TutorialHelper[(int)TUTORIAL_HELPER.SPAWN_POINT_EASY].transform.localPosition;
            TOM.ShowCursor(cursorPosition, 2);
        };
    }

    public override void Hide()
    {
        if(TutorialManager.isDispExpQuestTuto)
        {
            return;
        }
        base.Hide();
    }
}
