/*
 * Fills each chest part texture with the name for the chest type, plays a success or failure
 * animation depending on the "open" flag, and on AnimationEnd passes this window to an optional
 * "action" or hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModalEncounterChestAnimation : UIWindow
{
	[SerializeField]
	private List<UITexture> ChestParts;

	/// <summary>
	/// Entries containing {0} are formatted with the chest type's integer value. ChestParts[i] uses
	/// ImageList[i], so there must be at most eight parts.
	/// </summary>
	private static string[] ImageList = new string[8]
	{
		"encounter_chest_open_{0}_bottom",
		"encounter_chest_open_{0}_for",
		"encounter_chest_open_{0}_top",
		"encounter_chest_open_{0}_icon",
		"encounter_chest_open_{0}_bottom",
		"encounter_chest_close_{0}",
		"encounter_chest_failure_text_01",
		"encounter_chest_failure_text_02"
	};

	private bool IsOpen
	{
		get
		{
			return UIUtil.GetData(m_data, "open", false);
		}
	}

	private Action<UIBase> NextAnimation
	{
		get
		{
			return UIUtil.GetData<Action<UIBase>>(m_data, "action");
		}
	}

	private EncounterChestInfo.CHEST_LEVEL_TYPE ChestType
	{
		get
		{
			// Missing data values fall back to defaults: closed, no action and the BRONZE chest
			// type.
			return UIUtil.GetData(m_data, "chestType", EncounterChestInfo.CHEST_LEVEL_TYPE.BRONZE);
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		for (int i = 0; i < ChestParts.Count; i++)
		{
			AssetManager.Encounter.SetTexture(ChestParts[i], UIUtil.Format(ImageList[i], (int)ChestType));
		}
		UnityEngine.Animation component = GetComponent<UnityEngine.Animation>();
		if (IsOpen)
		{
			component.Play("EncounterChestSuccess");
		}
		else
		{
			component.Play("EncounterChestFailure");
		}
	}

	public void AnimationEnd()
	{
		// Ownership passes to the supplied action, which receives this window. Without an action,
		// the window hides itself.
		if (NextAnimation != null)
		{
			NextAnimation(this);
		}
		else
		{
			Hide();
		}
	}
}
