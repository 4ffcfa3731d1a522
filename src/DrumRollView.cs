using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manager of scrollview, manages data to display, filling columns
/// calls data from external data source using the LoadData callback
/// </summary>
public class DrumRollView : MonoBehaviour {
	// The view of objects to be pooled
	[SerializeField]
	protected GameObject WrapView;
	[SerializeField]
	protected UIScrollView ScrollView;
	/// <summary>
	/// The max data cout, is must be set.
	/// </summary>
	[SerializeField]
	protected int MaxData;
	/// <summary>
	/// The column.
	/// </summary>
	[SerializeField]
	protected int Column;
	/// <summary>
	/// Visibleof Rows.
	/// </summary>
	[SerializeField]
	protected int VisibleRow;
	/// <summary>
	/// Multiplies the pool size when greater than 1.
	/// </summary>
	protected int ViewCount= 1;
	/// <summary>
	/// The must be object for pool.
	/// </summary>
	[SerializeField]
	protected GameObject ObjectForPool;
	[SerializeField]
	protected int MaxSelectCount;
    [SerializeField]
    protected bool DumpForDebug;
    protected int RowCount;
    /// <summary>
    /// The selected item.
    /// </summary>
    protected object[] SelectedData;

    [SerializeField]
    protected Collider scrollCollider;

    public bool isInteractable = true;
    /// <summary>
    /// The data on viewer.
    /// </summary>
	protected List<object> Data = new List<object>();
	protected List<GameObject> m_PoolObject = new List<GameObject>();
    protected System.Action LoadData;
	protected Dictionary<String, object> PassingParameter;
    protected bool IsBuildEnd = false;
    private DRVObjectPool DRVOP = null;

	/// <summary>
	/// Using for managing scrolling.
	/// </summary>
	public UnityEngine.Vector3 scrollPosition;
	public float scrollStep;  
  	
    #region Init
    [SerializeField]
    protected bool AddPagingUI;
    #endregion
    #region PropertyVariables of drumrollview
    public static bool IsSelectedListFull(object[] SelectedList)
    {

        if (SelectedList != null)
        {
            bool IsFull = true;
            DataExistInSelectedList = false;
            foreach (object child in SelectedList)
            {
                if (child == null)
                    IsFull = false;
                else
                    DataExistInSelectedList = true;
            }
            // Returns true for an empty array, since no slot is null.
            return IsFull;
        }
        else
        {
            Debug.Log("[FATAL ERROR]SelectedList is null!");
            return false;
        }

    }
    static bool DataExistInSelectedList = false;
    public static bool IsDataExistInSelectedList
    {
        get { return DataExistInSelectedList; }
    }
    #endregion

    public object[] SelectedListItem {
		get { return SelectedData; }
		set { SelectedData = value; }
	}

	public object[] CantSelectList { get; set; }

    [UnityEngine.HideInInspector]
    public static Action CallBackInDrag = null;

	
    // Use this for initialization
    virtual protected void Start()
    {
        IsBuildEnd = false;

        if(LoadData != null) {
			LoadData();
			// LoadData must fill Data; MaxData then follows its count.
			MaxData = Data.Count;
		} else {
			// The dummy path is also the only place SelectedData and PassingParameter are created
			// here.
			MakeDummyData();
		}
        
		InitEssentialData();
		LoadPoolManager();
		BuildDrumRollView();
		SetWrapContentCallBack();

        scrollPosition = ScrollView.transform.localPosition;
        UIGrid grid = gameObject.GetComponentInChildren<UIGrid>();
        if (grid != null)
        {
            scrollStep = grid.cellHeight;
        } 
    }

    public int GetMaxDataCount()
    {
        return MaxData;
    }
  
    /// <summary>
    /// Scrolls down.
    /// </summary>
    /// <returns>The down.</returns>
    public SpringPanel ScrollDown() {
        scrollPosition += Vector3.up * scrollStep;
        return SpringPanel.Begin(ScrollView.gameObject, scrollPosition, 10f);
    }
    /// <summary>
    /// Move n times      
    /// </summary>
    public void ScrollDownByTime(int Time)
    {
        scrollPosition += Vector3.up * scrollStep * Time;
        SpringPanel.Begin(ScrollView.gameObject, scrollPosition, 10f);
    }

	/// <summary>
	/// for test
	/// Fill data with nuymbers
	/// </summary>
	private void MakeDummyData() {
		for(int i = 0; i < MaxData; i++) {
			Data.Add(i);
		}
        PassingParameter = new Dictionary<String, object>();
        ResetSelectedData();
			
	}

