/*
 * Keeps a player's usable artifacts in a list and answers index-based questions about each one's
 * master data, level and effect value, including wildcard attribute/tribe target matching and
 * condition-type checks with a fixed fallback type. It also keeps a separate list of
 * attribute/tribe damage-guard entries, filled by setArtifactTargetGuard and emptied by
 * clearArtifactTargetGuard, from which the largest matching value is read. Every index-based
 * accessor reads artifactList directly, so callers must pass an index from 0 to getArtifactCount()
 * - 1. The public combo and resist fields at the end are only reset by the constructor here.
 */
using UnityEngine;
using System.Collections.Generic;

//============================================================================================================================================================//
public class battlePlayerArtifactData {

	/// <summary>
	/// Only entries that setArtifact accepts end up here, and every _index parameter below refers
	/// to a position in this list.
	/// </summary>
	public List<BattleArtifactData> artifactList = new List<BattleArtifactData>();
	/// <summary>
	/// Attribute and tribe hold the int values of the monster attribute and tribe enums, so the
	/// guard lookups can compare them with cast arguments.
	/// </summary>
	public struct ARTIFACT_TARGET_GUARD{
		public int attribute;
		public int tribe;
		public int value;
	}
	/// <summary>
	/// Entries build up until clearArtifactTargetGuard is called. Duplicate entries are allowed
	/// because the lookups keep only the largest matching value.
	/// </summary>
	public	List<ARTIFACT_TARGET_GUARD>	m_artifactTargetGuardList = new List<ARTIFACT_TARGET_GUARD>();

	/// <summary>
	/// Clear on the freshly created lists leaves them empty, so each new instance starts with no
	/// artifacts and no guard entries.
	/// </summary>
	public battlePlayerArtifactData() {
		this.artifactSameComboFirstId = 0;
		this.artifactSameComboFirstInvocation = false;
		this.artifactSameComboFirstLv = 0;
		this.artifactSameComboFirstJudge = false;
		this.artifactAbilityWeakInvalid = false;
		this.artifactAbilityWeakResistPoint = 0;
		this.artifactWeakAttributeResistPoint = 0;
		this.artifactRockReduceNum = 0;
		this.artifactList.Clear ();
		this.m_artifactTargetGuardList.Clear ();
	}

	/// <summary>
	/// A null array is ignored, and null or invalid entries are skipped. The list is not cleared
	/// first, so a second call adds to the artifacts already stored.
	/// </summary>
	public void setArtifact(BattleArtifactData[] _battleArtifactDatas) {
		if (_battleArtifactDatas == null) {
			return;
		}
		for (int i = 0; i < _battleArtifactDatas.Length; i++) {
			if (_battleArtifactDatas [i] == null) {
				continue;
			}
			if (_battleArtifactDatas [i].IsValid == false) {
				continue;
			}
			this.artifactList.Add (_battleArtifactDatas[i]);
		}
	}

	/// <summary>
	/// Like every index accessor here, an index outside 0 to Count - 1 throws
	/// ArgumentOutOfRangeException from the list indexer.
	/// </summary>
	public bool checkArtifactType(int _index, int _type) {
		if (this.artifactList [_index].Master.AfType == _type) {
			return true;
		}
		return false;
	}

	public bool checkArtifactConditionType(int _index, int _type) {
		if (this.artifactList [_index].Master.ConditionType == _type) {
			return true;
		}
		return false;
	}

	public bool checkArtifactAttribute(int _index, int _attribute) {
		if (this.getArtifactAttribute (_index) == _attribute) {
			return true;
		}
		return false;
	}
	public bool checkArtifactTribe(int _index, int _tribe) {
		if (this.getArtifactTribe (_index) == _tribe) {
			return true;
		}
		return false;
	}

	public bool checkArtifactArena(int _index){
		return this.artifactList [_index].Master.ArenaOnly;
	}

	public int getArtifactCount() {
		return this.artifactList.Count;
	}
	public int getArtifactId(int _index) {
		return this.artifactList [_index].ArtifactId;
	}
	public string getArtifactName(int _index) {
		return this.artifactList [_index].Master.Name;
	}
	public int getArtifactLv(int _index) {
		return this.artifactList [_index].Level;
	}
	public int getArtifactAttribute(int _index) {
		return this.artifactList [_index].Master.Attribute;
	}
	public int getArtifactTribe(int _index) {
		return this.artifactList [_index].Master.Tribe;
	}
	public int getArtifactEffectValue(int _index) {
		return this.artifactList [_index].LevelEffectValue;
	}
	public int getArtifactOptionValue(int _index) {
		return this.artifactList [_index].Master.OptionValue;
	}
	public string getArtifactSimpleDescription(int _index) {
		// The text comes from the master data together with the current level, so artifacts
		// sharing a master but at different levels get different descriptions.
		return CalcArtifact.LevelEffectValueSimpleDescription(this.artifactList [_index].Master, this.artifactList [_index].Level);
	}

	// 対象属性、対象種族を含めるかチェック.
	public bool checkArtifactTarget(int _index, int _targetAttribute, int _targetTribe) {
		// A 0 in the artifact's attribute or tribe works as a wildcard. For example, an artifact
		// with attribute 2 and tribe 0 matches target (2, 5) through the second test, while
		// attribute 2 and tribe 3 fails all four tests for that target.
		if (this.checkArtifactAttribute (_index, _targetAttribute) && this.checkArtifactTribe (_index, _targetTribe)) {
			return true;
		}
		if (this.checkArtifactAttribute (_index, _targetAttribute) && this.checkArtifactTribe (_index, 0)) {
			return true;
		}
		if (this.checkArtifactTribe (_index, _targetTribe) && this.checkArtifactAttribute (_index, 0)) {
			return true;
		}
		if (this.checkArtifactAttribute (_index, 0) && this.checkArtifactTribe (_index, 0)) {
			return true;
		}
		return false;
	}

