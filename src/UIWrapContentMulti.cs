/*
 * Lays out several named groups of list items one after another inside an NGUI scroll view and
 * recycles a small pool of GameObjects per group, so a group with many entries keeps only a few
 * live objects. RegisterGroup creates or refills each group's pool, places it below the groups
 * before it and adds its length to a running total that OnScroll and OnMove use to map between the
 * scroll bar value and the panel position. Start hooks OnMove to the panel's clip-move event, and
 * each move runs WrapContent. WrapContent jumps pooled items that leave the visible band to the
 * opposite end and asks their group to refresh them with a new real index. OnScroll and OnMove
 * each suppress the other's reaction with a flag, so a scroll bar change and a panel move do not
 * feed back into one another. Group offsets are recomputed in the same dictionary enumeration
 * order in RegisterGroup, WrapContent and UpdateAllItems, which is what keeps the computed indices
 * in agreement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Belongs on the parent of the pooled items, on or below a UIPanel that carries a UIScrollView;
/// without one, CacheScrollView fails.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Wrap Content Multi")]
public class UIWrapContentMulti : MonoBehaviour
{
    /// <summary>
    /// Receives the item object, its slot and its real index; in this class only UpdateItem invokes
    /// it, while groups carry their own ContentGroup.OnInitializeItem callbacks.
    /// </summary>
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>
    /// Groups keyed by the name given to RegisterGroup; their enumeration order sets each group's
    /// Index and its place along the scroll axis.
    /// </summary>
    private Dictionary<string, ContentGroup> m_contentGroups = new Dictionary<string, ContentGroup>();
    /// <summary>
    /// Holds one entry per item of every group, with TotalCount entries added when a name is first
    /// registered; its count feeds the step count in SortBasedOnScrollMovement.
    /// </summary>
    private List<ContentWrap> m_contentList = new List<ContentWrap>();
    /// <summary>
    /// Sum of TotalCount * ItemHeight over all groups, the full content length; OnScroll and OnMove
    /// use it as the scrollable range.
    /// </summary>
    private float m_totalSize = 0.0f;
    /// <summary>
    /// Height of the panel's clipped area in this transform's local space, set by CacheScrollView.
    /// </summary>
    private float m_pageHeight = 0.0f;
    /// <summary>
    /// Local y of this transform before the first group shifted it; stays -1 until a first group is
    /// registered.
    /// </summary>
    private float m_originalWrapHeight = -1.0f;
    public bool cullContent;
    /// <summary>
    /// Inclusive bounds for the real indices accepted by WrapContentGroup and Recenter; OnValidate
    /// keeps maxIndex at or above minIndex. Group items are indexed downward from 0, so the default
    /// maxIndex of 0 is the top of a group.
    /// </summary>
    public int minIndex = 0;
    public int maxIndex = 0;
    private Transform mTrans;
    private UIPanel mPanel;
    private UIScrollView mScroll;
    [SerializeField]
    private bool mHorizontal = false;
    public OnInitializeItem onInitializeItem;
    /// <summary>
    /// Uniform spacing used by the single-list helpers ResetChildPositions, NeedRecenter, Recenter
    /// and UpdateItem; the grouped layout uses each group's ItemHeight instead.
    /// </summary>
    public int itemSize = 100;
    /// <summary>
    /// Snapshot of this transform's direct children, refreshed by the two Sort methods; WrapContent
    /// reads only its count.
    /// </summary>
    private List<Transform> mChildren = new List<Transform>();
    public UIProgressBar m_scrollBar;
    public GameObject m_scrollThumb;
    private int m_steps = 0;

    /// <summary>
    /// Target passed to MoveToPosition; only the scroll-axis component is written, and the other
    /// keeps its last value.
    /// </summary>
    private Vector3 m_scrollPosition = Vector3.zero;

    /// <summary>
    /// OnMove clears m_processOnScroll while it sets the scroll bar value, and OnScroll clears
    /// m_processOnMove while it moves the panel, so neither handler reacts to the change the other
    /// just made.
    /// </summary>
    private bool m_processOnScroll = true;
    private bool m_processOnMove = true;

    public void ClearGroups()
    {
        // Only the bookkeeping is dropped here; the pooled GameObjects stay under their parents.
        m_contentGroups.Clear();
        m_contentList.Clear();
        m_totalSize = 0.0f;
        m_pageHeight = 0.0f;
        // Undoes the half-item shift that registering the first group applied to this transform; a
        // recorded y of zero or below is not written back.
        if (m_originalWrapHeight > 0)
        {
            Vector3 currentPos = transform.localPosition;
            currentPos.y = m_originalWrapHeight;
            transform.localPosition = currentPos;
        }
    }

    /// <summary>
    /// Creates or refills the pool for a named group and places its items after all groups
    /// registered earlier. cacheCount objects are created from prefab, or taken in order from
    /// preloadedObjects when prefab is null, so that list needs at least cacheCount entries.
    /// Returns null with no changes when either count is zero or negative.
    /// </summary>
    public ContentGroup RegisterGroup(string name, int item_height, int cacheCount, int totalCount, GameObject prefab, List<GameObject> preloadedObjects, ContentGroup.OnInitializeItem callback = null,
        bool isAlignTop = false, Transform attachToTransform = null)
    {
        if (cacheCount <= 0 || totalCount <= 0) return null;
        ContentGroup contentGroup = null;

        // Re-registering a name keeps the group and its Index. The height of the first matching
        // content entry is updated, the old size leaves the total and the pool is emptied before
        // being refilled below. The number of content entries does not change here, even if
        // totalCount differs.
        if (m_contentGroups.ContainsKey(name))
        {
            contentGroup = m_contentGroups[name];

            foreach (ContentWrap content in m_contentList)
            {
                if (content.m_name.Equals(name))
                {
                    content.m_itemHeight = item_height;
                    break;
                }
            }

            m_totalSize -= contentGroup.TotalCount * contentGroup.ItemHeight;//remove previous total size
            contentGroup.ClearPool();
        }
        // A new name adds one content entry per item, totalCount in all.
        if (contentGroup == null)
        {
            for (int i = 0; i < totalCount; i++)
            {
                ContentWrap content = new ContentWrap(name, item_height);
                m_contentList.Add(content);
            }
            contentGroup = new ContentGroup();
        }

        contentGroup.ItemHeight = item_height;
        contentGroup.TotalCount = totalCount;
        contentGroup.onInitializeItem = callback;

        //Add new total size
        m_totalSize += totalCount * item_height;

        // top is the running local position of the next pooled item; for a re-registered group it
        // stays 0, and RepositionGroups sets the real positions afterwards.
        int top = 0;
        if (!m_contentGroups.ContainsKey(name))
        {
            // Walks the existing groups to find where this one starts. Example with centred items:
            // a first group of 10 items 100 high gives -50 - 900 = -950, the lower edge of its
            // last slot; a second group 80 high then starts at -950 - 40 = -990, the centre of its
            // first slot.
            int groupListIndex = 0;
            //Get the actual total position of all the existing items
            foreach (KeyValuePair<string, ContentGroup> groupEntry in m_contentGroups)
            {
                if (groupListIndex == 0)
                {
                    // A first group with a single pooled object adds only half its height, not its
                    // whole TotalCount span.
                    if (groupEntry.Value.PoolSize == 1)
                    {
                        top -= (int)(groupEntry.Value.ItemHeight * (isAlignTop ? 1.0f : 0.5f));
                    }
                    else
                    {
                        top -= (int)(groupEntry.Value.ItemHeight * (isAlignTop ? 1.0f : 0.5f));
                        top -= (groupEntry.Value.TotalCount - 1) * groupEntry.Value.ItemHeight;
                    }
                }
                else
                {
                    top -= groupEntry.Value.TotalCount * groupEntry.Value.ItemHeight;
                }
                groupListIndex++;
            }
            // Index is the number of groups already present, which is the position this group
            // takes in the dictionary order.
            contentGroup.Index = groupListIndex;
            if (contentGroup.Index > 0)
            {
                top -= (int)(item_height * (isAlignTop ? 0.0f : 0.5f));
            }
            else
            {
                // For the first group the whole wrap transform moves down by half an item, so the
                // first item's centre stays at local 0; the original y is kept so ClearGroups and
                // RepositionGroups can restore it.
                Vector3 currentPos = transform.localPosition;
                m_originalWrapHeight = currentPos.y;
                currentPos.y -= item_height * (isAlignTop ? 0.0f : 0.5f);
                transform.localPosition = currentPos;
            }
        }

        //Create new entries if there are no existing ones to use
        for (int i = 0; i < cacheCount; i++)
        {
            //check whether to create a gameObject or reuse the preloaded ones
            GameObject go = null;
            // preloadedObjects is read only when prefab is null, and its i-th object fills the
            // i-th slot.
            if (prefab != null)
            {
                go = Instantiate(prefab);
            }
            else
            {
                go = preloadedObjects[i];
            }
            contentGroup.InsertPoolObject(go.transform);

            //parent scroll  
            if(attachToTransform != null)
            {
                // Items can be parented elsewhere, but the positions below are still written as
                // local positions under that parent.
                UIUtil.SetParent(go.transform, attachToTransform, true);
            }
            else
            {
                UIUtil.SetParent(go.transform, transform, true);
            }

            // Both axes use the same negative running offset, so horizontal items also run toward
            // negative x.
            if (mHorizontal)
            {
                Vector3 newPosition = new Vector3(top, 0, 0);
                go.transform.localPosition = newPosition;
            }
            else
            {
                Vector3 newPosition = new Vector3(0, top, 0);
                go.transform.localPosition = newPosition;
            }
            //Get the total offset to keep track of the actual total position of all items

            top -= item_height;

            // Each freshly pooled item is initialised with its slot as both wrap index and real
            // index.
            if (callback != null) callback(go, i, i);
        }
        
        // The group is added to the dictionary only now, so the walk above does not count it among
        // the earlier groups; a re-registered group instead has the whole layout repacked.
        if (!m_contentGroups.ContainsKey(name))
            m_contentGroups.Add(name, contentGroup);
        else
            RepositionGroups(isAlignTop, contentGroup);

        // Refreshes the scroll view cache, page height and child list before the scroll bar is
        // reset to the start.
        SortBasedOnScrollMovement();

        if (m_scrollBar != null)
        {
            m_scrollBar.value = 0;
            m_scrollBar.ForceUpdate();
        }


        return contentGroup;
    }

    /*
     * Repositions the groups to be tightly packed after a group is added or removed.
     */
    private void RepositionGroups(bool isAlignTop = false, ContentGroup updatedGroup = null)
    {
        // Lays out all groups again in dictionary order. Each group's pooled items go one
        // ItemHeight apart, then the cursor skips the slots with no pooled object. Example,
        // centred, first group 100 high with TotalCount 10 and pool 5: start -50, items -50 to
        // -450, cursor -550, skip 5 slots to -1050, add back 50 to reach -1000 as the group's
        // lower edge; a second group 80 high then starts at -1040.
        int groupTop = 0;
        m_totalSize = 0.0f; //Recalculate total size here because of rounding errors and smalls amounts of x.0001f floats are added to the total
        foreach (KeyValuePair<string, ContentGroup> groupEntry in m_contentGroups)
        {
            ContentGroup group = groupEntry.Value;
            m_totalSize += group.TotalCount * group.ItemHeight; //Add back to the total size

            if (group.Index == 0)
            {
                groupTop -= (int)(group.ItemHeight * (isAlignTop ? 1.0f : 0.5f));

                // Only when the first group itself was re-registered does the wrap transform
                // return to its original y; its items are now placed from -50 rather than 0, and
                // restoring the transform keeps them on screen where they were.
                if (group == updatedGroup)
                {
                    Vector3 currentPos = transform.localPosition;
                    currentPos.y = m_originalWrapHeight;
                    transform.localPosition = currentPos;
                }
            }
            else
            {
                groupTop -= (int)(group.ItemHeight * (isAlignTop ? 0.0f : 0.5f));
            }

            for (int i = 0; i < group.Pool.Count; i++)
            {
                Transform child = group.Pool[i];

                // Destroyed pool entries are skipped and take no slot.
                if (child == null) continue;
                
                if (mHorizontal)
                {
                    Vector3 newPosition = new Vector3(groupTop, 0, 0);
                    child.localPosition = newPosition;

                }
                else
                {
                    Vector3 newPosition = new Vector3(0, groupTop, 0);
                    child.localPosition = newPosition;
                }
                groupTop -= group.ItemHeight;
            }
            if (group.TotalCount > group.PoolSize)
            {
                groupTop -= group.ItemHeight * (group.TotalCount - group.PoolSize);
            }
            // Takes back the half-item pre-offset so the cursor ends on the group's lower edge,
            // ready for the next group's own half-item step.
            groupTop += (int)(group.ItemHeight * (isAlignTop ? 0.0f : 0.5f));
        }
    }

    /// <summary>
    /// Turns the scroll bar value into a panel position, then rewraps all groups until no item
    /// moves.
    /// </summary>
    public void OnScroll()
    {
        // A false flag means OnMove has just set the bar; the flag is consumed once and reset.
        if (!m_processOnScroll)
        {
            m_processOnScroll = true;
            return;
        }

        float progress = Mathf.Clamp01(m_scrollBar.value);

        // The travel is the content length minus 80% of the page height. Example: m_totalSize
        // 1000, page 500 and value 0.5 give (1000 - 400) * 0.5 = 300.
        float clippingHeight = m_pageHeight * 0.8f;
        float moveToPosition = (m_totalSize - clippingHeight) * progress;

        if (mScroll != null)
        {
            // Stops any running spring, so it cannot pull the panel away from the target set
            // below.
            mScroll.DisableSpring();
        }

        float offset = moveToPosition;
        if (mHorizontal) m_scrollPosition.x = offset;
        else m_scrollPosition.y = offset;

        m_processOnMove = false; //Prevent this OnMove event from re-updating the scroll bar
        if (mScroll != null)
        {
            mScroll.MoveToPosition(m_scrollPosition);
        }
        m_processOnMove = true;

        // Leaves the scroll view's restriction unchanged and runs queued item updates once every
        // group stops moving items.
        WrapContent(false, true);
    }

    protected virtual void Start()
    {
        // OnMove is assigned to onClipMove rather than added, so it replaces any handler already
        // set there.
        CacheScrollView();

        if (mScroll != null)
        {
            mScroll.GetComponent<UIPanel>().onClipMove = OnMove; //Move event func for clipping 
        }
    }

    protected virtual void OnMove(UIPanel panel)
    {
        if (m_processOnMove)
        {
            WrapContent(true);

            if (m_scrollBar != null)
            {
                // Zero steps lets the bar take any continuous value.
                m_scrollBar.numberOfSteps = 0;
                // Progress is the panel's local y over the scrollable span. Example: y 250,
                // m_totalSize 1000 and page 500 give 250 / 500 = 0.5.
                float progress = Mathf.Clamp01(mPanel.transform.localPosition.y / (m_totalSize - m_pageHeight));
                m_processOnScroll = false;
                m_scrollBar.value = progress; //Change the progress by manmually by here without triggering the Call Back event
                m_processOnScroll = true;
            }
        }
    }
    
    [ContextMenu("Sort Based on Scroll Movement")]
    public void SortBasedOnScrollMovement()
    {
        // Also refreshes mPanel, mScroll, orientation and page height, and stops if no usable
        // scroll view is found.
        if (!CacheScrollView()) return;

        // Cache all children and place them in order
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; i++) mChildren.Add(mTrans.GetChild(i));
        
        if(m_scrollBar != null)
        {
            UIPanel scrollBarPanel = m_scrollBar.transform.parent.GetComponent<UIPanel>();
            if (scrollBarPanel != null) scrollBarPanel.depth = mPanel.depth + 1;  //Scrollbar panel always over everything

            m_steps = (m_contentList.Count < 0 ? -m_contentList.Count : m_contentList.Count);
            // Example: 20 content entries and 10 children give 20 - (5 + 1) = 14 steps.
            m_steps -= (mChildren.Count / 2 + 1);


            // After a successful cache, the bar and thumb are shown whenever a scroll bar is
            // assigned.
            if (m_scrollBar != null) m_scrollBar.gameObject.SetActive(true);
            if (m_scrollThumb != null) m_scrollThumb.SetActive(true);
        }
    }

    // Get back to alphabetic civilization
    [ContextMenu("Sort Alphabetically")]
    public void SortAlphabetically()
    {
        if (!CacheScrollView()) return;

        // Cache all children and place them in order
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; i++) mChildren.Add(mTrans.GetChild(i));
        
        if (m_scrollBar != null)
        {
            // The step count uses |minIndex| as the item count; when that is no more than the
            // children plus two, everything fits and the bar and thumb are hidden. Example:
            // minIndex -8 with 10 children hides them, while -30 gives 30 - 6 = 24 steps.
            m_steps = (minIndex < 0 ? -minIndex : minIndex);
            if (m_steps <= mChildren.Count + 2)
            {
                if (m_scrollBar != null) m_scrollBar.gameObject.SetActive(false);
                if (m_scrollThumb != null) m_scrollThumb.SetActive(false);
            }
            else
            {
                m_steps -= (mChildren.Count / 2 + 1);

                if (m_scrollBar != null) m_scrollBar.gameObject.SetActive(true);
                if (m_scrollThumb != null) m_scrollThumb.SetActive(true);
            }
        }
        
        // Children are sorted by name and then stacked itemSize apart from the origin.
        mChildren.Sort(UIGrid.SortByName);
        ResetChildPositions();
    }

    /// <summary>
    /// Cache the scroll view and return 'false' if the scroll view is not found.
    /// </summary>
    protected bool CacheScrollView()
    {
        // mPanel comes from this object or its parents, and the scroll view must sit on that same
        // panel object.
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel.GetComponent<UIScrollView>();

        //Find the page size
        Vector3[] corners = mPanel.worldCorners;
        // Converts the panel's clip corners into this transform's local space; corners 0 and 2 are
        // opposite corners, so their y difference is the visible height.
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }
        m_pageHeight = Mathf.Abs(corners[0].y - corners[2].y);

        // The page height has already been refreshed even when the method returns false here.
        if (mScroll == null) return false;
        // Only purely horizontal or vertical movement is supported; any other movement setting
        // makes the cache fail.
        if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }

    /// <summary>
    /// Immediately reposition all children.
    /// </summary>
    private void ResetChildPositions()
    {
        Vector3 newPosition;
        // Horizontal lists grow toward positive x and vertical ones toward negative y. Example
        // with itemSize 100: the third child goes to (200, 0, 0) or (0, -200, 0).
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            newPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            t.localPosition = newPosition;
        }
    }


    /// <summary>
    /// Wrap all content, repositioning all children as needed.
    /// </summary>
    public void WrapContent(bool updateScrollbars = true, bool wrapTillComplete = false)
    {
        // mPanel stays null until CacheScrollView has run, so nothing is wrapped before Start or a
        // registration.
        if (mPanel == null) return;
        
        //Find the corners
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f); //Find the center of the panel
        // With at most one cached child, the reference point moves three quarters of the way
        // toward corner 2.
        if (mChildren.Count <= 1) center = Vector3.Lerp(corners[0], corners[2], 0.75f);

        float gOffset = 0;
        bool allGroupsCompleted = true;
        int groupListIndex = 0;
        //For each content group
        foreach (KeyValuePair<string, ContentGroup> groupEntry in m_contentGroups)
        {
            // Groups whose pool covers all their items never need recycling; they are skipped and
            // count as complete.
            if(groupEntry.Value.TotalCount > groupEntry.Value.PoolSize) 
                allGroupsCompleted &= WrapContentGroup(groupListIndex, groupEntry.Value, gOffset, corners, center, updateScrollbars, wrapTillComplete);

            // gOffset mirrors, as a positive distance, the starting positions RegisterGroup used,
            // so WrapContentGroup can turn a local position back into an index within the group.
            if (groupListIndex == 0)
            {
                if (groupEntry.Value.PoolSize == 1)
                {
                    gOffset += (int)(groupEntry.Value.ItemHeight * 0.5f);
                }
                else
                {
                    gOffset += (int)(groupEntry.Value.ItemHeight * 0.5f);
                    // The running offset uses TotalCount, as the offset in RegisterGroup does.
                    // realIndex depends on this being applied the same way in both
                    // WrapContent and UpdateAllItems.
                    gOffset += (groupEntry.Value.TotalCount - 1) * groupEntry.Value.ItemHeight;
                }
            }
            else
            {
                gOffset += groupEntry.Value.TotalCount * groupEntry.Value.ItemHeight;
            }

            
            groupListIndex++;
            // The group's first pass is over, so later passes stop forcing slot-index updates on
            // items that did not wrap.
            groupEntry.Value.m_firstTime = false;
        }

        // Repeats whole passes while any group still moved an item, so a large jump from OnScroll
        // is caught up in one call; the queued per-item updates run only after the final pass.
        if (wrapTillComplete)
        {
            if (!allGroupsCompleted)
            {
                WrapContent(updateScrollbars, wrapTillComplete);
            }
            else
            {
                foreach (KeyValuePair<string, ContentGroup> groupEntry in m_contentGroups)
                {
                    groupEntry.Value.ExecuteDelayedUpdates();
                }
            }
        }

    }


    /*
     * Updated the group's position and contents
     */
    public bool WrapContentGroup(int groupIndex, ContentGroup cGroup, float offset, Vector3[] corners, Vector3 center, bool updateScrollbars, bool wrapUntilComplete)
    {
        // Becomes false once any item is jumped; true means this pass changed nothing for the
        // group.
        bool hasReachedEnd = true;

        //Grab the total index of all the entities, its minus one because it'll be counted at the end
        int currentIndex = -((cGroup.TotalCount - 1) < 0 ? 0 : (cGroup.TotalCount - 1));
        //Grab the max size of the content, for resetting border limit 
        float extents = cGroup.ItemHeight * cGroup.PoolSize * 0.5f;
        //if its not the first group, add an additional 0.5 of itself to its total height as it is offset slight from the center
        if (groupIndex > 0)
            offset += cGroup.ItemHeight * 0.5f;
        
        // Cleared when an item should wrap but its index is out of range; restrictWithinPanel is
        // then turned on, so the view stops at the content's end.
        bool shouldScroll = true;

        // A full pool span. Example: ItemHeight 100 and pool 6 give extents 300, so an item more
        // than 300 from the centre jumps 600 to the other end.
        float distToJump = extents * 2;
        
        //for each item in the group
        if (mHorizontal)
        {
            for (int b = 0, bmax = cGroup.Pool.Count; b < bmax; ++b)
            {
                Transform t = cGroup.Pool[b];
                // A missing pool entry ends the pass for this group and reports it as complete.
                if (t == null)
                    return true;

                //Get how far from the center
                float distFromCenter = t.localPosition.x - center.x;

                //if its has moved out of top bounds
                if(distFromCenter < -extents)
                {
                    //Move the item to bottom
                    Vector3 pos = t.localPosition;
                    pos.x += distToJump;
                    
                    // realIndex counts slots from the group's first item, on the x axis here.
                    int realIndex = Mathf.RoundToInt((pos.x + offset) / cGroup.ItemHeight);
                    // Accepted indices run from currentIndex to maxIndex; when currentIndex equals
                    // maxIndex, any index passes.
                    if (currentIndex == maxIndex || (currentIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        // Under wrapUntilComplete the refresh is queued, and WrapContent runs it
                        // after the last pass.
                        if (wrapUntilComplete)
                            cGroup.DelayUpdate(mScroll, t, b, realIndex);
                        else
                            cGroup.UpdateItem(mScroll, t, b, realIndex);

                        hasReachedEnd = false;
                    }
                    else if (cGroup.m_firstTime)
                    {
                        // On the group's first pass, an item that cannot wrap is still
                        // initialised, with its slot as real index.
                        cGroup.UpdateItem(mScroll, t, b, b);
                    }
                    else
                    {
                        shouldScroll = false;
                    }

                }
                else if(distFromCenter > extents)
                {
                    //Move the item to the top
                    Vector3 pos = t.localPosition;
                    pos.x -= distToJump;

                    int realIndex = Mathf.RoundToInt((pos.x + offset) / cGroup.ItemHeight);
                    if (currentIndex == maxIndex || (currentIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        if (wrapUntilComplete) cGroup.DelayUpdate(mScroll, t, b, realIndex);
                        else cGroup.UpdateItem(mScroll, t, b, realIndex);

                        hasReachedEnd = false;
                    }
                    else if (cGroup.m_firstTime)
                    {
                        cGroup.UpdateItem(mScroll, t, b, b);
                    }
                    else
                    {
                        shouldScroll = false;
                    }
                }
                else if (cGroup.m_firstTime)
                {
                    cGroup.UpdateItem(mScroll, t, b, b);
                }

            }
        }
        else
        {
            // Same steps as the horizontal branch, on the y axis.
            for (int b = 0, bmax = cGroup.Pool.Count; b < bmax; ++b)
            {
                Transform t = cGroup.Pool[b];
                if (t == null)
                    return true;

                //Get how far from the center
                float distFromCenter = t.localPosition.y - center.y;

                //if its has moved out of top bounds
                if (distFromCenter < -extents)
                {
                    //Move the item to bottom
                    Vector3 pos = t.localPosition;
                    pos.y += distToJump;

                    // With items where RegisterGroup put them, the second group's first item at
                    // -990 and an offset of 950 + 40 = 990 give index 0, and its next item at
                    // -1070 gives -1, counting down to -(TotalCount - 1).
                    int realIndex = Mathf.RoundToInt((pos.y + offset) / cGroup.ItemHeight);
                    if (currentIndex == maxIndex || (currentIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        if (wrapUntilComplete) cGroup.DelayUpdate(mScroll, t, b, realIndex);
                        else cGroup.UpdateItem(mScroll, t, b, realIndex);

                        hasReachedEnd = false;
                    }
                    else if (cGroup.m_firstTime)
                    {
                        cGroup.UpdateItem(mScroll, t, b, b);
                    }
                    else
                    {
                        shouldScroll = false;
                    }

                }
                else if (distFromCenter > extents)
                {
                    //Move the item to the top
                    Vector3 pos = t.localPosition;
                    pos.y -= distToJump;

                    int realIndex = Mathf.RoundToInt((pos.y + offset) / cGroup.ItemHeight);
                    if (currentIndex == maxIndex || (currentIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        if (wrapUntilComplete) cGroup.DelayUpdate(mScroll, t, b, realIndex);
                        else cGroup.UpdateItem(mScroll, t, b, realIndex);

                        hasReachedEnd = false;
                    }
                    else if (cGroup.m_firstTime)
                    {
                        cGroup.UpdateItem(mScroll, t, b, b);
                    }
                    else
                    {
                        shouldScroll = false;
                    }
                }
                else if (cGroup.m_firstTime)
                {
                    cGroup.UpdateItem(mScroll, t, b, b);
                }

            }
        }

        // Only passes that ask for it change the scroll view's restriction; OnScroll's passes
        // leave it as it is.
        if (updateScrollbars)
            mScroll.restrictWithinPanel = !shouldScroll;

        return hasReachedEnd;
    }


    /*
     * Updates all items in all groups as dictated by pool size
     */ 
    public void UpdateAllItems()
    {
        // Refreshes every pooled item of every group from its current position, using the same
        // offsets as WrapContent.
        int groupListIndex = 0;
        float groupOffset = 0;
        foreach (KeyValuePair<string, ContentGroup> groupEntry in m_contentGroups)
        {
            UpdateGroupItems(groupListIndex, groupEntry.Value, groupOffset);
            if (groupListIndex == 0)
            {
                if (groupEntry.Value.PoolSize == 1)
                {
                    groupOffset += (int)(groupEntry.Value.ItemHeight * 0.5f);
                }
                else
                {
                    groupOffset += (int)(groupEntry.Value.ItemHeight * 0.5f);
                    groupOffset += (groupEntry.Value.TotalCount - 1) * groupEntry.Value.ItemHeight;
                }
            }
            else
            {
                groupOffset += groupEntry.Value.TotalCount * groupEntry.Value.ItemHeight;
            }
            groupListIndex++;
        }
    }

    public void UpdateGroupItems(int groupIndex, ContentGroup cGroup, float offset)
    {
        //if its not the first group, add an addition 0.5 of itself to its total height as it is offset slight from the center
        if (groupIndex > 0)
            offset += cGroup.ItemHeight * 0.5f;

        // Unlike WrapContentGroup, a null entry here is skipped and the rest of the pool is still
        // refreshed.
        for (int b = 0, bmax = cGroup.Pool.Count; b < bmax; ++b)
        {
            Transform t = cGroup.Pool[b];
            if (t == null)
                continue;            

            Vector3 pos = t.localPosition;
            int realIndex = 0;
            if (mHorizontal)
            {
                realIndex = Mathf.RoundToInt((pos.x + offset) / cGroup.ItemHeight);
            }
            else
            {
                realIndex = Mathf.RoundToInt((pos.y + offset) / cGroup.ItemHeight);
            }
            
            cGroup.UpdateItem(mScroll, t, b, realIndex);
        }
    }

    /// <summary>
    /// Want to recenter?
    /// </summary>
    private bool NeedRecenter(out Vector3[] corners)
    {
        // Returns false as soon as any child lies within half the children's total span of the
        // panel centre, measured on y. It returns true only when all children are beyond that
        // distance, including when there are none. Example: itemSize 100 and 6 children give a
        // threshold of 300.
        float threshold = itemSize * mChildren.Count * 0.5f;
        
        //Find the corners of the panel in local coordinates to make life easier
        corners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        if (mChildren.Count <= 1) center = Vector3.Lerp(corners[0], corners[2], 0.75f);
        
        // Are going beyond the threshold? Time to recenter.
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            float d = t.localPosition.y - center.y;
            if (d < -threshold) continue;
            if (d > threshold) continue;
            return false;
        }
        return true;
    }

    private void Recenter(Vector3[] corners = null)
    {
        if (corners == null)
        {
            //Find the corners of the panel in local coordinates to make life easier
            corners = mPanel.worldCorners;
            for (int i = 0; i < 4; i++)
            {
                Vector3 v = corners[i];
                v = mTrans.InverseTransformPoint(v);
                corners[i] = v;
            }
        }

        //Offset remainder
        float remainder = corners[2].y / itemSize;
        remainder -= (int)remainder;

        corners[2].y -= remainder * itemSize;
        corners[2].y = Mathf.Round(corners[2].y);

        // Mathf.Sign returns 1 for zero, so with minIndex 0 the children run toward positive y
        // from that corner, and with a negative minIndex they run downward.
        float last = corners[2].y + itemSize * (mChildren.Count - 1) * Mathf.Sign(minIndex);
        int lastIndex = Mathf.RoundToInt(last / itemSize);
        // If the last child would fall outside the index range, the whole run moves back by one
        // item.
        if (lastIndex < minIndex || lastIndex > maxIndex)
        {
            corners[2].y += (itemSize) * -Mathf.Sign(minIndex);
        }

        bool allWithinRange = true;
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            Vector3 pos = t.localPosition;
            // Only y is set; in horizontal mode positions keep their values but are still
            // rewritten and checked by y.
            if(mHorizontal)
            {          
            }
            else
            {
                pos.y = corners[2].y + (itemSize) * i * Mathf.Sign(minIndex);
            }
            t.localPosition = pos;
            int realIndex = Mathf.RoundToInt(pos.y / itemSize);
            if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
            {
                UpdateItem(t, i);
            }
            else
            {
                allWithinRange = false;
            }
        }
        // The scroll view is held within the panel whenever some child falls outside the range.
        mScroll.restrictWithinPanel = !allWithinRange;
    }

    void OnValidate()
    {
        // Runs when inspector values change; both checks raise maxIndex to minIndex when it is
        // lower.
        if (maxIndex < minIndex) maxIndex = minIndex;
        if (minIndex > maxIndex) maxIndex = minIndex;
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        // realIndex is the position along the movement axis in itemSize steps. Example: itemSize
        // 100 and y -300 give -3. A warning is logged on every call.
        int realIndex = mScroll.movement == UIScrollView.Movement.Vertical ? Mathf.RoundToInt(item.localPosition.y / itemSize) : Mathf.RoundToInt(item.localPosition.x / itemSize);
        Debug.LogWarning("UpdateItem() index: " + index + " realIndex: " + realIndex);
        if (onInitializeItem != null) onInitializeItem(item.gameObject, index, realIndex);
    }
}
