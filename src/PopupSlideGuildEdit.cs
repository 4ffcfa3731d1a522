/*
 * A guild editing popup that steps through a list of widget parameter sets taken from "ParamList",
 * one widget per step. Two containers take turns: each step loads its widget into one container
 * and plays a tween pair to slide it in and the other out, using each container's four
 * TweenPosition components in order as enter, leave, back-enter and back-leave. Next and Back move
 * the index and hide the popup past either end, and each widget gets Next, Back, Hide and
 * NameError actions through its parameters. Setup resets the guild manager's edit guild from the
 * current guild or a blank one before the first step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ギルド編集をスライド形式で表示
/// </summary>
public class PopupSlideGuildEdit : UIWindow
{
	#region property
	private List<Dictionary<string, object>> _ParamList = null;
	/// <summary>
	/// 呼び出しパラメータ
	/// </summary>
	private List<Dictionary<string, object>> ParamList
	{
		get
		{
			if (_ParamList == null)
			{
				// Defaults to an empty list, in which case the first Next finds no step and hides
				// the popup.
				_ParamList = UIUtil.GetData<List<Dictionary<string, object>>>(m_data, "ParamList", new List<Dictionary<string, object>>());
			}
			return _ParamList;
		}
	}

	#endregion

	#region inspector
	/// <summary>
	/// Containers 0 and 1 are used, and each needs at least four TweenPosition components.
	/// </summary>
	[SerializeField]
	List<GameObject> WidgetContainerList;
	/// <summary>
	/// Parallel to StepOffList, which must hold at least as many entries.
	/// </summary>
	[SerializeField]
	List<GameObject> StepOnList;
	[SerializeField]
	List<GameObject> StepOffList;
	#endregion

	//-----------------------------------------
	#region enum
	public enum FROM_TYPE
	{
		OTHER,
		MULTI_RESULT,
	}
	#endregion

	#region member val
	List<TweenPosition> EnterTweenList = new List<TweenPosition>();
	List<TweenPosition> LeaveTweenList = new List<TweenPosition>();
	List<TweenPosition> BackEnterTweenList = new List<TweenPosition>();
	List<TweenPosition> BackLeaveTweenList = new List<TweenPosition>();

	/// <summary>
	/// Current step; -1 before the first Next.
	/// </summary>
	int index;
	FROM_TYPE m_fromType = FROM_TYPE.OTHER;
	#endregion

	#region method
	/// <summary>
	///  初期化
	/// </summary>
	/// <param name="data"></param>
	///  引き継ぎパラメータ
	/// <param name="cb"></param>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		Setup();

		index = -1;
		Next();
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	void Setup()
	{
		//=== 表示コンテナのTweenPositionを格納
		foreach(GameObject WidgetContainer in WidgetContainerList)
		{
			if (WidgetContainer == null)
			{
				continue;
			}
			TweenPosition[] tps = WidgetContainer.GetComponents<TweenPosition>();
			// Component order is taken as enter, leave, back-enter, back-leave.
			EnterTweenList.Add(tps[0]);
			LeaveTweenList.Add(tps[1]);
			BackEnterTweenList.Add(tps[2]);
			BackLeaveTweenList.Add(tps[3]);
		}
		// Passed on to every widget as "fromType".
		m_fromType = UIUtil.GetData<FROM_TYPE>(m_data, "from", FROM_TYPE.OTHER);

		#region 編集中データ初期化
		// 初期化（戻るボタンを経由してデータを引き継いでいるため）
		GuildData clearedData;
		// Seeds the edit data from the current guild when in one, otherwise from an empty
		// GuildData.
		if (Singleton<GuildManager>.Instance.IsInGuild())
		{
			clearedData = new GuildData(Singleton<GuildManager>.Instance.GetMyGuild());
		}
		else
		{
			clearedData = new GuildData();
		}
		Singleton<GuildManager>.Instance.SetEditGuild(clearedData);
		#endregion
	}
	/// <summary>
	/// STEP表示要素の更新
	/// </summary>
	void UpdateStepDisp()
	{
		for(int i=0; i<StepOnList.Count; i++)
		{
			// Lights only the marker of the current step; an index outside the list turns every
			// marker off.
			StepOnList[i].SetActive(index == i);
			StepOffList[i].SetActive(!(index == i));
		}
	}

	/// <summary>
	/// Backボタンの処理
	/// </summary>
	public override void OnBack()
	{
		// The back button goes one step back and closes the popup from the first step.
		Back();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Hide()
	{
		base.Hide();
	}

	//-------------------------------------------

	/// <summary>
	/// 次の要素に遷移
	/// </summary>
	void Next()
	{
		//--- 要素の更新と遷移
		index++;
		// 次の要素がない場合は閉じる
		if(index >= ParamList.Count)
		{
			// Stepping past the last entry hides the popup.
			Hide();
			return;
		}
		//---コンテナの切り替え
		int containerindex = index % 2 == 0 ? 0 : 1;
		//新規コンテナを定義
		GameObject EnterContainer = WidgetContainerList[containerindex];
		TweenPosition EnterTween = EnterTweenList[containerindex];
		int outContainerindex = (index % 2 == 0) ? 1 : 0;
		//消去コンテナを定義
		TweenPosition LeaveTween = LeaveTweenList[outContainerindex];
		//現コンテンツの消去
		foreach(Transform tr in EnterContainer.transform)
		{
			// Old content is removed from the entering container before the new widget loads into
			// it.
			UnityEngine.Object.Destroy(tr.gameObject);
		}
		//---コンテンツを生成
		Dictionary<string, object> param = ParamList[index];
		// Navigation keys are added only on a step's first visit, so HasNext and HasBack keep
		// their first values when the step is reshown.
		if (! param.ContainsKey("HasNext"))
		{
			param.Add("HasNext", index < ParamList.Count - 1);
			param.Add("HasBack", index > 0);
			param.Add("NextAction", new Action(this.Next));
			param.Add("BackAction", new Action(this.Back));
			param.Add("HideAction", new Action(this.Hide));
			param.Add("NameErrorAction", new Action(this.NameErrorAction));
			param.Add("fromType", m_fromType);
		}
		// Every parameter set must name its widget under "WidgetName".
		string widgetName = UIUtil.GetData<string>(param, "WidgetName");
		UIManager.LoadCommonWidget(widgetName, param, EnterContainer.transform);
		
		//--- 遷移アニメーション
		EnterTween.gameObject.SetActive(true);
		EnterTween.ResetToBeginning();
		EnterTween.PlayForward();

		LeaveTween.gameObject.SetActive(true);
		LeaveTween.ResetToBeginning();
		LeaveTween.PlayForward();

		// セクション番号の更新
		UpdateStepDisp();
	}

	//-------------------------------------------

	/// <summary>
	/// 前の要素に戻る
	/// </summary>
	void Back()
	{
		// Going back from step 0 makes the index -1 and hides the popup.
		index--;
		// 次の要素がない場合, 呼び出し元に戻る
		if(index < 0)
		{
			Hide();
			return;
		}

		//--- コンテナの切り替え
		int enterContainerIndex = (index % 2 == 0) ? 1 : 0;
		GameObject EnterContainer = WidgetContainerList[enterContainerIndex];
		// TweenPositionの呼び出し
		TweenPosition EnterTween = BackEnterTweenList[enterContainerIndex];

		int leaveContainerIndex = index % 2 == 0 ? 0 : 1;
		TweenPosition LeaveTween = BackLeaveTweenList[leaveContainerIndex];
		// 現コンテンツの消去
		foreach(Transform tr in EnterContainer.transform)
		{
			UnityEngine.Object.Destroy(tr.gameObject);
		}
		//---コンテンツを生成
		Dictionary<string, object> param = ParamList[index];
		string widgetName = UIUtil.GetData<string>(param, "WidgetName");
		UIManager.LoadCommonWidget(widgetName, param, EnterContainer.transform);

		//--- 遷移アニメーション
		EnterTween.gameObject.SetActive(true);
		EnterTween.ResetToBeginning();
		EnterTween.PlayForward();

		LeaveTween.gameObject.SetActive(true);
		LeaveTween.ResetToBeginning();
		LeaveTween.PlayForward();

		// 戻ったらセクション番号も更新
		UpdateStepDisp();
	}

	/// <summary>
	/// 戻る　名前編集
	/// </summary>
	void NameErrorAction()
	{
		// Jumps to step 0 from any step and shows it just as the first Next did: container 0
		// enters and container 1 leaves.
		index = 0;

		//--- コンテナの切り替え
		GameObject EnterContainer = WidgetContainerList[0];
		// TweenPositionの呼び出し
		TweenPosition EnterTween = EnterTweenList[0];

		TweenPosition LeaveTween = LeaveTweenList[1];
		// 現コンテンツの消去
		foreach(Transform tr in EnterContainer.transform)
		{
			UnityEngine.Object.Destroy(tr.gameObject);
		}
		//---コンテンツを生成
		Dictionary<string, object> param = ParamList[index];
		string widgetName = UIUtil.GetData<string>(param, "WidgetName");
		UIManager.LoadCommonWidget(widgetName, param, EnterContainer.transform);

		//--- 遷移アニメーション
		EnterTween.gameObject.SetActive(true);
		EnterTween.ResetToBeginning();
		EnterTween.PlayForward();

		LeaveTween.gameObject.SetActive(true);
		LeaveTween.ResetToBeginning();
		LeaveTween.PlayForward();

		// 戻ったらセクション番号も更新
		UpdateStepDisp();
	}
	
	#endregion
}
