/*
 * Recolors particle systems by setting each one's start color from a small palette while keeping
 * that system's own alpha. Three overloads turn a puzzle type, a monster attribute or a skill
 * attribute into one of five main colors and pass it to changeColor(Color). The monster overload
 * can also turn a second attribute into a color from the _Sub palette and send it to
 * changeSubColor, which touches only subTargetParticles. Any value outside the five listed cases
 * falls back to red.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleColorChange : MonoBehaviour
{
	[HideInInspector]
	public bool isSubAttribute;		// 서브타입 속성이 있는지

	// Attribute
	[HideInInspector]
	public List<ParticleSystem> targetParticles = new List<ParticleSystem>();
	
	/// <summary>
	/// Main palette used by the three overloads, each color built with Util.convertColor from four
	/// channel values.
	/// </summary>
	[HideInInspector]
	public Color Red = Util.convertColor( 255, 12, 0, 255);
	[HideInInspector]
	public Color Blue = Util.convertColor( 0, 181, 255, 255);
	[HideInInspector]
	public Color Green = Util.convertColor( 24, 221, 91, 255);
	[HideInInspector]
	public Color Yellow = Util.convertColor( 212, 234, 22, 255);
	[HideInInspector]
	public Color Purple = Util.convertColor( 191, 30, 193, 255);

	// Sub Attribute
	[HideInInspector]
	public List<ParticleSystem> subTargetParticles = new List<ParticleSystem>();
	
	/// <summary>
	/// The _Sub palette starts with the same values as the main one but can be set apart for the
	/// sub-attribute particles.
	/// </summary>
	[HideInInspector]
	public Color Red_Sub = Util.convertColor( 255, 12, 0, 255);
	[HideInInspector]
	public Color Blue_Sub = Util.convertColor( 0, 181, 255, 255);
	[HideInInspector]
	public Color Green_Sub = Util.convertColor( 24, 221, 91, 255);
	[HideInInspector]
	public Color Yellow_Sub = Util.convertColor( 212, 234, 22, 255);
	[HideInInspector]
	public Color Purple_Sub = Util.convertColor( 191, 30, 193, 255);
	
	public void changeColor( Color color)
	{
		// An empty targetParticles list does not mean "none": it falls back to every
		// ParticleSystem under this object, inactive ones included.
		ParticleSystem[] particles = targetParticles.Count > 0 ? targetParticles.ToArray() : GetComponentsInChildren<ParticleSystem>(true);
		if( particles == null)
			return;

		foreach( ParticleSystem particle in particles)
		{
			if( particle == null)
				continue;
			// Only the RGB channels change, because alpha is taken from each system's current
			// start color. Color is a struct, so reusing the parameter per system leaves the
			// caller's value alone.
			color.a = particle.startColor.a;
			particle.startColor = color;
		}
	}

	public void changeSubColor( Color color)
	{
		// Unlike changeColor, an empty sub list does nothing; there is no fallback to the
		// children.
		if( subTargetParticles.Count <= 0)
			return;
		ParticleSystem[] particles = subTargetParticles.ToArray();
		if( particles == null)
			return;
		
		foreach( ParticleSystem particle in particles)
		{
			if( particle == null)
				continue;
			color.a = particle.startColor.a;
			particle.startColor = color;
		}
	}
	
	// Puzzle Color Change
	public void changeColor( gb2Puzzle._PZL_TYPE puzzleType)
	{
		Color color;
		switch( puzzleType) 
		{
		case gb2Puzzle._PZL_TYPE._PZL_TYPE_RED:
			color = Red;
			break;
		case gb2Puzzle._PZL_TYPE._PZL_TYPE_BLUE:
			color = Blue;
			break;
		case gb2Puzzle._PZL_TYPE._PZL_TYPE_GREEN:
			color = Green;
			break;
		case gb2Puzzle._PZL_TYPE._PZL_TYPE_YELLOW:
			color = Yellow;
			break;
		case gb2Puzzle._PZL_TYPE._PZL_TYPE_PURPLE:
			color = Purple;
			break;
		// Any puzzle type other than the five colors gets red.
		default:
			color = Red;
			break;
		}

		changeColor( color);
	}

	// Monster Attribute Color Change
	public void changeColor( monsterMasterData.MONSTER_ATTRIBUTE attribute, monsterMasterData.MONSTER_ATTRIBUTE subAttribute = 0)
	{
		Color color;
		switch( attribute) 
		{
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED:
			color = Red;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE:
			color = Blue;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN:
			color = Green;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW:
			color = Yellow;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE:
			color = Purple;
			break;
		default:
			color = Red;
			break;
		}
		changeColor( color);

		// A subAttribute of 0, the default, means there is none, so only the main particles
		// change. For example, changeColor(ATTRIBUTE_BLUE) sets Blue on the targets and returns
		// here.
		if( subAttribute == 0)
			return;
		switch( subAttribute)
		{
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED:
			color = Red_Sub;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE:
			color = Blue_Sub;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN:
			color = Green_Sub;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW:
			color = Yellow_Sub;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE:
			color = Purple_Sub;
			break;
		default:
			color = Red_Sub;
			break;
		}
		changeSubColor (color);
	}

	// Skill Attribute Color Change
	public void changeColor( masterDataManager.SKILL_TARGET_ATTRIBUTE attribute)
	{
		Color color;
		// Skill elements map onto the same palette: fire is red, water blue, thunder green, light
		// yellow and dark purple.
		switch( attribute) 
		{
		case masterDataManager.SKILL_TARGET_ATTRIBUTE.SKILL_TARGET_ATTRIBUTE_FIRE:
			color = Red;
			break;
		case masterDataManager.SKILL_TARGET_ATTRIBUTE.SKILL_TARGET_ATTRIBUTE_WATER:
			color = Blue;
			break;
		case masterDataManager.SKILL_TARGET_ATTRIBUTE.SKILL_TARGET_ATTRIBUTE_THUNDER:
			color = Green;
			break;
		case masterDataManager.SKILL_TARGET_ATTRIBUTE.SKILL_TARGET_ATTRIBUTE_LIGHT:
			color = Yellow;
			break;
		case masterDataManager.SKILL_TARGET_ATTRIBUTE.SKILL_TARGET_ATTRIBUTE_DARK:
			color = Purple;
			break;
		default:
			color = Red;
			break;
		}
		
		changeColor( color);
	}
}
