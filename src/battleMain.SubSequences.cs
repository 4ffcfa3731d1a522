/*
 * Declares the step enumerations for battleMain's battle sub-sequences, plus a small struct that
 * pairs a piece cell with a monster attribute. The sub-sequences cover enemy turns and attacks,
 * counter and final-action modes, game end, guest solo mode, floor changes, puzzle play, auto
 * play, piece drops, piece selection and tutorials. Each enum lists its steps in declaration
 * order, and many steps come as an _INIT member followed by a member with the same stem. Only a
 * few members are given explicit values, so the rest count up by position from zero, or from the
 * explicit value before them.
 */
using UnityEngine;






public partial class battleMain : MonoBehaviour
{
    /// <summary>
    /// Steps of one enemy action turn, numbered 0 to 31 by position. For example,
    /// _SUB_SEQ_ENEMY_ACT_ACTION is 6 and _SUB_SEQ_ENEMY_ACT_END is 31. Inserting a member anywhere
    /// shifts the value of every member after it, so any code that compares or stores these as
    /// integers would see different numbers.
    /// </summary>
    public enum _SUB_SEQ_ENEMY_ACT
    {
        _SUB_SEQ_ENEMY_ACT_INIT, // 行動するエネミーの検索
        _SUB_SEQ_ENEMY_ACT_CHECK, // スキル発動条件のチェック
        _SUB_SEQ_ENEMY_ACT_SKILL_NAME_INIT, // スキル名表示開始
        _SUB_SEQ_ENEMY_ACT_SKILL_NAME, // スキル名表示時間経過待ち
        _SUB_SEQ_ENEMY_ACT_SKILL_START_INIT, // スキル開始
        _SUB_SEQ_ENEMY_ACT_SKILL_START, // スキル開始アニメ待ち
        _SUB_SEQ_ENEMY_ACT_ACTION, // スキル発動設定
        _SUB_SEQ_ENEMY_ACT_ATTACK_INIT, // 攻撃開始
        _SUB_SEQ_ENEMY_ACT_ATTACK, // 攻撃中
        _SUB_SEQ_ENEMY_ACT_PIECE_CHANGE_INIT, // ピース変な
        _SUB_SEQ_ENEMY_ACT_PIECE_CHANGE, // 演出開始
        _SUB_SEQ_ENEMY_ACT_PIECE_CHANGE_END, // 演出終了
        /// <summary>
        /// The two tutorial condition displays and the gimmick help each have an _INIT member
        /// followed by an unlabeled member with the same stem.
        /// </summary>
        _SUB_SEQ_ENEMY_ACT_TUTORIAL_PIECE_CONDITION1_INIT, // チュートリアル状態異常付与1表示
        _SUB_SEQ_ENEMY_ACT_TUTORIAL_PIECE_CONDITION1,
        _SUB_SEQ_ENEMY_ACT_TUTORIAL_PIECE_CONDITION2_INIT, // チュートリアル状態異常付与2表示
        _SUB_SEQ_ENEMY_ACT_TUTORIAL_PIECE_CONDITION2,
        _SUB_SEQ_ENEMY_ACT_TUTORIAL_GIMMICK_HELP_INIT, // チュートリアルギミックヘルプ表示
        _SUB_SEQ_ENEMY_ACT_TUTORIAL_GIMMICK_HELP,
        /// <summary>
        /// DESTRUCT, CALL_END, TRANSFORM and WEATHER sit between the tutorial steps and the cut-in
        /// steps, so their values (18 to 21) come after every tutorial step.
        /// </summary>
        _SUB_SEQ_ENEMY_ACT_DESTRUCT, //残りHPを破棄する条件を満たしているかデータを壊す
        _SUB_SEQ_ENEMY_ACT_CALL_END, // 追加.エネミー召喚によるメンバー空き更新
        _SUB_SEQ_ENEMY_ACT_TRANSFORM, // 追加.エネミー変身による情報更新
        _SUB_SEQ_ENEMY_ACT_WEATHER, // 飛ラヌのマップ変化
        _SUB_SEQ_ENEMY_ACT_CUTIN_INIT, // カットイン表示
        _SUB_SEQ_ENEMY_ACT_CUTIN,
        _SUB_SEQ_ENEMY_ACT_END_WAIT, // (仕様が良くわからないがウェイトしてる)
        _SUB_SEQ_ENEMY_ACT_END_CHECK, // this enemy action process
        /// <summary>
        /// The enemy damage check and the trap and damage pairs follow END_CHECK, so they take
        /// values 26 to 30, just before _SUB_SEQ_ENEMY_ACT_END.
        /// </summary>
        _SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE_CHECK, // 敵のダメージチェック(5ターン目)
        _SUB_SEQ_ENEMY_ACT_ENEMY_TRAP_INIT,
        _SUB_SEQ_ENEMY_ACT_ENEMY_TRAP,
        _SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE_INIT,
        _SUB_SEQ_ENEMY_ACT_ENEMY_DAMAGE,
        _SUB_SEQ_ENEMY_ACT_END, // 行動を終えたのでブレイク状態を解除するか？(defeatNumとblakeStatus(reactionStatus)の今後の流れを操作しているらしい)
    };

