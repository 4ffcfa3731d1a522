/*
 * Builds and feeds a pooled list of widgets inside an NGUI scroll view. It runs in one of two
 * modes chosen before Init: a UITable holding one widget per data entry, or a UIWrapContent that
 * builds at most m_Row + 1 rows and rebinds them to data while scrolling. Init creates the
 * container object and sizes the drag collider from the panel. SetData then copies the parameter
 * dictionaries and creates or updates PoolObjects, each of which loads a prefab through UIManager
 * and pushes its dictionary into the widget's UIBase. After each fill, a coroutine waits for the
 * end of the frame and resets the scroll position. Scroll helpers derive targets from widget
 * heights and move the view, smoothly through an iTween value tween that blocks dragging until it
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScrollViewSystem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_ScrollViewObject;
	[SerializeField]
	private GameObject m_DragObject;
	[SerializeField]
	private int m_Row = 1;
	[SerializeField]
	private int m_Column = 1;
	[SerializeField]
	private UIWidget.Pivot m_Pivot;
	[SerializeField]
	private float Item_Height  = 100;
	[SerializeField]
	private float Item_Widht = 100;
	[SerializeField]
	private bool m_UseUIWrapContents = false;
	[SerializeField]
	private bool m_ForceScrollBarForWrap = false;
	[SerializeField]
	private UIProgressBar m_Scrollbar;
	[SerializeField]
	private UnityEngine.GameObject m_ScrollTumb;
	[SerializeField]
	private Vector2 Item_Padding = new Vector2(0f, 0f);
	
	[SerializeField]
	private UIPanel m_BarContainerPanel;
	public UIPanel BarContainerPanel { get {return m_BarContainerPanel;}}
	
	private BoxCollider m_BoxCollider;
	private GameObject m_ItemContainObject;
	private string m_LoadPrefabName;
	private int m_DataCount = 0;
	/// <summary>
	/// Running stack height, used only when reposition is disabled.
	/// </summary>
	private int m_TotalHeight = 0;
	/// <summary>
	/// Set once wrap objects exist, so later wrap fills only rebind data.
	/// </summary>
	private bool m_isAlreadySet = false;
	public bool IsAlreadySet{ get{ return m_isAlreadySet;}}
	private bool m_EnableReposition = true;
	
	/// <summary>
	/// Copy of the caller's list. The dictionaries inside are the caller's own objects, so
	/// UpdateParam edits them too.
	/// </summary>
	private List<Dictionary<string, object>> m_ParamaterList;
	private List<PoolObject> m_ObjectList;
	public List<PoolObject> ObjectList { get { return m_ObjectList; }}
	
	/// <summary>
	/// Held until the smooth move completes.
	/// </summary>
	private System.Action m_cbMoveToPositionSmooth = null;
	
	//UIScrollView Cache
	UIScrollView m_ScrollView;
	public UIScrollView ScrollView { get { return m_ScrollView; } }

	/// <summary>
	/// Replaces the scroll view's handlers rather than adding to them. This needs Init to have
	/// cached m_ScrollView, and a null argument leaves that handler unchanged.
	/// </summary>
	public void SetScrollViewAction( System.Action _onDragStart, System.Action _onObjectChange)
	{
		if ( m_ScrollView == null)
			return;

		if ( _onDragStart != null)
		{
			m_ScrollView.onDragStarted = delegate() {
				_onDragStart();
			};
		}
		if ( _onObjectChange != null)
		{
			m_ScrollView.OnObjectChanged = delegate() {
				_onObjectChange();
			};
		}	
	}

	//UIWrapContent Cache
	UIWrapContent m_WrapContents;
	public UIWrapContent WrapContents
	{
		get { return m_WrapContents; }
	}
	
	//UITable Cache
	UITable m_Table;
	public UITable Table
	{
		get { return m_Table; }
	}
	
	/// <summary>
	/// Destroying the container removes the widgets parented under it. The reset flag makes the
	/// next wrap fill build new objects.
	/// </summary>
	public void Clear()
	{
		if (m_ItemContainObject != null)
		{
			Destroy(m_ItemContainObject);
		}
		
		if (m_UseUIWrapContents && m_ScrollViewObject != null)
		{
			UIPanel panel =  m_ScrollViewObject.GetComponent<UIPanel>();
			if (panel != null)
				panel.onClipMove = null;
		}
		m_isAlreadySet = false;
	}
	
	/// <summary>
	/// Ignored once wrap objects are built, because switching mode then would mismatch the
	/// container.
	/// </summary>
	public void UseUIWrapContents()
	{
		if (m_isAlreadySet)
			return;
		m_UseUIWrapContents = true;
	}

	/// <summary>
	/// Forces table mode and makes SetObjectsForTable stack items by hand instead of calling
	/// UITable.Reposition.
	/// </summary>
	public void DisableReposition()
	{
		m_UseUIWrapContents = false;
		m_EnableReposition = false;
	}

	private void CheckEnableBoxCollider()
	{
		if (m_DataCount <= 0 || m_Row <= 0 || m_Column <= 0)
			return;

		// Rows needed is ceil(count / columns). For example, 7 items in 3 columns need 3 rows:
		// with m_Row 4 the content fits and the collider turns off, and with m_Row 3 it turns on.
		int totalRow = Mathf.CeilToInt((float)m_DataCount/(float)m_Column);
		if (totalRow < m_Row)
			OffBoxCollider();
		else if (totalRow >= m_Row)
			OnBoxCollider();
	}
	
	public void OffBoxCollider()
	{
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = false;
		}
	}

	public void OnBoxCollider()
	{
		if (m_BoxCollider != null)
		{
			m_BoxCollider.enabled = true;
		}
	}

	/// <summary>
	/// Must run before SetData. It returns true only when the container and the chosen layout
	/// component were created.
	/// </summary>
	public bool Init()
	{
		bool isSuccess = false;
		m_isAlreadySet = false;
		if (m_ScrollViewObject != null)
		{
			m_ScrollView = m_ScrollViewObject.GetComponent<UIScrollView>();
		}
		
		float dragCenterX = 0f;
		float dragCenterY = 0f;
		if (m_DragObject != null)
		{
			m_BoxCollider = (BoxCollider) m_DragObject.GetComponent("BoxCollider");
			if(m_BoxCollider != null  && m_ScrollView != null)
			{
				// The collider covers the panel's view. dragCenterX and dragCenterY become the
				// left and top edges relative to center; for example, a 400x600 view gives -200
				// and 300.
				Vector3 size = new Vector3(m_ScrollView.panel.GetViewSize().x, m_ScrollView.panel.GetViewSize().y, 0);
				m_BoxCollider.size =  size;
				dragCenterX = -1 * (m_ScrollView.panel.GetViewSize().x / 2);
				dragCenterY = (m_ScrollView.panel.GetViewSize().y / 2);
				
				Vector3 center = new Vector3(m_ScrollView.panel.baseClipRegion.x, m_ScrollView.panel.baseClipRegion.y, 0);
				
				m_BoxCollider.center = center;
			}
		}
		
		if(m_UseUIWrapContents)
		{
			m_ItemContainObject = new GameObject("WrapContents");
			if (m_ScrollViewObject != null && m_ItemContainObject != null)
			{
				//add UIWrapContents
				m_WrapContents = m_ItemContainObject.AddComponent<UIWrapContent>();
				GameObject moveTarget = NGUITools.AddChildWithoutInstantiate(m_ScrollViewObject, m_ItemContainObject);
				
				// The first wrap row is centered half an item below the top. For example, a view
				// height of 600 with Item_Height 100 gives y 250.
				float height = dragCenterY - (Item_Height * 0.5f);
				moveTarget.transform.localPosition = new Vector3(dragCenterX + (Item_Widht/2f) + m_ScrollView.panel.finalClipRegion.x + m_ScrollView.panel.clipSoftness.x, height, 0);
				
				if (m_WrapContents != null)
				{
					// NGUI calls this for each recycled row. The item size is Item_Height
					// truncated to int.
					m_WrapContents.onInitializeItem = UpdateGameObjectByWrapContets;
					m_WrapContents.itemSize = (int)Item_Height;
					m_ObjectList = new List<PoolObject>();
					m_TotalHeight = 0;
					
					if (m_Scrollbar != null)
					{
						m_WrapContents.m_scrollBar = m_Scrollbar;
						// Clearing first leaves the wrap's OnScroll as the only listener on the
						// bar.
						m_Scrollbar.onChange.Clear();
						EventDelegate.Add(m_Scrollbar.onChange, m_WrapContents.OnScroll);
						m_WrapContents.forceShowScrollBar = m_ForceScrollBarForWrap;
					}
					
					if (m_ScrollTumb != null)
					{
						m_WrapContents.m_scrollThumb = m_ScrollTumb;
					}
					
					isSuccess = true;
				}
			}
		}
		else
		{
			m_ItemContainObject = new GameObject("Table");
			if (m_ScrollViewObject != null && m_ItemContainObject != null)
			{
				//add UITable
				m_Table = m_ItemContainObject.AddComponent<UITable>();
				m_Table.padding = Item_Padding;
				// Only TopLeft and Left are honored, and every other pivot becomes Top.
				if (m_Pivot == UIWidget.Pivot.TopLeft)
				{
					m_Table.pivot = UIWidget.Pivot.TopLeft;
				}else if (m_Pivot == UIWidget.Pivot.Left)
				{
					m_Table.pivot = UIWidget.Pivot.Left;
				}else 
				{
					m_Table.pivot = UIWidget.Pivot.Top;
				}

				GameObject moveTarget = NGUITools.AddChildWithoutInstantiate(m_ScrollViewObject, m_ItemContainObject);
				
				// The container sits one item height above the top edge; TopLeft also aligns it to
				// the left edge.
				if (m_Pivot == UIWidget.Pivot.TopLeft)
					moveTarget.transform.localPosition = new Vector3(dragCenterX, dragCenterY + Item_Height, 0);
				else
					moveTarget.transform.localPosition = new Vector3(0, dragCenterY + Item_Height, 0);
				
				if (m_Scrollbar != null)
				{
					if (m_ScrollView.movement == UIScrollView.Movement.Vertical)
					{
						m_ScrollView.verticalScrollBar = m_Scrollbar;
					}
					if (m_ScrollView.movement == UIScrollView.Movement.Horizontal)
					{
						m_ScrollView.horizontalScrollBar = m_Scrollbar;
					}
				}
				
				if (m_Table != null)
				{
					m_Table.columns = m_Column;
					m_ObjectList = new List<PoolObject>();

					m_TotalHeight = 0;
					isSuccess = true;
				}
			}
		}
		return isSuccess;
	}
	
	/// <summary>
	/// The wrap index picks the pooled row, whose objects are row * m_Column + i. The real index,
	/// which runs from minIndex up to 0, picks the data; for example, with 2 columns a real index
	/// of -3 binds entries 6 and 7. With a single entry, every slot shows entry 0.
	/// </summary>
	void UpdateGameObjectByWrapContets(GameObject _go, int _wrapIndex, int _realIndex)
	{
		int listCount = m_ObjectList.Count;
		
		int realIdx = _wrapIndex;
		for (int i = 0 ; i < m_Column ; ++i)
		{
			bool objectExsit = false;
			int objIdx = realIdx * m_Column + i;
			if (objIdx < listCount)
			{
				objectExsit= true;
			}
			
			bool paramExsit = false;
			int paramIdx = Mathf.Abs(_realIndex) * m_Column + i;
			if (paramIdx < m_ParamaterList.Count)
			{
				paramExsit = true;
			}
			else if (m_ParamaterList.Count == 1 && paramIdx >= 1)
			{
				paramExsit = true;
				paramIdx = 0;
			}
			
			if (objectExsit && paramExsit)
			{
				if (!m_ObjectList[objIdx].IsActive)
				{
					m_ObjectList[objIdx].SetActive(true);
				}
				// UpdateData resets ParamIndex to Index, so the assignment below must follow it.
				m_ObjectList[objIdx].UpdateData(m_ParamaterList[paramIdx]);
				m_ObjectList[objIdx].ParamIndex= paramIdx;
			}
			else if (objectExsit)
			{
				// Slots with no data are hidden instead of destroyed, so they can be reused.
				if(m_ObjectList[objIdx].IsActive)
				{
					m_ObjectList[objIdx].MyGameObject.SetActive(false);
				}
			}
		}
	}
	
	public void SetData(string _prefabName, List<Dictionary<string, object>> _parameterList, Transform attachToParent = null, bool doRecursiveLayerChange = true)
	{
		m_LoadPrefabName = _prefabName;
		// A null list keeps the previous data and count.
		if (_parameterList != null)
		{
			m_DataCount = _parameterList.Count;
			CheckEnableBoxCollider();
			m_ParamaterList = new List<Dictionary<string, object>>(_parameterList);
		}

		if(m_UseUIWrapContents)
		{
			// This is the wrap row count. For example, 10 items in 3 columns give 4 rows and
			// minIndex -3.
			int height = Mathf.CeilToInt((float)m_DataCount / (float)m_Column);
			if (m_WrapContents != null)
			{
				m_WrapContents.maxIndex = 0;
				m_WrapContents.minIndex = height>0 ? -height+1:0;
			}

			SetObjectsForWrapContents(attachToParent, doRecursiveLayerChange);
		}
		else
		{
			SetObjectsForTable(attachToParent, doRecursiveLayerChange);
		}
	}

	/// <summary>
	/// Appends to the data stored by an earlier SetData. In wrap mode, only the stored data and the
	/// collider are updated here.
	/// </summary>
	public void AddData(string _prefabName, List<Dictionary<string, object>> _parameterList, Transform attachToParent = null, bool doRecursiveLayerChange = true)
	{
		m_LoadPrefabName = _prefabName;
		if (_parameterList!= null)
		{
			m_ParamaterList.AddRange(new List<Dictionary<string,object>>(_parameterList));
			m_DataCount = m_ParamaterList.Count;
			CheckEnableBoxCollider();
		}
		
		if(!m_UseUIWrapContents)
		{
			SetObjectsForTable(attachToParent, doRecursiveLayerChange);
		}
	}

	/// <summary>
	/// Edits the shared dictionary in place, and an index past the end is ignored. Refresh pushes
	/// the change to the widgets.
	/// </summary>
	public void UpdateParam(int index, string key, object value)
	{
		if (index >= m_ParamaterList.Count)
			return;

		m_ParamaterList[index][key] = value;
	}

	/// <summary>
	/// The index is saved before UpdateData because UpdateData overwrites ParamIndex with Index.
	/// </summary>
	public void Refresh()
	{
		foreach (PoolObject obj in m_ObjectList)
		{
			if (obj.ParamIndex < m_ParamaterList.Count)
			{
				int paramIndex = obj.ParamIndex;
				obj.UpdateData(m_ParamaterList[paramIndex]);
				obj.ParamIndex = paramIndex;
			}
		}
	}
	/// <summary>
	/// Reuses existing pool objects for the first entries, creates objects for the rest, and hides
	/// extras beyond the data count.
	/// </summary>
	void SetObjectsForTable(Transform attachToParent = null, bool doRecursiveLayerChange = true)
	{
		if( m_UseUIWrapContents == true)
			return;
		if (m_ParamaterList == null)
			return;
		if (m_ObjectList == null)
		{
			m_ObjectList = new List<PoolObject>();
			m_TotalHeight = 0;
		}
		
		int listCount = m_ObjectList.Count;
		for (int i = 0; i < m_DataCount; ++i)
		{
			if (i < listCount)
			{
				m_ObjectList[i].UpdateData(m_ParamaterList[i]);
				if (!m_ObjectList[i].IsActive)
				{
					m_ObjectList[i].SetActive(true);
				}
			}
			else
			{
				PoolObject obj = new PoolObject(i);
				obj.LoadObject(m_LoadPrefabName, m_ParamaterList[i], attachToParent, doRecursiveLayerChange);
				GameObject go =  NGUITools.AddChildWithoutInstantiate(m_ItemContainObject, obj.MyGameObject);
				if (!m_EnableReposition)
				{
					UIWidget widget = go.GetComponent<UIWidget>();
					// Uses the widget's height when it has one, and otherwise Item_Height.
					int height = (int)Item_Height;
					if (widget != null)
					{
						height = widget.height;
					}
					if (m_ObjectList.Count > 0)
					{
						// The first item is centered at 0 and contributes half its height. For
						// example, with heights of 100 and padding 10, the items land at 0, -110,
						// -220, and so on.
						int cal_height = m_TotalHeight + (height/2) + (int)Item_Padding.y;
						go.transform.localPosition = new Vector3(0, -cal_height, 0);
						m_TotalHeight += height;
						m_TotalHeight += (int)Item_Padding.y;
					}
					else
					{
						go.transform.localPosition = new Vector3(0, 0, 0);
						m_TotalHeight += (height/2);
					}
				}
				else
				{
					go.transform.localPosition = Vector3.zero;
				}
				m_ObjectList.Add(obj);
			}
		}
		
		if (m_DataCount < listCount)
		{
			for (int i = m_DataCount; i < listCount; ++i)
			{
				m_ObjectList[i].SetActive(false);
			}
		}

		if (m_EnableReposition)
		{
			m_Table.Reposition();
		}
		
		// Deferred so the layout settles before the view position resets.
		StartCoroutine(_resetPostion());
	}
	
	/// <summary>
	/// On the first call, builds up to m_Row + 1 rows, which is one more than the visible rows so
	/// one can be recycled offscreen. Later calls only rebind the leading pool objects to the
	/// leading entries.
	/// </summary>
	void SetObjectsForWrapContents(Transform attachToParent = null, bool doRecursiveLayerChange = true)
	{
		if( m_UseUIWrapContents == false)
			return;

		if (m_ParamaterList == null)
			return;
		
		int paramCount = 0;
		for (int r = 0; r < (m_Row+1); ++r)
		{
			if (m_Column > 1)
			{
				if (!m_isAlreadySet)
				{
					// Each multi-column row is wrapped in a PoolGrid named after its row index.
					PoolGrid grid = new PoolGrid(Item_Widht + Item_Padding.x , Item_Height + Item_Padding.y, m_Column);
					for (int c = 0; c < m_Column; ++c)
					{
						if (paramCount >= m_ParamaterList.Count)
							break;
						PoolObject obj = new PoolObject(paramCount);
						obj.LoadObject(m_LoadPrefabName, m_ParamaterList[paramCount], attachToParent, doRecursiveLayerChange);
						m_ObjectList.Add(obj);
						grid.AddObject(obj.MyGameObject);
						++paramCount;
					}
					grid.GridObject.name = r.ToString();
					
					GameObject go =  NGUITools.AddChildWithoutInstantiate(m_ItemContainObject, grid.GridObject);
					// Rows are spaced Item_Height plus padding apart downward. For example, 100
					// plus 10 puts row 2 at y -220.
					go.transform.localPosition = new Vector3(0, (Item_Height + Item_Padding.y) * r * (-1), 0);
				}
				else
				{
					for (int c = 0; c < m_Column; ++c)
					{
						if (paramCount >= m_ParamaterList.Count || paramCount >= m_ObjectList.Count)
							break;
						m_ObjectList[paramCount].UpdateData(m_ParamaterList[paramCount]);
						++paramCount;
					}
				}
			}
			else if (m_Column == 1)
			{
				if (!m_isAlreadySet)
				{
					// Stops building when the data runs out, so short data gets fewer rows.
					if (paramCount >= m_ParamaterList.Count)
						break;
					PoolObject obj = new PoolObject(paramCount);
					obj.LoadObject(m_LoadPrefabName, m_ParamaterList[paramCount], attachToParent, doRecursiveLayerChange);
					GameObject go =  NGUITools.AddChildWithoutInstantiate(m_ItemContainObject, obj.MyGameObject);
					go.transform.localPosition = new Vector3(0, (Item_Height + Item_Padding.y) * r * (-1), 0);
					m_ObjectList.Add(obj);
					++paramCount;
				}
				else
				{
					if (paramCount >= m_ParamaterList.Count || paramCount >= m_ObjectList.Count)
						break;
					m_ObjectList[paramCount].UpdateData(m_ParamaterList[paramCount]);
					++paramCount;
				}
			}
		}

		m_isAlreadySet = true;
		StartCoroutine(_resetPostion());
	}
	
	IEnumerator _resetPostion()
	{
		// Waits for the end of the frame so that layout changes made this frame are done. In wrap
		// mode, rows are sorted both before and after ResetPosition.
		yield return new WaitForEndOfFrame();
		if (m_UseUIWrapContents)
		{
			m_WrapContents.SortBasedOnScrollMovement();
		}
		
		m_ScrollView.ResetPosition();
		
		if (m_UseUIWrapContents)
		{
			m_WrapContents.SortBasedOnScrollMovement();
		}
	}

	//先對使用中的ScrollView估算最底部
	public void ScrollToBottom()
	{
		// Sums the heights of active widgets, adds padding twice per gap plus once more, then
		// subtracts the panel height. For example, five items of 100, padding 10 and a panel of
		// 300 give 500 + 80 + 10 - 300 = 290. Every active object needs a UIWidget.
		float height = 0f;

		int activeCount = 0;
		for( int i = 0; i < m_ObjectList.Count; i++)
		{
			if (!m_ObjectList[i].IsActive)
				continue;
			height += m_ObjectList[i].MyGameObject.GetComponent<UIWidget>().height;
			activeCount++;
		}

		height += Item_Padding.y * 2f * (activeCount - 1);

		height += Item_Padding.y;
		
		height = height -  m_ScrollView.panel.height;

		m_ScrollView.MoveToPosition(Vector3.up * height);
	}

	public void MovoToIndexSmooth(int index, float seconds, System.Action callback = null, iTween.EaseType easeType = iTween.EaseType.linear)
	{
		// Sums the heights of the items before the index, plus padding between them, onto the
		// current y. For example, index 3 with heights of 100 and padding 10 gives 320.
		float height = 0f;
		
		for( int i = 0; i < Mathf.Min(m_ObjectList.Count, index); i++)
		{
			height += m_ObjectList[i].MyGameObject.GetComponent<UIWidget>().height;
			if( i > 0 )
				height += Item_Padding.y;
		}

		Vector3 relative = ScrollView.transform.localPosition;
		relative.y += height;

		MoveToPositionSmooth( relative, seconds, callback, easeType );
	}

	public virtual void MoveToPositionSmooth(Vector3 relative, float seconds, System.Action callback = null, iTween.EaseType easeType = iTween.EaseType.linear)
	{
		// A negative duration is ignored, and the callback is not stored.
		if (seconds < 0)
			return;
		
		m_cbMoveToPositionSmooth = callback;
		
		m_ScrollView.enabled = false; // disable drag
		
		m_ScrollView.currentMomentum = Vector3.zero;
		
		// Each interpolated Vector3 is sent to a method named MoveToPosition on the scroll view's
		// object. Completion calls _MoveToPositionSmooth on this object, which re-enables
		// dragging.
		iTween.ValueTo(gameObject, iTween.Hash("from", m_ScrollView.transform.localPosition,
		                                       "to", relative,
		                                       "time", seconds,
		                                       "easetype", easeType,
		                                       "onupdate", "MoveToPosition",
		                                       "onupdatetarget", m_ScrollView.gameObject,
		                                       "oncomplete", "_MoveToPositionSmooth",
		                                       "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Restores dragging, then runs the callback stored at the start of the move.
	/// </summary>
	private void _MoveToPositionSmooth()
	{
		m_ScrollView.enabled = true;
		if (m_cbMoveToPositionSmooth != null)
		{
			m_cbMoveToPositionSmooth();
		}
	}
	
	/// <summary>
	/// One wrap row: a UIGrid whose cells include padding and hold m_Column items per line.
	/// </summary>
	public class PoolGrid
	{
		GameObject m_GridObject = null;
		public GameObject GridObject
		{
			get { return m_GridObject; }
			set { m_GridObject = value; }
		}
		
		UIGrid m_Grid = null;
		public UIGrid Grid
		{
			get { return m_Grid; }
		}

		public PoolGrid(float _cellWidth, float _chellHeight, int _column)
		{			
			m_GridObject = new GameObject();
			m_Grid = m_GridObject.AddComponent<UIGrid>();
			UIUtil.RecursiveLayerChange(m_GridObject.transform, UIManager.LayerNoBlur);
			m_Grid.cellWidth = _cellWidth;
			m_Grid.cellHeight = _chellHeight;
			m_Grid.maxPerLine = _column;
		}
		
		public void AddObject( GameObject _go)
		{
			if (m_GridObject != null && _go != null)
			{
				NGUITools.AddChildWithoutInstantiate(m_GridObject, _go);
			}
		}
	}
	
	/// <summary>
	/// Pairs a loaded widget with its creation Index and the data entry it currently shows in
	/// ParamIndex.
	/// </summary>
	public class PoolObject
	{
		GameObject m_myGameObject = null;
		int m_Index = 0;
		int m_ParamIndex = 0;
		UIBase m_ObjectUIBase = null;

		public PoolObject(int _index)
		{
			m_Index = _index;
			m_ParamIndex = m_Index;
		}
		
		/// <summary>
		/// False when no object is loaded. activeSelf ignores the parents' state.
		/// </summary>
		public bool IsActive
		{
			get {
				if (m_myGameObject != null)
				{
					return m_myGameObject.activeSelf;
				}
				return false;
			}
		}
		
		public GameObject MyGameObject
		{
			get { return m_myGameObject; }
			set { m_myGameObject = value; }
		}
		
		public int Index
		{
			get { return m_Index; }
			set { m_Index = value; }
		}
		
		public int ParamIndex
		{
			get { return m_ParamIndex; }
			set { m_ParamIndex = value; }
		}
		
		public void LoadObject(string _prefabName, Dictionary<string, object> _param = null, Transform attachToParent = null, bool doRecursiveLayerChange = true)
		{
			m_myGameObject = null;
			m_myGameObject = UIManager.LoadCommonWidget(_prefabName, _param, attachToParent, doRecursiveLayerChange).gameObject;
		}
		
		public void UpdateData(Dictionary<string, object> _param)
		{
			// The UIBase is looked up once and cached.
			if (m_ObjectUIBase == null && m_myGameObject != null)
			{
				m_ObjectUIBase = m_myGameObject.GetComponent<UIBase>();
			}
			
			if (m_ObjectUIBase != null)
			{
				m_ObjectUIBase.Initialize(_param, null);
			}
			
			// Resets to the creation index, so callers that bind a different entry set ParamIndex
			// afterward.
			ParamIndex = Index;
		}
		
		public void SetActive(bool _active)
		{
			if (m_myGameObject != null)
			{
				m_myGameObject.SetActive(_active);
			}
		}
	}
}
