/*
 * Stores an inspector-set placement type and a 2D offset for a battle effect.
 */
using UnityEngine;

public class BattleEffectPosition : MonoBehaviour
{
    
    /// <summary>
    /// The values start at 1, so a stored 0 matches no member.
    /// </summary>
    public enum POSITION_TYPE {
         _CENTER        = 0x1   //中央
        ,_PLAYER_CENTER = 0x2   //自分表示の中央
        ,_ENEMY_CENTER  = 0x3   //相手表示の中央
    }

    [SerializeField]
    private Vector2 m_adjustPos;

    [SerializeField]
    private POSITION_TYPE m_positionType = POSITION_TYPE._CENTER;

    public  Vector2     AdjustPos       { get { return this.m_adjustPos; } }
    public  POSITION_TYPE   PositionType    { get { return this.m_positionType; } }
}