    /// <summary>
    /// Steps of a single enemy attack, numbered 0 to 14. They run from INIT through effect loading,
    /// moving, target checks, damage, moving back and waiting on the animation, ending at
    /// _SUB_SEQ_ENEMY_ATTACK_END.
    /// </summary>
    public enum _SUB_SEQ_ENEMY_ATTACK
    {
        _SUB_SEQ_ENEMY_ATTACK_INIT, // 攻撃開始
        _SUB_SEQ_ENEMY_ATTACK_EFFECT_LOAD_INIT, // 既存エフェクト片付け〜UI隠し
        _SUB_SEQ_ENEMY_ATTACK_EFFECT_LOAD, // エフェクトロード
        _SUB_SEQ_ENEMY_ATTACK_EFFECT_INIT, // 攻撃エフェクト待ち
        _SUB_SEQ_ENEMY_ATTACK_EFFECT, // 攻撃エフェクト
        _SUB_SEQ_ENEMY_ATTACK_MOVE_INIT, // キャラクタ移動
        _SUB_SEQ_ENEMY_ATTACK_MOVE,
        _SUB_SEQ_ENEMY_ATTACK_CHECK, // スキル発動する対象チェック
        /// <summary>
        /// PLAYER and PARTY are separate members right after CHECK, with values 8 and 9.
        /// </summary>
        _SUB_SEQ_ENEMY_ATTACK_PLAYER, // プレイヤーに対する処理
        _SUB_SEQ_ENEMY_ATTACK_PARTY, // パーティに対する処理
        _SUB_SEQ_ENEMY_ATTACK, // 攻撃ダメージ〜HPゲージ減り待ち
        _SUB_SEQ_ENEMY_ATTACK_BACK_INIT, // 移動
        _SUB_SEQ_ENEMY_ATTACK_BACK,
        _SUB_SEQ_ENEMY_ATTACK_ANIMATION_WAIT, // 攻撃アニメ処理待ち
        _SUB_SEQ_ENEMY_ATTACK_END, // 攻撃終わり
    };

    /// <summary>
    /// Four steps, valued INIT = 0, CHECK = 1, MAIN = 2 and END = 3. This is the same shape as
    /// _SUB_SEQ_ENEMY_FINAL_ACTION, but the two are distinct types and cannot be mixed without a
    /// cast.
    /// </summary>
    public enum _SUB_SEQ_ENEMY_COUNTER // がんばりカウンターモードシーケンス
    {
        _SUB_SEQ_ENEMY_COUNTER_INIT, // がんばりカウンターモード初期化
        _SUB_SEQ_ENEMY_COUNTER_CHECK, // がんばりカウンターモード実施チェック
        _SUB_SEQ_ENEMY_COUNTER_MAIN, // がんばりカウンターモード実施
        _SUB_SEQ_ENEMY_COUNTER_END, // がんばりカウンターモード終了
    };

    /// <summary>
    /// Mirrors _SUB_SEQ_ENEMY_COUNTER one for one, with INIT at 0 through END at 3.
    /// </summary>
    public enum _SUB_SEQ_ENEMY_FINAL_ACTION // いっせいこうげきモードシーケンス
    {
        _SUB_SEQ_ENEMY_FINAL_ACTION_INIT, // いっせいこうげきモード初期化
        _SUB_SEQ_ENEMY_FINAL_ACTION_CHECK, // いっせいこうげきモード実施チェック
        _SUB_SEQ_ENEMY_FINAL_ACTION_MAIN, // いっせいこうげきモード実施
        _SUB_SEQ_ENEMY_FINAL_ACTION_END, // いっせいこうげきモード終了
    };

