/*
 * Fills six before/after labels for soul, HP and attack from string entries in the window data;
 * each key must be present and hold a string, or the lookup or cast throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModalSoulResult : UIWindow
{
	[SerializeField] private UILabel soulBefore;
	[SerializeField] private UILabel soulAfter;
	[SerializeField] private UILabel hpBefore;
	[SerializeField] private UILabel hpAfter;
	[SerializeField] private UILabel atkBefore;
	[SerializeField] private UILabel atkAfter;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data,cb);

		soulBefore.text = (string)data["soulBefore"];
		soulAfter.text  = (string)data["soulAfter"];
		hpBefore.text  = (string)data["hpBefore"];
		hpAfter.text  = (string)data["hpAfter"];
		atkBefore.text  = (string)data["atkBefore"];
		atkAfter.text  = (string)data["atkAfter"];
	}
}
