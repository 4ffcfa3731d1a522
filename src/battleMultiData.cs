/*
 * Holds multiplayer battle state as public fields. These include the host, guest-payment, offline
 * and disconnect flags, user and turn ids, a random seed, a selection-history step count, the
 * selected piece position, and two lists: member info and piece-selection history. After
 * construction every field is zero, false or empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class battleMultiData
{
    public enum MULTI_ACTION_STATE
    {
        MULTI_ACTION_STATE_PIECE_SELECT,
        MULTI_ACTION_STATE_PIECE_CANCEL,
        MULTI_ACTION_STATE_PIECE_DROP,
        MULTI_ACTION_STATE_ENEMY_TARGET,
        MULTI_ACTION_STATE_END,
    }
    public struct MULTI_MEMBER_INFO
    {
        public int id;
        public bool connect;
        public int defaultTurn;
    };
    /// <summary>
    /// One recorded piece action: its action state, the integer pieceX and pieceY, and a float
    /// position.
    /// </summary>
    public struct MULTI_SELECT_HISTORY
    {
        public MULTI_ACTION_STATE state;
        public int pieceX;
        public int pieceY;
        public float piecePositionX;
        public float piecePositionY;

    };

    public bool multiHost;  // MULTI_HOST
    public bool multiGuestCostPayment;
    public bool multiOffLineMode;
    public bool disconnect;
    /// <summary>
    /// Kept apart from the member ids because several players can share the same id.
    /// </summary>
    public int multiUserId; // MULTI_USER_ID   v4からマルチで複数人が同じIDになることがあるので
                            // 入れ替わりがあるキャラと判別するため新規にデータを持つ。
    public int multiHostUserId;// disconnect=ホストだけになった際にサーバーから再設定を行っているためサーバークラスにデータを持っていく

    public int multiRandSeed;
    public int multiTurnUserId; // MULTI_TURN_USER_ID
    public int multiTurnOrder;  // MULTI_TURN_ORDER
    public int multiSelectHistoryStep;

    public float selectPiecePositionX;
    public float selectPiecePositionY;

    /// <summary>
    /// Both lists hold structs, so reading an element gives a copy. To change an entry, assign a
    /// modified struct back to its index.
    /// </summary>
    public List<MULTI_MEMBER_INFO> multiMemberInfoList = new List<MULTI_MEMBER_INFO>();
    public List<MULTI_SELECT_HISTORY> multiSelectHistoryList = new List<MULTI_SELECT_HISTORY>();

    public Vector2 piecePosition;

    public battleMultiData()
    {
        multiHost = false;
        multiGuestCostPayment = false;
        multiOffLineMode = false;
        disconnect = false;
        multiUserId = 0;
        multiRandSeed = 0;
        multiTurnUserId = 0;
        multiTurnOrder = 0;
        multiSelectHistoryStep = 0;
        selectPiecePositionX = 0;
        selectPiecePositionY = 0;
        multiMemberInfoList.Clear();
        multiSelectHistoryList.Clear();
        // new Vector2() gives (0, 0).
        piecePosition = new Vector2();
    }

}
