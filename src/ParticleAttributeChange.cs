/*
 * Shows one of five serialized effect objects matching a monster attribute and hides the rest.
 * changeAttribute first calls checkParticle, which logs an error and returns false at the first
 * unassigned reference, so nothing is toggled unless all five are set.
 */
using UnityEngine;

public class ParticleAttributeChange : MonoBehaviour 
{
	[SerializeField] GameObject Fire;
	[SerializeField] GameObject Water;
	[SerializeField] GameObject Glass;
	[SerializeField] GameObject Light;
	[SerializeField] GameObject Dark;

	public ParticleAttributeChange()
	{

	}

	// Initializationと起動
	public void changeAttribute( monsterMasterData.MONSTER_ATTRIBUTE _attribute )
	{
		// return  -  Error.
		if (!checkParticle())
			return;

		// Active state comes from an equality test per object, so ATTRIBUTE_BLUE enables only
		// Water, and an attribute matching none of the five colors hides all.
		Fire.SetActive(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED == _attribute);
		Water.SetActive(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE == _attribute);
		Glass.SetActive(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN == _attribute);
		Light.SetActive(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW == _attribute);
		Dark.SetActive(monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE == _attribute);

	}

	public bool checkParticle()
	{
		// check type Fire
		if(Fire == null) {
			Debug.LogError("type Fire object is null");
			return false;
		}

		// check type Water
		if(Water == null) {
			Debug.LogError("type Water object is null");
			return false;
		}
		
		// check type Glass
		if(Glass == null) {
			Debug.LogError("type Glass object is null");
			return false;
		}

		// check type Light
		if(Light == null) {
			Debug.LogError("type Light object is null");
			return false;
		}
		
		// check type Dark
		if(Dark == null) {
			Debug.LogError("type Dark object is null");
			return false;
		}
		
		return true;
	}

}
