/*
 * Transition screen that localizes itself, loads the divine-world background through
 * AssetManager.LoadingImages and shows the bottom-left spinner overlay. Finishing drops the
 * background texture, unloads unused assets and closes the spinner.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransitionFadeDivine : UITransitionComponent
{
	[SerializeField]
	private UITexture m_bgImage;

	private void Awake()
	{
		this.Init();
	}

	public override void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		base.StartTransition(null);
		UIUtil.LocalizeObject(base.gameObject, false);
		AssetManager.LoadingImages.SetTexture(this.m_bgImage, "Single_DivineWorld_Bg", null);
		UIManager.ShowOverlay("SpinnerBottomLeft", null, null);
	}

    public override void ContinueTransition()
    {
        base.ContinueTransition();
        // Shows the spinner again when the transition resumes.
        UIManager.ShowOverlay("SpinnerBottomLeft", null, null);
    }

    public override void FinishTransition()
	{
		this.m_bgImage.mainTexture = null;
		Resources.UnloadUnusedAssets();
		UIManager.CloseOverlay("SpinnerBottomLeft");
	}
}