    /// <summary>
    /// Steps of the game-end flow. They cover retiring, the clear display, result connection with
    /// retry and wait steps, story fades, scores, tips, drops, saving stage info and the final
    /// _GAME_END.
    /// </summary>
    public enum _SUB_SEQ_GAME_END
    {
        /// <summary>
        /// _NONE is set to -1 so that _RETIRE takes 0 and the later steps count up from there.
        /// Because of this, a field left at default(_SUB_SEQ_GAME_END) holds _RETIRE, not _NONE.
        /// Any variable meant to start with no step must be assigned _NONE explicitly.
        /// </summary>
        _NONE = -1,
        _RETIRE,                       // リタイアボタン処理
        _RETIRE_LOBI_STOP_INIT,
        _RETIRE_LOBI_STOP,
        _GAME_CLEAR_INIT,              // ゲームクリア初期表示                               // 新規追加 ゲームクリア演出
        _GAME_CLEAR_EFFECT_WAIT,       // ゲームクリア演出ロード待ち
        _GAME_CLEAR_EFFECT_LOAD,       // ゲームクリア演出
        _GAME_CLEAR,                   // ゲームクリア時待ち処理              // 新規追加 結果演出
        /// <summary>
        /// The result connection has four members: INIT, the connection itself, RETRY and WAIT,
        /// with values 7 to 10.
        /// </summary>
        _GAME_RESULT_CONNECT_INIT,     // ゲーム終了前通信処理
        _GAME_RESULT_CONNECT,
        _GAME_RESULT_CONNECT_RETRY,
        _GAME_RESULT_CONNECT_WAIT,
        _GAME_RESULT_STORY_FADEOUT_INIT, // ストーリーイベントなどの準備
        _GAME_RESULT_STORY_FADEOUT,
        _GAME_RESULT_STORY_FADEIN_INIT, // ストーリーイベント開始前処理
        _GAME_RESULT_STORY_FADEIN, // フェードインの時間待ち
        _GAME_RESULT_STORY_INIT,
        _GAME_RESULT_STORY,
        _GAME_RESULT_MULTI_CONNECT_STAND_BY,
        _GAME_RESULT_COLLABO_SCORE_INIT,
        _GAME_RESULT_COLLABO_SCORE,
        /// <summary>
        /// The score and tips steps run from 19 to 26. The drop and stage-info steps after them
        /// take 27 to 29, and _GAME_END is 30.
        /// </summary>
        _GAME_RESULT_SCORE_INIT,                // クリアタイム算出および筐体へ結果を渡す処理
        _GAME_RESULT_SCORE_TOTAL_SCORE,
        _GAME_RESULT_MONSTER_EVOLVE,
        _GAME_RESULT_TIPS_INIT,
        _GAME_RESULT_TIPS,
        _GAME_RESULT_ALL_TIPS_INIT,
        _GAME_RESULT_ALL_TIPS,
        _GAME_RESULT_SCORE_DROP_INIT,           // クリアタイ算出のなかにあった装備取得処理
        _GAME_RESULT_SCORE_DROP,                //クリアタイ算出の中にあった装備取得処理~後片付け
        _GAME_RESULT_STAGE_SAVE_INFO,//  クリアタイム算出の中にあった処理から移植した初クリアのステージ情報保存処理
        _GAME_END,                     // ゲーム終了時に画面真っ暗から戻る処理
    };

    /// <summary>
    /// Unlike _SUB_SEQ_GAME_END, the "nothing" member _SEQ_NONE here is 0, so a zero-initialized
    /// field of this type already reads as _SEQ_NONE.
    /// </summary>
    public enum _SUB_SEQ_MULTI_GUEST_SINGLE_MODE
    {
        _SEQ_NONE,
        _SEQ_SINGLE_MODE_INIT,
        /// <summary>
        /// The three payment-life members (CHECK, WAIT, END) are consecutive, with values 2 to 4.
        /// </summary>
        _SEQ_CHECK_PAYMENT_LIFE,
        _SEQ_CHECK_PAYMENT_LIFE_WAIT,
        _SEQ_CHECK_PAYMENT_LIFE_END,
        _SEQ_SINGLE_MODE_FINISH, //ソロモード終了
        _SEQ_GOTO_SIGNLE_MODE,   //ソロモードへ
        _SEQ_SINGLE_MODE_END, //[アリジゴク]ソロモードへ
    }

