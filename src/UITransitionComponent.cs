using UnityEngine;
using System.Collections.Generic;

public class UITransitionComponent : MonoBehaviour {

	// 追加表示タイプ
	public enum TRANSITION_ADDITIONAL_BEFORE_TYPE {
		ALL = 1,			// 全て
		ONLY_START = 2,		// 開始分のみ
		WITHOUT_START = 3,	// 開始以外
		WITHOUT_MONSTER = 4,// 魔物を表示しない
	};



	// 上書き対象タイプ
	public enum TRANSITION_OVERWRITE_TYPE {
		NONE = 0,		// 未定義
		MONSTER = 1,	// 全ての魔物イベント
		ARENA = 2,		// バトルのみ
		MONSTER_TEXT = 3,	// 文字入り魔物
		MONSTER_IMAGE = 4, // 画像入り魔物
		IMAGE_SCHEDULE = 5,		// 画像スケジュール
		OTHER = 31,		// その他
	};
	
	// 上書きタイプ　トランジション全部
	public const int TRANSITION_OVERWRITE_TYPE_MONSTER_ALL = 13;
	
	public enum TRANSITION_TYPE
	{
		MONSTER = 0,		// Standard monster attack
		ARENA = 1,			// Standard PVP arena battle
		NONE = 2,			// Just transitions without anything. Like JP's "Now loading" screen.
		TIPS = 3,			// Tips
		TIPS_MULTI = 4,		// Tips
		SOLO_BATTLE = 5,	// Solo
		CHAMPIONSHIP = 6,	// 闘技場驚愕演出
		CHAMPIONSHIP_SCHEDULE = 7,	// 闘技場スケジュール
		COLLABO = 8,						// コラボ
		MONSTER_TEXT = 9,		// 文字入り魔物
		MONSTER_IMAGE = 10,		// 画像入り魔物
		IMAGE_SCHEDULE = 11,	// 画像スケジュール
	}
	
	private string[] animationNames;

	private void Awake()
	{
		Init();
	}

	protected virtual void Init()
	{
		if (this.animation != null)
		{
			// The clip order stored here decides which clip plays as the intro and which as the
			// outro.
			animationNames = new string[animation.GetClipCount()];
			int i = 0;
			foreach (AnimationState state in animation)
			{
				animationNames[i++] = state.name;
			}
		}
	}
	
	public virtual bool IsDone()
	{
		if (this.animation != null)
		{
			// With no animation component, a transition always counts as done at once.
			return !this.animation.isPlaying;
		}
		else
		{
			return true;
		}
	}

	public virtual void StartTransition(Dictionary<string, object> passingParameters = null)
	{
		// This can be used for things like lightning streams
		if (this.animation != null && animationNames.Length > 0)
		{
			this.animation.Play(animationNames[0]);
		}
	}

	public virtual void ContinueTransition()
	{
		// This plays the second animation
		// Normally, this will be transition back to the regular screen.
		if (this.animation != null && animationNames.Length > 1)
		{
			this.animation.Play(animationNames[1]);
		}
	}
	
	public virtual void FinishTransition()
	{
		
	}
}
