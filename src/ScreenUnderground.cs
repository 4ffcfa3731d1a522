/*
 * Opens an underground stage chosen from the world map, or falls back to the world map when that
 * is not possible. Initialize requests underground info through the API when stage data was passed
 * in. On success, SearchForData looks up the stage's event, layer and gate in the master data, and
 * OpenUnderground shows the plain or collabo modal. Any missing piece, missing stage data or
 * repeated API failure routes to MoveToWorldMap. While the screen is up, returning from the
 * background after the configured timeout switches to the world map through a passthrough screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenUnderground : UIScreen
{
	/// <summary>
	/// Sent as UsePanelDepth to both the plain and the collabo modal.
	/// </summary>
	private const int MODAL_DEPTH = 10;

    private WorldStageMasterData m_stageData = null;
    private AdditionalWorldGateInfo m_gateInfo;
    private AdditionalWorldLayerInfo m_layerInfo;
    private AdditionalWorldStageInfo m_stageInfo;
	private bool m_isCollabo = false;
    private int m_eventId = -1;

	/// <summary>
	/// Failures allowed before giving up: the first two failures each retry, and the third (count
	/// reaching 0) goes to the world map.
	/// </summary>
	private int m_retryCount = 3;

	// Emulate foreground/background timeout
	private float m_backgroundTimer = -1.0f;

    /// <summary>
    /// Falls back to 0 when no stage data was passed, so the log line and the modal data never
    /// dereference null.
    /// </summary>
    private int AttributeId
	{
		get
		{
			if (m_stageData == null)
			{
				return 0;
			}
			return m_stageData.Attribute;
		}
	}

    public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
    {
		base.Initialize(data, cb);

        UIManager.ShowCommonWindow("WindowIndicator");

		m_isCollabo = false;

        m_stageData = UIUtil.GetData<WorldStageMasterData>(m_data, "stageData");
		// The API request, and so SearchForData, happens only when stage data exists, which lets
		// SearchForData read m_stageData without a null check.
		if (m_stageData != null)
		{
			m_state = UIState.LOADING;
			APIAgent.Instance.Access(APIAccessId.ID.UNDERGROUND_INFO, this, "APISuccess", "APIFail");
		}
		else
		{
			MoveToWorldMap();
		}
    }

    private void APISuccess()
    {
        m_state = UIState.READY;

		Singleton<ChatManager>.Instance.ShowOverlayChat(null, null);

		// Search for data after gathering overview
        SearchForData();

        // The layer and gate lookups can leave their fields null when the master dictionaries lack
        // the key, even though the stage itself was found.
        if (m_gateInfo != null && m_layerInfo != null && m_stageInfo != null)
        {
            OpenUnderground();
        }
        else
        {
            MoveToWorldMap();
        }
    }
	
	private void APIFail()
	{
		m_retryCount--;
		if (m_retryCount <= 0)
		{
			MoveToWorldMap();
			return;
		}
		
		// Retry call
		APIAgent.Instance.Access(APIAccessId.ID.UNDERGROUND_INFO, this, "APISuccess", "APIFail");
	}
	
    private void SearchForData()
    {
        // Underground dictionaries are searched first, and the first stage whose ID matches ends
        // the search. A stage is looked up in the collabo dictionaries only when no underground
        // entry matches.
        foreach (var eventData in masterDataManager.Instance.worldQuestData.UndergroundStageDic)
        {
            int eventId = eventData.Key;

            foreach (var layerData in eventData.Value)
            {
                int layerId = layerData.Key;

                foreach (var stageInfo in layerData.Value)
                {
                    if (m_stageData.WorldStageID == stageInfo.StageId)
                    { /// Found it
                        m_eventId = eventId;
                        m_stageInfo = stageInfo;

                        if (masterDataManager.Instance.worldQuestData.UndergroundLayerDic.ContainsKey(m_eventId))
                        {
                            var layerDic = masterDataManager.Instance.worldQuestData.UndergroundLayerDic[m_eventId];
                            if (layerDic.ContainsKey(layerId))
                            {
                                m_layerInfo = layerDic[layerId];
                            }
                        }

                        if (masterDataManager.Instance.worldQuestData.UndergroundGateDic.ContainsKey(m_eventId))
                        {
                            m_gateInfo = masterDataManager.Instance.worldQuestData.UndergroundGateDic[m_eventId];
                        }

                        // Returning here keeps m_isCollabo false, so the non-collabo modal is
                        // chosen.
                        return;
                    }
                }
            }
        }

		foreach (var eventData in masterDataManager.Instance.worldQuestData.CollaboStageDic)
		{
			int eventId = eventData.Key;
			
			foreach (var layerData in eventData.Value)
			{
				int layerId = layerData.Key;
				
				foreach (var stageInfo in layerData.Value)
				{
					if (m_stageData.WorldStageID == stageInfo.StageId)
					{ /// Found it
						m_isCollabo = true;
						m_eventId = eventId;
						m_stageInfo = stageInfo;

						if (masterDataManager.Instance.worldQuestData.CollaboLayerDic.ContainsKey(m_eventId))
						{
							var layerDic = masterDataManager.Instance.worldQuestData.CollaboLayerDic[m_eventId];
							if (layerDic.ContainsKey(layerId))
							{
								m_layerInfo = layerDic[layerId];
							}
						}

						if (masterDataManager.Instance.worldQuestData.CollaboGateDic.ContainsKey(m_eventId))
						{
							m_gateInfo = masterDataManager.Instance.worldQuestData.CollaboGateDic[m_eventId];
						}
						
						return;
					}
				}
			}
		}
    }
    
    private void MoveToWorldMap()
    {
        // State becomes READY here because this can run straight from Initialize, before any API
        // call has set it.
        m_state = UIState.READY;
		StartCoroutine(_MoveToWorldMap());
    }

	private IEnumerator _MoveToWorldMap()
	{
		// Waits for any running screen transition to finish before closing the overlay and
		// changing screen.
		while (UIManager.IsInTransition())
		{
			yield return null;
		}
		
		UIManager.CloseOverlay("OverlayUndergroundfade");
		WorldMapStaticInterface.ChangeScreenToCurrentWorld(null, "FadeImage");
	}

	public override void OnFinal()
	{
		base.OnFinal();
		// Closing the fade overlay here as well covers exits that do not go through
		// _MoveToWorldMap.
		UIManager.CloseOverlay("OverlayUndergroundfade");
	}

    private void OpenUnderground()
    {
        Debug.LogWarning("underground event: " + m_eventId + "   AttributeId: " + AttributeId );

        // Handed to the modal as ReturnAction so that leaving the modal returns to the world map
        // through the same path as a failure.
        System.Action ReturnAction = () =>
        {
            MoveToWorldMap();
        };

		if (!m_isCollabo)
		{
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_UNDERGROUND, -1, 0.0f, 0.0f, true, true);
			Dictionary<string, object> exData = new Dictionary<string, object>()
			{
				{ "EventId", m_eventId },
				{ "AttributeId", AttributeId },
				{ "mapObject", null },
				{ "DefaultSounds", false },
				{ "ReturnAction", ReturnAction },
				{ "UsePanelDepth", MODAL_DEPTH },
			};
			
			UIManager.ShowModal("ModalUnderground", exData);
		}
		else
		{
			GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_UNDERGROUND_EVENT, -1, 0.0f, 0.0f, true, true);
			// Unlike the plain modal, this data passes the screen itself as mapObject and includes
			// no AttributeId.
			Dictionary<string, object> exData = new Dictionary<string, object>()
			{
				{ "EventId", m_eventId },
				{ "mapObject", this },
				{ "DefaultSounds", false },
				{ "ReturnAction", ReturnAction },
				{ "UsePanelDepth", MODAL_DEPTH },
			};
			
			UIManager.ShowModal("ModalUndergroundCollabo", exData);
		}
    }

	void OnApplicationPause(bool pauseStatus)
	{
		// The start time is recorded only when a positive timeout is configured. -1 means nothing
		// is being tracked.
		if (pauseStatus)
		{
			// Lost focus
			if (masterDataManager.Instance.backgroundRefreshTimeout > 0)
			{
				// Track time
				m_backgroundTimer = Time.realtimeSinceStartup;
			}
		}
		else
		{
			// Gain focus
			// Emulate game returning to foreground after timeout
			if (masterDataManager.Instance.backgroundRefreshTimeout > 0 && m_backgroundTimer > -1)
			{
				// Example: paused at 100 s and resumed at 190 s with a 60 s timeout gives 90
				// elapsed, which exceeds 60 and leaves the screen.
				float timeElapsed = (Time.realtimeSinceStartup - m_backgroundTimer);
				// The timer is reset even when no screen change follows, so each pause is measured
				// only once.
				m_backgroundTimer = -1.0f;
				
				Debug.LogWarning("Return to world map: " + timeElapsed);
				// Skipped during a transition, so it does not interrupt a screen change that is
				// already running.
				if (timeElapsed > masterDataManager.Instance.backgroundRefreshTimeout && !UIManager.IsInTransition())
				{
					// Time has passed, return to world map
					Dictionary<string, object> exData = new Dictionary<string, object>()
					{
						{ "ChangeToScreen", "ScreenWorldMap" },
					};
					UIManager.ChangeScreen("ScreenPassthrough", exData);
				}
			}
		}
	}
}
