/*
 * Shows a scrollable popup list of rows supplied in the "ListObjects" argument. Initialize shows a
 * spinner and starts WaitForAnimation, which waits two frames and then until the window animation
 * ends before calling ChangeTab. SetTabNow shows the list wrapper and, if not yet built, starts a
 * coroutine that waits two more frames and calls BuildList. BuildList closes the spinner and
 * registers one row group with UIWrapContentMulti, whose UpdateEvent callback fills each recycled
 * row from m_listObj by index. IsLock blocks both Hide and ChangeTab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupListView : UIWindow
{
    /// <summary>
    /// Maximum number of rows shown side by side in the registered group.
    /// </summary>
    private  const int ROW_NUM_MAX = 5;
    private const int EVENT_BOX_SIZE_L = 370;
    /// <summary>
    /// Height passed to the group for each row.
    /// </summary>
    private const int EVENT_BOX_SIZE_M = 200;

    [SerializeField]
    private GameObject TableViewNowWrapper = null;

    [SerializeField]
    private GameObject TableViewNow = null;

    [SerializeField]
    private UIPanel ScrollViewPanel = null;

    [SerializeField]
    private GameObject ScrollBarBgNow = null;
    
    /// <summary>
    /// Starts empty, so a call without "ListObjects" registers no group at all.
    /// </summary>
    private List<PopupListViewObj> m_listObj    = new List<PopupListViewObj>();

    private bool m_BuiltEnd = false;

    private bool m_isLock = false;

	public bool IsLock{
		get { return m_isLock;}
		set { m_isLock = value;}
	}

	public override void Initialize( Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb = null )
    {
        base.Initialize(data,cb);

        if ( data.ContainsKey("ListObjects") ) 
        {
            m_listObj = (List<PopupListViewObj>)data["ListObjects"];
        }

        // Reset so each Initialize builds the list again.
        m_BuiltEnd = false;

        //イベントスクリーンパネル
        SetPanelDepthByParent(ScrollViewPanel, 1);



        UIManager.ShowOverlay("Spinner");

		StartCoroutine(WaitForAnimation());
    }
	
	IEnumerator WaitForAnimation()
	{
		yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
		// Waits until the window's open animation finishes before building, after the two frame
		// waits above.
		while(IsAnimationPlaying())
		{
			yield return new WaitForEndOfFrame();
		}
		ChangeTab();
	}

	public override void Hide()
    {
        // While locked, Hide returns at once: the wrapper stays active and the spinner is not
        // closed.
        if( IsLock )
            return;

        if ( TableViewNowWrapper != null )
        {
            TableViewNowWrapper.SetActive(false);
        }

        // Closes the spinner in case Hide runs before BuildList has done so.
        UIManager.CloseOverlay("Spinner");

        base.Hide();
    }

    void ChangeTab()
    {
        // If the popup is locked when the animation wait ends, no list is built for this opening.
        if( IsLock )
            return;

        SetTabNow();
    }

    void SetTabNow()
    {
        TableViewNowWrapper.SetActive(true);
        if ( m_BuiltEnd == false )
        {
            StartCoroutine(coBuildEventList());
        }
    }

    IEnumerator coBuildEventList()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        BuildList();
    }

    void BuildList()
    {
        UIManager.CloseOverlay("Spinner");

        // With an empty list no group is registered, but m_BuiltEnd is still set.
        if (m_listObj.Count > 0)
        {
            int cnt = m_listObj.Count;
            UIWrapContentMulti wrapContent = TableViewNow.GetComponent<UIWrapContentMulti>();
            wrapContent.ClearGroups();

            GameObject fixedPartEventPrefab = Resources.Load<GameObject>("UIWidgets/LIstPartEvent");  
            // The side-by-side count is capped at ROW_NUM_MAX. For example, 3 objects give 3 per
            // row, while 8 give 5.
            wrapContent.RegisterGroup(
                "LIstPartEvent",                                               //識別子
                EVENT_BOX_SIZE_M,                                                       //縦幅
                cnt > ROW_NUM_MAX ? ROW_NUM_MAX : cnt,                         //一度に表示する横並び個数
                cnt,                                                           //全件表示数
                fixedPartEventPrefab,                                          //プレファブを指定する
                null,
                UpdateEvent,                                                   //更新時に呼ばれるメソッドを指定する 
                false,
                null
                );
        }

        m_BuiltEnd = true;
    }
   
	public void UpdateEvent(GameObject gobj, int index, int realIndex)
    {
        // A negative realIndex is made positive before indexing, so -2 reads m_listObj[2].
        realIndex = realIndex < 0 ? -realIndex : realIndex;
        PopupListViewObj.LIST_ROW_TYPE listType = m_listObj[realIndex].ListType;
        switch(listType)
        {
        case PopupListViewObj.LIST_ROW_TYPE.LIST_PART_EVENT: this.InitializeRow<ListPartEvent>(gobj, realIndex); break;
        // Row types other than LIST_PART_EVENT are only logged, and the row is left as it was.
        default: Debug.LogError("リストタイプが未設定"); break;
        }
    }

	private void InitializeRow<T>(GameObject gobj, int index) where T : ListPartEventBase
    {
        // The row prefab must carry a component of type T, which receives the row's Param
        // dictionary.
        T script = gobj.GetComponent<T>();
        PopupListViewObj data = m_listObj[index];
        script.Initialize(data.Param);
    }

}
