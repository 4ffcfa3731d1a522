/*
 * A slide-style help popup that pages through "ParamList" entries, one widget per page, in two
 * alternating containers slid by a coroutine. Move steps the index, hides the popup after the last
 * page and stays on the first page when moving back from it. Each shown page gets a copy of its
 * parameters with navigation entries, then both containers slide horizontally. The back button
 * pages backward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スライド形式のヘルプを表示
/// </summary>
public class PopupSlideHelp : UIWindow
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
				_ParamList = GetData<List<Dictionary<string, object>>>("ParamList", null);
			}
			// When no list was passed a fresh empty list is returned, so the first Move hides the
			// popup.
			return _ParamList ?? new List<Dictionary<string, object>>();
		}
	}

	#endregion

	#region inspector
	[SerializeField]
	List<GameObject> WidgetContainerList;
	#endregion

	#region member val
	/// <summary>
	/// Starts at -1 so the first Move shows page 0.
	/// </summary>
	int index = -1;
	#endregion

	#region method
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">引き継ぎパラメータ</param>
	/// <param name="cb"></param>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		// 初期化
		Move(Direction.Next);
	}

	/// <summary>
	/// Backボタンの処理
	/// </summary>
	public override void OnBack()
	{
		Move(Direction.Previous);
	}

	enum Direction
	{
		Next,
		Previous
	}

	/// <summary>
	/// 指定方向の要素に遷移
	/// </summary>
	void Move(Direction direction)
	{
		//--- 要素の更新と遷移
		index += direction == Direction.Next ? 1 : -1;
		// 次の要素がない場合は閉じる
		if(index >= ParamList.Count)
		{
			Hide();
			return;
		}

		// 前の要素がない場合は先頭に留まる
		if (index < 0)
		{
			// Moving back from page 0 keeps page 0 and reloads nothing.
			index = 0;
			return;
		}

		//---コンテナの切り替え
		int enterContainerIndex = index % 2 > 0 ? 0 : 1;
		GameObject enterContainer = WidgetContainerList[enterContainerIndex];

		//消去コンテナを定義
		int leaveContainerIndex = index % 2 > 0 ? 1 : 0;
		GameObject leaveContainer = WidgetContainerList[leaveContainerIndex];

		//現コンテンツの消去
		foreach(Transform child in enterContainer.transform)
		{
			GameObject.Destroy(child.gameObject);
		}
		//---コンテンツを生成
		var newParam = new Dictionary<string, object>(ParamList[index]);
		//--- Navigationを上書きする
		newParam.Add("HasNext", index < ParamList.Count - 1);
		newParam.Add("NextAction", new Action(() => Move(Direction.Next)));
		newParam.Add("HasPrev", index > 0);
		newParam.Add("PrevAction", new Action(() => Move(Direction.Previous)));

		string widgetName = UIUtil.GetData<string>(newParam, "WidgetName");
		UIManager.LoadCommonWidget(widgetName, newParam, enterContainer.transform);
		
		//--- 遷移アニメーション
		StartCoroutine(Move(enterContainer, Status.Enter, direction));
		StartCoroutine(Move(leaveContainer, Status.Leave, direction));
	}

	enum Status
	{
		Enter,
		Leave
	}

	IEnumerator Move(GameObject container, Status status, Direction direction)
	{
		Vector3 position = container.transform.localPosition;

		float timer = 0.0f;
		float duration = 0.5f;
		float progress = 0.0f;

		bool isEnter = status == Status.Enter;
		bool isLeft = direction == Direction.Next;

		// Moving forward, the entering page slides from x 800 to 0 and the leaving one from 0 to
		// -800; moving back mirrors both.
		float startX = isEnter ? (isLeft ?			800.0f	:	-800.0f	) : 0.0f;
		float targetX = isEnter ? 0.0f : (isLeft ?	-800.0f	:	800.0f	);
		UIUtil.Easing eastType = isEnter ? UIUtil.Easing.SineInOut : UIUtil.Easing.QuadIn;

		while (timer < duration) {
			yield return 0;
			timer += Time.deltaTime;
			// Progress is clamped, so the last frame lands exactly on targetX while y and z stay
			// unchanged.
			progress = Mathf.Clamp01 (timer / duration);
			position.x = UIUtil.Ease (eastType, startX, targetX, progress);
			container.transform.localPosition = position;
		}
	}
	#endregion
}
