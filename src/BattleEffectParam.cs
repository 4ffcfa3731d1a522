/*
 * Holds per-effect attack settings edited in the inspector and exposes them read-only: sound
 * effect ids for regular and last hits, wait and interval times, and two flags. It contains no
 * logic of its own. With the defaults, the start wait and both attack intervals are all 0.35.
 */
using UnityEngine;

public class BattleEffectParam : MonoBehaviour
{
    [SerializeField]
    [Header("攻撃SE設定")]
    private int m_atkSpecialSeId;

    [SerializeField]
    private int m_lastAtkSpecialSeId;

    //----------------------------------------
    //攻撃する間隔
    //----------------------------------------
    [SerializeField]
    float m_startWait = 0.35f;

    [SerializeField]
    float m_attackInterval = 0.35f;

    [SerializeField]
    float m_attackLastInterval = 0.35f;

    [SerializeField]
    bool m_isLastEffect = true;

	[SerializeField]
	bool m_isSlashEffect = true;

    [SerializeField, Header("攻撃エフェクトからダメージ表示までの時間")]
    float m_damageWait = 0.05f;

    /// <summary>
    /// This is the last-hit counterpart of m_damageWait, and its default of 1.8 is far longer than
    /// that field's 0.05.
    /// </summary>
    [SerializeField]
    float m_lastDamageWait = 1.8f;


public float StartWait { get { return m_startWait; } }
    public float AttackInterval { get { return m_attackInterval; } }
    public float AttackLastInterval { get { return m_attackLastInterval; } }
    public float DamageWait { get { return m_damageWait; } }
    public float LastDamageWait { get { return m_lastDamageWait; } }
    public bool IsLastEffect { get { return m_isLastEffect; } }
	
	public bool IsSlashEffect { get { return m_isSlashEffect; } }

    public int AtkSpecialSeId { get { return m_atkSpecialSeId; } }
    public int LastAtkSpecialSeId { get { return m_lastAtkSpecialSeId; } }

}