	/// <summary>
	/// Initializes the essential data.
	/// </summary>
	private void InitEssentialData() {
		//Calculate RowCount By way of Max Data / Column
		RowCount = MaxData / Column;
		// Ceiling division, e.g. 10 items in 3 columns gives 4 rows.
		RowCount += MaxData % Column > 0 ? 1 : 0;            
		//Calculate MinIndex(Max - 1) This just need be setted only one time.
		int MinIndex = (-RowCount + 1);
		WrapView.GetComponent<UIWrapContent>().minIndex = MinIndex;
        WrapView.GetComponent<UIWrapContent>().maxIndex = 0;
        if (RowCount <= VisibleRow){
            // A list that fits needs no drag.
            ScrollView.disableDragIfFits = true;
        }
	}

	/// <summary>
	/// Loads the pool manager.
	/// </summary>
	private void LoadPoolManager() {
        DRVOP = new DRVObjectPool();
		// The pool holds only visible rows, so visible rows must cover the wrapped area.
		DRVOP.MaxObjectInPool = ViewCount > 1 ? VisibleRow * ViewCount : VisibleRow;  //Need to modify for multiview
		DRVOP.PoolObject = ObjectForPool;
		DRVOP.InitPool();
	}

   
    /// <summary>
    /// Builds the drum roll view.
    /// </summary>
	private void BuildDrumRollView() {		 
		//Set scroll position
		const int SCROLL_POS = 1;
		int visibleRoll = RowCount <= VisibleRow?RowCount:VisibleRow;		
		for(int i = 0; i < visibleRoll; i++){
			GameObject poool = BuildPoolObject(i * Column);
			// Initial spacing is a fixed 100 units per row, separate from the grid cell height
			// used for scrolling.
			poool.transform.localPosition = new Vector3(0, i * -100.0f, 0);
			m_PoolObject.Add(poool);
		}
		ScrollView.ResetPosition(SCROLL_POS);
        ScrollView.onDragStarted = delegate () {
            if (CallBackInDrag != null)
            {
                CallBackInDrag();
            }
        };

        ScrollView.OnObjectChanged = delegate()
        {
            if (CallBackInDrag != null)
            {
                CallBackInDrag();
            }
        };
		RebuildDrumRow();
        IsBuildEnd = true;
	}

	/// <summary>
	/// Sets the wrap content call back.
    /// when a row is created, this calls back for update a row info which
    /// calls update for its node
	/// </summary>
	private void SetWrapContentCallBack(){
        WrapView.GetComponent<UIWrapContent>().onInitializeItem = delegate (GameObject gameObject, int wrapindex, int realindex)
        {
            const int EXCEPTION_ROW = 1;
            // With one row there is nothing to wrap, so the callback does nothing.
            if (RowCount <= EXCEPTION_ROW)
                return;
            DRVRow drvrow = gameObject.GetComponent<DRVRow>();
            // Example: real index -2 with 3 columns maps to data index 6.
            int dataindex = Mathf.Abs(realindex) * Column;
            UpdatePoolObject(drvrow, dataindex);
        };
	}
    /// <summary>
    /// WARNING!!! DON'T USE THIS FUNCTION IN BUILD LOGIC!
    /// The program will fall into infinity  loop 
    /// </summary>
    virtual protected void Update()
    {        
    }

	/// <summary>
	/// Rebuilds the drum row for the new Data/
	/// </summary>
    virtual public void RebuildDrumRow()
    {
        foreach (GameObject poolObject in m_PoolObject)
        {
            DRVRow drvrow = poolObject.GetComponent<DRVRow>();
            drvrow.InitColumns();
        }
    }

    /// <summary>
    /// Builds the pool object.
    /// </summary>
    /// <returns>The pool object.</returns>
    /// <param name="IndexToData">Index to data.</param>
    private GameObject BuildPoolObject(int IndexToData)
    {
        GameObject o = DRVOP.GetFreeObject();
        o.name = "DRVRow" + IndexToData;
        o.SetActive(true);
        DRVRow drvrow = o.GetComponent<DRVRow>();
        int left_obj_in_data = Data.Count - IndexToData;
        // The last row gets the remainder, e.g. 10 items, index 9, 3 columns gives 1 cell.
        left_obj_in_data = left_obj_in_data >= Column ? Column : Mathf.Abs(left_obj_in_data);
        drvrow.Column = left_obj_in_data;
        drvrow.IndexToData = IndexToData;
        drvrow.CallBackForChild = UpdateSelectList;
        drvrow.PassingParameter = PassingParameter;
        drvrow.InitColumns();
        return NGUITools.AddChildWithoutInstantiate(WrapView, o);
    }

