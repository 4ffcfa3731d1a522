using System.Collections.Generic;
using UnityEngine;

public class TransitionFadeSimple : UITransitionComponent
{
	public override void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		base.StartTransition(null);
		UIManager.ShowOverlay("SpinnerBottomLeft", null, null);
	}

	/// <summary>
	/// This is declared override, so it replaces the base method. A call made
	/// through a UITransitionComponent reference runs it.
	/// </summary>
	public override void FinishTransition()
	{
		base.FinishTransition();
		UIManager.CloseOverlaySoft("SpinnerBottomLeft");
	}
}
