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
	/// This is declared virtual rather than override, so it hides the base method. A call made
	/// through a UITransitionComponent reference does not run it.
	/// </summary>
	public virtual void FinishTransition()
	{
		base.FinishTransition();
		UIManager.CloseOverlaySoft("SpinnerBottomLeft");
	}
}
