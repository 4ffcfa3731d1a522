/*
 * Drives one rarity star. Hide empties it and clears the "Show" and "Raise" animator flags, Show
 * reveals it filled or empty, and Raise fills it, sets "Raise", restarts the particle effect and
 * plays the fly sound. Type picks gold or rainbow art for the filled sprite.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
	public enum RARITY_STAR_TYPE
	{
		GOLD,
		RAINBOW
	}

	[SerializeField]
	private UISprite starSprite;

	[SerializeField]
	private Animator anim;

	[SerializeField]
	private ParticleSystem raiseEffect;

	public RARITY_STAR_TYPE Type;

	private string starSpriteName = "Summon_star";

	private string starSpriteNameRainbow = "Summon_star_Rainbow";

	private string starEmptySpriteName = "Summon_star_empty";

	public void Hide()
	{
		starSprite.spriteName = starEmptySpriteName;
		anim.SetBool("Show", false);
		anim.SetBool("Raise", false);
	}

	public void Show(bool isFilled)
	{
		anim.SetBool("Show", true);
		starSprite.spriteName = ((!isFilled) ? starEmptySpriteName : GetStarSpriteName());
	}

	public void Raise()
	{
		starSprite.spriteName = GetStarSpriteName();
		anim.SetBool("Raise", true);
		// Stop and Clear come before Play, so particles from an earlier raise are removed and the
		// effect restarts from the beginning.
		raiseEffect.Stop();
		raiseEffect.Clear();
		raiseEffect.Play();
		SE_StarFly();
	}

	private string GetStarSpriteName()
	{
		RARITY_STAR_TYPE type = Type;
		// Only RAINBOW differs; GOLD uses the default filled sprite.
		if (type == RARITY_STAR_TYPE.RAINBOW)
		{
			return starSpriteNameRainbow;
		}
		return starSpriteName;
	}

	private void SE_StarFly()
	{
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_GACHA_STAR_FLY, false, true, 3);
	}
}
