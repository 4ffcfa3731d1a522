/*
 * Transition screen that localizes its own labels and shows the tutorial arena texture on start.
 * On finish it clears that image and both labels, then asks Unity to unload unused assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransitionFadeArena : UITransitionComponent
{
	[SerializeField]
	private UITexture arenaImage;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_textLabel;

	private void Awake()
	{
		this.Init();
	}

	public override void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		base.StartTransition(null);
		UIUtil.LocalizeObject(base.gameObject, false);
		Texture texture = AssetManager.Tutorial.GetTexture("battle_arena_image");
		// When the texture lookup returns null, the image keeps its previous texture.
		if (texture != null)
		{
			this.arenaImage.mainTexture = texture;
		}
	}

	public override void FinishTransition()
	{
		this.arenaImage.mainTexture = null;
		this.m_titleLabel.text = string.Empty;
		this.m_titleLabel.IsLocalized = false;
		this.m_textLabel.text = string.Empty;
		this.m_textLabel.IsLocalized = false;
		Resources.UnloadUnusedAssets();
	}
}
