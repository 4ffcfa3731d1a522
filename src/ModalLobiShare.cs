/*
 * Popup that posts a recorded play video. OnLobiShare opens the post screen with a title and a
 * JSON-style metadata string, both built from the last game's mode, stage, result and flags on
 * GameManager. It also subscribes to the screen's dismissal event. When that screen is dismissed
 * with try_post above zero, the callback sends the share to the server with the stage, play type,
 * recording status and raw message, then hides the popup. The callback unsubscribes first, so each
 * OnLobiShare call produces at most one report.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ModalLobiShare : UIWindow
{
	public void OnLobiShare()
	{
		RecWrapper.Instance.PresentLobiPost( CreateTitle(), "", 0, "", CreateMetaData() );
		RecWrapper.Instance.DismissingPostVideoViewCallbackEvent += VideoViewCallback;
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	private void VideoViewCallback(string _message)
	{
		RecWrapper.Instance.DismissingPostVideoViewCallbackEvent -= VideoViewCallback;

		JSONObject jsonMessage = new JSONObject(_message);
		if( jsonMessage != null )
		{
			// A missing try_post reads as 0, so a dismissal without posting sends nothing and
			// leaves the popup open.
			int try_post = jsonMessage.GetInt("try_post", 0);

			if( try_post > 0 )
			{
				APIAccessParameter s_param = new APIAccessParameter();
				
				// プレイしたステージID
				s_param.m_nWorldDungeonIdForStart = GameManager.instance.lobiStageId;

				// ゲームモードからプレイ方法のIDを決定
				if(GameManager.instance.lobiGameMode == GameManager.GAME_MODE.GAME_MODE_PVP)
				{
					// PvP and guild war map to their own play types and clear the stage id to 0;
					// multi and all other modes keep the recorded stage.
					s_param.m_nPlayType = (int)MultiTowerUtil.Scene.SINGLE_JOIN_PVP;
					s_param.m_nWorldDungeonIdForStart = 0;
				}
				else if(GameManager.instance.lobiGameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR)
				{
					s_param.m_nPlayType = (int)MultiTowerUtil.Scene.SINGLE_JOIN_GUILD_WAR;
					s_param.m_nWorldDungeonIdForStart = 0;
				}
				else if(GameManager.instance.lobiGameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
				{
					s_param.m_nPlayType = (int)MultiTowerUtil.Scene.MULTI;
				}
				else
				{
					s_param.m_nPlayType = (int)MultiTowerUtil.Scene.SINGLE;
				}
				
				// 録画ステータス
				s_param.m_nLobiRecStatus = RecWrapper.Instance.RecStatus;
				// 投稿動画メッセージ
				s_param.m_oStrLobiMessage = _message;

				APIAgent.Instance.Access(APIAccessId.ID.SOCIAL_LOBI_SET_SHARE,
						this, "success", "error",
						s_param);

				// ポップアップ終了
				Hide();

			}
		}
	}

	/// <summary>
	/// Guild war and PvP titles join a fixed mode name with the play-video label. Other modes fill
	/// area, stage name and a third slot into a format picked by win or loss. On a win the third
	/// slot stays empty unless the stage is type 2 and was played without continuing. On a loss it
	/// holds the play-video label, which is replaced by the no-continue label under the same
	/// condition. A missing stage record leaves area and stage name empty.
	/// </summary>
	private string CreateTitle()
	{
		string s_title = string.Empty;
		string s_format = string.Empty;
		if( GameManager.instance.lobiGameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR  )
		{
			s_format = UIManager.LocalizeKey( "LOBI_PLAY_TITLE_PVP", "{0}・{1}" );
			s_title = UIUtil.Format( s_format, UIManager.LocalizeKey( "GUILD_WAR_JOIN_TITLE", "クロスロワイヤル" ), UIManager.LocalizeKey( "LOBI_PLAY_TITLE", "プレイ動画" ) );
		}
		else if( GameManager.instance.lobiGameMode != GameManager.GAME_MODE.GAME_MODE_PVP )
		{
			string s_area = string.Empty;
			string s_stageName = string.Empty;
			string s_capture = string.Empty;

			if( GameManager.instance.lobiGameResult == GameManager.GAME_BATTLE_RESULT.GAME_BATTLE_RESULT_WIN )
			{
				s_format = UIManager.LocalizeKey( "LOBI_PLAY_TITLE_CLEAR_NOCONTINUE", "{0}・{1}を{2}クリアしました！" );
			}
			else
			{
				s_format = UIManager.LocalizeKey( "LOBI_PLAY_TITLE_NOTCLEAR", "{0}・{1} {2}" );
				s_capture = UIManager.LocalizeKey( "LOBI_PLAY_TITLE", "プレイ動画" );
			}

			WorldStageMasterData st_stageMaster = masterDataManager.Instance.getWorldStageMasterData( GameManager.instance.lobiStageId );
			if( st_stageMaster != null )
			{
				s_stageName = st_stageMaster.Name;

				WorldAreaTable.WorldAreaData st_areaMaster = MasterDataAssets.GetWorldArea( st_stageMaster.WorldAreaID );
				if( st_areaMaster != null )
				{
					s_area = st_areaMaster.Name;
				}

				if( st_stageMaster.Type == 2 && GameManager.instance.lobiNoContinue == true )
				{
					s_capture = UIManager.LocalizeKey( "LOBI_META_NOCONTINUE", "ノーコン" );
				}
			}
			s_title = UIUtil.Format( s_format, s_area, s_stageName, s_capture );
		}
		else
		{
			s_format = UIManager.LocalizeKey( "LOBI_PLAY_TITLE_PVP", "{0}・{1}" );
			s_title = UIUtil.Format( s_format, UIManager.LocalizeKey( "PVP_JOIN_TITLE", "バトルアリーナ" ), UIManager.LocalizeKey( "LOBI_PLAY_TITLE", "プレイ動画" ) );
		}

		return s_title;
	}

	/// <summary>
	/// Builds the metadata by hand as one JSON object. Non-PvP modes append each optional field
	/// followed by a comma and always end with result, so no trailing comma is left. For example, a
	/// won, unhurt run on a type 2 stage of difficulty 3 yields stage, difficulty (key
	/// LOBI_META_DIFF_03), unhurt and result, in that order.
	/// </summary>
	private string CreateMetaData()
	{
		StringBuilder s_meta = new StringBuilder();
		s_meta.Append( "{" );

		if( GameManager.instance.lobiGameMode == GameManager.GAME_MODE.GAME_MODE_GUILD_WAR )
		{
			s_meta.Append(  "\"stage\":" );
			s_meta.Append(  "\"" );
			s_meta.Append(  UIManager.LocalizeKey( "GUILD_WAR_JOIN_TITLE", "クロスロワイヤル" ) );
			s_meta.Append(  "\"" );
		}
		else if ( GameManager.instance.lobiGameMode != GameManager.GAME_MODE.GAME_MODE_PVP )
		{
			WorldStageMasterData st_stageMaster = masterDataManager.Instance.getWorldStageMasterData( GameManager.instance.lobiStageId );
			if( st_stageMaster != null )
			{
				string s_stageTitle = string.Empty;
				// Type 7 stages use the PvP mode name in place of area plus stage name; for other
				// types a missing area record leaves the title empty.
				if( st_stageMaster.Type != 7 )
				{
					WorldAreaTable.WorldAreaData st_areaMaster = MasterDataAssets.GetWorldArea( st_stageMaster.WorldAreaID );
					if( st_areaMaster != null )
					{
						s_stageTitle = st_areaMaster.Name + st_stageMaster.Name;
					}
				}
				else
				{
					s_stageTitle = UIManager.LocalizeKey( "PVP_JOIN_TITLE", "バトルアリーナ" );
				}

				// 全角スペースを_に置き換えておく
				s_stageTitle = s_stageTitle.Replace( "\u3000", "_" );

				// ステージ
				s_meta.Append(  "\"stage\":" );
				s_meta.Append(  "\"" );
				// Half-width spaces are dropped entirely, unlike full-width ones, which were
				// turned into underscores above.
				s_meta.Append(  s_stageTitle.Replace( " ", "" ) );
				s_meta.Append(  "\"" );
				s_meta.Append(  "," );

				// メタ付加
				if( st_stageMaster.Type == 5 )
				{
					// パーティ名
					s_meta.Append(  "\"party\":" );
					s_meta.Append(  "[" );
					int nCount = 0;
					// Monster ids without master data are skipped; nCount rather than the loop
					// position decides the separator, so no leading comma appears.
					foreach(int nMonsterId in GameManager.instance.lobiDeckMonsterId)
					{
						monsterMasterData m = masterDataManager.Instance.getMonsterMasterData( nMonsterId );
						if( m == null )
						{
							continue;
						}

						if( nCount > 0 )
						{
							s_meta.Append(  "," );
						}
						s_meta.Append(  "\"" );
						s_meta.Append( m.MonsterName );
						s_meta.Append(  "\"" );

						++nCount;
					}
					s_meta.Append(  "]" );
					s_meta.Append(  "," );
				}
				if( st_stageMaster.difficulty > 0 && st_stageMaster.Type == 2)
				{
					// 難易度名
					s_meta.Append(  "\"difficulty\":" );
					s_meta.Append(  "\"" );
					s_meta.Append(  UIManager.LocalizeKey( "LOBI_META_DIFF_" + st_stageMaster.difficulty.ToString( "D2" ) ) );
					s_meta.Append(  "\"" );
					s_meta.Append(  "," );
				}
				
			}
			
			// Every non-win result is reported as game over; a win reports no-continue in place of
			// a plain clear.
			string s_gameResult = string.Empty;
			if( GameManager.instance.lobiGameResult == GameManager.GAME_BATTLE_RESULT.GAME_BATTLE_RESULT_WIN )
			{
				// 結果名
				if( GameManager.instance.lobiNoContinue == true )
				{
					s_gameResult = UIManager.LocalizeKey( "LOBI_META_NOCONTINUE", "ノーコン" );
				}
				else
				{
					s_gameResult = UIManager.LocalizeKey( "LOBI_META_WIN", "クリア" );
				}

				// 全員生還の場合
				if( GameManager.instance.lobiUnhurt == true )
				{
					// 全員生還
					s_meta.Append(  "\"unhurt\":" );
					s_meta.Append(  "\"" );
					s_meta.Append(  UIManager.LocalizeKey( "LOBI_META_ALLALIVE", "全員生還" ) );
					s_meta.Append(  "\"" );
					s_meta.Append(  "," );
				}

				// 戦士の塔で全撃破している場合
				if( st_stageMaster != null && st_stageMaster.Type == 9 &&
					masterDataManager.Instance.worldQuestData.soloTowerScoreData.IsAllOneTurnKill() == true)
				{
					// 全撃破
					s_meta.Append(  "\"allOneKill\":" );
					s_meta.Append(  "\"" );
					s_meta.Append(  UIManager.LocalizeKey( "LOBI_META_ALL_ONE_TURN_KILL", "オール1キル" ) );
					s_meta.Append(  "\"" );
					s_meta.Append(  "," );
				}
				
			}
			else
			{
				// 結果名
				s_gameResult = UIManager.LocalizeKey( "LOBI_META_LOSE", "ゲームオーバー" );
			}

			s_meta.Append(  "\"result\":" );
			s_meta.Append(  "\"" );
			s_meta.Append(  s_gameResult );
			s_meta.Append(  "\"" );
		}
		else
		{
			// 遊びかた
			s_meta.Append(  "\"stage\":" );
			s_meta.Append(  "\"" );
			s_meta.Append(  UIManager.LocalizeKey( "PVP_JOIN_TITLE", "バトルアリーナ" ) );
			s_meta.Append(  "\"" );

			// The class field is added only when class info exists; it brings its own leading
			// comma because the stage field before it has none.
			PvPUserClassInfo pvpClass = PvPSystem.Instance.PvPPlayerData.ClassInfo;
			
			if (pvpClass != null)
			{
				// クラス
				string userClass = ( (PvPUserData.PvPClass)pvpClass.PvpClass ).ToString();

				s_meta.Append(  "," );
				s_meta.Append(  "\"pvpclass\":" );
				s_meta.Append(  "\"" );
				s_meta.Append(  UIUtil.Format( UIManager.LocalizeKey( "PVP_USER_CLASS_POSTFIX" ), userClass ) );
				s_meta.Append(  "\"" );
			}
		}
		s_meta.Append( "}" );
		
		return s_meta.ToString();
	}

	/// <summary>
	/// Empty targets named in the share request.
	/// </summary>
	private void success() { }
	private void error() { }
}
