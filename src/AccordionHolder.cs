/*
 * Stacks accordion widgets vertically in list order, and each item's y position comes from the sum
 * of the current heights of the items above it. Clicking an item toggles it. Opening one closes
 * every other item and may shift the whole stack upward by a cumulative offset, so the opened item
 * stays inside the clipping height. Items join through AddAccordionObject, which places them below
 * the existing items and hands them this holder, or through front insertion. Repositioning tweens
 * every item to its slot with iTween.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccordionHolder : MonoBehaviour {
	[SerializeField]
	private Transform	m_objectLocator;
	[SerializeField]
	private float		m_tweenTime = 1;

	//Clipping컨테이너 높이 옵션.
	[SerializeField]
	private float		m_ClippingSpaceHeight = 550.0f;

	/// <summary>
	/// Upward shift of the whole stack. Only OnClickAction changes it, and both reposition methods
	/// start the first item at minus this value.
	/// </summary>
	float	cumulativeOffset = 0;

	/// <summary>
	/// List order is stacking order from top to bottom.
	/// </summary>
	List<WidgetAccordionObject>	m_objectList = new List<WidgetAccordionObject>();
	public bool IsinObjList(WidgetAccordionObject aObj)
	{
		if(m_objectList.Contains(aObj)==true) return true;
		return false;
	}
	public void TW_removeObj(WidgetAccordionObject obj)
	{
		if(obj == null)return;
		if (IsinObjList(obj)==false)return;

		m_objectList.Remove(obj);
		TW_RepositionList();
	}

	/// <summary>
	/// Places the new item directly below the summed heights. For example, items of height 100 and
	/// 80 put it at y -180. Unlike front insertion, there is no duplicate check.
	/// </summary>
	public void AddAccordionObject( WidgetAccordionObject obj)
	{
		float curHeight = 0;

		foreach( WidgetAccordionObject item in m_objectList )
		{
			curHeight += item.GetCurrentHeight();
		}

		obj.transform.localPosition = new Vector3( 0, -curHeight, 0 );
		obj.ChangeState(WidgetAccordionObject.AccordionState.CLOSED, true);

		m_objectList.Add(obj);

		obj.Setup( this, m_tweenTime);
	}

	public void TW_AddAccordionObjectInFirst(WidgetAccordionObject obj)
	{

		if(IsinObjList(obj)==true)return;

		// Only the empty-list path goes through AddAccordionObject, so only that path calls Setup
		// and forces the closed state.
		if(0<m_objectList.Count)
		{
			m_objectList.Insert(0, obj);
			// The item snaps to the top, and the reposition then tweens every item, this one
			// included, to its slot.
			obj.transform.localPosition = new Vector3( 0, 0, 0 );
			TW_RepositionList();
		}
		else
		{
			AddAccordionObject(obj);
		}
	}



	public void OnClickAction( WidgetAccordionObject caller )
	{
		if (caller.GetCurrentState() == WidgetAccordionObject.AccordionState.OPEN )
		{
			caller.ChangeState(WidgetAccordionObject.AccordionState.CLOSED, false);
		}
		else
		{
			caller.ChangeState(WidgetAccordionObject.AccordionState.OPEN, false);

			// Negative when the opened item's bottom falls below the clipping area. For example,
			// parent y 0, item y -500, height 200 and clip 550 give -150.
			float diff = m_objectLocator.parent.localPosition.y + caller.transform.localPosition.y - caller.GetCurrentHeight() + m_ClippingSpaceHeight;

			// Keeps only the overflow, so an item that already fits causes no shift.
			diff = Mathf.Clamp(diff, -9999, 0);

			//해당 객체이후,다른 아코디언과 겹침Fixed계산
			float innerFixed = 0;


			foreach( WidgetAccordionObject item in m_objectList )
			{
				if(item != caller)
				{
					if(item.GetCurrentState() == WidgetAccordionObject.AccordionState.OPEN )
					{
						if(diff < 0)
						{
							//값을 갖고있는 y오프셋과는 무관하게 그냥 localpositiony로 비교한다.
							if(item.transform.localPosition.y > caller.transform.localPosition.y)
							{
								// Open items above the caller are about to close, so their body
								// height (current minus header) will free up space that offsets
								// the overflow.
								innerFixed += (item.GetCurrentHeight() - item.GetHeaderHeight());
							}
						}
					}
					item.ChangeState( WidgetAccordionObject.AccordionState.CLOSED, false );
				}
			}

			//cumulativeOffset은 계산결과, 위로 끝도 없이 오프셋되중 새로 누른객체가 짤려버림. 이를 보정.
			if(innerFixed < Mathf.Abs(diff))
			{
				// Applied only when the freed space does not already cover the overflow. For
				// example, diff -150 and innerFixed 60 change the offset by -90, so every item
				// moves up 90.
				cumulativeOffset += diff;					//밖으로 넘친 값
				cumulativeOffset += innerFixed;		//아코디언끼리 넘친값
			}

		}

		// Uses the heights the items report right after the ChangeState calls above.
		RepositionList();
	}

	void RepositionList()
	{
		float startingYval = 0 + cumulativeOffset;

		cumulativeOffset = startingYval;

		foreach( WidgetAccordionObject item in m_objectList )
		{
			float targetY = -startingYval;

			iTween.Stop(item.gameObject);
			// Stops any running tween first so repeated clicks retarget cleanly. On completion,
			// the item snaps exactly to targetY.
			iTween.MoveTo(item.gameObject, iTween.Hash(
				"name", "RepositionScroll",
				"easetype", iTween.EaseType.linear,
				"y", targetY,
				"time", m_tweenTime,

				"islocal", true,
				"oncomplete", (System.Action<float>)((value) => {
					//가고자 하던 위치로 일단 보정을 한다.
					item.transform.localPosition = new Vector3( 0, targetY, 0 );
				})
				));

			startingYval += item.GetCurrentHeight();
		}
	}

	void TW_RepositionList()
	{
		float startingYval = 0 + cumulativeOffset;
		cumulativeOffset = startingYval;
		foreach( WidgetAccordionObject item in m_objectList )
		{
			float targetY = -startingYval;

			iTween.Stop(item.gameObject);
			// The layout is the same as RepositionList, but completion only zeroes x and z and
			// keeps the tweened y.
			iTween.MoveTo(item.gameObject, iTween.Hash(
				"name", "RepositionScroll",
				"easetype", iTween.EaseType.linear,
				"y", targetY,
				"time", m_tweenTime,

				"islocal", true,
				"oncomplete", (System.Action<float>)((value) => {
					item.transform.localPosition = new Vector3( 0, item.transform.localPosition.y, 0 );
				})
				));
			
			startingYval += item.GetCurrentHeight();
		}
	}
}
