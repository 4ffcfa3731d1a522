using UnityEngine;

// アビリティの種類と発動条件（AbilityTable.AbilityData の Type / ConditionType の値）
public class AbilityManager
{
	// アビリティの種類
	public enum ABILITY_TYPE
	{
		ALWAYS_ACTION,		// 常時発動
		RENKEI,				// 連携（属性かタイプが一致すれば発動）
		YOIN,				// 余韻（アリーナでのみ発動）
	}

	// アビリティの発動条件
	public enum ABILITY_CONDITION_TYPE
	{
		ALWAYS,				// 全てのパラメーターに効く
	}
}
