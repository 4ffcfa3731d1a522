/*
 * Confirms the pick of one monster from a movie gacha result list before the gacha is played.
 * Initialize reads the theme id, chosen result, parent list, index and replay text. It builds a
 * userMonsterData preview of the monster after the pull, then fills the UI. The base and fully
 * evolved images load either at once or after a MONSTER_ASSETBUNDLE request. OnSubmitBtn sends
 * GACHA_PLAY. On success each result plays a get animation whose close hides the window and
 * notifies the parent list. m_connectionLock keeps submit, help and back from acting while the
 * play request is outstanding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupMovieGachaConfirm : UIWindow
{
	[SerializeField]
	private UILabel 				m_subtitle;
	[SerializeField]
	private UIPanel					m_contentPanel;
	[SerializeField]
	private UITexture				m_monsterImage;
	[SerializeField]
	private UITexture				m_evoMonsterImage;
	[SerializeField]
	private UILabel					m_monsterName;
	[SerializeField]
	private GameObject				m_rarityBase;
	[SerializeField]
	private List<Texture>			m_rarityBaseList;
	[SerializeField]
	private Transform				m_wrapMonsterStatus;
	
	
	/// <summary>
	/// -1 means no theme; OnSubmitBtn returns early when the id is not in gachaLists.
	/// </summary>
	private int						m_gachaThemeId = -1;
	private GachaResult 			m_gachaResult;
	private monsterMasterData 		m_monsterMaster;
	private monsterMasterData 		m_evoMonsterMaster;
	private userMonsterData			m_userMonsterData;
	private userMonsterData			m_UMDAfter;
	
	private PopupMovieGachaResultList m_popupMovieGachaResultList;
	
	/// <summary>
	/// The index is sent as "idx" in the play request.
	/// </summary>
	private int						m_selectIndex = -1;
	private string					m_nextReplayText = string.Empty;
	
	/// <summary>
	/// Set once GACHA_PLAY is sent. It is cleared on error, or when an animation closes with a
	/// parent list present.
	/// </summary>
	private bool					m_connectionLock = false;

	
	public override void Initialize (Dictionary<string,object> data, Action<Dictionary<string,object>> cb)
	{
		base.Initialize (data, cb);
		
		m_gachaThemeId = UIUtil.GetData<int>(data, "GachaThemeId", -1);
		m_gachaResult = UIUtil.GetData<GachaResult>(data, "SelectedMonster", null);
		m_popupMovieGachaResultList = UIUtil.GetData<PopupMovieGachaResultList>(data, "PopupMovieGachaResultList", null);
		m_selectIndex = UIUtil.GetData<int>(data, "SelectedIndex", -1);
		m_nextReplayText = UIUtil.GetData<string>(m_data, "NextReplayText", string.Empty);
		
		if(m_gachaResult == null || m_popupMovieGachaResultList == null)
		{
			// Without a result or parent list, Initialize stops before any master lookup or UI
			// setup.
			return;
		}
		
		m_monsterMaster = masterDataManager.Instance.getMonsterMasterData(m_gachaResult.m_hitMonsterId);
		// The highest step in the monster's category gives the fully evolved form shown beside it.
		int maxStep = masterDataManager.Instance.getMaxStepMonsterMasterData(m_monsterMaster.MonsterCategoryId);
		m_evoMonsterMaster = masterDataManager.Instance.getEvolutionMonsterMasterData(m_monsterMaster.MonsterCategoryId, maxStep);
		
		m_userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(m_monsterMaster.MonsterCategoryId);
		
		if(m_userMonsterData != null)
		{
			m_UMDAfter = new userMonsterData(m_userMonsterData);
			// The level only rises, and souls are added. Example: an owned monster at Lv 30 with
			// 40 souls, pulled at Lv 20 with 70 souls, stays Lv 30 with 110 souls, then capped to
			// 99.
			if(m_UMDAfter.Level < m_gachaResult.m_hitMonsterLv)
			{
				m_UMDAfter.Level = m_gachaResult.m_hitMonsterLv;
			}
			m_UMDAfter.Souls += m_gachaResult.m_hitMonsterSoul;
		}
		else
		{
			m_UMDAfter = userMonsterData.CreateUserMonsterData(m_gachaResult.m_hitMonsterId, m_gachaResult.m_hitMonsterLv, m_gachaResult.m_hitMonsterSoul);
		}
		
		if(m_UMDAfter.Souls > 99)
			m_UMDAfter.Souls = 99;
		
		
		InitUI();
	}
	
	private void InitUI()
	{
		SetPanelDepthByParent(m_contentPanel, 1);
		
		LoadMonsterImage();
		
		LoadEvoMonsterImage();
		
		UIUtil.SetText(m_monsterName, m_monsterMaster.MonsterName);
		
		// Rare is 1-based. Rare 3 uses index 2, and the texture is skipped when the list has 2 or
		// fewer entries.
		if(m_rarityBaseList.Count > (m_monsterMaster.Rare - 1))
		{
			UIUtil.UITexture_SetTexture(m_rarityBase, m_rarityBaseList[m_monsterMaster.Rare - 1]);
		}
		
		if(m_wrapMonsterStatus != null)
		{
			Dictionary<string,object> widgetData = new Dictionary<string, object>();
			widgetData.Add("UserMonsterData", m_UMDAfter);
			UIManager.LoadCommonWidget("WidgetMonsterStatus", widgetData, m_wrapMonsterStatus.transform);
		}
		
		UIUtil.SetText(m_subtitle, UIUtil.Format(UIManager.LocalizeKey("MOVIE_GACHA_CONFIRM_SUBTITLE"), m_nextReplayText));
	}
	
	private void LoadMonsterImage()
	{
		if(m_monsterMaster == null)
		{
			return;
		}
		
		// D4 pads the id to four digits, so 12 becomes monster_0012.
		string monsterWindowImagePath = "Images/QuestMonster/monster_" + m_monsterMaster.MonsterId.ToString("D4");
		// If the image is already available it is set now; otherwise the bundle is requested and
		// SuccessLoad sets it.
		if(AssetManager.IsImageExists(monsterWindowImagePath))
		{
			MonsterManager.SetMonsterTexture(m_monsterMaster.MonsterId, m_monsterImage, null);
		}
		else
		{
			List<int> naMonsterIdsForConsume = new List<int>();
			naMonsterIdsForConsume.Add(m_monsterMaster.MonsterId);
			
			APIAccessParameter apiParamData 	= new APIAccessParameter();
			apiParamData.m_naMonsterIdsForConsume	= naMonsterIdsForConsume.ToArray();
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE
			                         , this
			                         , "SuccessLoad"
			                         , "FailLoad"
			                         , apiParamData
			                         , false);
		}
	}
	
	private void SuccessLoad()
	{
		MonsterManager.SetMonsterTexture(m_monsterMaster.MonsterId, m_monsterImage, null);
	}
	
	private void FailLoad()
	{
	}
	
	private void LoadEvoMonsterImage()
	{
		if(m_evoMonsterMaster == null)
		{
			return;
		}
		
		string monsterWindowImagePath = "Images/QuestMonster/monster_" + m_evoMonsterMaster.MonsterId.ToString("D4");
		if(AssetManager.IsImageExists(monsterWindowImagePath))
		{
			MonsterManager.SetMonsterTexture(m_evoMonsterMaster.MonsterId, m_evoMonsterImage, null);
		}
		else
		{
			List<int> naMonsterIdsForConsume = new List<int>();
			naMonsterIdsForConsume.Add(m_evoMonsterMaster.MonsterId);
			
			APIAccessParameter apiParamData 	= new APIAccessParameter();
			apiParamData.m_naMonsterIdsForConsume	= naMonsterIdsForConsume.ToArray();
			APIAgent.Instance.Access(APIAccessId.ID.MONSTER_ASSETBUNDLE
			                         , this
			                         , "SuccessLoadEvo"
			                         , "FailLoadEvo"
			                         , apiParamData
			                         , false);
		}
	}
	
	private void SuccessLoadEvo()
	{
		MonsterManager.SetMonsterTexture(m_evoMonsterMaster.MonsterId, m_evoMonsterImage, null);
	}
	
	private void FailLoadEvo()
	{
	}
	
	public void OnSubmitBtn()
	{
		if(m_connectionLock)
		{
			return;
		}
		
		GachaData gachaData = masterDataManager.Instance.gachaData;
		
		// A theme that is unknown or not a movie gacha returns before the lock is set.
		if(!gachaData.gachaLists.ContainsKey(m_gachaThemeId))
		{
			return;
		}
		
		APIAccessParameter apiParamData 	= new APIAccessParameter();
		
		if(!gachaData.gachaLists[m_gachaThemeId].IsSetting(GachaList.GachaSettings.IS_MOVIE_GACHA))
		{
			return;
		}
		
		apiParamData.m_nGachaId			= gachaData.gachaLists[m_gachaThemeId].GachaThemeId;
		apiParamData.m_parameterDictionary = new Dictionary<string, object>();
		apiParamData.m_parameterDictionary.Add("termId", gachaData.gachaLists[m_gachaThemeId].TermId);
		apiParamData.m_parameterDictionary.Add("movieType", 2);
		apiParamData.m_parameterDictionary.Add("idx", m_selectIndex);
		// The request carries the monster from the preview, so this must follow a successful
		// Initialize.
		apiParamData.m_parameterDictionary.Add("monsterId", m_monsterMaster.MonsterId);
		
		APIAgent.Instance.Access(APIAccessId.ID.GACHA_PLAY
		                         , this
		                         , "submitSuccess"
		                         , "submitError"
		                         , apiParamData
		                         , false
		                         );
		
		// The lock is set after the request is issued and blocks repeated taps.
		m_connectionLock = true;
	}
	
	private void submitSuccess()
	{
		// One get-animation modal is opened for each entry in the result list.
		foreach(var gachaResult in masterDataManager.Instance.gachaData.m_gachaResultList)
		{
			Dictionary<string,object> data = new Dictionary<string, object>();
			data.Add("MonsterBaseId",gachaResult.m_hitMonsterId);
			data.Add("SoulNum",gachaResult.m_hitMonsterSoul);
			data.Add("UseBlur",false);
			
			UIManager.ShowModal("ModalMonsterGetAnimation",data,(returnData)=>{
				
				Hide();

				if(m_popupMovieGachaResultList != null)
				{
					m_popupMovieGachaResultList.MovieGachaFinish();
					m_connectionLock = false;
				}
			});
		}
	}
	
	private void submitError()
	{
		// On error the window unlocks and closes, with no parent notification.
		m_connectionLock = false;
		Hide();
	}
	
	public void OnHelpBtn()
	{
		if(m_connectionLock)
		{
			return;
		}
		
		StartCoroutine(ShowMovieGachaSubTutorial());
	}
	
	/// <summary>
	/// Shows tutorial board 2, polls each end of frame until it is tapped, then shows board 3 and
	/// ends without waiting for it.
	/// </summary>
	private IEnumerator ShowMovieGachaSubTutorial()
	{
		TutorialOverlayManager TOM = null;
		bool tapped = false;
		string Title = string.Empty;
		string Image = string.Empty;
		string Message = string.Empty;
		
		if(TOM != null)
		{
			TOM.HideBoard(false);
		}
		else
		{
			TOM = UIManager.ShowOverlay("TutorialOverlay").GetComponent<TutorialOverlayManager>();
		}
		// The tap handler hides the board and sets tapped, which ends the wait loop.
		TOM.OnTap = () => {
			TOM.HideBoard(true);
			tapped = true;
		};
		
		Title = UIManager.LocalizeTitleKey("MOVIE_GACHA_TUTORIAL_2");
		Image = "Campaign_MovieGacha_02";
		Message = UIManager.LocalizeKey("MOVIE_GACHA_TUTORIAL_2");
		
		tapped = false;
		TOM.ShowCommonBoard(Title, Image, Message);
		while(!tapped)
		{
			yield return new WaitForEndOfFrame();
		}
		
		Title = UIManager.LocalizeTitleKey("MOVIE_GACHA_TUTORIAL_3");
		Image = "Campaign_MovieGacha_03";
		Message = UIManager.LocalizeKey("MOVIE_GACHA_TUTORIAL_3");
		
		tapped = false;
		TOM.ShowCommonBoard(Title, Image, Message);
	}
	
	public void OnBackBtn()
	{
		if(m_connectionLock)
		{
			return;
		}
		
		Hide();
	}
	
	public void OnMonsterTap()
	{
		if(m_gachaResult != null)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			// The modal receives the post-pull preview, not the monster's current data.
			data.Add("monster:userMonsterData", m_UMDAfter);
			data.Add("GachaTop", true);
			data.Add("NoEquip", true);
			
			UIManager.ShowModal("ModalMonsterInformation", data);
		}
	}
}