    /// <summary>
    /// Updates the pool object.
    /// </summary>
    /// <param name="row">Row.</param>
    /// <param name="IndexToData">Index to data.</param>
    private void UpdatePoolObject(DRVRow row, int IndexToData)
    {
        int left_obj_in_data = Data.Count - IndexToData;
        left_obj_in_data = left_obj_in_data >= Column ? Column : Mathf.Abs(left_obj_in_data);
        // Rows past the data keep their old content.
        if (left_obj_in_data == 0)
        {
            return;
        }
        row.Column = left_obj_in_data;
        row.IndexToData = IndexToData;
        row.CallBackForChild = UpdateSelectList;
        row.PassingParameter = PassingParameter;
        row.InitColumns();
    }
    
    public void SetInteractable(bool interactable)
    {
        isInteractable = interactable;
        scrollCollider.enabled = isInteractable;
    }

	public void OnDestroy() {
		if(DRVOP != null) {
			DRVOP.DestoryPoolObject();
		}
		Resources.UnloadUnusedAssets();
		// Forces unused assets and memory to be freed when the view goes away.
		System.GC.Collect();
	}

	/// <summary>
	/// Updates the selection list.
	/// </summary>
	/// <param name="ListItem">List item.</param>
	public virtual void UpdateSelectList(object ListItem) {
		//If find item null out
		int indexAlreadyInSelectList = -1;
		//Compare with selected list for dup check
		for (int i = 0; i < SelectedData.Length; i++)
		{
			if (SelectedData[i] == null)
				continue;
			// Equals compares boxed ints by value, so tapping the same index toggles it.
			if (Equals(ListItem, SelectedData[i]))
			{
				indexAlreadyInSelectList = i;
				break;
			}
		}        
		
		//If it's exist on list, remove it from it      
		if (indexAlreadyInSelectList >= 0)        
		{
            // - определяемся с тем, что элемент списка действительно выбран.
			if (Equals(ListItem, SelectedData[indexAlreadyInSelectList]))   
				SelectedData[indexAlreadyInSelectList] = null;          
		}        
		else        
		{ 
			//If it's not exist, find empty space to place            
			for (int i = 0; i < SelectedData.Length; i++)            
			{                
				// When every slot is full the tap is ignored.
				if (SelectedData[i] == null)                
				{                    
					SelectedData[i] = ListItem;
					break;
				}            
			}        
		}

		for (int i = 0; i < SelectedData.Length; i++)
		{
			Debug.Log("[" + i + "] => " + SelectedData[i]);
		}
	}
	
	//Actually it is not need to re create array, just  set null all space of array
	protected void ResetSelectedData() {
		// Size is MaxSelectCount, which caps how many items can be picked.
		SelectedData = new object[MaxSelectCount];
		for(int i = 0; i < SelectedData.Length; i++) {
			SelectedData[i] = null;
		}
	}
	
	/// <summary>
	/// Reset data of drumroll, must be called when reopen the drumroll
	/// </summary>
	protected void ResetData() {
		MaxData = 0;
		Data.Clear();
		
	}

	/// <summary>
	/// Numbers the of item in selected list.
	/// </summary>
	/// <returns>The of item in selected list.</returns>
	public int NumberOfItemInSelectedList()
	{
        int count = 0;
        // Counts non-null slots; slots can be scattered after removals.
        foreach (object obj in SelectedData)
           count += obj == null ? 0 : 1;
       return count;
	}



	/// <summary>
	/// Gets the wrap view object.
	/// </summary>
	/// <value>The wrap view object.</value>
	public GameObject WrapViewObject {
		get { 
			return WrapView;
		}
	}

	/// <summary>
	/// Gets the wrap.
	/// </summary>
	/// <value> UIWrapContect of wrapped object </value>
	public UIWrapContent WrapViewComponent { 
		get {
			return WrapView.GetComponent<UIWrapContent>();
		}
	}

	/// <summary>
	/// Gets the wrap view object component.
	/// </summary>
	/// <value>The wrap view object component.</value>
	public UIScrollView ScrollViewComponent {
		get {
			// ScrollView already is the component; this looks it up again.
			return ScrollView.GetComponent<UIScrollView>();
		}
	}

    public int Editor_VisibleRow
    {
        set { VisibleRow = value; }
    }

    public int Editor_Column
    {
        set { Column = value; }
    }

    public bool Editor_AddPagingUI
    {
        set{
            AddPagingUI = value;
        }
    }

    public GameObject Editor_WrapView
    {
        set
        {
            WrapView = value;
        }
    }

    public UIScrollView Editor_ScrollView
    {
        set
        {
            ScrollView = value;
        }
    }
}
