/*
 * Shows one layer of a layered event as a list row, with its badge, lock state, title and banner
 * slice, and starts that layer's level when tapped. Initialize reads the event, layer, parent
 * popup and map object from the data dictionary, and SetupUI derives the visuals from them. The
 * last new layer shown is stored in prefs per event attribute, so the unlock animation plays once
 * per layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ListPartMirageLayer : UICommonWidget
{
	[SerializeField]
	private UILabel m_title;

	[SerializeField]
	private UITexture m_background;

	[SerializeField]
	private GameObject m_newObject;

	[SerializeField]
	private GameObject m_clearObject;

	[SerializeField]
	private GameObject m_lockObject;

	[SerializeField]
	private UILabel m_lockMessage;

	[SerializeField]
	private UILabel m_unlockMessage;

	[SerializeField]
	private Collider m_collider;

	private WorldSingleEventInfo m_eventInfo;

	private WorldSingleEventLayerInfo m_layerInfo;

	private PopupMirageLayerList m_parent;

	private MapObject m_mapObject;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		m_eventInfo = UIUtil.GetData(data, "EventInfo", (WorldSingleEventInfo)null);
		m_layerInfo = UIUtil.GetData(data, "LayerInfo", (WorldSingleEventLayerInfo)null);
		m_parent = UIUtil.GetData(data, "Parent", (PopupMirageLayerList)null);
		m_mapObject = UIUtil.GetData(data, "MapObject", (MapObject)null);
		SetupUI();
	}

	/// <summary>
	/// Returns true only when the stored layer for this event attribute differs from the current
	/// one and the layer is above 1. It writes the new value as a side effect, so a second call for
	/// the same layer returns false.
	/// </summary>
	private bool IsFirstView()
	{
		string key = UIUtil.Format("MIRAGE_UNLOCK_{0}", m_eventInfo.Attribute);
		if (TeldevoPrefs.GetInt(key) != m_layerInfo.LayerNumber)
		{
			TeldevoPrefs.SetInt(key, m_layerInfo.LayerNumber);
			TeldevoPrefs.Save();
			if (m_layerInfo.LayerNumber > 1)
			{
				return true;
			}
		}
		return false;
	}

	private void SetupUI()
	{
		// Starts from the locked, non-clickable state. Only an unlocked layer re-enables the
		// collider below.
		m_newObject.SetActive(value: false);
		m_clearObject.SetActive(value: false);
		m_lockObject.SetActive(value: true);
		m_collider.enabled = false;
		if (m_eventInfo != null && m_layerInfo != null)
		{
			if (m_layerInfo.NewFlg)
			{
				m_newObject.SetActive(value: true);
				if (IsFirstView())
				{
					m_lockMessage.text = UIUtil.Format(UIManager.LocalizeKey("MIRAGE_SELECT_RELEASE_TEXT"), m_layerInfo.LayerNumber - 1);
					if (m_unlockMessage != null)
					{
						m_unlockMessage.text = UIUtil.Format(UIManager.LocalizeTitleKey("MIRAGE_SELECT_RELEASE_TEXT"), m_layerInfo.LayerNumber);
					}
					m_animation.Play();
				}
			}
			else if (m_layerInfo.IsClear)
			{
				m_clearObject.SetActive(value: true);
			}
			if (!m_layerInfo.IsLocked)
			{
				m_lockObject.SetActive(value: false);
				m_collider.enabled = true;
			}
			else
			{
				m_lockMessage.text = UIUtil.Format(UIManager.LocalizeKey("MIRAGE_SELECT_RELEASE_TEXT"), m_layerInfo.LayerNumber - 1);
			}
			m_title.text = m_layerInfo.Title;
			// Four layers share one banner texture: layers 1-4 use suffix 01, layers 5-8 use 02,
			// and so on. For example, layer 6 gives 5/4+1 = 2.
			int num = (m_layerInfo.LayerNumber - 1) / 4 + 1;
			string text = "Bnr_MirageTower_" + m_eventInfo.Attribute.ToString("D3") + "_" + num.ToString("D2");
			m_background.mainTexture = (AssetManager.LoadGameObject("Images/EventBanners/" + text, text, typeof(Texture), writeCache: false, useScriptObject: false, keepScriptObject: false, doNotUseMemPool: false) as Texture);
			// Picks the quarter strip for the layer within its texture. Layer 1 gives y=0.75,
			// layer 2 gives 0.5, layer 4 gives 0, and layer 5 wraps back to 0.75.
			float num2 = 0.25f * (float)(m_layerInfo.LayerNumber - 1);
			num2 = 0.75f - (num2 - Mathf.Floor(num2));
			m_background.uvRect = new Rect(0f, num2, 1f, 0.25f);
		}
	}

	public void OnClick_OpenEvent()
	{
		if (m_eventInfo != null && m_layerInfo != null && !m_layerInfo.IsLocked)
		{
			Action<Dictionary<string, object>> action = null;
			if (m_parent != null)
			{
				// The parent's callback is taken before the parent is hidden, then passed to the
				// level as ParentCallback.
				action = m_parent.TakeCallback();
				m_parent.Hide();
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Mode", "SingleEvent");
			dictionary.Add("EventInfo", m_eventInfo);
			dictionary.Add("LayerInfo", m_layerInfo);
			dictionary.Add("MapObject", m_mapObject);
			dictionary.Add("ParentCallback", action);
			Dictionary<string, object> sceneArguments = dictionary;
			WorldMapStaticInterface.StartLevel(m_layerInfo.WorldStageId, isEvent: true, sceneArguments);
		}
	}

	private void SE_LOCK_RELEASE()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_NEW_SKILL_UNLOCK);
	}
}
