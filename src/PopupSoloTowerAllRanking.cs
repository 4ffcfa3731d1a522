/*
 * Shows a popup of ranking tiers with the player's monster icon: it fetches ranking data from the
 * server, then animates the icon along per-tier Bezier paths while scrolling the view toward the
 * player's tier. Initialize hides the scroll view, shows a spinner and starts the request.
 * FetchSuccess reads the result from masterDataManager, fills the tier labels through
 * InitRankingInfo and, after a delay coroutine, switches Update into its ANIMATION state. Update
 * advances an eased value whose integer part is the tier and whose fraction is the point on that
 * tier's path. When the animation ends it places the neighbouring tier icons and turns scrolling
 * and outside-touch closing back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class PopupSoloTowerAllRanking : UIWindow
{
  /// <summary>
  /// Drives Update: NONE does nothing, ANIMATION steps the icon and scroll each frame, and
  /// ANIMATION_END finishes in one frame and returns to NONE.
  /// </summary>
  private PopupSoloTowerAllRanking.ANIMATION_STATE m_animationState;
  /// <summary>
  /// Player's tier as an index into hierarchyInfoList and GO_Path, counted from the opposite end to
  /// rangeId: with 8 tiers, rangeId 7 gives 0 and rangeId 0 gives 7.
  /// </summary>
  private int m_myHierarchy;
  /// <summary>
  /// Fraction of the way along the player's tier path, taken from the points between that tier's
  /// limitPt and nextPt; fixed at 0.5 for tier 0.
  /// </summary>
  private float m_myPos;
  /// <summary>
  /// Animated value in tier units, running from 0.5 to m_myHierarchy + m_myPos; its integer part
  /// picks the path and its fraction the point on it.
  /// </summary>
  private float m_animFrom;
  private float m_animTo;
  /// <summary>
  /// Seconds since ANIMATION began, passed as t to ease; it is compared with m_animationTime to end
  /// the animation.
  /// </summary>
  private float m_animDeltaTime;
  private float m_scrollFrom;
  private float m_scrollTo;
  /// <summary>
  /// Wrapper collider height minus panel height, the farthest the content can scroll; m_scrollTo is
  /// a share of it.
  /// </summary>
  private float m_maxScroll;

  [SerializeField]
  private GameObject[] GO_Path;
  [SerializeField]
  private GameObject[] GO_IconPos;
  [SerializeField]
  private GameObject GO_Icon;
  [SerializeField]
  private GameObject GO_ScrollView;
  [SerializeField]
  private BoxCollider m_ScrollCollider;
  [SerializeField]
  private float m_animationStartInterval = 1f;
  [SerializeField]
  private float m_animationTime = 2f;
  [SerializeField]
  private PopupSoloTowerAllRanking.EASING_TYPE m_easingType = PopupSoloTowerAllRanking.EASING_TYPE.CUBIC;
  [SerializeField]
  private PopupSoloTowerAllRanking.EASING_MODE m_easingMode = PopupSoloTowerAllRanking.EASING_MODE.EASE_IN_OUT;
  [SerializeField]
  private GameObject GO_LIMIT_PERCENT;
  [SerializeField]
  private GameObject GO_REWARD_NUM;
  [SerializeField]
  private GameObject GO_HIERARCHY_NAME;
  [SerializeField]
  private GameObject GO_OWN_ICON;
  [SerializeField]
  private GameObject GO_UPPER_ICON;
  [SerializeField]
  private GameObject GO_LOWER_ICON;
  [SerializeField]
  private UILabel T_EVENT_PERIOD;
  [SerializeField]
  private UILabel T_TITLE;
  [SerializeField]
  private GameObject GO_TRIANGLE;
  [SerializeField]
  private GameObject GO_SCROLL_WRAPPER;
  private UIScrollView m_scrollView;
  private RankingHierarchyInfo m_rankingInfo;
  private const int MAX_FLOOR = 8;

  public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
  {
    base.Initialize(data, cb);
    // Must run before the next steps, which use m_scrollView.
    this.SetScrollViewSystem();
    UIManager.ShowOverlay("Spinner", (Dictionary<string, object>) null, (Action<Dictionary<string, object>>) null);
    // The scroll view and its collider stay off until the data arrives; they come back in
    // FetchSuccess and in ANIMATION_END or the invalid-data branch.
    this.m_scrollView.gameObject.SetActive(false);
    ((Collider) this.m_ScrollCollider).enabled = false;
    this.RequestRanking();
    this.m_animationState = PopupSoloTowerAllRanking.ANIMATION_STATE.NONE;
    this.T_EVENT_PERIOD.text = string.Empty;
    this.GO_UPPER_ICON.SetActive(false);
    this.GO_LOWER_ICON.SetActive(false);
    // Puts the icon at the middle of the first path, matching m_animFrom of 0.5, so the animation
    // starts where the icon already sits.
    this._SetIconPos(0, 0.5f);
    UITexture monsterIcon = this.GO_Icon.transform.FindChild("position").FindChild("MonsterIcon").GetComponent<UITexture>();
    userMonsterData userMonster = MonsterManager.GetLeaderUserMonster();
    MonsterManager.SetMonsterIconTexture(masterDataManager.Instance.userDataInfo.LeaderMonster.MonsterId, monsterIcon, 0);
    MonsterManager.SetMonsterBorderTexture(userMonster.Attribute, this.GO_Icon.transform.FindChild("position").GetComponent<UISprite>(), (UISprite) null, false);
    // Outside-touch closing stays off while loading and animating.
    this.CloseOnOutsideTouch = false;
  }

  public void Update()
  {
    switch (this.m_animationState)
    {
      case PopupSoloTowerAllRanking.ANIMATION_STATE.NONE:
        break;
      case PopupSoloTowerAllRanking.ANIMATION_STATE.ANIMATION:
        this.m_animDeltaTime += Time.deltaTime;
        // Eased tier value for this frame.
        float num1 = this.ease(this.m_animDeltaTime, this.m_animFrom, this.m_animTo - this.m_animFrom, this.m_animationTime);
        float num2 = this.ease(this.m_animDeltaTime, this.m_scrollFrom, this.m_scrollTo - this.m_scrollFrom, this.m_animationTime);
        // MoveRelative takes an offset, so only the change in eased scroll since the previous
        // frame is applied, found by easing again at the previous time.
        float num3 = num2 - this.ease(this.m_animDeltaTime - Time.deltaTime, this.m_scrollFrom, this.m_scrollTo - this.m_scrollFrom, this.m_animationTime);
        // The animation stops once the time runs out; the ease is not clamped past d, so the value
        // can also go beyond m_animTo.
        if ((double) this.m_animDeltaTime > (double) this.m_animationTime || (double) num1 > (double) this.m_animTo)
        {
          if ((double) this.m_animDeltaTime > (double) this.m_animationTime)
          {
            float num4 = this.ease(this.m_animationTime, this.m_scrollFrom, this.m_scrollTo - this.m_scrollFrom, this.m_animationTime);
            // Remaining scroll from the last frame's position to the exact value at
            // m_animationTime, so the summed moves equal m_scrollTo minus m_scrollFrom.
            float num5 = num4 - this.ease(this.m_animDeltaTime - Time.deltaTime, this.m_scrollFrom, this.m_scrollTo - this.m_scrollFrom, this.m_animationTime);
            if ((Object) this.m_scrollView != (Object) null)
              this.m_scrollView.MoveRelative(new Vector3(0.0f, -1f * num5, 0.0f));
            // The break skips the general move below, so this final step is applied only once.
            this.m_animationState = PopupSoloTowerAllRanking.ANIMATION_STATE.ANIMATION_END;
            break;
          }
        }
        else
        {
          // Example: 2.3 places the icon at 30% along the third path.
          int hierarchy = (int) num1;
          this._SetIconPos(hierarchy, num1 - (float) hierarchy);
        }
        // When the value passes m_animTo before time runs out, the icon stays put but the scroll
        // still moves.
        if ((Object) this.m_scrollView != (Object) null)
        {
          this.m_scrollView.MoveRelative(new Vector3(0.0f, -1f * num3, 0.0f));
          break;
        }
        break;
      case PopupSoloTowerAllRanking.ANIMATION_STATE.ANIMATION_END:
        // Snaps the icon to its exact final place, since the last eased frame may fall short of
        // it.
        this._SetIconPos(this.m_myHierarchy, this.m_myPos);
        this.SetMonsterIcons();
        ((Collider) this.m_ScrollCollider).enabled = true;
        this.CloseOnOutsideTouch = true;
        this.m_animationState = PopupSoloTowerAllRanking.ANIMATION_STATE.NONE;
        break;
    }
  }

  private void _SetIconPos(int _hierarchy, float _rate)
  {
    // The bounds check runs only when this flag is set; otherwise GO_Path is indexed directly.
    if (masterDataManager.Instance.isTryFixSoloTowerIconPos)
    {
      if (this.GO_Path.Length <= _hierarchy)
      {
        Debug.LogWarning((object) ("<color=red>_hierarchy over " + (object) _hierarchy + "</color>"));
        return;
      }
      if (_hierarchy < 0)
      {
        Debug.LogWarning((object) ("<color=red>_hierarchy under " + (object) _hierarchy + "</color>"));
        return;
      }
    }
    Vector3 currentPosition = this.GO_Path[_hierarchy].transform.GetComponent<BezierHandleObject>().GetCurrentPosition(_rate, 1f);
    Util.SetX(this.GO_Icon.transform, currentPosition.x);
    Util.SetY(this.GO_Icon.transform, currentPosition.y);
    // The triangle follows the icon vertically only.
    Util.SetY(this.GO_TRIANGLE.transform, currentPosition.y);
  }

  private void SetMonsterIcons()
  {
    bool flag1 = false;
    bool flag2 = false;
    // Decides which neighbours to show: tier 0 shows only the tier above, and only if that tier's
    // limitPt is positive; the last tier shows only the tier below; every other tier shows both.
    // Tier 0 reads entry 1, so the list needs at least two tiers here.
    if (this.m_myHierarchy == 0)
    {
      if (this.m_rankingInfo.hierarchyInfoList[1].limitPt > 0)
        flag1 = true;
    }
    else if (this.m_myHierarchy == this.m_rankingInfo.hierarchyInfoList.Count - 1)
      flag2 = true;
    else
      flag1 = flag2 = true;
    if (flag1)
    {
      Util.SetLocalX(this.GO_UPPER_ICON.transform, this.GO_IconPos[this.m_myHierarchy + 1].transform.localPosition.x);
      Util.SetLocalY(this.GO_UPPER_ICON.transform, this.GO_IconPos[this.m_myHierarchy + 1].transform.localPosition.y);
      // Picks the balloon on the side facing inward: an icon at local x of 50 or less gets
      // balloon_R, otherwise balloon_L.
      GameObject gameObject = (double) this.GO_UPPER_ICON.transform.localPosition.x <= 50.0 ? this.GO_UPPER_ICON.transform.FindChild("position").FindChild("balloon_R").gameObject : this.GO_UPPER_ICON.transform.FindChild("position").FindChild("balloon_L").gameObject;
      // The tier above shows its limitPt, the points needed to enter it; "#,##0" turns 12345 into
      // "12,345".
      gameObject.transform.FindChild("value").GetComponent<UILabel>().text = this.m_rankingInfo.hierarchyInfoList[this.m_myHierarchy + 1].limitPt.ToString("#,##0");
      MonsterManager.SetMonsterIconTexture(this.m_rankingInfo.hierarchyInfoList[this.m_myHierarchy + 1].monsterId, this.GO_UPPER_ICON.transform.FindChild("position").FindChild("MonsterIcon").GetComponent<UITexture>(), 0);
      this.GO_UPPER_ICON.SetActive(flag1);
      gameObject.SetActive(true);
    }
    if (flag2)
    {
      Util.SetLocalX(this.GO_LOWER_ICON.transform, this.GO_IconPos[this.m_myHierarchy - 1].transform.localPosition.x);
      Util.SetLocalY(this.GO_LOWER_ICON.transform, this.GO_IconPos[this.m_myHierarchy - 1].transform.localPosition.y);
      GameObject gameObject = (double) this.GO_LOWER_ICON.transform.localPosition.x <= 50.0 ? this.GO_LOWER_ICON.transform.FindChild("position").FindChild("balloon_R").gameObject : this.GO_LOWER_ICON.transform.FindChild("position").FindChild("balloon_L").gameObject;
      // The tier below shows its nextPt rather than its limitPt.
      gameObject.transform.FindChild("value").GetComponent<UILabel>().text = this.m_rankingInfo.hierarchyInfoList[this.m_myHierarchy - 1].nextPt.ToString("#,##0");
      MonsterManager.SetMonsterIconTexture(this.m_rankingInfo.hierarchyInfoList[this.m_myHierarchy - 1].monsterId, this.GO_LOWER_ICON.transform.FindChild("position").FindChild("MonsterIcon").GetComponent<UITexture>(), 0);
      this.GO_LOWER_ICON.SetActive(flag2);
      gameObject.SetActive(true);
    }
    // The player's own balloon shows their points and the name of their tier.
    GameObject gameObject1 = (double) this.GO_Icon.transform.localPosition.x <= 50.0 ? this.GO_Icon.transform.FindChild("position").FindChild("balloon_R").gameObject : this.GO_Icon.transform.FindChild("position").FindChild("balloon_L").gameObject;
    gameObject1.transform.FindChild("value").GetComponent<UILabel>().text = this.m_rankingInfo.point.ToString("#,##0");
    gameObject1.transform.FindChild("rank").GetComponent<UILabel>().text = this.m_rankingInfo.hierarchyInfoList[this.m_myHierarchy].name;
    gameObject1.SetActive(true);
  }

  private void InitRankingInfo(RankingHierarchyInfo _info)
  {
    // A null info leaves every label and animation field unset.
    if (_info == null)
      return;
    this.T_TITLE.text = _info.message;
    string format = UIManager.LocalizeKey("SCHEDULE_ITEM_OPEN", "{0}まで");
    if ((Object) this.T_EVENT_PERIOD != (Object) null)
      this.T_EVENT_PERIOD.text = string.Format(format, (object) CalcTimeString.GetTimeStringForEventEnd(this.m_rankingInfo.endTime));
    // Example: 8 tiers and rangeId 5 give tier 2.
    this.m_myHierarchy = _info.hierarchyInfoList.Count - _info.rangeId - 1;
    if (this.m_myHierarchy == 0)
    {
      this.m_myPos = 0.5f;
    }
    else
    {
      int limitPt = _info.hierarchyInfoList[this.m_myHierarchy].limitPt;
      int nextPt = _info.hierarchyInfoList[this.m_myHierarchy].nextPt;
      int point = _info.point;
      // Example: limitPt 1000, nextPt 3000 and 2000 points give 0.5; equal bounds give 1 instead
      // of dividing by zero.
      this.m_myPos = nextPt - limitPt != 0 ? (float) (point - limitPt) / (float) (nextPt - limitPt) : 1f;
    }
    for (int index = 0; index < _info.hierarchyInfoList.Count; ++index)
    {
      int num = _info.hierarchyInfoList[index].lower;
      int prizeNum = _info.hierarchyInfoList[index].prizeNum;
      string name = _info.hierarchyInfoList[index].name;
      ((Component) this.GO_HIERARCHY_NAME.transform.FindChild("text_" + index.ToString("D2"))).GetComponent<UILabel>().text = name;
      ((Component) this.GO_REWARD_NUM.transform.FindChild("text_" + index.ToString("D2"))).GetComponent<UILabel>().text = prizeNum.ToString("#,##0");
      // Tier 0 has no percent label, so its lower value is not shown.
      if (index > 0)
        ((Component) this.GO_LIMIT_PERCENT.transform.FindChild("text_" + index.ToString("D2"))).GetComponent<UILabel>().text = num + "%";
    }
    this.m_animFrom = 0.5f;
    this.m_animTo = (float) this.m_myHierarchy + this.m_myPos;
    this.m_scrollFrom = 0.0f;
    this.m_maxScroll = ((Component) this.GO_SCROLL_WRAPPER.transform).GetComponent<BoxCollider>().size.y - this.m_scrollView.panel.height;
    // Example: m_maxScroll 600, tier 3 of 7 tiers gives 600 × 3 / 6 = 300.
    this.m_scrollTo = this.m_maxScroll * (float) this.m_myHierarchy / (float) (_info.hierarchyInfoList.Count - 1);
  }

  private void SetScrollViewSystem()
  {
    this.m_scrollView = ((Component) this.GO_ScrollView.transform).GetComponent<UIScrollView>();
    if (!((Object) this.m_scrollView != (Object) null))
      return;
    this.SetPanelDepthByParent(this.m_scrollView.panel, 1);
  }

  private void RequestRanking()
  {
    APIAccessParameter accessParam = new APIAccessParameter();
    // The success and failure handlers are passed by method name, so renaming FetchSuccess or
    // FetchFail requires changing these strings.
    APIAgent.Instance.Access(APIAccessId.ID.API_RANKING_RATE_LIST, this, "FetchSuccess", "FetchFail", accessParam, false);
  }

  private void FetchSuccess()
  {
    this.m_rankingInfo = masterDataManager.Instance.rankingHierarchyInfo;
    UIManager.CloseOverlay("Spinner");
    if (this.m_rankingInfo == null)
    {
      // With no data the popup closes; Hide also closes the spinner.
      this.Hide();
    }
    else
    {
      if (this.m_rankingInfo.IsValid())
      {
        this.m_scrollView.gameObject.SetActive(true);
        this.InitRankingInfo(this.m_rankingInfo);
        // Tier 0 needs no animation because the icon already sits at 0.5, so ANIMATION_END runs on
        // the next Update.
        if (this.m_myHierarchy > 0)
          this.StartCoroutine(this.StartAnimation());
        else
          this.m_animationState = PopupSoloTowerAllRanking.ANIMATION_STATE.ANIMATION_END;
      }
      else
      {
        // For invalid data the scroll view stays hidden, no animation runs and the state stays
        // NONE, but the popup can still be closed.
        this.m_myHierarchy = 0;
        this.m_myPos = 0.0f;
        this.CloseOnOutsideTouch = true;
        ((Collider) this.m_ScrollCollider).enabled = true;
      }
      this.ShowScreenShotOverlay();
    }
  }

  private IEnumerator StartAnimation()
  {
    // Waits on the MonoBehaviour coroutine scheduler; Update does nothing until the state changes.
    yield return new WaitForSeconds(this.m_animationStartInterval);
    this.m_animationState = PopupSoloTowerAllRanking.ANIMATION_STATE.ANIMATION;
  }

  public override void Hide()
  {
    base.Hide();
    // Closing the spinner here covers the failure and null-data paths.
    UIManager.CloseOverlay("Spinner");
  }

  private void FetchFail()
  {
    this.Hide();
  }

  /// <summary>
  /// Takes the elapsed time t, start value b, total change c and duration d; from t = 0 to t = d
  /// the result goes from b to b + c. The first half accelerates and the second decelerates.
  /// Example, cubic with t 1, d 2, b 0.5, c 3: t becomes 1, is not below 1, shifts to -1, and gives
  /// 1.5 × 1 + 0.5 = 2.0, the midpoint.
  /// </summary>
  private float ease_in_out(float t, float b, float c, float d)
  {
    switch (this.m_easingType)
    {
      case PopupSoloTowerAllRanking.EASING_TYPE.QUADRATIC:
        t /= d / 2f;
        if ((double) t < 1.0)
          return (float) ((double) c / 2.0 * (double) t * (double) t + (double) b);
        --t;
        return (float) ((double) -c / 2.0 * ((double) t * ((double) t - 2.0) - 1.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.CUBIC:
        t /= d / 2f;
        if ((double) t < 1.0)
          return (float) ((double) c / 2.0 * (double) t * (double) t * (double) t + (double) b);
        t -= 2f;
        return (float) ((double) c / 2.0 * ((double) t * (double) t * (double) t + 2.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.QUARTIC:
        t /= d / 2f;
        if ((double) t < 1.0)
          return (float) ((double) c / 2.0 * (double) t * (double) t * (double) t * (double) t + (double) b);
        t -= 2f;
        return (float) ((double) -c / 2.0 * ((double) t * (double) t * (double) t * (double) t - 2.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.QUINITIC:
        t /= d / 2f;
        if ((double) t < 1.0)
          return (float) ((double) c / 2.0 * (double) t * (double) t * (double) t * (double) t * (double) t + (double) b);
        t -= 2f;
        return (float) ((double) c / 2.0 * ((double) t * (double) t * (double) t * (double) t * (double) t + 2.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.SINUSOIDAL:
        // The sinusoidal curve needs no half split: the cosine goes from 1 to -1 over d.
        return (float) ((double) -c / 2.0 * ((double) Mathf.Cos((float) Math.PI * t / d) - 1.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.CIRCULR:
        t /= d / 2f;
        if ((double) t < 1.0)
          return (float) ((double) -c / 2.0 * ((double) Mathf.Sqrt(1f - t * t) - 1.0) + (double) b);
        t -= 2f;
        return (float) ((double) c / 2.0 * ((double) Mathf.Sqrt(1f - t * t) + 1.0) + (double) b);
      default:
        // Any other type uses the sinusoidal formula.
        return (float) ((double) -c / 2.0 * ((double) Mathf.Cos((float) Math.PI * t / d) - 1.0) + (double) b);
    }
  }

  /// <summary>
  /// Same parameters as ease_in_out, but it decelerates over the whole duration.
  /// </summary>
  private float ease_out(float t, float b, float c, float d)
  {
    switch (this.m_easingType)
    {
      case PopupSoloTowerAllRanking.EASING_TYPE.QUADRATIC:
        t /= d;
        return (float) ((double) -c * (double) t * ((double) t - 2.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.CUBIC:
        t = t / d - 1f;
        return (float) ((double) c * ((double) t * (double) t * (double) t + 1.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.QUARTIC:
        t = t / d - 1f;
        return (float) ((double) -c * ((double) t * (double) t * (double) t * (double) t - 1.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.QUINITIC:
        t = t / d - 1f;
        return (float) ((double) c * ((double) t * (double) t * (double) t * (double) t * (double) t + 1.0) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.SINUSOIDAL:
        // t/d is scaled to a quarter turn (π/2), so the sine rises from 0 to 1.
        return (float) ((double) c * (double) Mathf.Sin(t / d * 1.570796f) + (double) b);
      case PopupSoloTowerAllRanking.EASING_TYPE.CIRCULR:
        t = t / d - 1f;
        return (float) ((double) c * (double) Mathf.Sqrt(1f - t * t) + (double) b);
      default:
        // Any other type uses the quartic formula.
        t = t / d - 1f;
        return (float) ((double) -c * ((double) t * (double) t * (double) t * (double) t - 1.0) + (double) b);
    }
  }

  private float ease(float t, float b, float c, float d)
  {
    // Every mode other than EASE_IN_OUT falls back to ease_out.
    if (this.m_easingMode == PopupSoloTowerAllRanking.EASING_MODE.EASE_OUT)
      return this.ease_out(t, b, c, d);
    if (this.m_easingMode == PopupSoloTowerAllRanking.EASING_MODE.EASE_IN_OUT)
      return this.ease_in_out(t, b, c, d);
    return this.ease_out(t, b, c, d);
  }

  private void ShowScreenShotOverlay()
  {
    // The screenshot overlay appears only when the master data enables it; OnFinal destroys it.
    if (!masterDataManager.Instance.UseScreenShot)
      return;
    UIManager.ShowOverlay("ScreenShotOverlay", (Dictionary<string, object>) null, (Action<Dictionary<string, object>>) null);
  }

  public override void OnFinal()
  {
    base.OnFinal();
    // Destroys the overlay that ShowScreenShotOverlay may have opened, so it does not outlive the
    // popup.
    UIManager.Internal.DestroyOverlay("ScreenShotOverlay");
  }

  private enum ANIMATION_STATE
  {
    /// <summary>
    /// Idle: Update does nothing.
    /// </summary>
    NONE,
    ANIMATION,
    /// <summary>
    /// Lasts one Update frame, which places the final icons and restores input.
    /// </summary>
    ANIMATION_END,
  }

  private enum EASING_MODE
  {
    EASE_OUT,
    EASE_IN_OUT,
  }

  private enum EASING_TYPE
  {
    /// <summary>
    /// Chooses the curve inside ease_in_out and ease_out; names are used as they stand.
    /// </summary>
    QUADRATIC,
    CUBIC,
    QUARTIC,
    QUINITIC,
    SINUSOIDAL,
    CIRCULR,
  }
}