    /// <summary>
    /// Steps for moving to the next floor, numbered 0 to 42. After the move, alert, effect and stop
    /// steps come optional cut-in, notice, boss-alert and relocation steps, then the enemy
    /// appearance, mission, extra and event-item steps, ending at _SUB_SEQ_NEXT_FLOOR_END.
    /// </summary>
    public enum _SUB_SEQ_NEXT_FLOOR
    {
        _SUB_SEQ_NEXT_FLOOR_INIT, // 行く先のチェック
        _SUB_SEQ_NEXT_FLOOR_SETTING, // 行く先の任務情報・エネミー配置設定
        _SUB_SEQ_NEXT_FLOOR_MAP_MOVE_INIT, // マップスクロールの開始
        _SUB_SEQ_NEXT_FLOOR_MAP_MOVE,
        _SUB_SEQ_NEXT_FLOOR_MAP_ENCOUNT_ALERT_INIT, // 「索敵が発動しました」表示開始
        _SUB_SEQ_NEXT_FLOOR_MAP_ENCOUNT_ALERT, // 「索敵が発動しました」表示中
        _SUB_SEQ_NEXT_FLOOR_MAP_ENCOUNT_EFFECT_INIT, // 索敵演出開始
        _SUB_SEQ_NEXT_FLOOR_MAP_ENCOUNT_EFFECT, // 索敵演出実行中
        _SUB_SEQ_NEXT_FLOOR_MAP_MOVE_STOP, // 空間・時間の歪み共通解放処理
        /// <summary>
        /// ROCK_REDUCE_CHECK and NEXT_SEQ_CHECK come right after MAP_MOVE_STOP and before
        /// MAP_MOVE_STOP_WAIT, so their values are 9 and 10.
        /// </summary>
        _SUB_SEQ_NEXT_FLOOR_MAP_MOVE_STOP_ROCK_REDUCE_CHECK, // 時間の歪み解除時の紅結晶減少判定
        _SUB_SEQ_NEXT_FLOOR_MAP_MOVE_STOP_NEXT_SEQ_CHECK, // 進入したダンジョンが分岐先の場合は、歪み演出を省略する
        _SUB_SEQ_NEXT_FLOOR_MAP_MOVE_STOP_WAIT, // 空間・時間の歪み演出待ち
        _SUB_SEQ_NEXT_FLOOR_BROTHER_CUTIN_INIT, // 部屋に兄弟との戦闘演出開始
        _SUB_SEQ_NEXT_FLOOR_BROTHER_CUTIN,
        _SUB_SEQ_NEXT_FLOOR_BROTHER_EFFECT_INIT,
        _SUB_SEQ_NEXT_FLOOR_BROTHER_EFFECT,
        _SUB_SEQ_NEXT_FLOOR_BROTHER_CUTIN_END_INIT,
        _SUB_SEQ_NEXT_FLOOR_BROTHER_CUTIN_END,
        _SUB_SEQ_NEXT_FLOOR_ARTIFACT_CUTIN_INIT,
        _SUB_SEQ_NEXT_FLOOR_ARTIFACT_CUTIN,
        _SUB_SEQ_NEXT_FLOOR_WEAPON_START_INIT, // 武器ギミック開始カットイン
        _SUB_SEQ_NEXT_FLOOR_WEAPON_START,
        _SUB_SEQ_NEXT_FLOOR_MAP_AROUSAL_NOTICE_INIT, // 覚醒素材お知らせタグ開始
        _SUB_SEQ_NEXT_FLOOR_MAP_AROUSAL_NOTICE,
        /// <summary>
        /// The boss alert uses seven members, from LOAD_INIT (24) to END (30), including an enemy
        /// stand-by step between START and the alert itself.
        /// </summary>
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT_LOAD_INIT, // ボス警告演出開始
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT_LOAD,
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT_INIT,
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT_START,
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT_ENEMY_STANBY,
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT, // ボス警告演出実行中
        _SUB_SEQ_NEXT_FLOOR_BOSS_ALERT_END, // ボス警告演出終了
        _SUB_SEQ_NEXT_FLOOR_BOARD_RELOCATION_INIT, // 任務ピースセンタリング
        _SUB_SEQ_NEXT_FLOOR_BOARD_RELOCATION,
        _SUB_SEQ_NEXT_FLOOR_ENEMY_APPEARANCE_INIT, // エネミー出現演出開始
        _SUB_SEQ_NEXT_FLOOR_ENEMY_APPEARANCE,
        _SUB_SEQ_NEXT_FLOOR_MISSION_START, // バトル開始前の任務説明表示中
        _SUB_SEQ_NEXT_FLOOR_EXTRA_EPISODE, // イベント処理
        _SUB_SEQ_NEXT_FLOOR_EXTRA_DEBUFF, // ペナルティ赤結晶処理
        _SUB_SEQ_NEXT_FLOOR_EVENT_ITEM_USE_INIT, // イベント条件付きステージアイテムの使用・保持可能
        _SUB_SEQ_NEXT_FLOOR_EVENT_ITEM_USE,
        _SUB_SEQ_NEXT_FLOOR_CLEAR_MOVE_INIT, // チュートリアルステージ専用(ピラのまで廊下を進まない処理)
        _SUB_SEQ_NEXT_FLOOR_CLEAR_MOVE,
        _SUB_SEQ_NEXT_FLOOR_END, // 次の部屋に行く
    };

