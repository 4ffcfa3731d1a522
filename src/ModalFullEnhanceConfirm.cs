/*
 * Confirmation window that shows level and mana text from the data dictionary; accepting records
 * Accept as true in the return data before hiding, while cancelling hides without it.
 */
using UnityEngine;
using System.Collections.Generic;
public class ModalFullEnhanceConfirm : UIWindow {
	[SerializeField]
	private UILabel m_levelLabel;
	[SerializeField]
	private UILabel m_manaLabel;  //精力消耗

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);
		if(m_data != null) {
			if(m_data.ContainsKey("Level")) {
				// The cast throws if the stored value is not a string.
				m_levelLabel.text = (string)m_data["Level"];
			}
			if(m_data.ContainsKey("Mana")) {
				m_manaLabel.text = (string)m_data["Mana"];
			}
		}
	}

	public void OnClick_Accept() {
		AddToReturnData("Accept", true);
		Hide();
	}
	public void OnClick_Cancel() {
		Hide();
	}
}
