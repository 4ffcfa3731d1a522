/*
 * Chat emotion picker. Initialize applies an optional panel depth and layer, then loads each
 * button texture by emotion ID. Each ID comes from the optional customIndices array, or defaults
 * to the slot number plus one. A click maps the 1-based button index to the same ID, returns it
 * and closes with the cancel sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//■ Chatエリアの表情選択ウィンドウ
public class WindowEmotion : UIWindow
{
	[SerializeField] private UIPanel m_panel;
	//	アイコン
    [SerializeField] private UITexture[] m_buttonTextures;
	private int[] m_customIndices;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb);
		
		int depth = UIUtil.GetData<int>(data, "panelDepth", -1);
		// Depth applies only when positive and layer only when zero or above, so the -1 defaults
		// leave the panel unchanged.
		if (depth > 0 && m_panel != null)
		{
			m_panel.depth = depth;
		}
		
		int layer = UIUtil.GetData<int>(data, "panelLayer", -1);
		if (layer >= 0 && m_panel != null)
		{
			m_panel.gameObject.layer = layer;
		}
		
		m_customIndices = UIUtil.GetData<int[]>(data, "customIndices", null);
		
		//テクスチャ読み込み
		for( int i=0; i<m_buttonTextures.Length; ++i )
		{
			// Slots beyond the end of the custom array fall back to the slot number plus one.
			int globalEmotionId = m_customIndices != null && i < m_customIndices.Length
				? m_customIndices[i]
				: i + 1;

			setEmotion(m_buttonTextures[i], globalEmotionId);
		}
	}

	private void setEmotion(UITexture t, int id)
	{
		if (t == null)
		{
			return;
		}

		t.mainTexture = Singleton<ChatManager>.Instance.GetEmotionTexture(id);
	}

	protected override void OnUpdateData(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);
		
		int depth = UIUtil.GetData<int>(data, "panelDepth", -1);
		if (depth > 0 && m_panel != null)
		{
			m_panel.depth = depth;
		}
	}

	public void OnClickEmotion(int IconIndex)
	{
		// For example, with customIndices {5, 9}, index 2 returns 9 and index 3 returns 3.
		int globalEmotionId = m_customIndices != null && IconIndex - 1 >= 0 && IconIndex - 1 < m_customIndices.Length
			? m_customIndices[IconIndex - 1]
			: IconIndex;

		AddToReturnData("IconIndex", globalEmotionId);
		
		Hide();
	}

	public override void Hide()
	{
		// Plays on every close, including after a pick.
		GameSoundManager.Instance.playSE( GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
		base.Hide();
	}
}
