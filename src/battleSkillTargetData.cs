/*
 * Holds the state for playing an action-skill target effect: a three-stage sequence value, a wait
 * time and the index of the target unit. The empty constructor leaves all three at their defaults.
 */
using UnityEngine;


public class battleSkillTargetData
{
	public _SEQ_ACTION_SKILL_TARGET_EFFECT		mSeqActionSkillTargetEffect;
	public float								m_fActionSkillTargetEffectWait;	// アクションスキルの演出待ち時間（バトル開始直後で誘発する演出と敵の攻撃演出が同時に再生されないようにするためのもの）
	public int									m_actionSkillEffectTargetUnit;	// 誘発した時の盤座標表示対象相手の番号

	// コンストラクタ
	public battleSkillTargetData()
	{
	}

	public enum _SEQ_ACTION_SKILL_TARGET_EFFECT
	{
		_SEQ_ACTION_SKILL_TARGET_EFFECT_INIT,					// アクション発動エフェクト初期化
		_SEQ_ACTION_SKILL_TARGET_EFFECT,						// アクション発動エフェクト
		_SEQ_ACTION_SKILL_TARGET_EFFECT_END,					// アクション発動エフェクト終了
	}
}
