/*
 * Plays monster-info effect animations (soul, evolution, mana and level gains) by setting Animator
 * triggers and reports completion through one stored callback that each start method replaces.
 * Rising texts are built from prefabs under floatTextParent by SetFloatTextContent, then
 * StartFloatText shows the main texts, the sub texts after a short wait, and after
 * OTHERTEXT_ANIM_DELAY ends the sequence: the texts are erased, the FloatTextEnd trigger is set
 * and the callback runs. OnPress lets a tap jump the texts to their final state and end the
 * sequence one second later; skipFloatText keeps the timed path from ending it a second time.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;
using System.Collections.Generic;

public class MonsterInfoMonsterAnim : MonoBehaviour
{
	[SerializeField]
	Animator anim;

	[SerializeField]
	List<GameObject> mainFloatTextPrefabList;

	[SerializeField]
	GameObject floatTextPrefab;

	[SerializeField]
	Transform[] singleFloatTextPositions;

	[SerializeField]
	Transform[] doubleFloatTextPositions;

	[SerializeField]
	Transform[] subFloatTextPositions;

	[SerializeField]
	private GameObject levelUpTextObject;

	/// <summary>
	/// Either the single or the double layout, chosen by SetFloatTextContent from the main text
	/// count.
	/// </summary>
	Transform[] mainFloatTextPositions;
	[SerializeField]
	UIPanel floatTextParent;

	FloatText.RISE_TYPE m_mainRiseType = FloatText.RISE_TYPE.TYPE1;

	private const float MONSTER_BLIP_HEIGHT = 40f;

	List<FloatText> mainFloatTexts;
	List<FloatText> subFloatTexts;
	string[] mainFloatTextContent;
	string[] subFloatTextContent;
	private bool skipFloatText;
	private bool displayedMainText;
	private System.Action animCallback;

	private const float MAINTEXT_ANIM_DELAY = 0.0f;
	private const float OTHERTEXT_ANIM_DELAY = 2.4f;
	private const float LARGE_TEXT_SCALE = 1.2f;
	private const float SMALL_TEXT_SCALE = 0.8f;

	void Awake()
	{
	}

	void OnEnable()
	{
		// Clears a FloatTextEnd trigger left from a previous showing so it cannot fire as soon as
		// the Animator starts again.
		anim.ResetTrigger("FloatTextEnd");
	}

	void InstantiateFloatTexts()
	{
		// 生成元のプレハブが設定されていなければのぞく。
		if (mainFloatTextPrefabList[(int)m_mainRiseType - 1] == null)
		{
			return;
		}

		if(floatTextParent)
		{
			// Every child of the parent is destroyed, not only float texts; Unity removes them at
			// the end of the frame.
			foreach(Transform checkChild in floatTextParent.transform)
			{
				Destroy( checkChild.gameObject );
			}
		}

		for (int i = 0; i < mainFloatTextPositions.Length; i++)
		{
			var text = Instantiate(mainFloatTextPrefabList[(int)m_mainRiseType - 1]);
			FloatText floatText = text.GetComponent<FloatText>();
			floatText.SetStartPosition(mainFloatTextPositions[i].position);
			text.transform.parent = floatTextParent.transform;
			mainFloatTexts.Add(floatText);
			floatText.SetScale(LARGE_TEXT_SCALE);
		}

		for (int i = 0; i < subFloatTextPositions.Length; i++)
		{
			var text = Instantiate(floatTextPrefab);
			FloatText floatText = text.GetComponent<FloatText>();
			floatText.SetStartPosition(subFloatTextPositions[i].position);
			text.transform.parent = floatTextParent.transform;
			subFloatTexts.Add(floatText);
			floatText.SetScale(SMALL_TEXT_SCALE);
			floatText.SetAlignment(NGUIText.Alignment.Right);
			// Sub texts alternate colours by position: index 0 white, 1 yellow, 2 white.
			Color color = (i % 2 == 0) ? Color.white : Color.yellow;
			floatText.SetColor(color);
		}
	}


	/// <summary>
	/// One main text uses the single positions; any other count uses the double layout. The text
	/// objects are rebuilt on first use, when the rise type changes or when their count differs from the
	/// layout's positions. The content arrays must have at least as many entries as the text lists.
	/// </summary>
	public void SetFloatTextContent(string[] mainText, string[] subText, FloatText.RISE_TYPE mainRiseType = FloatText.RISE_TYPE.TYPE1)
	{
		mainFloatTextPositions = mainText.Length == 1 ? singleFloatTextPositions : doubleFloatTextPositions;

		mainFloatTextContent = mainText;
		subFloatTextContent = subText;

		if ( ( mainFloatTexts == null && subFloatTexts == null ) || m_mainRiseType != mainRiseType || mainFloatTexts.Count != mainFloatTextPositions.Length )
		{
			m_mainRiseType = mainRiseType;

			mainFloatTexts = new List<FloatText>();
			subFloatTexts = new List<FloatText>();
			InstantiateFloatTexts();
		}
	}

	void StartFloatText()
	{
		// Content must be set by SetFloatTextContent beforehand; otherwise only the flags are
		// reset and nothing is shown.
		_resetFloatTextEndAnimTrigger();
		skipFloatText = false;
		displayedMainText = false;   

		if (mainFloatTextContent == null)
		{
			Debug.Log("No float text!");
			return;
		}

		StartCoroutine(MAIN_text());
	}

	IEnumerator MAIN_text()
	{
		SE_FloatText();
		displayedMainText = true;
		Debug.Log("mainFloatTexts.Count " + mainFloatTexts.Count);
		for (int i = 0; i < mainFloatTexts.Count; i++)
		{
			FloatText ft = mainFloatTexts[i]; 
			ft.ShowText(mainFloatTextContent[i]);
		}

		// Even with a zero delay this yield lets one frame pass before the sub texts start.
		yield return new WaitForSeconds(MAINTEXT_ANIM_DELAY);

		// A tap during the main texts sets skipFloatText, so the sub texts and the timed ending
		// are left to OnPress.
		if (!skipFloatText)
		{
			StartCoroutine(Other_text());
		}
	}

	IEnumerator Other_text()
	{
		for (int i = 0; i < subFloatTexts.Count; i++)
		{
			FloatText text = subFloatTexts[i];
			text.ShowText(subFloatTextContent[i]);
		}
		
		yield return new WaitForSeconds(OTHERTEXT_ANIM_DELAY);
		
		if (!skipFloatText)
		{
			FloatTextEnd();
		}
	}

	/// <summary>
	/// Shows every text already at its final state; each content array needs an entry for every
	/// text object.
	/// </summary>
	public void SetFloatTextStatic()
	{
		for (int i = 0; i < mainFloatTexts.Count; i++)
		{
			FloatText text = mainFloatTexts[i];
            text.ShowText(mainFloatTextContent[i]);
            text.SkipToEnd();
		}

		for (int i = 0; i < subFloatTexts.Count; i++)
		{
			FloatText text = subFloatTexts[i];
            text.ShowText(subFloatTextContent[i]);
            text.SkipToEnd();
		}
	}


	public void SoulAnim(System.Action callback, bool firstSoulMax, int grade = 1)
	{
		animCallback = callback;

        // Grades 2, 3 and 4 pick their own soul triggers; any other grade, 1, 0 or 5 alike, uses
        // the base trigger.
        switch (grade)
        {
            case 2: _setSoulAnimTrigger2();
                break;
            case 3: _setSoulAnimTrigger3();
                break;
            case 4: _setSoulAnimTrigger4();
                break;
            default:
                _setSoulAnimTrigger();
                break;
        }
	}

	public void ShinkaAnim(System.Action callback)
	{
		animCallback = callback;
		
		_setShinkaAnimTrigger();
	}

	public void ManaLevelUp(System.Action callback)
	{
		animCallback = callback;
		
		anim.SetTrigger("ManaLevelUp");
	}

	public void LevelUp(int level, System.Action callback)
	{
		animCallback = callback;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_UP);

		_setLevelUpTrigger();

		// The sound and trigger fire even without a level label; the label reads "LV 5" for level
		// 5.
		if( levelUpTextObject == null )
		{
			return;
		}

		levelUpTextObject.GetComponent<UILabel>().text = "LV " + level;
	}

	public void MaxLevel(System.Action callback)
	{
		animCallback = callback;

		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MONSTER_LV_MAX);

		_setMaxLevelTrigger();
	}

	public void WaitForAnim(System.Action callback, float _timeSecond)
	{
		animCallback = callback;

		// A non-positive time only stores the callback, which then runs only through EndCallback
		// or another completion path.
		if (_timeSecond > 0f)
			StartCoroutine(DelayEndCallback(_timeSecond));
	}

	public void EndCallback()
	{
		if(animCallback != null)
		{
			animCallback();
		}
	}

	void _setSoulAnimTrigger()
	{
		anim.SetTrigger("SoulAnim");
	}
    void _setSoulAnimTrigger2()
    {
        anim.SetTrigger("SoulAnim2");
    }
    void _setSoulAnimTrigger3()
    {
        anim.SetTrigger("SoulAnim3");
    }
    void _setSoulAnimTrigger4()
    {
        anim.SetTrigger("SoulAnim4");
    }
	void _setLevelUpTrigger()
	{
		anim.SetTrigger("LevelUp");
	}
	void _setMaxLevelTrigger()
	{
		anim.SetTrigger("MaxLevel");
	}
	void _floatTextEndAnimTrigger()
	{
		anim.SetTrigger("FloatTextEnd");
	}
	void _resetFloatTextEndAnimTrigger()
	{
		anim.ResetTrigger("FloatTextEnd");
	}
	void _setShinkaAnimTrigger()
	{
		anim.SetTrigger("ShinkaAnim");
	}
	void _setPressTrigger()
	{
		anim.SetTrigger("Press");
	}
	void _setFloatTextEndTrigger()
	{
		anim.SetTrigger("FloatTextEnd");
	}

	
	private void FloatTextEnd()
	{
		displayedMainText = false;
		_floatTextEndAnimTrigger();
		ClearFloatText();
		_setFloatTextEndTrigger();
		
		if (animCallback != null)
		{
			animCallback();
		}
	}

	public void Abort()
	{
		ClearFloatText();
	}

	IEnumerator FloatTextEndDelay()
	{
		yield return new WaitForSeconds(1f);
		FloatTextEnd();
	}

	IEnumerator DelayEndCallback(float _timeSecond)
	{
		yield return new WaitForSeconds(_timeSecond);

		EndCallback();
	}
	private void ClearFloatText()
	{
		if (mainFloatTexts != null)
		{
			foreach (var mainText in mainFloatTexts)
			{
				mainText.Erase();
			}
		}

		if (subFloatTexts != null)
		{
			foreach (var subText in subFloatTexts)
			{
				subText.Erase();
			}
		}
		
	}

	public void EndSoul99()
	{
		if (this.animCallback != null)
		{
			this.animCallback();
		}
	}

	/// <summary>
	/// The Press trigger is always set, but the skip only applies once the main texts are showing
	/// and has no effect on a second press.
	/// </summary>
	public void OnPress()
	{
		_setPressTrigger();
		if (!skipFloatText && displayedMainText)
		{
			skipFloatText = true;
			SetFloatTextStatic();
			StartCoroutine(FloatTextEndDelay());
		}
	}

    void SE_EvoGlow()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_GLOW);
    }

    void SE_FloatText()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_STATUS_UP, false, true, 3);
    }

    void SE_SoulChange()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE);
    }

    void SE_SoulFall()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_FALL);
    }

    void SE_SoulIn()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_IN);
    }

    void SE_SoulMax()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_MAX);
    }

    void SE_SoulMaxText()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EVO_STATUS_UP);
    }
};
