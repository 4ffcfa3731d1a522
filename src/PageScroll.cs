/*
 * Shows a horizontal pager that keeps three item widgets under a scroll view, in center, right and
 * left slots, and swaps their data as the user pages through a longer list. SetData loads the
 * widgets and records the item width. On mouse release, Update measures the drag and calls Rotate,
 * which picks a target offset and starts a state machine. Update then eases the view to the target
 * over scrollTime. After that it moves CurrentIndex, rotates the slots, refills the slot that came
 * into view and puts the view back at zero; in LOOP mode indices wrap and auto-rotation can run
 * when idle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PageScroll : UICommonWidget
{
	[SerializeField]
	private float scrollMargin = 0.04f;
	[SerializeField]
	private bool m_autoRotateFlg;
	[SerializeField]
	private DIRECTION autoRotateDirection = DIRECTION.RIGHT;
	[SerializeField]
	private UIScrollView m_scrollView;		//スクロールするオブジェクト

	public UIScrollView ScrollView {
		get
		{
			return m_scrollView;
		}
	}
	[SerializeField]
	private float scrollTime = 0.5f;
	[SerializeField]
	private float autoRotateInterval = 2f;
	[SerializeField]
	private float autoRotateStartMargin = 4f;
	[SerializeField]
	private ScrollType scrollType = ScrollType.NORMAL;

    public int DataIndex
    {
        // Index in the data list of the item shown in the center slot.
        get { return CurrentIndex; }
    }

	private enum ScrollType
	{
		NORMAL,
		LOOP,
	}

	/// <summary>
	/// The values double as slot indices in ScrollObjectList: 0 center, 1 right, 2 left.
	/// </summary>
	public enum DIRECTION
	{
		CENTER,
		RIGHT,
		LEFT,
	}

	private enum ANIMATION_STATE
	{
		NONE,
		ROTATION_START,
		ROTATION,
		ROTATION_END,
	}

	/// <summary>
	/// Holds three entries after SetData, indexed by DIRECTION; a side slot is null when there are
	/// too few items to fill it.
	/// </summary>
	private List<UIBase> ScrollObjectList;

	private int Item_Height;
	/// <summary>
	/// Read from the first loaded widget; it is both the spacing between slots and the distance one
	/// page turn scrolls.
	/// </summary>
	private int Item_Width;
	/// <summary>
	/// Direction of the running rotation; Rotate downgrades it to CENTER when that way is blocked,
	/// and ROTATION_END acts on it.
	/// </summary>
	private DIRECTION TempDirection;
	private int CurrentIndex;
	private ANIMATION_STATE m_animState = ANIMATION_STATE.NONE;
	/// <summary>
	/// Time since the last finished rotation; auto-rotation waits for it to pass
	/// autoRotateInterval.
	/// </summary>
	private float m_animIntervalTime;
	private float m_touchIntervalTime;
	private float m_animDeltaTime;
	private float m_scrollFrom;
	private float m_scrollTo;
	private List<Dictionary<string, object>> ObjectDataList;

	public override void Initialize(Dictionary<string,object> data, System.Action<Dictionary<string,object>> cb)
	{
		base.Initialize(data, cb);
		// The spring is off, so settling after a drag is done only by Rotate and the state machine
		// in Update.
		m_scrollView.DisableSpring();
	}

	/// <summary>
	/// アイテムデータの設定と、ページのセットアップ
	/// </summary>
	/// <param name="_prefabName">_parameterListに含まれているオブジェクトデータに準拠したプレハブの名前</param>
	/// <param name="_parameterList">ページオブジェクトが持つ情報のリスト</param>
	/// <param name="_initIndex">初期で開くインデックス</param>
	public void SetData(string _prefabName, List<Dictionary<string, object>> _parameterList, int _initIndex)
	{
		ObjectDataList = _parameterList;
		CurrentIndex = _initIndex;
		ScrollObjectList = new List<UIBase>();

		// A single item cannot page, so dragging is turned off.
		ScrollLock(_parameterList.Count == 1);

		// Slots are filled in DIRECTION order, center then right then left, each from its
		// neighbour's data index.
		for (int i = 0; i < 3; i++)
		{
			if (_parameterList.Count <= i)
			{
				//アイテム数が2の時、
				//ScrollViewの仕様上必ず二つセットしないと挙動がバグるので
				//左隣のアイテムをDuplicateして配置する
				if (_parameterList.Count == 2)
				{
					// With two items, the third slot duplicates the left neighbour's item, so
					// both neighbours exist and either direction can be reached.
					Dictionary<string, object> param = ObjectDataList[GetDataIndex((DIRECTION)i)];
					UIBase ret_obj = UIManager.LoadCommonWidget(_prefabName, param, m_scrollView.transform, true);
					ScrollObjectList.Add(ret_obj);
				}
				else
				{
					// With one item both side slots stay null, which IsMovable reports as blocked.
					ScrollObjectList.Add(null);
				}
			}
			else
			{
				int index = GetDataIndex((DIRECTION)i);
				Dictionary<string, object> param = ObjectDataList[index];
				UIBase ret_obj = UIManager.LoadCommonWidget(_prefabName, param, m_scrollView.transform, true);

				ScrollObjectList.Add(ret_obj);               

                // Only the first widget sets the size, so later widgets of another size do not
                // change the spacing.
                if (Item_Width == 0)
                {
                    //アイテムの幅と高さを取得
                    Item_Width = ret_obj.transform.GetComponent<UIWidget>().width;
                }
                if (Item_Height == 0)
                {
                    //アイテムの幅と高さを取得
                    Item_Height = ret_obj.transform.GetComponent<UIWidget>().height;
                }
            }
		}

		ResetPosition();
	}

	public void ScrollLock(bool value)
	{
		m_scrollView.CanDrag = !value;
	}

	//イージング値の取得（ease out quart）
	private float ease_out(float t, float b, float c, float d)
	{
		// t becomes progress minus one, giving b at t=0 and b+c at t=d; with b=0, c=-100, d=0.5
		// and t=0.25 the result is -93.75, so most of the move happens early.
		t /= d;
		t--;
		return -c * (t * t * t * t - 1) + b;
	}

	private void Update()
	{
		//アニメーション状態確認
		switch (m_animState)
		{
			case ANIMATION_STATE.NONE:
				// Needs LOOP mode, the flag, a non-center direction, idle time since the last
				// release and time since the last rotation.
				if (m_touchIntervalTime > autoRotateStartMargin &&
				    m_animIntervalTime > autoRotateInterval &&
				    m_autoRotateFlg &&			//自動スクロールフラグ
				    scrollType == ScrollType.LOOP
				    && autoRotateDirection != DIRECTION.CENTER)
				{
					Rotate((int)autoRotateDirection);
				}
				break;
			case ANIMATION_STATE.ROTATION_START:
				{
					// One frame is spent here before easing begins.
					m_animState = ANIMATION_STATE.ROTATION;
					break;
				}
			case ANIMATION_STATE.ROTATION:
				{
					//回転の補完計算
					
					//回転時間のカウント
					m_animDeltaTime = m_animDeltaTime + Time.deltaTime;
					
					//実際に移動すべきオブジェクトのローカル補完位置を取得する
					//本来は前フレームのフレームから現フレームのフレームまでを
					//移動させる距離を移動させればいいのだが
					//ScrollView仕様上、引っかかりがあるので、
					//実際に補完された位置から、一フレーム前の位置を引いて
					//その距離分ScrollViewを移動させる
					float local_position_from_x = m_scrollView.gameObject.transform.localPosition.x;

					float local_position_to_x = ease_out(m_animDeltaTime, m_scrollFrom, m_scrollTo - m_scrollFrom, scrollTime);
					// Eased distance covered since the previous frame, which the else branch below
					// applies as a relative move.
					float local_position_to_prev_x = local_position_to_x - ease_out(m_animDeltaTime - Time.deltaTime, m_scrollFrom, m_scrollTo - m_scrollFrom, scrollTime);
					local_position_to_x = local_position_to_prev_x;
					bool check_flg = false;
					// Distance left after this step; for a positive target the move ends once this
					// goes negative, otherwise once it is positive.
					float tempLocalX = (m_scrollTo - (local_position_from_x + local_position_to_x));

					if (m_scrollTo > 0.0f)
					{
						if (tempLocalX < 0.0f)
						{
							check_flg = true;
						}
					}
					else
					{
						if (tempLocalX > 0.0f)
						{
							check_flg = true;
						}
					}

					if (m_animDeltaTime > scrollTime || check_flg)
					{
						//終点まで進んだらアニメーション終了
						//ScrollViewのローカル値と、本来の終点値を計算し、ScrollViewを微調整する
						m_scrollView.MoveRelative(new Vector3(m_scrollTo - local_position_from_x, 0));
						m_animState = ANIMATION_STATE.ROTATION_END;
					}
					else
					{
						m_scrollView.MoveRelative(new Vector3(local_position_to_x, 0));
					}
					break;
				}
			case ANIMATION_STATE.ROTATION_END:
				{
					// CurrentIndex moves first so ReloadData computes the incoming neighbour from
					// the new center; the offset read next is undone after the slots are re-laid
					// out around zero, keeping the same item on screen with the view back at 0.
					CurrentIndex = GetDataIndex(TempDirection);
					//現在のScrollViewの位置を取得
					float scroll_pos_x = m_scrollView.gameObject.transform.localPosition.x;
									
					//今回のオブジェクトの回転方向によって、反時計回りか時計回りかが決まる
					
					if (TempDirection == DIRECTION.LEFT)
					{
						//反時計回りなら、Left - Center - Rightの順で並べて、末尾のRightオブジェクトのLeftオブジェクトへの入れ替えと
						//挿入されているオブジェクトのデータの変更を行う
						UIBase temp = ScrollObjectList[(int)DIRECTION.CENTER];
						// After a left page the old left becomes center, the old center goes
						// right, and the old right wraps to the left slot, which ReloadData
						// refills.
						ScrollObjectList[(int)DIRECTION.CENTER] = ScrollObjectList[(int)DIRECTION.LEFT];
						ScrollObjectList[(int)DIRECTION.LEFT] = ScrollObjectList[(int)DIRECTION.RIGHT];
						ScrollObjectList[(int)DIRECTION.RIGHT] = temp;
						//値の変更
						ReloadData(DIRECTION.LEFT);

					}
					else if (TempDirection == DIRECTION.RIGHT)
					{
						//時計回りなら、Left - Center - Rightの順で並べて、先頭のLeftオブジェクトのRightオブジェクトへの入れ替えと
						//挿入されているオブジェクトのデータの変更を行う
						UIBase temp = ScrollObjectList[(int)DIRECTION.RIGHT];
						// After a right page the old right becomes center, the old center goes
						// left, and the old left wraps to the right slot, which ReloadData
						// refills.
						ScrollObjectList[(int)DIRECTION.RIGHT] = ScrollObjectList[(int)DIRECTION.LEFT];
						ScrollObjectList[(int)DIRECTION.LEFT] = ScrollObjectList[(int)DIRECTION.CENTER];
						ScrollObjectList[(int)DIRECTION.CENTER] = temp;
						//値の変更 
						ReloadData(DIRECTION.RIGHT);
					}

					//位置を再配置
					ResetPosition();
									
					//ScrollViewの位置を再設定
					m_scrollView.MoveRelative(new Vector3(-scroll_pos_x, 0));
					//アニメーション状態＝なし
					m_animState = ANIMATION_STATE.NONE;
					// Reset only here, so the auto-rotate interval counts from the end of the last
					// rotation.
					m_animIntervalTime = 0;
					break;
				}
		}

		// This runs in every animation state, so a release mid-animation calls Rotate again from
		// the current offset.
		if (Input.GetMouseButtonUp(0))
		{
			//左右規定の位置を超えたら、回転
			if (m_scrollView.gameObject.transform.localPosition.x <= -1 * m_scrollView.panel.width * scrollMargin)
			{            
				// Dragging the content left brings in the right item.
				Rotate((int)DIRECTION.RIGHT);
			}
			else if (m_scrollView.gameObject.transform.localPosition.x >= m_scrollView.panel.width * scrollMargin)
			{            
				Rotate((int)DIRECTION.LEFT);
			}
			else if (Mathf.Abs(m_scrollView.gameObject.transform.localPosition.x) > 10)
			{
				// Offsets over 10 but inside the margin animate back to 0.
				Rotate((int)DIRECTION.CENTER);
			}
			else if (Mathf.Abs(m_scrollView.gameObject.transform.localPosition.x) > 0)
			{
				//中途半端な位置に止まってしまった場合、位置を修正する
				ResetPosition();
			}

			m_touchIntervalTime = 0;
		}
		m_animIntervalTime += Time.deltaTime;
		m_touchIntervalTime += Time.deltaTime;
	}
	public void Rotate(int dir)
	{
		DIRECTION direct = (DIRECTION)dir;

		TempDirection = direct;

		//回転方向によって、回転の終点を決める
		if (direct == DIRECTION.RIGHT && IsMovable(TempDirection))
		{
			// A right page moves the view one item width left, so the right slot at +Item_Width
			// ends up at 0.
			m_scrollTo = -1 * Item_Width;
		}
		else if (direct == DIRECTION.LEFT && IsMovable(TempDirection))
		{
			m_scrollTo = 1 * Item_Width;
		}
		else
		{
			// A blocked direction becomes a snap back to center, so ROTATION_END neither moves
			// CurrentIndex nor swaps slots.
			TempDirection = DIRECTION.CENTER;
			m_scrollTo = 0;
		}

		//回転始点
		m_scrollFrom = m_scrollView.transform.localPosition.x;
		//回転時間のカウント
		m_animDeltaTime = 0;
		//Updateでアニメーションを行うために、アニメーション状態をROTATION_STARTに変更する
		m_animState = ANIMATION_STATE.ROTATION_START;

	}

	//挿入されているオブジェクトデータの変更
	private void ReloadData(DIRECTION dir)
	{
		// Both callers pass the same value as TempDirection, so this is the new neighbour of the
		// updated CurrentIndex on that side.
		int obj_index = GetDataIndex(TempDirection);
		Dictionary<string, object> param = ObjectDataList[obj_index];

		if (ScrollObjectList[(int)dir] != null)
			ScrollObjectList[(int)dir].UpdateData(param, null);
	}
	//回転方向によって、対応するインデックスを取得
	private int GetDataIndex(DIRECTION dir)
	{
		if (scrollType == ScrollType.LOOP)
		{
			if (dir == DIRECTION.CENTER)
			{
				return CurrentIndex;
			}
			else if (dir == DIRECTION.LEFT)
			{
				// LOOP wraps: with 5 items, index 0 has left neighbour 4 and index 4 has right
				// neighbour 0.
				return CurrentIndex - 1 < 0 ? ObjectDataList.Count - 1 : CurrentIndex - 1;
			}
			else if (dir == DIRECTION.RIGHT)
			{
				return CurrentIndex + 1 >= ObjectDataList.Count ? 0 : CurrentIndex + 1;
			}
		}
		else
		{
			if (dir == DIRECTION.CENTER)
			{
				return CurrentIndex;
			}
			else if (dir == DIRECTION.LEFT)
			{
				// NORMAL clamps, so at either end the neighbour is the center itself, which
				// IsMovable treats as blocked.
				return CurrentIndex - 1 < 0 ? 0 : CurrentIndex - 1;
			}
			else if (dir == DIRECTION.RIGHT)
			{
				return CurrentIndex + 1 >= ObjectDataList.Count ? ObjectDataList.Count - 1 : CurrentIndex + 1;
			}
		}
		return CurrentIndex;
	}

	//回転可能かをチェック
	public bool IsMovable(DIRECTION dir)
	{
		// A direction is movable only if its slot holds a widget whose data index differs from the
		// center's.
		if (ScrollObjectList[(int)dir] == null)
		{
			return false;
		}
		if (GetDataIndex(dir) == CurrentIndex)
		{
			return false;
		}
		return true;
	}

	//位置を再設定
	private void ResetPosition()
	{
		//挿入されているオブジェクトをアライメント
		for (int i = 0; i < ScrollObjectList.Count; i++)
		{
			// Null slots are skipped.
			if(ScrollObjectList[i])
				ResetPosition(ScrollObjectList[i].gameObject, i);
		}
	}

	//ScrollViewの要素の位置を再設定
	//Loopでかつアイテムの数が1以上の場合、3つのアイテムが横並びになり、
	//前と次のアイテムは前処理で非表示にしているだけなので、その都度アイテムの状態でアクティブの入切を判定する
	private  void ResetPosition(GameObject go, int Index)
	{
		Transform tra = go.transform;

		switch (Index)
		{
			case 0:	//Center
				tra.SetLocalX(0);
				go.SetActive(true);
				break;

			// Movable neighbours sit one item width to the side; blocked ones are parked at 0 and
			// hidden.
			case 1: //Right
				if (IsMovable(DIRECTION.RIGHT))
				{
					tra.SetLocalX(Item_Width);
					go.SetActive(true);
				}
				else
				{
					tra.SetLocalX(0);
					go.SetActive(false);
				}
				break;

			case 2: //Left
				if (IsMovable(DIRECTION.LEFT))
				{
					tra.SetLocalX(-Item_Width);
					go.SetActive(true);
				}
				else
				{
					tra.SetLocalX(0);
					go.SetActive(false);
				}
				break;
		}
	}
}
