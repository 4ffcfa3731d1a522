/*
 * Window derived from WindowMonsterPartyEdit whose Initialize adjusts ScrollViewPanel's depth
 * through SetPanelDepthByParent before the base setup runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupQuestPartyEdit : WindowMonsterPartyEdit {

	[SerializeField]
	private UIPanel		ScrollViewPanel;

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
		SetPanelDepthByParent(ScrollViewPanel, 1);

        base.Initialize(data, cb);
	
	}

}