    /// <summary>
    /// Steps of one puzzle play turn, numbered 0 to 37, from _SUB_SEQ_PLAY_PUZZLE_INIT to
    /// _SUB_SEQ_PLAY_PUZZLE_END. A few members use the _SUB_SEQ_PLAY_ prefix without PUZZLE (the
    /// weapon, floor-board and ability starts), but they belong to this same enum.
    /// </summary>
    public enum _SUB_SEQ_PLAY_PUZZLE
    {
        _SUB_SEQ_PLAY_PUZZLE_INIT, // 変数初期化 対象に発動する効果の一時保存場所の初期化なので、おそらくコピー後&非有効想定
        _SUB_SEQ_PLAY_PUZZLE_LIMIT_TURN, // 制限ターンの再計算
        _SUB_SEQ_PLAY_PUZZLE_BREAK_MODE_START, // 崩し確定準備の開始
        _SUB_SEQ_PLAY_WEAPON_PUZZLE_START, // 武器ギミック開始カットイン
        _SUB_SEQ_PLAY_FLOOR_BOARD_GIMMICK, // 床ピースギミック処理 おそらくコピー&非有効想定
        _SUB_SEQ_PLAY_ABILITY_PUZZLE_START, // 守護石能力変化開始の我ピース盤処理
        _SUB_SEQ_PLAY_PUZZLE_SELECT, // ピースを選択した時のアクション(選択的な操作のコマンドＩＤかキーサウンドの設定)
        _SUB_SEQ_PLAY_PUZZLE_SILENCE_CHECK, // 沈黙効果のチュートリアル(非同期処理を待つので受信のため)
        _SUB_SEQ_PLAY_PUZZLE_SKILL_CHANGE_COLOR, // 守護石石追加データセットチュートリアル
        _SUB_SEQ_PLAY_PUZZLE_TUTORIAL_TRANS, // 転生チュートリアル
        _SUB_SEQ_PLAY_PUZZLE_SKILL_CHECK, // 剣召喚開始までの処理
        _SUB_SEQ_PLAY_PUZZLE_DELETE_CHECK, // 揃ったかの認識、ブレイクチャンスアイコン、連結演出消し
        _SUB_SEQ_PLAY_PUZZLE_MAX_COMBO_IN, // 最大コンボ演出開始
        _SUB_SEQ_PLAY_PUZZLE_DELETE, // ブレイクチャンス演出中〜
        _SUB_SEQ_PLAY_PUZZLE_DELETE_ANIME_END_CHECK, // ブレイクチャンス演出が終わったかどうか
        _SUB_SEQ_PLAY_PUZZLE_DROP_INIT, // 移動前ピースの消去演出開始(ブレイクペナルティ?)
        _SUB_SEQ_PLAY_PUZZLE_DROP, // 移動前ピース消去(3コンボ目以降)
        _SUB_SEQ_PLAY_PUZZLE_DROP_CHECK, // 移動前ピースの消去演出終わり待ち
        _SUB_SEQ_PLAY_PUZZLE_DECISION, // 移動キャンセル系の移動に関連する判定および変更
        _SUB_SEQ_PLAY_PUZZLE_RETRY, // ブレイクアニメの再生をピースドロップの直後に
        _SUB_SEQ_PLAY_PUZZLE_HEAL_BOARD_RECOVER, // 治癒ピース盤エフェクト起動&ブレイクチャンスアイコン非表示
        _SUB_SEQ_PLAY_PUZZLE_CHECK_NO_PIECE_SKILL, // スキル発動に必要なピースの数の判定
        _SUB_SEQ_PLAY_PUZZLE_CHECK_NO_PIECE_SKILL_WAIT, // スキル発動に必要なピースの数の判定で不足していた場合に赤くするエフェクト待ち
        _SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS_INIT, // -ボーナス値から出るまでの初期化(いろいろ状態次第で変化する処理の後)
        _SUB_SEQ_PLAY_PUZZLE_ABILITY_COMBO_PLUS, // 守護石ボーナス
        _SUB_SEQ_PLAY_PUZZLE_FLOOR_BOARD_GIMMICK_WIND_STORM, // 風嵐ピース盤
        _SUB_SEQ_PLAY_PUZZLE_WEAPON, // 武器ギミック開始カットイン〜武器ギミックの変化を絵に挿入〜武器ギミックの変化をやめる
        _SUB_SEQ_PLAY_PUZZLE_ENEMY_BREAK_SKILL, // 敵のブレイク発動スキル(属性召喚で属性取得中)
        _SUB_SEQ_PLAY_PUZZLE_SELECT_END_ABILITY_INIT, // ピース盤終了時に読む何か準備
        _SUB_SEQ_PLAY_PUZZLE_SELECT_END_ABILITY, // ピース盤終了時に読む何か
        _SUB_SEQ_PLAY_PUZZLE_SELECT_END_WEATHER_SNOW, // 雪降る演出
        /// <summary>
        /// The combo evaluation steps take values 30 to 34, and the end check and end steps take 35
        /// and 37.
        /// </summary>
        _SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_INIT, // コンボ評価開始
        _SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION, // コンボ評価演出
        _SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_ADD_POINT, // コモンズ加算
        _SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_END, // コンボ評価後処理
        _SUB_SEQ_PLAY_PUZZLE_COMBO_EVALUTION_TUTORIAL, //コンボ評価チュートリアル
        _SUB_SEQ_PLAY_PUZZLE_END_CHECK, // 攻撃開始待ち
        _SUB_SEQ_PLAY_PUZZLE_END, // 終う
    };

