/*
 * Holds the battle's frame-rate level and the puzzle animation frame counts that go with it. The
 * constructor applies the medium level at once. After that, a level is requested by writing
 * m_changeFps, and the next fpsControlMain call applies it through setFps. setFps sets the engine
 * frame rate via UIUtil.changeFrameRate, rewrites the frame counts and records the level in
 * m_settingFps.
 */
using UnityEngine;

public class battleFpsController
{
	public enum CHANGE_FPS
	{
		CHANGE_FPS_NONE,
		CHANGE_FPS_LOW,
		CHANGE_FPS_MEDIUM,
		CHANGE_FPS_HIGH,
	}

	public enum SETTING_FPS
	{
		SETTING_FPS_LOW,
		SETTING_FPS_MEDIUS,
		SETTING_FPS_HIGH,
	}
	
	/// <summary>
	/// Level last applied by setFps, whereas m_changeFps is only a pending request.
	/// </summary>
	public SETTING_FPS m_settingFps;
	/// <summary>
	/// Pending request; CHANGE_FPS_NONE means there is nothing to apply.
	/// </summary>
	public CHANGE_FPS m_changeFps;

	//振動後の盤面の駒が落ちてくるフレーム数
	public int m_puzzleDropFrame;

	//自動移動の秒間間隔フレーム数
	public int m_puzzleAutoMoveFrame;

	//自動移動の高速秒間間隔フレーム数
	public int m_puzzleAutoQuickMoveFrame;

	//自動移動の秒間間隔フレーム数
	public int m_puzzleTutorialAutoMoveBaseFrame;
	public int m_puzzleTutorialAutoMoveFrame;

	// 複数個ドロップさせての一秒間ごとの移動フレーム数
	public int m_puzzleMultiMoveFrame;
	
	// チュートリアルでのピース移動フレーム数
	public int m_puzzleTutorialPieceMoveFrame;
	public int m_puzzleTutorialPieceMoveStartFrame;
	public int m_puzzleTutorialPieceMoveEndFrame;
	public int m_puzzleTutorialPieceMoveCursorFrame;
	
	//右側のモンスターの詳細の情報へのアニメーションフレーム数
	public int m_puzzleTutorialMonsterInfoFrame;
	
	public battleFpsController()
	{
		// Clearing the request before applying medium directly leaves the first fpsControlMain
		// call with nothing to do.
		m_changeFps = CHANGE_FPS.CHANGE_FPS_NONE;
		setFps(CHANGE_FPS.CHANGE_FPS_MEDIUM);
	}
	
	/// <summary>
	/// CHANGE_FPS_NONE matches no branch, so the frame rate and all fields stay as they were. LOW
	/// and HIGH set the same frame counts, while MEDIUM uses shorter ones, such as auto move 4
	/// instead of 5 and tutorial piece move 50 instead of 60.
	/// </summary>
	private void setFps(CHANGE_FPS _changeFps)
	{
		if (_changeFps == CHANGE_FPS.CHANGE_FPS_LOW)
		{	
			UIUtil.changeFrameRate(UIUtil.eFrameRateType.LOW, UIUtil.eFrameRateType.LOW);		
			m_puzzleDropFrame					= 2;
			m_puzzleAutoMoveFrame				= 5;
			m_puzzleAutoQuickMoveFrame			= 2;
			m_puzzleTutorialAutoMoveBaseFrame 	= 5;
			// The tutorial auto-move count starts equal to its base, 5 in this branch.
			m_puzzleTutorialAutoMoveFrame		= m_puzzleTutorialAutoMoveBaseFrame;
			m_puzzleMultiMoveFrame				= 10;// 複数個ドロップさせるのでもうちょっと動かない
			m_puzzleTutorialPieceMoveFrame		= 60;
			m_puzzleTutorialPieceMoveStartFrame	= 40;
			m_puzzleTutorialPieceMoveEndFrame	= 40;
			m_puzzleTutorialPieceMoveCursorFrame= 30;
			m_puzzleTutorialMonsterInfoFrame	= 30;
			m_settingFps = SETTING_FPS.SETTING_FPS_LOW;
		}
		else if (_changeFps == CHANGE_FPS.CHANGE_FPS_MEDIUM)
		{
			UIUtil.changeFrameRate(UIUtil.eFrameRateType.MEDIUM, UIUtil.eFrameRateType.MEDIUM);
			m_puzzleDropFrame					= 2;
			m_puzzleAutoMoveFrame				= 4;
			m_puzzleAutoQuickMoveFrame			= 2;
			m_puzzleTutorialAutoMoveBaseFrame 	= 4;
			m_puzzleTutorialAutoMoveFrame		= m_puzzleTutorialAutoMoveBaseFrame;
			m_puzzleMultiMoveFrame				= 10;// 複数個ドロップさせるのでもうちょっと動かない
			m_puzzleTutorialPieceMoveFrame		= 50;
			m_puzzleTutorialPieceMoveStartFrame	= 35;
			m_puzzleTutorialPieceMoveEndFrame	= 35;
			m_puzzleTutorialPieceMoveCursorFrame= 30;
			m_puzzleTutorialMonsterInfoFrame	= 30;
			m_settingFps = SETTING_FPS.SETTING_FPS_MEDIUS;
		}
		else if (_changeFps == CHANGE_FPS.CHANGE_FPS_HIGH)
		{
			UIUtil.changeFrameRate(UIUtil.eFrameRateType.HIGH, UIUtil.eFrameRateType.HIGH);
			m_puzzleDropFrame					= 2;
			m_puzzleAutoMoveFrame				= 5;
			m_puzzleAutoQuickMoveFrame			= 2;
			m_puzzleTutorialAutoMoveBaseFrame 	= 5;
			m_puzzleTutorialAutoMoveFrame		= m_puzzleTutorialAutoMoveBaseFrame;
			m_puzzleMultiMoveFrame				= 10;// 複数個ドロップさせるのでもうちょっと動かない
			m_puzzleTutorialPieceMoveFrame		= 60;
			m_puzzleTutorialPieceMoveStartFrame	= 40;
			m_puzzleTutorialPieceMoveEndFrame	= 40;
			m_puzzleTutorialPieceMoveCursorFrame= 30;
			m_puzzleTutorialMonsterInfoFrame	= 30;
			m_settingFps = SETTING_FPS.SETTING_FPS_HIGH;
		}
	}
	
	//メインが呼ぶやつ
	public void fpsControlMain()
	{		
		// With no request pending, the frame rate is left untouched.
		if (m_changeFps == CHANGE_FPS.CHANGE_FPS_NONE)
		{
			return ;
		}

		setFps(m_changeFps);
		// Clearing the request after applying it makes each request take effect once rather than
		// on every call.
		m_changeFps = CHANGE_FPS.CHANGE_FPS_NONE;
	}
}
