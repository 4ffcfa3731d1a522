/*
 * Holds the short string keys under which multiplayer game messages store their fields. The class
 * is constants only, with no behavior, so a key's meaning comes from whichever code reads or
 * writes that field.
 */
using UnityEngine;

public class GameKey
{
    public const string EMOTION = "e";              // エモーション
    public const string TURN_OK = "i";              // ターン完了
    public const string GAME_PIECE_DATA_ID = "g";   // ゲームのピースIDを配列　ID = 座標
    /// <summary>
    /// Shares only a prefix with HIST_STATE ("s"), so the two keys are distinct.
    /// </summary>
    public const string GAME_SKIP = "sk";           // スキップするか否か
    public const string MY_STATE = "m";
    public const string NEXT_UESR_ID = "n";         //　次のユーザーID
    public const string NEXT_TURN_SEED = "t";       //　次のターンのシード
    public const string EXIST_LIST = "l";           //　自分の持っているリスト
    public const string HOST_ERROR = "h";           // ホストエラー起因
    public const string ERROR_MSG = "em";           //　エラーメッセージ
    public const string ERROR_CODE = "ec";          // エラーコード
    public const string CONTINUE = "c";             //　コンティニュー判定
    public const string GAME_OVER_RETIRE = "o";     // GameOver時の退出情報
    public const string CONTINUE_AFTER_RETRY = "a"; // 同じメンバーで再戦
    /// <summary>
    /// Differs from NEXT_TURN_SEED ("t") only by letter case, so any lookup by these keys must stay
    /// case-sensitive or the two fields would collide.
    /// </summary>
    public const string TURN_COUNT = "T";           // ターンカウント
    /// <summary>
    /// Differs only by case from TURN_OK ("i"), so case-sensitivity matters here as well.
    /// </summary>
    public const string  DATA_INDEX = "I";           // データ送ったときのインデックス
    public const string GUEST_MIN_INDEX = "G";      // ゲスト最小インデックス
    public const string HOST_INDEX = "HI";          // ホストインデックス
    public const string DATA_INDEX_NAME = "D";          // ネーム送ったときのインデックス

    public const string HIST_STATE = "s";        //  ゲーム状態
    public const string PIECE_X = "x";
    public const string PIECE_Y = "y";
    /// <summary>
    /// The upper-case position keys pair with the lower-case PIECE_X and PIECE_Y, so each pair
    /// differs only by case.
    /// </summary>
    public const string PIECE_POSITION_X = "X";
    public const string PIECE_POSITION_Y = "Y";
}