    // オート時のシーケンス
    public enum _SUB_SEQ_PUZZLE_AUTO
    {
        /// <summary>
        /// Eleven auto-play steps, valued 0 to 10. The two tutorial wait members sit between
        /// DROP_WAIT and _SUB_SEQ_PUZZLE_AUTO_END.
        /// </summary>
        _SUB_SEQ_PUZZLE_AUTO_INIT, // 初期化
        _SUB_SEQ_PUZZLE_AUTO_START_WAIT, // バトル開始待ち
        _SUB_SEQ_PUZZLE_AUTO_SELECT_TUTORIAL,
        _SUB_SEQ_PUZZLE_AUTO_SELECT, // 最適解探索・移動ルート計算
        _SUB_SEQ_PUZZLE_AUTO_SELECT_WAIT, // 計算準備待ち
        _SUB_SEQ_PUZZLE_AUTO_MOVE, // 移動処理
        _SUB_SEQ_PUZZLE_AUTO_DROP, // 操作終了の待ちに入る
        _SUB_SEQ_PUZZLE_AUTO_DROP_WAIT, // オート操作秒数の処理?
        _SUB_SEQ_PUZZLE_AUTO_TUTORIAL_MATCH_WAIT,
        _SUB_SEQ_PUZZLE_AUTO_TUTORIAL_END_WAIT,
        _SUB_SEQ_PUZZLE_AUTO_END, // 操作終了
    }

    /// <summary>
    /// Four drop steps, valued INIT = 0, FALL_INIT = 1, FALL = 2 and END = 3.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_DROP
    {
        _SUB_SEQ_PUZZLE_DROP_INIT, // 初期化
        _SUB_SEQ_PUZZLE_DROP_FALL_INIT, // 振る舞いの計算(同じIDの退避&発動効果の退避)
        _SUB_SEQ_PUZZLE_DROP_FALL, // ピース移動演出
        _SUB_SEQ_PUZZLE_DROP_END, // ピース移動終了
    }

    /// <summary>
    /// Piece-selection steps, valued by position rather than by the digits in their names. The
    /// tutorial members 1, 2, 4, 5 and 6 take values 1 to 5. _SUB_SEQ_PUZZLE_TUTORIAL3 is declared
    /// after the PVP stand-by step, so it is 13, and _SUB_SEQ_PUZZLE_SELECT_END is 15.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_SELECT
    {
        _SUB_SEQ_PUZZLE_SELECT_INIT, // パズル有効化
        _SUB_SEQ_PUZZLE_TUTORIAL1, // 剣＆詠唱ゲージチュートリアル
        _SUB_SEQ_PUZZLE_TUTORIAL2, // 剣発動チュートリアル
        _SUB_SEQ_PUZZLE_TUTORIAL4, // 剣, 守護, 詠唱値の説明
        _SUB_SEQ_PUZZLE_TUTORIAL5, // オート発動チュートリアル
        _SUB_SEQ_PUZZLE_TUTORIAL6, // 自身の就く6,7ランク赤画像
        _SUB_SEQ_PUZZLE_TUTORIAL_TRANS_FORCE_SELECT, // 強制選択時-転生素材説明開始
        _SUB_SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR2_START, // 転生用素材説明
        _SUB_SEQ_PUZZLE_SELECT_SELECT, // ピース選択
        _SUB_SEQ_PUZZLE_SELECT_SELECT_TARGET, // 対象の復ピースへ移動
        _SUB_SEQ_PUZZLE_SELECT_AUTO, // オート移動処理
        _SUB_SEQ_PUZZLE_MULTI_STAND_BY, // 対人戦-ゲスト用処理待ち
        _SUB_SEQ_PUZZLE_PVP_STAND_BY, // PVP-アタック用処理待ち
        /// <summary>
        /// Although named 3, this member is placed after MULTI_STAND_BY (11) and PVP_STAND_BY (12),
        /// which gives it the value 13.
        /// </summary>
        _SUB_SEQ_PUZZLE_TUTORIAL3, // 剣発動オート部分チュートリアル
        _SUB_SEQ_PUZZLE_SELECT_END_WAIT, // 完了条件成立時√2秒待ち→対人戦はターン終了・カウント維持で終了条件成立の処理
        _SUB_SEQ_PUZZLE_SELECT_END,
    };

    /// <summary>
    /// Each of the numbered tutorial enums from here on starts at INIT = 0 and ends with an END
    /// member. Their steps sit in between, usually as an _INIT step followed by the step it sets
    /// up.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_TUTORIAL1 // 剣＆詠唱ゲージチュートリアルシーケンス
    {
        _SUB_SEQ_PUZZLE_TUTORIAL1_INIT, // 初期状態
        _SUB_SEQ_PUZZLE_TUTORIAL1_SKILL_TUTORIAL_INIT, // スキル名表示開始
        _SUB_SEQ_PUZZLE_TUTORIAL1_SKILL_TUTORIAL, // スキル名表示中
        _SUB_SEQ_PUZZLE_TUTORIAL1_END, // シーケンス終了
    };

    public enum _SUB_SEQ_PUZZLE_TUTORIAL2 // 剣発動チュートリアルシーケンス
    {
        _SUB_SEQ_PUZZLE_TUTORIAL2_INIT, // 初期状態
        _SUB_SEQ_PUZZLE_TUTORIAL2_ATTACK_BUTTON_TUTORIAL_INIT, // 剣発動チュートリアル表示開始中
        _SUB_SEQ_PUZZLE_TUTORIAL2_ATTACK_BUTTON_TUTORIAL, // 剣発動チュートリアル表示中
        _SUB_SEQ_PUZZLE_TUTORIAL2_END, // シーケンス終了
    };

