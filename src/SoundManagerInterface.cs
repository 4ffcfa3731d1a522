/*
 * Fills a caller-supplied settings object with the resource folder, clip name and playback options
 * for a background-music identifier, and decides whether two identifiers count as the same music.
 * GetBGMSettings runs a chain of independent equality checks, not an else-if chain. Only the
 * fields the matching branch assigns change, and every other field keeps whatever the object
 * already held. An identifier with no branch leaves the object untouched. CompareBGMS treats title
 * and map music as one piece, because both branches load the same clip with the same loop point
 * and differ only in where playback starts.
 */
using UnityEngine;

/// ⃞mA
public class SoundManagerInterface {

	/// ⃞m擾
	public static void GetBGMSettings(GameSoundManager._SOUND_BGM _bgm, BGMSettings settings) {
        // @ɕK{̂ŃftHgBEɂ͉ݒ肵Ȃ
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_BATTLE) {
			// Only the battle and the two boss branches set track, always to 1. Every other branch
			// leaves track at the value the settings object already carried, so a reused object
			// can keep 1 from an earlier battle lookup.
			settings.path = "Sound/";
			settings.name = "bgm_Battle";
			// Writing 0 here overwrites any loop point left in the object. Most other branches
			// assign no loop point and inherit whatever value is already present.
			settings.loopPoint = 0.0f;
            settings.track = 1;
		}
        // {X!
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS) {
            // Unlike the plain battle branch, this one does not reset loopPoint, so any earlier
            // value in the object is kept.
            settings.path = "Sound/";
            settings.name = "bgm_BossBattle";
            settings.track = 1;
        }
        // {X!Xe[W
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS_LAST)
        {
            settings.path = "Sound/";
            settings.name = "bgm_BossBattleLast";
            settings.track = 1;
        }
        // {X!A
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_BOSS_ALERT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_BossBattle_Alert";
            // Every branch that touches loop sets it to false, and none sets it back to true. A
            // caller reusing one settings object across lookups would carry loop = false into
            // later looping tracks unless it resets the field first.
            settings.loop = false;
        }
        // K`
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_GACHA) {
			settings.path = "Sound/";
			settings.name = "bgm_Summon";
			// The loop point marks where repeated playback resumes, so the part before it plays
			// only on the first pass.
			settings.loopPoint = 3.692f;
		}
		// X
		if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_STAGE_CLEAR) {
			settings.path = "Sound/";
			settings.name = "bgm_Result";
			// The no-fanfare and collaboration result branches use the same 7.386 value.
			settings.loopPoint = 7.386f;
		}
        // X@faʂŗĂȂ
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_STAGE_CLEAR_NO_FANFARE) {
            settings.path = "Sound/";
            settings.name = "bgm_Result";
            settings.loopPoint = 7.386f;
            // The clip and loop point match the plain stage-clear branch. Starting at the loop
            // point skips everything before 7.386 on the first pass. The order matters: loopPoint
            // must be assigned before this copy, or startPoint would take the object's earlier
            // value.
            settings.startPoint = settings.loopPoint;
        }
        // Jn
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_START_QUEST) {
			settings.path = "Sound/";
			settings.name = "bgm_start_quest";
			// Plays once; like the other one-shot entries it leaves loopPoint untouched.
			settings.loop = false;
		}
		// }Cy[W
		if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_MYPAGE) {
			settings.path = "Sound/";
			settings.name = "bgm_MyPage";
		}
        // vgX}bvy[W
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_TOWER_MAP) {
            settings.path = "Sound/";
            settings.name = "bgm_TowerMap";
        }
        //n}bvBGM
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_TITLE) {
			// Only the title and map branches use the LocalRes folder and set isLocal. Every other
			// branch leaves isLocal as the object already had it, so a reused object that once
			// held title settings stays flagged local.
			settings.path = "LocalRes/Sound/";
			settings.name = "bgm_title";
			settings.loopPoint = 69.26f;
			settings.isLocal = true;
		}
		//n}bvBGM
		if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_MAP) {
			settings.path = "LocalRes/Sound/";
			settings.name = "bgm_title";
			settings.loopPoint = 69.26f;
            // Same clip and loop point as the title branch, but playback begins at 69.26 instead
            // of at the start. That is why CompareBGMS treats the two identifiers as equal.
            settings.startPoint = settings.loopPoint;
			settings.isLocal = true;
		}
        //Q[I[o[BGM
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_GAMEOVER)
        {
            settings.path = "Sound/";
            settings.name = "bgm_gameover";
            settings.loop = false;
        }
        // Arenabby
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ARENA_LOBBY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Arena_Lobby";
        }
           // St^[
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_GUILD_RAID)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Guild_Raid";
        } 
        // Gv
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ENCOUNTER)
        {
            settings.path = "Sound/";
            settings.name = "bgm_encounter";
        }
           // St[X
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_GUILD_WAR)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Guild_War";
        }
        // PvPʃX^[gʉ߂Ɠ
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_RESULT)
        {
            settings.path = "Sound/";
            // Unlike the PvP start, win and lose entries below, this one does not touch loop.
            settings.name = "bgm_pvp_stage_result";
        }
        
        // PvP
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_START_QUEST)
        {
            settings.path = "Sound/";
            settings.name = "bgm_pvp_start_quest";
            settings.loop = false;
        }
        
        // pvpX^[gʉ遨
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_WIN)
        {
            settings.path = "Sound/";
            settings.name = "bgm_pvp_stage_win";
            settings.loop = false;
        }
        
        // pvpX^[gʉ遨s
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_PVP_STAGE_LOSE)
        {
            settings.path = "Sound/";
            settings.name = "bgm_pvp_stage_lose";
            settings.loop = false;
        }
        
        // iޔcX  
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_REBIRTH_TOP)
        {
            settings.path = "Sound/";
            settings.name = "bgm_hero_top";
        }
        
        // oS~TEp@s
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_DIVINE_PALACE)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Divine_Palace";
        }
        // Same folder-and-name-only pattern as the neighbouring branches, inheriting all other
        // fields.
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_SOLO_TOWER)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Solo_Tower";
        }
        // _ǉ~[WTEVX^
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_UNDERGROUND)
        {
            settings.path = "Sound/";
            settings.name = "bgm_underground";
        }
        // _ǉ~[WTE@C[CxgV[U[V
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_UNDERGROUND_EVENT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_underground_event";
        }
        // The three championship jingles are one-shot, and each loads a separately named clip.
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_QUALIFYING)
        {
            settings.path = "Sound/";
            settings.name = "bgm_jingle_Brawl_Semifinal";
            settings.loop = false;
        }
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_SEMIFINAL)
        {
            settings.path = "Sound/";
            settings.name = "bgm_jingle_Brawl_Final";
            settings.loop = false;
        }
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_JINGLE_FINAL)
        {
            settings.path = "Sound/";
            settings.name = "bgm_jingle_Brawl_Champion";
            settings.loop = false;
        }
        // The three lobby entries each load their own clip and keep the object's existing loop
        // settings.
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_LOBBY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Brawl_Lobby";
        }
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_LOBBY_SEMIFINAL)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Brawl_Lobby_Final";
        }
        if (_bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_CHAMPIONSHIP_LOBBY_FINAL)
        {
            settings.path = "Sound/";
            settings.name = "bgm_Brawl_Lobby_Shingeki";
        }
        // [WETW
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_MIRAGE_RELEASE)
        {
            settings.path = "Sound/";
            settings.name = "bgm_MirageRelease";
        }
        
        // AXg[ r[XgVea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_BEAST_DAY)
        {
            // Each day and night identifier below resolves to its own clip, with only path and
            // name assigned.
            settings.path = "Sound/";
            settings.name = "bgm_AstralBeast_Day";
        }
        
        // AXg[ r[XgV
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_BEAST_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralBeast_Night";
        }
        // AXg[ XsCgVea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_SPIRIT_DAY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralSpirit_Day";
        }
        
        // AXg[ XsCgV
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_SPIRIT_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralSpirit_Night";
        }
        // AXg[ hSVea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DRAGON_DAY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralDragon_Day";
        }
        
        // AXg[ hSV
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DRAGON_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralDragon_Night";
        }
        
        // AXg[ fr}Vea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DEVIL_DAY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralDevil_Day";
        }
        
        // AXg[ fr}V
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_DEVIL_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralDevil_Night";
        }
        
        // AXg[ _Vea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_GOD_DAY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralGod_Day";
        }
        
        // AXg[ _V
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_GOD_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralGod_Night";
        }
        // AXg[ lԌVea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_HUMAN_DAY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralHuman_Day";
        }
        
        // AXg[ lԌV
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_HUMAN_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralHuman_Night";
        }
        
        // AXg[ [{Vea
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_MACHINE_DAY)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralMachine_Day";
        }
        
        // AXg[ [{V
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_ASTRAL_MACHINE_NIGHT)
        {
            settings.path = "Sound/";
            settings.name = "bgm_AstralMachine_Night";
        }
        
        // ʕځ@
        if ( _bgm == GameSoundManager._SOUND_BGM._SOUND_BGM_COLLABO_STAGE_CLEAR) {
			// Shares the 7.386 loop point of the regular stage-clear entry but loads a different
			// clip.
			settings.path = "Sound/";
			settings.name = "bgm_CollaboResult";
			settings.loopPoint = 7.386f;
		}
	}

	/// <summary>
	/// Returns true for identical identifiers and for the title and map pair in either order. The
	/// pair counts because both branches in GetBGMSettings load bgm_title with loop point 69.26.
	/// </summary>
	public static bool CompareBGMS(GameSoundManager._SOUND_BGM _bgmA, GameSoundManager._SOUND_BGM _bgmB) {
		// Covers the common case of the same identifier passed twice, including identifiers
		// GetBGMSettings has no branch for.
		if (_bgmA == _bgmB) return true;
		// n}bvBGMꍇ͓ꏈ
		if (_bgmA == GameSoundManager._SOUND_BGM._SOUND_BGM_TITLE && _bgmB == GameSoundManager._SOUND_BGM._SOUND_BGM_MAP) return true;
		// The pair check runs in both directions. (TITLE, MAP) matches the line above and (MAP,
		// TITLE) matches here, so argument order never changes the result.
		if (_bgmB == GameSoundManager._SOUND_BGM._SOUND_BGM_TITLE && _bgmA == GameSoundManager._SOUND_BGM._SOUND_BGM_MAP) return true;
		// Every other distinct pair is reported as different, even stage clear and its no-fanfare
		// variant, which load the same bgm_Result clip with the same loop point.
		return false;
	}
}
