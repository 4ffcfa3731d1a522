/*
 * Declares the ordered state sets that battleMain's step-by-step battle sequences move through, as
 * public enums nested in the partial class, so other code names them as battleMain._SEQ_PUZZLE and
 * so on. Each enum only fixes a name and an integer for every state; it holds no logic. Numbering
 * follows C# defaults: the first member is 0 and each later member is one more than the one before
 * it. Only _SEQ_PUZZLE gives explicit values, so in every set the written order decides each
 * state's number.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;


public partial class battleMain : MonoBehaviour
{
	/// <summary>
	/// Top-level state set with 77 members: _SEQ_PUZZLE_NONE is -1 and the other 76 run from 0 to
	/// 75 in the order written.
	/// </summary>
	public enum _SEQ_PUZZLE
	{
		/// <summary>
		/// At -1 this value lies below the 0-based run that follows, so it cannot equal any other
		/// member of the set.
		/// </summary>
		_SEQ_PUZZLE_NONE								= -1,
		/// <summary>
		/// The explicit 0 pins the numbering: without it C# would still give 0 here (one more than
		/// -1), but the explicit value keeps 0 even if NONE's value changes.
		/// </summary>
		_SEQ_PUZZLE_RESOURCES_LOAD						=  0,
		/// <summary>
		/// Implicit numbering counts on from 0, so _SEQ_PUZZLE_STAGE_TITLE is 1,
		/// _SEQ_PUZZLE_PVP_CUTIN is 2 and _SEQ_PUZZLE_GUILD_WAR_CUTIN is 3. Inserting or reordering
		/// a member shifts every later value, which matters wherever a state is stored or compared
		/// as an integer.
		/// </summary>
		_SEQ_PUZZLE_STAGE_TITLE							,
		_SEQ_PUZZLE_PVP_CUTIN							,
		_SEQ_PUZZLE_GUILD_WAR_CUTIN						,
		_SEQ_PUZZLE_NEXT_STAGE_CHECK					,
		_SEQ_PUZZLE_SCORE_EVENT_RESULT_MAIN				,
		_SEQ_PUZZLE_SCORE_EVENT_LAST_RESULT_MAIN		,
		_SEQ_PUZZLE_FLOOR_MISSION_RESULT_MAIN			,
		_SEQ_PUZZLE_NEXT_FLOOR_MAIN						,
		_SEQ_PUZZLE_WEATHER_EFFECT						,
		_SEQ_PUZZLE_TUTORIAL1							,
		_SEQ_PUZZLE_TUTORIAL2							,
		_SEQ_UNIT_BATTLE_START_ABILITY_CHECK			,
		_SEQ_UNIT_FIRST_ABILITY_CHECK					,
		_SEQ_UNIT_FIRST_ATTACK_CHECK					,
		_SEQ_ENEMY_FIRST_ATTACK_CHECK					,
		_SEQ_PUZZLE_MULTI_TURN_DECISION					,
		_SEQ_PUZZLE_MULTI_TURN_DECISION_WAIT			,
		_SEQ_PUZZLE_MULTI_TURN_GUEST_COST_PAYMENT		,
		_SEQ_PUZZLE_MULTI_TURN_START_INIT				,
		_SEQ_PUZZLE_MULTI_TURN_START					,
		_SEQ_PUZZLE_UNIT_AROUSAL						,
		_SEQ_PUZZLE_UNIT_ABILITY_TURN_START				,
		_SEQ_PUZZLE_PVP_TURN_EVALUATION					,
		_SEQ_PUZZLE_PVP_FINAL_TURN						,
		_SEQ_PUZZLE_PVP_TURN_PLAYER_SET					,
		_SEQ_PUZZLE_PVP_TURN_START_CHECK				,
		_SEQ_PUZZLE_PVP_TURN_START_INIT					,
		_SEQ_PUZZLE_PVP_TURN_START						,
		_SEQ_PUZZLE_SELECT_INIT							,
		_SEQ_PUZZLE_LIMIT_TURN_START					,
		_SEQ_PUZZLE_PVP_FIRST_BOARD_REFRESH				,
		_SEQ_PUZZLE_ARENA_FIRST_ABILITY_CHECK			,
		_SEQ_PUZZLE_PVP_STAGE_GIMMICK					,
		/// <summary>
		/// Counting one per line from _SEQ_PUZZLE_RESOURCES_LOAD at 0, _SEQ_PUZZLE_MAIN comes out
		/// as 34.
		/// </summary>
		_SEQ_PUZZLE_MAIN								,
		_SEQ_PUZZLE_PLAYER_TERN							,
		_SEQ_PUZZLE_PVP_BATTLE_MAIN						,
		_SEQ_PUZZLE_ENEMY_BREAK_END						,
		_SEQ_PUZZLE_ENEMY_TERN							,
		_SEQ_PUZZLE_ENEMY_TERN_ATTACK					,
		_SEQ_PUZZLE_ENEMY_TERN_ATTACK_MAIN				,
		_SEQ_PUZZLE_PLAYER_COUNTER						,
		_SEQ_PUZZLE_ENEMY_CORE_EFFECT					,
		_SEQ_PUZZLE_PLAYER_CORE_EFFECT					,
		_SEQ_PUZZLE_PLAYER_ABILITY_TURN_END				,
		_SEQ_PUZZLE_ENEMY_ESCAPE						,
		_SEQ_PUZZLE_GIMMICK_TURN_END					,
		_SEQ_GUILD_RAID_MEMBER_DAMAGE_MAIN				,
		/// <summary>
		/// _SEQ_PUZZLE_TURN_END takes the value 48.
		/// </summary>
		_SEQ_PUZZLE_TURN_END

		, _SEQ_PUZZLE_TUTORIAL_TURNEND1					,
		_SEQ_PUZZLE_TUTORIAL_TURNEND2					,
		_SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR1_END			,
		_SEQ_PUZZLE_TUTORIAL_TRANS_FLOOR2_END			,
		_SEQ_PUZZLE_GAME_END							,
		_SEQ_PUZZLE_PVP_RESULT							,
		_SEQ_PUZZLE_GUILD_WAR_RESULT					,
		_SEQ_PUZZLE_GAME_END_FADE_OUT					,
		_SEQ_PUZZLE_MENU_INIT							,
		_SEQ_PUZZLE_MENU								,
		_SEQ_PUZZLE_GAMEOVER_CHECK						,
		_SEQ_PUZZLE_CONTINUE_INIT						,
		_SEQ_PUZZLE_CONTINUE							,
		_SEQ_PUZZLE_CONTINUE_CONECT						,
		_SEQ_PUZZLE_CONTINUE_CONECT_WAIT				,
		_SEQ_PUZZLE_CONTINUE_END						,
		_SEQ_PUZZLE_CONTINUE_MULTI_STAND_BY				,
		_SEQ_PUZZLE_CONTINUE_PIECE_REFRESH_INIT			,
		_SEQ_PUZZLE_CONTINUE_PIECE_REFRESH				,
		_SEQ_PUZZLE_SKIP_WAIT							,
		_SEQ_PUZZLE_SKIP								,
		_SEQ_PUZZLE_GAMEOVER_EFFECT						,
		_SEQ_PUZZLE_SHOP_INIT							,
		_SEQ_PUZZLE_SHOP								,
		_SEQ_PUZZLE_MULTI_ROOM_OUT_WAIT					,
		_SEQ_PUZZLE_MULTI_ROOM_OUT_END					,
		/// <summary>
		/// Last member, with the value 75. C# allows the trailing comma, and new members added
		/// after it extend the range without changing any existing value.
		/// </summary>
		_SEQ_PUZZLE_PVP_DISCONNECT						,
	}

	// アビリティターンスタート開始シーケンス
	public enum _SEQ_PLAYER_ABILITY_TURN_START
	{
		/// <summary>
		/// Three states numbered 0, 1 and 2.
		/// </summary>
		_SEQ_PLAYER_ABILITY_TURN_START_INIT							,
		_SEQ_PLAYER_ABILITY_TURN_START_EFFECT						,
		_SEQ_PLAYER_ABILITY_TURN_START_END							,
	}

	// カットイン
	public enum _SEQ_PLAYER_CUTIN
	{
		/// <summary>
		/// INIT, MAIN and END are 0, 1 and 2. Short names such as INIT and END recur in many sets
		/// without clashing, because each is scoped by its enum type, and values of different sets
		/// do not convert to each other without a cast.
		/// </summary>
		INIT							, 
		MAIN							, 
		END								, 
	}

	// バトル開始アビリティシーケンス
	public enum _SEQ_PLAYER_BATTLE_START_ABILITY
	{
		/// <summary>
		/// Same three-value shape as the cut-in set above, with EFFECT in the middle at 1.
		/// </summary>
		INIT							,
		EFFECT							,
		END								,
	}

	// 最初のアビリティシーケンス
	public enum _SEQ_PLAYER_FIRST_ABILITY
	{
		/// <summary>
		/// Four states from 0 to 3; the two piece-change states sit at 1 and 2.
		/// </summary>
		_SEQ_PLAYER_FIRST_ABILITY_INIT								,
		_SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE_INIT					,
		_SEQ_PLAYER_FIRST_ABILITY_PIECE_CHANGE						,
		_SEQ_PLAYER_FIRST_ABILITY_END								,
	}

	/// <summary>
	/// Four states from 0 to 3; the piece-block pair sits at 1 and 2, between the set's init and
	/// end states.
	/// </summary>
	public enum _SUB_SEQ_BOARD_RELOCATION
	{
		_SUB_SEQ_BOARD_RELOCATION_INIT								,
		_SUB_SEQ_BOARD_RELOCATION_PIECE_BLOCK_INIT					,
		_SUB_SEQ_BOARD_RELOCATION_PIECE_BLOCK						,
		_SUB_SEQ_BOARD_RELOCATION_END								,
	}

	/// <summary>
	/// INIT, EFFECT and END are 0, 1 and 2.
	/// </summary>
	public enum _SEQ_WEAPON_START
	{
		INIT					,				
		EFFECT					,
		END						,
	}
	/// <summary>
	/// Five states: EFFECT_LOAD (2) comes between EFFECT_INIT (1) and EFFECT (3), and END is 4.
	/// </summary>
	public enum _SEQ_WEAPON_FIELD_EFFECT
	{
		INIT					,
		EFFECT_INIT				,
		EFFECT_LOAD				,
		EFFECT					,
		END						,
	}

	/// <summary>
	/// Five states; PIECE_REFRESH, PIECE_DELETE and PIECE_DROP are 1, 2 and 3, and END is 4.
	/// </summary>
	public enum _SEQ_WEAPON_BOARD_REFRESH
	{
		INIT					,
		PIECE_REFRESH			,
		PIECE_DELETE			,
		PIECE_DROP				,
		END						,
	}

	/// <summary>
	/// Eight states from 0 to 7; HEAL_BOARD_RECOVER is 6, the last state before END. Its name
	/// matches the separate heal-board-recover set declared next.
	/// </summary>
	public enum _SEQ_WEAPON_SKILL_PIECE_DROP
	{
		INIT					,
		PIECE_DELETE_CHECK		,
		PIECE_DELETE			,
		PIECE_DELETE_ANIME_END_CHECK,
		PIECE_DROP				,
		PIECE_DROP_CHECK		,
		HEAL_BOARD_RECOVER		,
		END						,
	}

	/// <summary>
	/// INIT, WAIT and END are 0, 1 and 2.
	/// </summary>
	public enum _SEQ_PLAYER_HEAL_BOARD_RECOVER
	{
		INIT					,
		WAIT					,
		END						,
	}

	/// <summary>
	/// Three states from 0 to 2, the same shape as the player cut-in set.
	/// </summary>
	public enum _SEQ_WEAPON_CUTIN
	{
		INIT										,
		MAIN										,
		END											,
	}
	/// <summary>
	/// Six states from 0 to 5. The middle four, FIELD_EFFECT through PIECE_DARKNESS, carry the same
	/// names as four separate sets in this class; each member here is still just an int in its own
	/// type.
	/// </summary>
	public enum _SEQ_WEAPON_PUZZLE_START
	{
		INIT										,
		FIELD_EFFECT								,
		BOARD_REFRESH								,
		FREEZE_TRANS								,
		PIECE_DARKNESS								,
		END											,
	}

	/// <summary>
	/// LOAD at 1 comes between INIT (0) and MAIN (2); END is 3.
	/// </summary>
	public enum _SEQ_WEAPON_SKILL_EFFECT
	{
		INIT,
		LOAD,
		MAIN,
		END,
	}

	/// <summary>
	/// Eight states from 0 to 7; the attack states run from ATTACK (4) to ATTACK_CHECK (6).
	/// </summary>
	public enum _SEQ_WEAPON_SLASH
	{
		INIT										,
		WAIT										,
		EFFECT_INIT									,
		EFFECT										,
		ATTACK										,
		ATTACK_WAIT									,
		ATTACK_CHECK								,
		END											,
	}

	/// <summary>
	/// Eight states: heal, turn-damage and add-piece each have an INIT and a main state, from 1
	/// through 6, and END is 7.
	/// </summary>
	public enum _SEQ_PLAYER_CORE_EFFECT
	{
		_SEQ_PLAYER_CORE_EFFECT_INIT					,
		_SEQ_PLAYER_CORE_EFFECT_HEAL_INIT				,
		_SEQ_PLAYER_CORE_EFFECT_HEAL					,
		_SEQ_PLAYER_CORE_EFFECT_TURN_DAMAGE_INIT		,
		_SEQ_PLAYER_CORE_EFFECT_TURN_DAMAGE				,
		_SEQ_PLAYER_CORE_EFFECT_ADD_PIECE_INIT			,
		_SEQ_PLAYER_CORE_EFFECT_ADD_PIECE				,
		_SEQ_PLAYER_CORE_EFFECT_END						,
	}

	/// <summary>
	/// Fifteen states from 0 to 14: the meteor states run from 2 to 9, the poison states from 10 to
	/// 13, and END is 14.
	/// </summary>
	public enum _SEQ_SKILL_CONTINUE_DAMAGE
	{
		_SEQ_SKILL_CONTINUE_DAMAGE_INIT					,
		_SEQ_SKILL_CONTINUE_DAMAGE_TURNEND_MAGIC		,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_INIT			,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_EFFECT_LOAD_INIT	,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_EFFECT_LOAD	,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_EFFECT_INIT	,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_EFFECT		,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_HIT_INIT		,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_ENEMY_FINAL_ACTION	,
		_SEQ_SKILL_CONTINUE_DAMAGE_METEOR_HIT			,
		_SEQ_SKILL_CONTINUE_DAMAGE_POISON_INIT			,
		_SEQ_SKILL_CONTINUE_DAMAGE_POISON				,
		_SEQ_SKILL_CONTINUE_DAMAGE_POISON_ENEMY_FINAL_ACTION	,
		_SEQ_SKILL_CONTINUE_DAMAGE_POISON_HIT			,
		_SEQ_SKILL_CONTINUE_DAMAGE_END					,
	}

	/// <summary>
	/// The largest sub-state set, with 34 members: INIT is 0 and END is 33. Adding a step before
	/// END moves END's value up by one.
	/// </summary>
	public enum _SEQ_PLAYER_ABILITY_TURN_END
	{
		_SEQ_PLAYER_ABILITY_TURN_END_INIT							,
		_SEQ_PLAYER_ABILITY_TURN_END_EFFECT							,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_CHANGE_INIT				,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_CHANGE					,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_CHANGE_WAIT				,
		_SEQ_PLAYER_ABILITY_TURN_END_FEW_PIECE_CHANGE_MANY_PIECE_INIT	,
		_SEQ_PLAYER_ABILITY_TURN_END_FEW_PIECE_CHANGE_MANY_PIECE	,
		_SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH_INIT				,
		_SEQ_PLAYER_ABILITY_TURN_END_BOARD_REFRESH					,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE_INIT		,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_CHANGE				,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH_INIT		,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_STATE_REFRESH			,
		_SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_INIT		,
		_SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_END_CHECK	,
		_SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_PIECE_DROP	,
		_SEQ_PLAYER_ABILITY_TURN_END_TARGET_PIECE_DELETE_PIECE_DROP_END_CHECK	,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE_INIT				,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_MOVE						,
		_SEQ_PLAYER_ABILITY_TURN_END_DESTRUCT_INIT					,
		_SEQ_PLAYER_ABILITY_TURN_END_DESTRUCT						,
		_SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE_INIT					,
		_SEQ_PLAYER_ABILITY_TURN_END_SACRIFICE						,
		_SEQ_PLAYER_ABILITY_TURN_END_CONTINUE_DAMAGE				,
		_SEQ_PLAYER_ABILITY_TURN_END_WEATHER_POISON_EFFECT_INIT		,
		_SEQ_PLAYER_ABILITY_TURN_END_WEATHER_POISON_EFFECT			,
		_SEQ_PLAYER_ABILITY_TURN_END_WEATHER_POISON_INIT			,
		_SEQ_PLAYER_ABILITY_TURN_END_WEATHER_POISON					,
		_SEQ_PLAYER_ABILITY_TURN_END_PIECE_CURSE					,
		_SEQ_PLAYER_ABILITY_TURN_END_UNIT_HP_SACRIFICE_INIT			,
		_SEQ_PLAYER_ABILITY_TURN_END_UNIT_HP_SACRIFICE				,
		_SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE_INIT    ,
		_SEQ_PLAYER_ABILITY_TURN_END_UNIT_INVINCIBLE_EXPIRE		    ,
		_SEQ_PLAYER_ABILITY_TURN_END_END							,
	}

	// 封印(一部アビリティ使用不可)
	public enum _SEQ_UNIT_SILENCE
	{
		/// <summary>
		/// Four states from 0 to 3, with the effect pair at 1 and 2.
		/// </summary>
		_SEQ_UNIT_SILENCE_INIT					,
		_SEQ_UNIT_SILENCE_EFFECT_INIT			,
		_SEQ_UNIT_SILENCE_EFFECT				,
		_SEQ_UNIT_SILENCE_END					,
	}

	/// <summary>
	/// Seven states from 0 to 6; TRANSFORM (3) sits between the start-effect pair (1, 2) and the
	/// end-effect pair (4, 5).
	/// </summary>
	public enum _SEQ_UNIT_SKILL_TRANSFORM
	{
		INIT					,
		START_EFFECT_INIT		,
		START_EFFECT			,
		TRANSFORM				,
		END_EFFECT_INIT			,
		END_EFFECT				,
		END						,
	}

	// カウンターシーケンス
	public enum _SEQ_PLAYER_COUNTER
	{
		/// <summary>
		/// Fourteen states from 0 to 13; the three skill states are 5, 6 and 7.
		/// </summary>
		_SEQ_PLAYER_COUNTER_INIT					,
		_SEQ_PLAYER_COUNTER_ABNORMAL_STATE_INIT		,
		_SEQ_PLAYER_COUNTER_ABNORMAL_STATE			,
		_SEQ_PLAYER_COUNTER_DAMAGE_INIT				,
		_SEQ_PLAYER_COUNTER_DAMAGE					,
		_SEQ_PLAYER_COUNTER_SKILL_INIT				,
		_SEQ_PLAYER_COUNTER_SKILL					,
		_SEQ_PLAYER_COUNTER_SKILL_WAIT				,
		_SEQ_PLAYER_COUNTER_PARTY					,
		_SEQ_PLAYER_COUNTER_ENEMY_FINAL_ACTION_CHECK,
		_SEQ_PLAYER_COUNTER_ENEMY_DAMAGE_INIT		,
		_SEQ_PLAYER_COUNTER_ENEMY_DAMAGE			,
		_SEQ_PLAYER_COUNTER_PVP_ENEMY_DEAD_ABILITY_CHECK,
		_SEQ_PLAYER_COUNTER_END						,
	}

	/// <summary>
	/// INIT, TRANS and END are 0, 1 and 2.
	/// </summary>
	public enum _SEQ_PLAYER_PIECE_FREEZE_TRANS
	{
		INIT					,
		TRANS					,
		END						,
	}

	/// <summary>
	/// Six states from 0 to 5; CHANGE_DARKNESS (4) comes after the effect load and play states.
	/// </summary>
	public enum _SEQ_PLAYER_PIECE_DARKNESS
	{
		INIT					,
		EFFECT_LOAD_INIT		,
		EFFECT_LOAD				,
		EFFECT					,
		CHANGE_DARKNESS			,
		END						,
	}

	// 権利や行動時のシーケンスステート.
	public enum _SEQ_PLAYER_ATTACK
	{
		/// <summary>
		/// Twenty-five states from 0 to 24; the skill states take 1 to 6 and the unit-attack states
		/// 9 to 13.
		/// </summary>
		_SEQ_PLAYER_ATTACK_INIT								,
		_SEQ_PLAYER_ATTACK_SKILL_CHECK						,
		_SEQ_PLAYER_ATTACK_SKILL							,
		_SEQ_PLAYER_ATTACK_SKILL_WEAPON_SLASH				,
		_SEQ_PLAYER_ATTACK_SKILL_ENEMY_COUNTER				,
		_SEQ_PLAYER_ATTACK_SKILL_END_CHECK					,
		_SEQ_PLAYER_ATTACK_SKILL_WAIT						,
		_SEQ_PLAYER_ATTACK_ATTACK_UPDATE					,
		_SEQ_PLAYER_ATTACK_ATTACK_ABILITY_ATTACK_UP_EFFECT	,
		_SEQ_PLAYER_ATTACK_UNIT_ATTACK_INIT					,
		_SEQ_PLAYER_ATTACK_UNIT_ATTACK_SET					,
		_SEQ_PLAYER_ATTACK_UNIT_ATTACK						,
		_SEQ_PLAYER_ATTACK_UNIT_ATTACK_WEAPON_SLASH			,
		_SEQ_PLAYER_ATTACK_UNIT_ATTACK_ENEMY_COUNTER		,
		_SEQ_PLAYER_ATTACK_EFFECT							,
		_SEQ_PLAYER_ATTACK_ENEMY_DAMAGE						,
		_SEQ_PLAYER_ATTACK_ENEMY_FINAL_ACTION_CHECK			,
		_SEQ_PLAYER_ATTACK_ENEMY_DEAD_CHECK					,
		_SEQ_PLAYER_ATTACK_ENEMY_DEAD_END					,
		_SEQ_PLAYER_ATTACK_END_CHECK						,
		_SEQ_PLAYER_ATTACK_POISON_INIT						,
		_SEQ_PLAYER_ATTACK_POISON							,
		_SEQ_PLAYER_ATTACK_PIECE_DAMAGE_INIT				,
		_SEQ_PLAYER_ATTACK_PIECE_DAMAGE						,
		_SEQ_PLAYER_ATTACK_END								,
	}

	// メインシーケンスステート.
	public enum _SEQ_PVP_BATTLE
	{
		/// <summary>
		/// Twenty-three states from 0 to 22; the unit-action states take 3 to 12.
		/// </summary>
		_SEQ_PVP_BATTLE_INIT						,
		_SEQ_PVP_BATTLE_PLAYER_TURN_CHANGE			,
		_SEQ_PVP_BATTLE_UNIT_TURN_CHECK				,
		_SEQ_PVP_BATTLE_UNIT_ACTION_SKILL_INIT		,
		_SEQ_PVP_BATTLE_UNIT_ACTION_SKILL			,
		_SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK_INIT		,
		_SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK_EFFECT	,
		_SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK			,
		_SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK_END_CHECK,
		_SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK_ENEMY_DAMAGE	,
		_SEQ_PVP_BATTLE_UNIT_ACTION_ATTACK_ENEMY_DEAD	,
		_SEQ_PVP_BATTLE_UNIT_ACTION_WEAPON_SLASH	,
		_SEQ_PVP_BATTLE_UNIT_ACTION_WAIT			,
		_SEQ_PVP_BATTLE_DEAD_ABILITY_CHECK			,
		_SEQ_PVP_BATTLE_UNIT_TRAP_INIT				,
		_SEQ_PVP_BATTLE_UNIT_TRAP					,
		_SEQ_PVP_BATTLE_UNIT_ACTION_COUNTER_INIT	,
		_SEQ_PVP_BATTLE_UNIT_ACTION_COUNTER			,
		_SEQ_PVP_BATTLE_ENEMY_PLAYER_LOSE_CHECK		,
		_SEQ_PVP_BATTLE_TURN_CHANGE					,
		_SEQ_PVP_BATTLE_DECISION					,
		_SEQ_PVP_BATTLE_UNIT_PIECE_STATE_DAMAGE		,
		_SEQ_PVP_BATTLE_END							,
	}

	/// <summary>
	/// Seven states from 0 to 6: the combo group is 1 to 3 and the reversal pair is 4 and 5.
	/// </summary>
	public enum _SEQ_PVP_TURN_EVALUATION
	{
		_SEQ_PVP_TURN_EVALUATION_INIT					,
		_SEQ_PVP_TURN_EVALUATION_COMBO_INIT				,
		_SEQ_PVP_TURN_EVALUATION_COMBO					,
		_SEQ_PVP_TURN_EVALUATION_COMBO_WAIT				,
		_SEQ_PVP_TURN_EVALUATION_REVERSAL_INIT			,
		_SEQ_PVP_TURN_EVALUATION_REVERSAL				,
		_SEQ_PVP_TURN_EVALUATION_END					,
	}

	/// <summary>
	/// Three states numbered 0, 1 and 2.
	/// </summary>
	public enum _SEQ_PVP_FINAL_TURN
	{
		_SEQ_PVP_FINAL_TURN_INIT						,
		_SEQ_PVP_FINAL_TURN								,
		_SEQ_PVP_FINAL_TURN_END							,
	}

	// 最初に攻撃権利を持たせる.
	public enum _SEQ_UNIT_FIRST_ATTACK
	{		
		/// <summary>
		/// Eighteen states from 0 to 17; the counter pair is 9 and 10.
		/// </summary>
		INIT											,
		FIRST_ATTACK_PVP_TURN_CHANGE					,
		FIRST_ATTACK_CHECK								,
		ATTACK_INIT										,
		ATTACK_EFFECT									,
		ATTACK											,
		ATTACK_END_CHECK								,
		ATTACK_END_WAIT									,
		ATTACK_END										,
		COUNTER_INIT									,
		COUNTER											,
		PVP_LOSE_CHECK									,
		ATTACK_ENEMY_FINAL_ACTION						,
		ATTACK_ENEMY_DAMAGE								,
		ATTACK_ENEMY_DEAD								,
		ATTACK_PVP_ENEMY_DEAD							,
		FIRST_ATTACK_END								,
		END												,
	}

	// 状態変化ダメージシーケンス.
	public enum _SEQ_UNIT_PIECE_STATE_DAMAGE
	{
		/// <summary>
		/// Nine states from 0 to 8: the poison group is 1 to 3, piece damage 4 and 5, and whirlwind
		/// 6 and 7.
		/// </summary>
		INIT					,
		POISON_INIT				,
		POISON					,
		POISON_WAIT				,
		PIECE_DAMAGE_INIT		,
		PIECE_DAMAGE			,
		WHIRLWIND_INIT			,
		WHIRLWIND				,
		END						,
	}


	// リザルトシーケンスステート.
	public enum _SEQ_PVP_RESULT
	{
		/// <summary>
		/// Eight states from 0 to 7, in init-and-main pairs for effect, connect and reward.
		/// </summary>
		_SEQ_PVP_RESULT_INIT							,
		_SEQ_PVP_RESULT_EFFECT_INIT						,
		_SEQ_PVP_RESULT_EFFECT							,
		_SEQ_PVP_RESULT_CONNECT_INIT					,
		_SEQ_PVP_RESULT_CONNECT							,
		_SEQ_PVP_RESULT_REWARD_INIT						,
		_SEQ_PVP_RESULT_REWARD							,
		_SEQ_PVP_RESULT_END								,
	}

	// 切断シーケンスステート.
	public enum _SEQ_PVP_DISCONNECT
	{
		/// <summary>
		/// Five states: ALERT_WAIT is 1 and is declared before ALERT_INIT (2) and ALERT (3).
		/// </summary>
		_SEQ_PVP_DISCONNECT_INIT						,
		_SEQ_PVP_DISCONNECT_ALERT_WAIT					,
		_SEQ_PVP_DISCONNECT_ALERT_INIT					,
		_SEQ_PVP_DISCONNECT_ALERT						,
		_SEQ_PVP_DISCONNECT_END							,
	}

	// カットインシーケンスステート.
	public enum _SEQ_PVP_CUTIN
	{
		/// <summary>
		/// Twelve states from 0 to 11; the two tutorial members are 9 and 10, just before
		/// _SEQ_PVP_CUTIN_END.
		/// </summary>
		_SEQ_PVP_CUTIN_INIT								,
		_SEQ_PVP_CUTIN_MAIN								,
		_SEQ_PVP_CUTIN_ARTIFACT_INIT					,
		_SEQ_PVP_CUTIN_ARTIFACT							,
		_SEQ_PVP_CUTIN_COIN_TOSS_INIT					,
		_SEQ_PVP_CUTIN_COIN_TOSS						,
		_SEQ_PVP_CUTIN_STAGE_ATTRIBUTE_INIT				,
		_SEQ_PVP_CUTIN_STAGE_ATTRIBUTE					,
		_SEQ_PVP_CUTIN_WEAPON_START						,
		_SEQ_PVP_TUTORIAL_INIT							,
		_SEQ_PVP_TUTORIAL								,
		_SEQ_PVP_CUTIN_END								,
	}

	// ボード更新演出.
	public enum _SEQ_PVP_BOARD_REFRESH
	{
		/// <summary>
		/// Six states from 0 to 5; the refresh, delete and drop states are 2, 3 and 4.
		/// </summary>
		_SEQ_PVP_BOARD_REFRESH_INIT						,
		_SEQ_PVP_BOARD_REFRESH_TEXT						,
		_SEQ_PVP_BOARD_REFRESH_PIECE_REFRESH			,
		_SEQ_PVP_BOARD_REFRESH_PIECE_DELETE				,			
		_SEQ_PVP_BOARD_REFRESH_PIECE_DROP				,			
		_SEQ_PVP_BOARD_REFRESH_END						,
	}
	

	/// <summary>
	/// Three states numbered 0, 1 and 2.
	/// </summary>
	public enum _SEQ_STAGE_TITLE
	{
		_SEQ_STAGE_TITLE_INIT							,
		_SEQ_STAGE_TITLE								,
		_SEQ_STAGE_TITLE_END							,
	}

	/// <summary>
	/// Ten states from 0 to 9; the confirmed-invocation states run from 1 to 5.
	/// </summary>
	public enum _SEQ_UNIT_AROUSAL
	{
		_SEQ_UNIT_AROUSAL_INIT							,
		_SEQ_UNIT_AROUSAL_CONFIRMED_INVOCATION			,
		_SEQ_UNIT_AROUSAL_CONFIRMED_INVOCATION_EFFECT_INIT,
		_SEQ_UNIT_AROUSAL_CONFIRMED_INVOCATION_EFFECT	,
		_SEQ_UNIT_AROUSAL_CONFIRMED_INVOCATION_ANIME_INIT,
		_SEQ_UNIT_AROUSAL_CONFIRMED_INVOCATION_ANIME	,
		_SEQ_UNIT_AROUSAL_LEARN							,
		_SEQ_UNIT_AROUSAL_TUTORIAL1_INIT				,
		_SEQ_UNIT_AROUSAL_TUTORIAL1						,
		_SEQ_UNIT_AROUSAL_END							,
	}

	// セーブ情報シーケンスステート.
	public enum _SEQ_STAGE_SAVE_RESULT_INFO
	{
		/// <summary>
		/// Five states from 0 to 4; FADE (1) comes before the info pair (2, 3).
		/// </summary>
		INIT											,
		FADE											,
		INFO_INIT										,
		INFO											,
		END												,
	}

	// スコアイベントシーケンスステート.
	public enum _SEQ_SCORE_EVENT_RESULT
	{
		/// <summary>
		/// Four states from 0 to 3, with the score pair at 1 and 2.
		/// </summary>
		_SEQ_SCORE_EVENT_RESULT_INIT					,
		_SEQ_SCORE_EVENT_RESULT_SCORE_INIT				,
		_SEQ_SCORE_EVENT_RESULT_SCORE					,
		_SEQ_SCORE_EVENT_RESULT_END						,
	}

	/// <summary>
	/// Fourteen states from 0 to 13; the effect-load pair is 2 and 3, and the damage states are 11
	/// and 12.
	/// </summary>
	public enum _SEQ_SKILL_TURN_END_MAGIC
	{
		INIT											,
		SKILL_CHECK										,
		SKILL_EFFECT_LOAD_INIT							,
		SKILL_EFFECT_LOAD								,
		SKILL_EFFECT									,
		SKILL											,
		SKILL_PIECE_DELETE_END_CHECK					,
		SKILL_PIECE_DROP								,
		SKILL_PIECE_DROP_END_CHECK						,
		SKILL_END										,
		SKILL_ENEMY_FINAL_ACTION						,
		SKILL_DAMAGE_HIT								,
		SKILL_DAMAGE_WAIT								,
		END												,
	}


	// スキルターンスタート開始シーケンス
	public enum _SEQ_PLAYER_TURN_START_ABILITY
	{
		/// <summary>
		/// INIT, EFFECT and END are 0, 1 and 2, the same shape as the other three-step sets.
		/// </summary>
		INIT									,
		EFFECT									,
		END										,
	}

}