    public enum _SUB_SEQ_PUZZLE_TUTORIAL3 // 剣発動オート部分チュートリアルシーケンス
    {
        _SUB_SEQ_PUZZLE_TUTORIAL3_INIT, // 初期状態
        _SUB_SEQ_PUZZLE_TUTORIAL3_SKILL_END_TUTORIAL_INIT, // 剣＋オート発動チュートリアル表示開始中
        _SUB_SEQ_PUZZLE_TUTORIAL3_SKILL_END_TUTORIAL, // 剣＋オート発動チュートリアル表示中
        _SUB_SEQ_PUZZLE_TUTORIAL3_AUTO_TUTORIAL_INIT, // オート発動チュートリアル表示開始中
        _SUB_SEQ_PUZZLE_TUTORIAL3_AUTO_TUTORIAL, // オート発動チュートリアル表示中
        _SUB_SEQ_PUZZLE_TUTORIAL3_END, // シーケンス終了
    };

    /// <summary>
    /// Has six members, INIT through END (0 to 5), made of two _INIT-and-step pairs for the skill
    /// info and skill info touch.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_TUTORIAL4 // 説明開始
    {
        _SUB_SEQ_PUZZLE_TUTORIAL4_INIT,
        _SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TUTORIAL_INIT,
        _SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TUTORIAL,
        _SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TOUCH_INIT,
        _SUB_SEQ_PUZZLE_TUTORIAL4_SKILL_INFO_TOUCH,
        _SUB_SEQ_PUZZLE_TUTORIAL4_END
    };

    /// <summary>
    /// Six members valued 0 to 5. The two auto-button pairs are told apart only by the 2 suffix on
    /// the second pair.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_TUTORIAL5 // オート発動チュートリアルシーケンス
    {
        _SUB_SEQ_PUZZLE_TUTORIAL5_INIT, // 初期状態
        _SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL_INIT, // オート発動チュートリアル表示開始中
        _SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL, // オート発動チュートリアル
        _SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL2_INIT, // オート発動チュートリアル表示開始中
        _SUB_SEQ_PUZZLE_TUTORIAL5_AUTO_BUTTON_TUTORIAL2, // オート発動チュートリアル
        _SUB_SEQ_PUZZLE_TUTORIAL5_END, // シーケンス終了

    };

    /// <summary>
    /// Its members carry no prefix (INIT, AUTO_BUTTON_TUTORIAL_INIT, and so on), so they must
    /// always be qualified with the enum name. INIT is 0 and END is 5.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_TUTORIAL_AUTO_OFF // オート解除チュートリアルシーケンス
    {
        INIT, // 初期状態
        AUTO_BUTTON_TUTORIAL_INIT, // オートON時-背景暗転・オートアイコン点滅・説明
        AUTO_BUTTON_TUTORIAL, // オートON時-タッチ待ち
        ATTACK_EREA_TUTORIAL_INIT, // オートOFF時-通常操作可能 伝える側(オートアイコン点滅無し・詠唱値白黒・説明)
        ATTACK_EREA_TUTORIAL, // オートOFF時-伝える側(オートアイコン点滅無し・詠唱値白黒・説明)
        END, // シーケンス終了
    };



    /// <summary>
    /// Three steps: INIT = 0, the display step = 1 and END = 2.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_TUTORIAL_COMBO // コンボ評価チュートリアルシーケンス  ※連結評価機能追加分
    {
        _SUB_SEQ_PUZZLE_TUTORIAL_COMBO_INIT, // 初期状態
        _SUB_SEQ_PUZZLE_TUTORIAL_COMBO,  // 連結評価チュートリアル表示中
        _SUB_SEQ_PUZZLE_TUTORIAL_COMBO_END, //シーケンス終了
    };

    /// <summary>
    /// Four steps valued 0 to 3. It carries the same trailing comment as
    /// _SUB_SEQ_PUZZLE_TUTORIAL_COMBO but is a separate type.
    /// </summary>
    public enum _SUB_SEQ_PUZZLE_TUTORIAL_SKILL // コンボ評価チュートリアルシーケンス  ※連結評価機能追加分
    {
        _SUB_SEQ_PUZZLE_TUTORIAL_SKILL_INIT,
        _SUB_SEQ_PUZZLE_TUTORIAL_SKILL_DESCRIPTION_INIT,
        _SUB_SEQ_PUZZLE_TUTORIAL_SKILL_DESCRIPTION,
        _SUB_SEQ_PUZZLE_TUTORIAL_SKILL_END,
    };