	// アビリティコマガード有効アップチェック.
	public int getAbilityPieceGuardValue(int _index, int _conditionType) {
		int _ret = 0;
		// Returns the effect value when the condition type equals the requested one, or when it is
		// 10 whatever was requested; otherwise it returns 0.
		if (this.checkArtifactConditionType(_index, _conditionType) == true) {
			_ret = this.getArtifactEffectValue (_index);
		} else if (this.checkArtifactConditionType (_index, 10) == true) {
			_ret = this.getArtifactEffectValue (_index);
		}
		return _ret;
	}
	// アビリティコアブレイカーチェック.
	public int getArtifactCoreBreakerValue(int _index, int _conditionType) {
		int _ret = 0;
		// Same pattern as getAbilityPieceGuardValue, except that condition type 9 is the fallback
		// that always yields the effect value.
		if (this.checkArtifactConditionType(_index, _conditionType) == true) {
			_ret = this.getArtifactEffectValue (_index);
		} else if (this.checkArtifactConditionType (_index, 9) == true) {
			_ret = this.getArtifactEffectValue (_index);
		}
		return _ret;
	}
	// アビリティコマ呼びチェック.
	public int getArtifactPieceCallValue(int _index, int _attribute) {
		int _ret = 0;
		// Unlike checkArtifactTarget, attribute 0 is not a wildcard here, so only an exact
		// attribute match returns the effect value.
		if (this.checkArtifactAttribute (_index, _attribute) == true) {
			_ret = this.getArtifactEffectValue (_index);
		}
		return _ret;
	}

	//-----------------------------------------------
	// 味方のみに掛かるダメージ軽減efファクター.
	//-----------------------------------------------
	// 味方のみに掛かるダメージ軽減ファクター初期化.
	public void clearArtifactTargetGuard() {
		this.m_artifactTargetGuardList.Clear ();
	}
	// 味方のみに掛かるダメージ軽減ファクターセット.
	public void setArtifactTargetGuard(int _attribute, int _tribe, int _value) {
		ARTIFACT_TARGET_GUARD	_artifact;
		_artifact = new ARTIFACT_TARGET_GUARD();
		_artifact.attribute = _attribute;
		_artifact.tribe = _tribe;
		_artifact.value = _value;
		// The struct is added by value, so later changes to the local copy do not reach the list.
		this.m_artifactTargetGuardList.Add (_artifact);
	}
	// 味方のみに掛かるダメージ軽減ファクターを加算した数値を取得.
	public int getArtifactTargetGuardValue(monsterMasterData.MONSTER_ATTRIBUTE _attribute, monsterMasterData.MONSTER_TRIBE _tribe) {
		// An entry counts when its attribute or its tribe matches, and an argument equal to NONE
		// skips that comparison. Because _ret starts at 0, the result is the largest matching
		// value, or 0 when nothing matches or every match is negative. For example, entries
		// (attribute 1, tribe 0, value 5) and (attribute 0, tribe 3, value 8), queried with values
		// 1 and 3, return 8.
		int _ret = 0;
		bool _judge = false;
		for (int i = 0; i < this.m_artifactTargetGuardList.Count; i++) {
			_judge = false;
			if (_attribute != monsterMasterData.MONSTER_ATTRIBUTE.NONE) {
				if (this.m_artifactTargetGuardList [i].attribute == (int)_attribute) {
					_judge = true;
				}
			}
			if (_tribe != monsterMasterData.MONSTER_TRIBE.NONE) {
				if (this.m_artifactTargetGuardList [i].tribe == (int)_tribe) {
					_judge = true;
				}
			}
			if (_judge == true) {
				if (_ret < this.m_artifactTargetGuardList [i].value) {
					_ret = this.m_artifactTargetGuardList [i].value;
				}
			}
		}
		return _ret;
	}
	// 味方のみに掛かるダメージ軽減ファクターが存在するかチェック.
	public bool checkArtifactTargetGuard(monsterMasterData.MONSTER_ATTRIBUTE _attribute, monsterMasterData.MONSTER_TRIBE _tribe) {
		// Uses the same matching as getArtifactTargetGuardValue but returns at the first match
		// whatever its value, so it can return true while the value lookup returns 0.
		for (int i = 0; i < this.m_artifactTargetGuardList.Count; i++) {
			if (_attribute != monsterMasterData.MONSTER_ATTRIBUTE.NONE) {
				if (this.m_artifactTargetGuardList[i].attribute == (int)_attribute) {
					return true;
				}
			}
			if (_tribe != monsterMasterData.MONSTER_TRIBE.NONE) {
				if (this.m_artifactTargetGuardList[i].tribe == (int)_tribe) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// No method in this class reads or writes these fields after the constructor resets them.
	/// </summary>
	public int	artifactSameComboFirstId;
	public bool artifactSameComboFirstInvocation;
	public int artifactSameComboFirstLv;
	public bool artifactSameComboFirstJudge;
	public bool artifactAbilityWeakInvalid;
	public int artifactAbilityWeakResistPoint;
	public int artifactWeakAttributeResistPoint;
	public int	artifactRockReduceNum;

}
