/*
 * Plays a burst effect for a monster attribute or a group, in a regular or large size, and paints
 * every symbol particle with the matching material. Both public methods restart one of four
 * particle systems, then look up a material by casting the enum to an array index.
 */
using UnityEngine;

public class MonsterAttributeEnhanceCombo : MonoBehaviour
{
	//MOJ型下位互換を維持する為、値を削除、追加することを禁じる
	public enum MonsterAttribute
	{
		ATT_FIRE = 0,
		ATT_WATER,
		ATT_WOOD,
		ATT_LIGHT,
		ATT_DARK
	}

	public enum Group
	{
		GRP_BEAST = 0,
		GRP_SPIRIT,
		GRP_DRAGON,
		GRP_DEVIL,
		GRP_GOD
	}

	public enum EffectSize
	{
		REGULAR = 0,
		LARGE
	}

	[SerializeField]
	ParticleSystem regularMonsterAttributeEffect;
	[SerializeField]
	ParticleSystem largeMonsterAttributeEffect;
	[SerializeField]
	ParticleSystem regularGroupEffect;
	[SerializeField]
	ParticleSystem largeGroupEffect;

	[SerializeField]
	Material[] MonsterAttributeMaterials;
	[SerializeField]
	Material[] groupMaterials;
	[SerializeField]
	ParticleSystem[] symbolParticles;

	public void ShowMonsterAttributeEffect(EffectSize effectSize, MonsterAttribute MonsterAttribute)
	{
		switch (effectSize) {
		case EffectSize.REGULAR:
			PlayEffect(regularMonsterAttributeEffect);
			break;
		case EffectSize.LARGE:
			PlayEffect(largeMonsterAttributeEffect);
			break;
		}

		// The enum value is the array index, so materials must be in enum order: ATT_LIGHT (3)
		// takes element 3.
		SetSymbolMaterial(this.MonsterAttributeMaterials[(int)MonsterAttribute]);
	}

	public void ShowGroupEffect(EffectSize effectSize, Group group)
	{
		switch (effectSize) {
		case EffectSize.REGULAR:
			PlayEffect(regularGroupEffect);
			break;
		case EffectSize.LARGE:
			PlayEffect(largeGroupEffect);
			break;
		}

		SetSymbolMaterial(this.groupMaterials[(int)group]);
	}

	void PlayEffect(ParticleSystem particleSystem)
	{
		// Stopping and clearing first makes a repeat call restart from an empty system instead of
		// adding to live particles.
		particleSystem.Stop();
		particleSystem.Clear();

		particleSystem.Play();
	}

	void SetSymbolMaterial(Material symbolMaterial)
	{
		foreach (var particleSystem in this.symbolParticles)
		{
			particleSystem.renderer.material = symbolMaterial;
		}
	}
}