    /// <summary>
    /// Has the same five member names and values as _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END (INIT 0,
    /// DESCRIPTION_INIT 1, DESCRIPTION_INIT2 2, DESCRIPTION 3, END 4), but the two remain separate
    /// types.
    /// </summary>
    public enum _SUB_SEQ_TUTORIAL_TRANS_FLOOR1_END
    {
        INIT,                   //初期化
        DESCRIPTION_INIT,       //説明カード
        DESCRIPTION_INIT2,      //説明カード２
        DESCRIPTION,            //説明カード
        END,                    //終了
    };

    public enum _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_END
    {
        INIT,                   //初期化
        DESCRIPTION_INIT,       //説明カード
        DESCRIPTION_INIT2,      //説明カード２
        DESCRIPTION,            //説明カード
        END,                    //終了
    };

    /// <summary>
    /// Four steps without the second description-init member, so DESCRIPTION is 2 and END is 3
    /// here, not 3 and 4 as in the FLOOR1_END and FLOOR2_END enums.
    /// </summary>
    public enum _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START
    {
        INIT,                   //初期化
        DESCRIPTION_INIT,       //説明カード
        DESCRIPTION,            //説明カード
        END,                    //終了
    };

    /// <summary>
    /// Only three steps: INIT = 0, TRANS_DESCRIPTION = 1 and END = 2.
    /// </summary>
    public enum _SUB_SEQ_TUTORIAL_TRANS_SKILL
    {
        INIT,                       //初期化
        TRANS_DESCRIPTION,          //転生者専用説明
        END,                        //終了
    };

    /// <summary>
    /// Same four-step layout and values as _SUB_SEQ_TUTORIAL_TRANS_FLOOR2_START.
    /// </summary>
    public enum _SUB_SEQ_TUTORIAL_TRANS_START
    {
        INIT,                       //初期化
        DESCRIPTION_INIT,           //説明カード
        DESCRIPTION,                //説明カード
        END,                        //終了
    };

    /// <summary>
    /// _INSTANT is fixed at 0, so _HINT_1 is 1 and _HINT_2 is 2, and the default value of this type
    /// is _INSTANT.
    /// </summary>
    public enum _TUTORIAL_PIECE_STEP
    {
        _INSTANT = 0,
        _HINT_1,
        _HINT_2,
    };

    /// <summary>
    /// NONE is fixed at 0, and the entries after it count up to _TUTORIAL_FLOOR_GIMMICK_BOOK = 19.
    /// That makes _TUTORIAL_PIECE_CONDITION_MAX equal to 20, one past the last real entry, so
    /// adding an entry before MAX raises MAX by one.
    /// </summary>
    public enum _TUTORIAL_PIECE_CONDITION
    {
        _TUTORIAL_PIECE_CONDITION_NONE = 0,
        _TUTORIAL_PIECE_CONDITION_CORE_ATTACK,  //物理/魔術
        _TUTORIAL_PIECE_CONDITION_CORE_BARRIER,
        _TUTORIAL_PIECE_CONDITION_CORE_HEAL,
        _TUTORIAL_PIECE_CONDITION_POISON,        //毒
        _TUTORIAL_PIECE_CONDITION_BRAINWASHING,
        _TUTORIAL_PIECE_CONDITION_PARALYSIS,
        _TUTORIAL_PIECE_CONDITION_CORE_SILENCE,
        _TUTORIAL_PIECE_CONDITION_CORE_COLOR_SEALED,
        _TUTORIAL_PIECE_CONDITION_CORE_COLOR_CHANGE,
        _TUTORIAL_PIECE_CONDITION_GIMMICK_HELP,
        _TUTORIAL_PIECE_CONDITION_EXTRA_DEBUFF,  //  行動制限付与
        /// <summary>
        /// The floor gimmick entries share this enum with the piece conditions and take values 12
        /// to 19.
        /// </summary>
        _TUTORIAL_FLOOR_GIMMICK_VOLCANO, //火山ピース盤
        _TUTORIAL_FLOOR_GIMMICK_WATER_FLOW,//濁流ピース盤
        _TUTORIAL_FLOOR_GIMMICK_WIND_STORM, //風嵐ピース盤
        _TUTORIAL_FLOOR_GIMMICK_MIRROR, //魔鏡ピース盤
        _TUTORIAL_FLOOR_GIMMICK_CURSE, //呪毒ピース盤
        _TUTORIAL_FLOOR_GIMMICK_MUSHROOM,//茸ピース盤
        _TUTORIAL_FLOOR_GIMMICK_FAIRY,//妖精ピース盤
        _TUTORIAL_FLOOR_GIMMICK_BOOK,//精霊魔導書ピース盤
        _TUTORIAL_PIECE_CONDITION_MAX, // 最終番号
    };

    /// <summary>
    /// Holds integer x and y values together with a monster attribute. Because it is a struct, it
    /// is copied on assignment, so editing a copy read from a collection leaves the stored element
    /// unchanged. Its default has x = 0, y = 0 and the attribute enum's zero value.
    /// </summary>
    public struct autoSkillPieceData
    {
        public int x;
        public int y;
        public monsterMasterData.MONSTER_ATTRIBUTE attribute;
    }
}
