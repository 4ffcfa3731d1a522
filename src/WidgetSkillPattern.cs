/*
 * Shows a skill pattern texture on a board and, when animation is enabled, loops it through
 * display, fade-out, hidden, optional quarter turn and fade-in. The three SetSkillPattern entry
 * points load the texture, size it from the board widget's width and aspect ratio, reset the state
 * machine and call Rotate(UP). Update then advances the shared m_animSetting each frame.
 * m_texWidth and m_texHeight are written at setup and read by Rotate, which swaps the texture's
 * width and height with each 90-degree turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetSkillPattern : UICommonWidget
{
	/// <summary>
	/// フェードイン時間
	/// </summary>
	const float FADE_IN_TIME = 0.3f;

	/// <summary>
	/// フェードアウト時間
	/// </summary>
	const float FADE_OUT_TIME = 0.3f;

	/// <summary>
	/// 表示切替時間
	/// </summary>
	const float DISPLAY_TIME = 2.0f;

	/// <summary>
	/// 登場までの時間
	/// </summary>
	const float FIRST_DELAY_TIME = 5.0f;

	/// <summary>
	/// 表示しない時間
	/// </summary>
	const float NO_DISPLAY_TIME = 0.2f;

	/// <summary>
	/// アニメー
	/// </summary>
	enum ANIMATION_STATE
	{
		ANIMATION_NONE,
		/// <summary>
		/// Update moves through these states in a loop: DISPLAY, FADE_OUT, ROTATE (hidden pause),
		/// FADE_IN, then back to DISPLAY. NONE does nothing.
		/// </summary>
		ANIMATION_DISPLAY,
		ANIMATION_FADE_OUT,
		ANIMATION_ROTATE,
		ANIMATION_FADE_IN,
	};

	/// <summary>
	/// アニメーション設定
	/// </summary>
	struct AnimSetting
	{
		/// <summary>
		/// Seconds left in the current state. Update clamps a negative value to 0 before checking
		/// the state, so a state ends on the first frame after this runs out.
		/// </summary>
		public float time;
		public ANIMATION_STATE state;
		/// <summary>
		/// Direction used at the next ROTATE step. It cycles UP, RIGHT, DOWN, LEFT and then wraps
		/// back to UP.
		/// </summary>
		public DIRECTION nextDirection;
	};

	/// <summary>
	/// 方向
	/// </summary>
	enum DIRECTION
	{
		UP,
		RIGHT,
		DOWN,
		LEFT
	};

	/// <summary>
	/// スキルパターンの実体
	/// </summary>
	[SerializeField] private GameObject	GO_skillPattern;

	[SerializeField] UITexture TX_Board;

	int m_texWidth;
	int m_texHeight;
	/// <summary>
	/// True only for patterns of 5 or fewer cells on their longer side. Only those are turned
	/// during the animation; wider patterns just fade out and back in.
	/// </summary>
	bool m_isRotate;
	/// <summary>
	/// While false, Update returns at once, so the pattern stays still in whatever state it was
	/// left in.
	/// </summary>
	bool m_isAnim;

	AnimSetting m_animSetting;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data,cb);
		// Until a SetSkillPattern call, the NONE state together with m_isAnim false keeps Update
		// idle.
		m_isAnim = false;
		m_isRotate = false;
		m_animSetting = new AnimSetting();
		m_animSetting.time = DISPLAY_TIME;
		m_animSetting.state = ANIMATION_STATE.ANIMATION_NONE;
		m_animSetting.nextDirection = DIRECTION.UP;
	}

	/// <summary>
	/// スキルパターン表示切り替え
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void SetSkillPatternActive(bool value)
	{
		GO_skillPattern.SetActive (value);
	}

	/// <summary>
	/// アクションスキルパターンのイベント設定
	/// </summary>
	/// <param name="patternData">Pattern data.</param>
	public void SetSkillPattern(EventSkillPatternData patternData, bool isAnim)
	{
		m_isAnim = isAnim;
		var tex = GO_skillPattern.transform.GetComponent<UITexture>();
		// The texture is applied before the board check, so a missing board widget leaves it
		// loaded but with its old size and position.
		MonsterManager.SetSkillPatternTexture(patternData, tex);
		UIWidget texBase = TX_Board.transform.GetComponent<UIWidget>();
		if (texBase == null)
		{
			return;
		}
		float posX = 0;
		float posY = 0;
		//横長の場合
		if (Math.Max(patternData.Height, patternData.Width) > 5)
		{
			// Example for a wide pattern on a 600x300 board: width 600, height 600*300/600 = 300,
			// posY = (300/6 with integer division) * 0.5 = 25, and posX stays 0.
			m_texWidth = texBase.width;
			m_texHeight = m_texWidth * texBase.height / texBase.width;
			posY = (m_texHeight / 6) * 0.5f;
			m_isRotate = false;
		}
		//縦長or5*5の場合
		else
		{
			// Example for a narrow pattern on a 600x300 board: width 600*5/6 = 500, height
			// 500*300/600 = 250, posX = -((600-500)*0.5) = -50, so the texture moves left.
			m_texWidth = (texBase.width * 5) / 6;
			m_texHeight = m_texWidth * texBase.height / texBase.width;
			posX = ((texBase.width - m_texWidth) * 0.5f)* (-1f);
			m_isRotate = true;
		}
		tex.width = m_texWidth;
		tex.height = m_texHeight;
		Util.SetLocalX(GO_skillPattern.transform, posX);
		Util.SetLocalY(GO_skillPattern.transform, posY);
		// This event overload waits 5 s before the first fade instead of 2 s. Unlike
		// _SetSkillPattern, it does not reset the alpha.
		m_animSetting.time = FIRST_DELAY_TIME;
		m_animSetting.state = ANIMATION_STATE.ANIMATION_DISPLAY;
		m_animSetting.nextDirection = DIRECTION.RIGHT;
		// Sets the angle to 0 and makes width the longer side. This overrides the width and height
		// assigned just above when the height was larger.
		Rotate (DIRECTION.UP);

	}

	/// <summary>
	/// アクションスキルパターンの設定
	/// </summary>
	/// <param name="skillId">Skill identifier.</param>
	public void SetSkillPattern(int skillId, bool isAnim = true)
	{
		actionSkillMasterData skillData = masterDataManager.Instance.getActionSkillMasterData(skillId);
		UITexture tex = GO_skillPattern.transform.GetComponent<UITexture>();
		MonsterManager.SetSkillPatternTexture(skillId, tex);
		// The texture is requested even when the master record is missing. In that case no sizing
		// or animation state is applied.
		if (skillData == null)
		{
			return;
		}
		_SetSkillPattern (tex, skillData.Puzzle_width, skillData.Puzzle_height, isAnim);
	}

	void _SetSkillPattern(UITexture tex, int width, int height, bool isAnim)
	{
		m_isAnim = isAnim;	
		UIWidget texBase = TX_Board.transform.GetComponent<UIWidget>();
		if (texBase == null)
		{
			return;
		}
		float posX = 0;
		float posY = 0;
		//横長の場合
		if (Math.Max(height, width) > 5)
		{
			m_texWidth = texBase.width;
			m_texHeight = m_texWidth * texBase.height / texBase.width;
			posY = (m_texHeight / 6) * 0.5f;
			m_isRotate = false;
		}
		//縦長or5*5の場合
		else
		{
			m_texWidth = (texBase.width * 5) / 6;
			m_texHeight = m_texWidth * texBase.height / texBase.width;
			posX = ((texBase.width - m_texWidth) * 0.5f)* (-1f);
			m_isRotate = true;
		}
		tex.width = m_texWidth;
		tex.height = m_texHeight;
		Util.SetLocalX(GO_skillPattern.transform, posX);
		Util.SetLocalY(GO_skillPattern.transform, posY);
		m_animSetting.time = DISPLAY_TIME;
		m_animSetting.state = ANIMATION_STATE.ANIMATION_DISPLAY;
		m_animSetting.nextDirection = DIRECTION.RIGHT;
		// Resets the alpha to fully opaque, so a pattern swapped in while the old one was faded
		// out starts visible.
		UnityEngine.Color tempCol = GO_skillPattern.transform.GetComponent<UITexture>().color;
		tempCol.a = 1f;
		GO_skillPattern.transform.GetComponent<UITexture>().color = tempCol;
		Rotate (DIRECTION.UP);
	}

	public void SetSkillPatternForWeapon(WeaponActionSkillMasterCache wasm,bool isAnim = true)
	{
		var tex = GO_skillPattern.transform.GetComponent<UITexture>();
		MonsterManager.SetSkillPatternTexture(wasm, tex);
		_SetSkillPattern (tex, wasm.Width, wasm.Height, isAnim);
	}


	/// <summary>
	/// 毎フレーム覿E
	/// </summary>
	void Update()
	{
		if (!m_isAnim) {
			return;
		}

		// Clamping keeps the fade alphas below within 0..1 when a long frame pushes the time below
		// zero.
		if (m_animSetting.time < 0) {
			m_animSetting.time = 0;
		}
		//アニメーション
		switch (m_animSetting.state)
		{
			//なａE
			case ANIMATION_STATE.ANIMATION_NONE:
				break;

			case ANIMATION_STATE.ANIMATION_DISPLAY:
				if (m_animSetting.time <= 0)
				{
					m_animSetting.time = FADE_OUT_TIME;
					m_animSetting.state = ANIMATION_STATE.ANIMATION_FADE_OUT;
				}
				break;
			case ANIMATION_STATE.ANIMATION_FADE_OUT :
				// Alpha falls with the remaining time: 0.3 s gives 1, 0.15 s gives 0.5, 0 gives 0.
				float fadeOutAlpha = m_animSetting.time / FADE_OUT_TIME;
				UnityEngine.Color tempCol = GO_skillPattern.transform.GetComponent<UITexture>().color;
				tempCol.a = fadeOutAlpha;
				GO_skillPattern.transform.GetComponent<UITexture>().color = tempCol;
				
				if (m_animSetting.time <= 0)
				{
					m_animSetting.time = NO_DISPLAY_TIME;
					m_animSetting.state = ANIMATION_STATE.ANIMATION_ROTATE;
				}
				break;
			case ANIMATION_STATE.ANIMATION_ROTATE:
				if (m_animSetting.time <= 0)
				{
					// nextDirection advances even when no rotation happens, so a non-rotating
					// pattern still goes through the same fade cycle.
					if (m_isRotate) {
						Rotate(m_animSetting.nextDirection);
					}
					switch(m_animSetting.nextDirection)
					{
					case DIRECTION.UP:
							m_animSetting.nextDirection = DIRECTION.RIGHT;
							break;
					case DIRECTION.RIGHT:
							m_animSetting.nextDirection = DIRECTION.DOWN;
							break;
					case DIRECTION.DOWN:
							m_animSetting.nextDirection = DIRECTION.LEFT;
							break;
						case DIRECTION.LEFT:
							m_animSetting.nextDirection = DIRECTION.UP;
							break;
					}
					m_animSetting.state = ANIMATION_STATE.ANIMATION_FADE_IN;
					m_animSetting.time = FADE_IN_TIME;
				}
				break;
			case ANIMATION_STATE.ANIMATION_FADE_IN :
				// Alpha is the mirror of the fade-out: 0.3 s left gives 0, and 0 left gives 1.
				float fadeInAlpha = 1f - m_animSetting.time / FADE_IN_TIME;
				UnityEngine.Color tempCol2 = GO_skillPattern.transform.GetComponent<UITexture>().color;
				tempCol2.a = fadeInAlpha;
				GO_skillPattern.transform.GetComponent<UITexture>().color = tempCol2;
				
				if (m_animSetting.time <= 0)
				{
					m_animSetting.time = DISPLAY_TIME;
					m_animSetting.state = ANIMATION_STATE.ANIMATION_DISPLAY;
				}
				break;
		}

		// The decrement comes after the switch, so a newly set duration first counts down on the
		// following frame.
		m_animSetting.time -= Time.deltaTime;
	}

	/// <summary>
	/// Turns the pattern about its z axis: UP is 0, RIGHT 270, DOWN 180 and LEFT 90 degrees.
	/// </summary>
	private void Rotate(DIRECTION _direction)
	{
		switch(_direction)
		{
		case DIRECTION.UP:
			GO_skillPattern.transform.localEulerAngles = Vector3.zero;
			// Using Max/Min instead of the stored width and height keeps the longer side
			// horizontal for UP and DOWN, and vertical for RIGHT and LEFT, however the values were
			// stored.
			GO_skillPattern.transform.GetComponent<UITexture>().width = Math.Max(m_texWidth, m_texHeight);
			GO_skillPattern.transform.GetComponent<UITexture>().height = Math.Min(m_texWidth, m_texHeight);
			break;
		case DIRECTION.RIGHT:
			GO_skillPattern.transform.localEulerAngles = new Vector3(0, 0, 270);
			GO_skillPattern.transform.GetComponent<UITexture>().width = Math.Min(m_texWidth, m_texHeight);
			GO_skillPattern.transform.GetComponent<UITexture>().height = Math.Max(m_texWidth, m_texHeight);
			break;
		case DIRECTION.DOWN:
			GO_skillPattern.transform.localEulerAngles = new Vector3(0, 0, 180);
			GO_skillPattern.transform.GetComponent<UITexture>().width = Math.Max(m_texWidth, m_texHeight);
			GO_skillPattern.transform.GetComponent<UITexture>().height = Math.Min(m_texWidth, m_texHeight);
			break;
		case DIRECTION.LEFT:
			GO_skillPattern.transform.localEulerAngles = new Vector3(0, 0, 90);
			GO_skillPattern.transform.GetComponent<UITexture>().width = Math.Min(m_texWidth, m_texHeight);
			GO_skillPattern.transform.GetComponent<UITexture>().height = Math.Max(m_texWidth, m_texHeight);
			break;
		}
	}
}
