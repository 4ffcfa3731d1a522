/*
 * Shows a monster's rebirth requirements as pages on a horizontally scrolling wrap list, beside
 * the evolved monster's details, a boss challenge button and hint text. Initialize sets up the
 * window chrome, backgrounds, text colours, sounds and a perspective camera, then a coroutine may
 * refresh the event schedule, builds the UI from the userMonster entry in the passed data, and
 * either jumps straight to the challenge or shows a how-to or tutorial before playing the screen
 * animation. Each LateUpdate mirrors the main scroll onto the background scroll, plays a page-flip
 * sound, and snaps the scroll to a whole page after a drag. OnClick_PaperTouch uses the same
 * target and flag fields to glide one page, and OnFinal undoes the camera and sound setup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenRebirthTop : UIScreen
{
	/// <summary>
	/// Horizontal momentum below this magnitude counts as stopped, and page snapping then drives
	/// the scroll at just under this speed.
	/// </summary>
	[SerializeField] float m_minimumSpeed = 0.005f;
	/// <summary>
	/// Duration in seconds of a tap-driven page glide: progress is elapsed time divided by this
	/// value.
	/// </summary>
	[SerializeField] float m_touchShiftSpeed = 3.5f;

	[SerializeField] UITexture m_mainMonsterTexture;
	[SerializeField] Transform m_mainMonsterIconLocator;
	[SerializeField] UILabel m_mainMonsterName;
	[SerializeField] UILabel m_mainMonsterCompletionRate;
	[SerializeField] UILabel m_mainMonsterSkillName;
	[SerializeField] GameObject m_mainMonsterSkillBonusSign;
	[SerializeField] UILabel m_mainMonsterSkillDesc;
	[SerializeField] UILabel m_mainMonsterAbilityName;
	[SerializeField] UILabel m_mainMonsterAbilityDesc;
	[SerializeField] GameObject m_bossChallengeButton;
	[SerializeField] GameObject m_bossChallengeButtonChains;
	[SerializeField] UILabel[] m_bossChallengeButtonLabels;

	[SerializeField] UIWrapContent m_wrapContents;
	[SerializeField] UIWrapContent m_wrapContentsBack;
	[SerializeField] GameObject m_listPartPrefab;
	[SerializeField] GameObject m_listPartBackgroundPrefab;
	[SerializeField] GameObject m_arrowHolder;
	[SerializeField] Transform m_mainScrollTransform;
	[SerializeField] UIScrollView m_mainScrollView;
	[SerializeField] UIScrollView m_backgroundScrollView;
	[SerializeField] GameObject m_rock;
	
	[SerializeField] UITexture[] m_background;

	[SerializeField, Header("hint")] GameObject m_rebirthHintObjWithBtn = default;
	[SerializeField] GameObject m_rebirthHintObjWithoutBtn = default;
	[SerializeField] UILabel m_rebirthHintLabel = default;
	[SerializeField] UILabel m_rebirthHintLabelNoBtn = default;

	[SerializeField] List<GameObject> m_initOffObjs = default;

	/// <summary>
	/// Stays null until SetupRequirementParts creates parts; LateUpdate skips all paging and
	/// snapping while it is null.
	/// </summary>
	private ListPartRebirthTop[] m_listParts;
	private float m_moveDirection = 1.0f;
	/// <summary>
	/// Replaced in SetupRequirementParts by the smallest multiple of the requirement count that is
	/// at least 5.
	/// </summary>
	private int m_numberOfParts = 5;
	private userMonsterData m_userMonster;
	private monsterMasterData m_masterMonster;
	private monsterMasterData m_masterEvolvedMonster;
	private UserMonster.REBIRTH_STATE m_rebirthState;
	private RebirthModel m_rebirthModel;
	/// <summary>
	/// The first LateUpdate only records the page index, so no flip sound plays on the opening
	/// frame.
	/// </summary>
	private bool m_firstUpdate = true;

	public static readonly int MIN_RARITY = 4;
	/// <summary>
	/// Set on every frame of a drag and cleared once the scroll rests on a page boundary.
	/// </summary>
	private bool m_positionAdjustmentNeeded = false;
	/// <summary>
	/// True when the snap target still has to be computed after the drag ends; it is computed once,
	/// then reused while the scroll creeps toward it.
	/// </summary>
	private bool m_needTargetPosition = false;
	/// <summary>
	/// True while a tap-driven SmoothStep glide runs instead of the momentum-based snap.
	/// </summary>
	private bool m_lerpPosition = false;
	/// <summary>
	/// First holds a page count, then is multiplied by itemSize into a scroll-local x position.
	/// </summary>
	private float m_targetPosition = 0.0f;
	/// <summary>
	/// Whole-page index and side (minus the sign of the scroll x) from the last LateUpdate, read by
	/// the tap handler to pick the neighbouring page.
	/// </summary>
	private int m_lastIndex = 0;
	private int m_lastSide = 0;
	/// <summary>
	/// Page index where the flip sound last played; the first LateUpdate overwrites the initial
	/// value.
	/// </summary>
	private int m_lastSEIndex = -99;
	/// <summary>
	/// One reusable vector that holds either a target position or a momentum value, depending on
	/// the step.
	/// </summary>
	private Vector3 m_workingVelocity = Vector3.zero;
	/// <summary>
	/// Filled by LoadColors and handed out by GetColors; if parsing throws, the entries after the
	/// failing one keep their default value.
	/// </summary>
	private UnityEngine.Color32[] m_textColors;
	/// <summary>
	/// Set when any requirement part has NeedType 4; it is passed on to the confirm popup.
	/// </summary>
	private bool m_isRebirthItemUse = false;
	/// <summary>
	/// Scroll x and Time.time at the start of the current tap glide; both stay -1 until the first
	/// tap.
	/// </summary>
	private float m_shiftLastPosition = -1.0f;
	private float m_shiftTimeStamp = -1.0f;
	/// <summary>
	/// Polled by InitializeAter while the schedule request is pending; ScheduleApiEnd sets it.
	/// </summary>
	bool apiEnd = false;
	
	
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);

		WindowIndicator indi = UIManager.ShowCommonWindow("WindowIndicator", null, null) as WindowIndicator;
		indi.footer.SwitchFooterTab(false);
		indi.footer.SwitchBackButton(true);
		indi.header.SwitchMembers(false);
		
		// Every background texture receives the same general texture.
		foreach(UITexture texture in m_background)
		{
			AssetManager.SetGeneralTexture("Single_Rebirth_Bg", texture);
		}

		LoadColors();

		// The rebirth-top sound effects are loaded here and unloaded again in OnFinal.
		GameSoundManager.Instance.loadAllSEofType(false, new GameSoundManager._SOUND_SE_TYPE[]{GameSoundManager._SOUND_SE_TYPE._SE_REBIRTH_TOP});


		// The UI camera switches to perspective for this screen; OnFinal switches it back to
		// orthographic.
		UIManager.Camera.orthographic = false;
		GameSoundManager.Instance.playBGM(GameSoundManager._SOUND_BGM._SOUND_BGM_REBIRTH_TOP);
		
		// The state stays LOADING until the coroutine has built the UI.
		m_state = UIState.LOADING;
		StartCoroutine(InitializeAter());
		
	}


	/// <summary>
	/// Registered as both the success and the failure callback, so the wait loop ends whichever way
	/// the request finishes.
	/// </summary>
	void ScheduleApiEnd()
	{
		apiEnd = true;
	}

	/// <summary>
	/// The order matters: schedule refresh, then BuildUI, then READY, then the auto-challenge
	/// shortcut, then the one-time help with its objects hidden, then the animation.
	/// </summary>
	IEnumerator InitializeAter()
	{

		//スケジュールを600秒間隔でリフレッシュ
		if(masterDataManager.Instance.worldQuestData.GetPastTimeFromSchedueGet() > 600)
		{
			// The flag is reset before the request so that an earlier completion cannot skip the
			// wait; the loop has no timeout.
			apiEnd = false;
			APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_SUCHEDULE_EVENT_INFO, this, "ScheduleApiEnd", "ScheduleApiEnd");
			while(!apiEnd)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// 画面構築
		BuildUI();
		
		// UI画面ステータス変更
		m_state = UIState.READY;

		Singleton<ChatManager>.Instance.ShowOverlayChat();

		// Only the key's presence counts, not its value. The per-monster opening flag is saved so
		// that later challenge taps go to the confirm popup. The early exit skips the hidden
		// objects, the help and the animation.
		if(m_data != null && m_data.ContainsKey("AutoOpenChallenge") && m_rebirthState == UserMonster.REBIRTH_STATE.CAN_BATTLE)
		{
			PlayerPrefs.SetInt("REBIRTH_OPENING_" + m_masterMonster.MonsterId, 1);
			PlayerPrefs.Save();
			OnClick_ChallengeBoss();
			yield break;
		}


		// These objects are hidden while any help may show and are re-enabled below even when no
		// help was shown.
		if(m_initOffObjs != null)
		{
			foreach(var i in m_initOffObjs)
			{
				i.SetActive(false);
			}
		}

		// A stored 0 (or no value) shows the web how-to, and 1 shows the three-slide tutorial.
		// Both then store 2, and any other value shows nothing.
		int viewStatus = PlayerPrefs.GetInt("REBIRTH_HOWTO_VIEWED");
		if(viewStatus == 0)
		{
			var howToEnd = false;

			ShowHowTo(() => 
				{
					PlayerPrefs.SetInt("REBIRTH_HOWTO_VIEWED", 2);
					PlayerPrefs.Save();
					howToEnd = true;
				});

			while(!howToEnd)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		else if(viewStatus == 1)
		{
			var subTutoEnd = false;
			// Each inner list holds the two strings for one slide and is passed unchanged to
			// UIUtil.OpenSlideHelp.
			var slideList = new List<List<string>>()
			{
				new List<string>(){"REBIRTH_TUTO_1", "Tutorial_Rebirth_Sub_001"},
				new List<string>(){"REBIRTH_TUTO_2", "Tutorial_Rebirth_Sub_002"},
				new List<string>(){"REBIRTH_TUTO_3", "Tutorial_Rebirth_Sub_003"},
			};

			UIUtil.OpenSlideHelp(slideList, 
				() => { 
					PlayerPrefs.SetInt("REBIRTH_HOWTO_VIEWED", 2);
					PlayerPrefs.Save();
					subTutoEnd = true;
				}, null);


			while(!subTutoEnd)
			{
				yield return new WaitForEndOfFrame();
			}



		}


		if(m_initOffObjs != null)
		{
			foreach(var i in m_initOffObjs)
			{
				i.SetActive(true);
			}
		}


		// The screen animation starts only after any help has closed.
		if(this.animation != null)
		{
			this.animation.Play();
		}


	}
	
    /// <summary>
    /// Returns the array itself, so a caller that changes an entry changes it for every other user.
    /// </summary>
    public Color32[] GetColors()
    {
        return m_textColors;
    }
    /// <summary>
    /// Parses a localized string of semicolon-separated RGBA byte groups, for example
    /// "35,115,175,175" into Color32(35,115,175,175). The fallback string has five groups and so
    /// yields five colours. A value above 255 or a missing component throws, and the error is only
    /// logged.
    /// </summary>
    private void LoadColors()
    {
        try
        {
            string str = UIManager.LocalizeKey("REBIRTH_PAPERTEXT_COLORS", "175,0,0,165;35,115,175,175;80,131,0,230;146,100,0,255;145,0,145,150").Trim();
            string[] strArray = str.Split(new char[] { ';' });
            this.m_textColors = new Color32[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                string[] strArray2 = strArray[i].Split(new char[] { ',' });
                this.m_textColors[i] = new Color32(byte.Parse(strArray2[0]), byte.Parse(strArray2[1]), byte.Parse(strArray2[2]), byte.Parse(strArray2[3]));
            }
        }
        catch (Exception exception)
        {
            Debug.LogError("Could not parse color data! " + exception.Message);
        }
    }
	
    /// <summary>
    /// The first block keeps the background scroll in step with the main scroll. The second block
    /// plays the flip sound and then either follows a tap glide or snaps to the nearest page once a
    /// drag is released.
    /// </summary>
    private void LateUpdate()
    {
        if ((this.m_mainScrollTransform != null) && (this.m_backgroundScrollView != null))
        {
            Vector3 localPosition = this.m_mainScrollTransform.localPosition;
            // The background x is the main x scaled by the ratio of the item sizes and negated.
            // For example, a main x of -300 with sizes 600 (main) and 300 (back) gives a
            // background x of 150.
            localPosition.x = -(localPosition.x * (((float) this.m_wrapContentsBack.itemSize) / ((float) this.m_wrapContents.itemSize)));
            this.m_backgroundScrollView.MoveToPosition(localPosition);
        }
        if (this.m_listParts != null)
        {
            // Fractional page position from the scroll x. For example, x = -900 with itemSize 600
            // gives num 1.5, page num2 1 and side num3 1.
            float num = Mathf.Abs(this.m_mainScrollTransform.localPosition.x) / ((float) this.m_wrapContents.itemSize);
            int num2 = (int) num;
            int num3 = (int) -Mathf.Sign(this.m_mainScrollTransform.localPosition.x);
            // The sound needs more than half a page of movement since the last sound and a change
            // of whole page or side. With the last index at 1, a position of 1.6 plays nothing,
            // while 2.1 plays the sound and stores 2.
            float num4 = Mathf.Abs((float) (num - this.m_lastSEIndex));
            if (this.m_firstUpdate)
            {
                this.m_lastSEIndex = num2;
            }
            if ((!this.m_firstUpdate && (num4 > 0.5f)) && ((num2 != this.m_lastSEIndex) || (num3 != this.m_lastSide)))
            {
                this.m_lastSEIndex = num2;
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_PAGE_FLIP, false, true, 3);
            }
            this.m_firstUpdate = false;
            this.m_lastIndex = num2;
            this.m_lastSide = num3;
            // While dragging, the else branch only raises the flags; snapping happens in the
            // frames after release.
            if (!this.m_mainScrollView.isDragging)
            {
                if (this.m_positionAdjustmentNeeded)
                {
                    float x = this.m_mainScrollView.currentMomentum.x;
                    // A tap glide ignores momentum and eases from the start x to the target over
                    // m_touchShiftSpeed seconds. For example, 1.75 s of a 3.5 s glide gives
                    // progress 0.5 on a SmoothStep curve.
                    if (this.m_lerpPosition)
                    {
                        float progress = Mathf.Clamp01((Time.time - this.m_shiftTimeStamp) / this.m_touchShiftSpeed);
                        float num6 = Mathf.SmoothStep(this.m_shiftLastPosition, this.m_targetPosition, progress);
                        this.m_workingVelocity.Set(num6, this.m_mainScrollTransform.localPosition.y, this.m_mainScrollTransform.localPosition.z);
                        this.m_mainScrollView.MoveToPosition(this.m_workingVelocity);
                        if (progress > 0.999999f)
                        {
                            this.m_lerpPosition = false;
                            this.m_positionAdjustmentNeeded = false;
                        }
                    }
                    else if (Mathf.Abs(x) < this.m_minimumSpeed)
                    {
                        if (this.m_needTargetPosition)
                        {
                            // Mathf.Sign returns 1 for zero, so a scroll with no momentum at all
                            // is treated as moving in the positive direction.
                            this.m_moveDirection = Mathf.Sign(x);
                            // num8 is how far into the current page the scroll sits, or the
                            // distance left to the page edge when moving positive; under 0.15 the
                            // direction flips. For example, at itemSize 600 and x = -650 the
                            // offset is 50 (0.083), so a negative direction flips to positive.
                            int num7 = ((int) Mathf.Abs(this.m_mainScrollTransform.localPosition.x)) % this.m_wrapContents.itemSize;
                            float num8 = ((float) num7) / ((float) this.m_wrapContents.itemSize);
                            if (this.m_moveDirection > 0f)
                            {
                                num8 = 1f - num8;
                            }
                            if (num8 < 0.15f)
                            {
                                this.m_moveDirection = -this.m_moveDirection;
                            }
                            // Truncation moves toward zero, so x = -650 gives -1. One page is then
                            // added in the move direction, except at page 0 on the matching side.
                            // For example, x = -650 moving positive keeps -1, so the target is
                            // -600.
                            this.m_targetPosition = (int) (this.m_mainScrollTransform.localPosition.x / ((float) this.m_wrapContents.itemSize));
                            if ((this.m_moveDirection < 0f) && (this.m_targetPosition < 0.001f))
                            {
                                if (!((num3 < 0) && (this.m_targetPosition > -0.001f)))
                                {
                                    this.m_targetPosition--;
                                }
                            }
                            else if ((this.m_moveDirection > 0f) && (this.m_targetPosition > -0.001f))
                            {
                                if (!((num3 > 0) && (this.m_targetPosition < 0.001f)))
                                {
                                    this.m_targetPosition++;
                                }
                            }
                            this.m_targetPosition *= this.m_wrapContents.itemSize;
                            this.m_needTargetPosition = false;
                            this.m_lerpPosition = false;
                        }
                        // The scroll has arrived once it reaches or passes the target in the move
                        // direction; it is then placed exactly on the target with momentum zeroed.
                        bool arrived = false;
                        if ((this.m_moveDirection > 0f) && (this.m_mainScrollTransform.localPosition.x >= this.m_targetPosition))
                        {
                            this.m_workingVelocity.Set(this.m_targetPosition, this.m_mainScrollTransform.localPosition.y, this.m_mainScrollTransform.localPosition.z);
                            this.m_mainScrollView.MoveToPosition(this.m_workingVelocity);
                            this.m_workingVelocity.Set(0f, 0f, 0f);
                            this.m_positionAdjustmentNeeded = false;
                            arrived = true;
                        }
                        else if ((this.m_moveDirection < 0f) && (this.m_mainScrollTransform.localPosition.x <= this.m_targetPosition))
                        {
                            this.m_workingVelocity.Set(this.m_targetPosition, this.m_mainScrollTransform.localPosition.y, this.m_mainScrollTransform.localPosition.z);
                            this.m_mainScrollView.MoveToPosition(this.m_workingVelocity);
                            this.m_workingVelocity.Set(0f, 0f, 0f);
                            this.m_positionAdjustmentNeeded = false;
                            arrived = true;
                        }
                        if (!arrived)
                        {
                            // When not yet arrived, momentum is held just under the minimum speed,
                            // so this branch runs again next frame and creeps toward the stored
                            // target without recomputing it.
                            this.m_workingVelocity.Set(((this.m_minimumSpeed * 0.99f) * this.m_moveDirection), 0f, 0f);
                        }
                        this.m_mainScrollView.currentMomentum = this.m_workingVelocity;
                    }
                }
            }
            else
            {
                // Any drag cancels a running glide and asks for a fresh snap target after release.
                this.m_positionAdjustmentNeeded = true;
                this.m_needTargetPosition = true;
                this.m_lerpPosition = false;
            }
        }
    }
    /// <summary>
    /// Taps are ignored while a snap or glide is running and when scrolling is disabled for three
    /// or fewer requirements. xPos beyond ±0.1 picks the direction, and anything inside that dead
    /// zone does nothing.
    /// </summary>
    public void OnClick_PaperTouch(GameObject gobj, float xPos)
    {
        if (!this.m_positionAdjustmentNeeded && this.m_mainScrollView.enabled)
        {
            // Turns the stored index and side back into a signed page. For example, lastIndex 2
            // with lastSide 1 gives page -2. xPos 0.3 then targets -3, which is -1800 at itemSize
            // 600.
            int num = (this.m_lastSide > 0) ? -1 : 1;
            if (xPos > 0.1f)
            {
                this.m_targetPosition = (this.m_lastIndex * num) - 1;
                this.m_moveDirection = -1f;
            }
            else
            {
                if (xPos >= -0.1f)
                {
                    return;
                }
                this.m_targetPosition = (this.m_lastIndex * num) + 1;
                this.m_moveDirection = 1f;
            }
            this.m_targetPosition *= this.m_wrapContents.itemSize;
            // Clearing the momentum stops the scroll view's own motion from fighting the glide.
            this.m_workingVelocity.Set(0f, 0f, 0f);
            this.m_mainScrollView.currentMomentum = this.m_workingVelocity;
            this.m_positionAdjustmentNeeded = true;
            this.m_lerpPosition = true;
            // The start position and time feed the SmoothStep in LateUpdate.
            this.m_shiftLastPosition = this.m_mainScrollTransform.localPosition.x;
            this.m_shiftTimeStamp = Time.time;
        }
    }
	
    /// <summary>
    /// Without a userMonster entry only the wrap contents are set up, so the models, parts and
    /// labels stay empty. InitialSetup runs after the parts have been parented under the wrap
    /// contents.
    /// </summary>
    private void BuildUI()
    {
        if ((this.m_data != null) && this.m_data.ContainsKey("userMonster"))
        {
            this.m_userMonster = (userMonsterData) this.m_data["userMonster"];
            this.m_masterMonster = masterDataManager.Instance.getMonsterMasterData(this.m_userMonster.MonsterId);
            this.m_masterEvolvedMonster = this.m_masterMonster.NextEvolveMonster;
            this.m_rebirthState = this.m_userMonster.RebirthState;
            this.m_rebirthModel = new RebirthModel(this.m_masterMonster.MonsterCategoryId);
            this.SetupMainMonster();
            this.SetupChallengeButton();
            this.SetupRequirementParts();
            SetupHint();
        }
        this.m_wrapContents.InitialSetup();
        this.m_wrapContentsBack.InitialSetup();
    }
	
    /// <summary>
    /// Returns the current user monster to the monster management screen.
    /// </summary>
    public override void OnBack()
    {
        base.AddToReturnData("userMonsterData", this.m_userMonster);
        UIManager.ChangeScreen("ScreenMonsterManage", this.m_ScreenPassingParameters, this.m_TransitionName, false);
    }

    public override void OnFinal()
    {
        UIManager.Camera.orthographic = true;
		GameSoundManager.Instance.unloadAllSEofType(new GameSoundManager._SOUND_SE_TYPE[]{GameSoundManager._SOUND_SE_TYPE._SE_REBIRTH_TOP});
        base.OnFinal();
    }
	
    /// <summary>
    /// Requirements repeat until there are at least 5 parts so the wrap list has enough pages. For
    /// example, 2 requirements give 2, then 4, then 6 parts. With 0 requirements nothing is built
    /// and m_listParts stays null.
    /// </summary>
    private void SetupRequirementParts()
    {
        this.m_numberOfParts = this.m_rebirthModel.RequirementCount;
        if (this.m_rebirthModel.RequirementCount != 0)
        {
            while (this.m_numberOfParts < 5)
            {
                this.m_numberOfParts += this.m_rebirthModel.RequirementCount;
            }
            this.m_listParts = new ListPartRebirthTop[this.m_numberOfParts];
            int num = 0;
            this.m_isRebirthItemUse = false;
            for (int i = 0; i < this.m_numberOfParts; i++)
            {
                GameObject prefab = UnityEngine.Object.Instantiate(this.m_listPartPrefab);
                UIUtil.SetParent(prefab.transform, this.m_wrapContents.transform, true);
                UIUtil.LocalizeObject(prefab, false);
                // Parts are laid out left to right, one item size apart.
                float num3 = this.m_wrapContents.itemSize * i;
                prefab.transform.localPosition = new Vector3(num3, prefab.transform.localPosition.y, 0f);
                this.m_listParts[i] = prefab.GetComponent<ListPartRebirthTop>();
                // The modulo cycles through the requirements, so with 2 requirements parts 0 to 5
                // show 0,1,0,1,0,1.
                RebirthModel.RequirementInfo requirementInfo = this.m_rebirthModel.RequirementInfoList[num % this.m_rebirthModel.RequirementCount];
                num++;
                this.m_listParts[i].Setup(this, this.m_mainScrollTransform, this.m_wrapContents.itemSize);
                this.m_listParts[i].SetRequirement(requirementInfo);
                if (requirementInfo.Requirement.NeedType == 4)
                {
                    this.m_isRebirthItemUse = true;
                }
            }
            this.m_mainMonsterCompletionRate.text = this.m_rebirthModel.CompletionCount + "/" + this.m_rebirthModel.RequirementCount;
            // Up to three requirements fit without scrolling, so the main scroll, the background
            // scroll and the arrows are turned off.
            if (this.m_rebirthModel.RequirementCount <= 3)
            {
                this.m_mainScrollView.enabled = false;
                this.m_backgroundScrollView.gameObject.SetActive(false);
                this.m_arrowHolder.SetActive(false);
            }
            // With exactly four requirements the background list is reset to the origin and its
            // spacing doubled. This also changes the ratio used in LateUpdate.
            if (this.m_rebirthModel.RequirementCount == 4)
            {
                this.m_wrapContentsBack.transform.localPosition = Vector3.zero;
                this.m_wrapContentsBack.itemSize *= 2;
            }
            for (int j = 0; j < this.m_listParts.Length; j++)
            {
                // Background parts run toward negative x and start half the list length further
                // into the requirements. For example, with 6 parts and 2 requirements, j = 0 shows
                // requirement 3 % 2 = 1.
                int num5 = (this.m_listParts.Length / 2) + j;
                GameObject obj3 = UnityEngine.Object.Instantiate(this.m_listPartBackgroundPrefab);
                UIUtil.SetParent(obj3.transform, this.m_wrapContentsBack.transform, true);
                float num7 = this.m_wrapContentsBack.itemSize * -j;
                obj3.transform.localPosition = new Vector3(num7, obj3.transform.localPosition.y, 0f);
                ListPartRebirthTop top2 = obj3.GetComponent<ListPartRebirthTop>();
                top2.Setup(this, this.m_backgroundScrollView.transform, this.m_wrapContentsBack.itemSize);
                RebirthModel.RequirementInfo info2 = this.m_rebirthModel.RequirementInfoList[num5 % this.m_rebirthModel.RequirementCount];
                top2.SetRequirement(info2);
            }
        }
    }
	
    /// <summary>
    /// Shows the evolved form, so nothing is filled in when the monster has no next evolution. The
    /// skill bonus sign appears when the third action skill differs from the current form's, and
    /// the rock appears only from rarity MIN_RARITY upward.
    /// </summary>
    private void SetupMainMonster()
    {
        if (this.m_masterEvolvedMonster != null)
        {
            this.m_mainMonsterName.text = this.m_masterEvolvedMonster.MonsterName;
            MonsterManager.SetMonsterTexture(this.m_masterEvolvedMonster.MonsterId, this.m_mainMonsterTexture, null, true, false, 0);
            MonsterIconLight light = (MonsterIconLight) UIManager.LoadCommonWidget("WidgetMonsterIconLight", null, this.m_mainMonsterIconLocator, true);
            light.SetMonster(this.m_masterEvolvedMonster.MonsterId, true, false, false, 0);
            actionSkillMasterData actionSkillMasterData = masterDataManager.Instance.getActionSkillMasterData(this.m_masterEvolvedMonster.ActionSkillId3);
            if (actionSkillMasterData != null)
            {
                this.m_mainMonsterSkillName.text = actionSkillMasterData.SkillName;
                this.m_mainMonsterSkillDesc.text = actionSkillMasterData.SkillDescription;
            }
            AbilityTable.AbilityData abilityData = MasterDataAssets.GetAbilityRecord(this.m_masterEvolvedMonster.RebirthAbilityId);
            if (abilityData != null)
            {
                this.m_mainMonsterAbilityName.text = abilityData.Name;
                this.m_mainMonsterAbilityDesc.text = abilityData.Description;
            }
            if (this.m_masterMonster.ActionSkillId3 == this.m_masterEvolvedMonster.ActionSkillId3)
            {
                this.m_mainMonsterSkillBonusSign.SetActive(false);
            }
            else
            {
                this.m_mainMonsterSkillBonusSign.SetActive(true);
            }
            if (this.m_masterEvolvedMonster.Rare >= MIN_RARITY)
            {
                MonsterManager.SetMonsterRockTable(this.m_masterEvolvedMonster.Rare, this.m_rock.GetComponent<UITexture>());
            }
            UIUtil.SetActive(this.m_rock, this.m_masterEvolvedMonster.Rare >= MIN_RARITY);
        }
    }
	
    /// <summary>
    /// Only CAN_BATTLE enables the button. Every other state greys the sprite, disables the
    /// collider, shows the chains and halves the label alpha.
    /// </summary>
    private void SetupChallengeButton()
    {
        switch (this.m_rebirthState)
        {
            case UserMonster.REBIRTH_STATE.CAN_BATTLE:
                this.m_bossChallengeButton.GetComponent<UISprite>().color = Color.white;
                this.m_bossChallengeButton.GetComponent<Collider>().enabled = true;
                this.m_bossChallengeButtonChains.SetActive(false);
                foreach (UILabel label2 in this.m_bossChallengeButtonLabels)
                {
                    label2.color = new Color(1f, 1f, 1f, 1f);
                }
                break;

            default:
                this.m_bossChallengeButton.GetComponent<UISprite>().color = Color.grey;
                this.m_bossChallengeButton.GetComponent<Collider>().enabled = false;
                this.m_bossChallengeButtonChains.SetActive(true);
                foreach (UILabel label in this.m_bossChallengeButtonLabels)
                {
                    label.color = new Color(1f, 1f, 1f, 0.5f);
                }
                break;
        }
    }

	/// <summary>
	/// A model that does not use difficulty change takes priority over the battle state. Otherwise
	/// CAN_BATTLE shows the hint with a button and any other state shows the hint without one.
	/// </summary>
	private void SetupHint()
	{
		if(m_rebirthModel.UnuseDifficultyChange)
		{
			m_rebirthHintObjWithBtn.SetActive(false);
			m_rebirthHintObjWithoutBtn.SetActive(true);
			m_rebirthHintLabelNoBtn.text = UIManager.LocalizeKey("REBIRTH_HINT_TEXT_06", "全ての項目を達成すると最後の試練に挑戦できます\\n[62FE04]※難易度は変化しない特別な試練です");
			return;
		}

		if(m_rebirthState == UserMonster.REBIRTH_STATE.CAN_BATTLE)
		{
			m_rebirthHintObjWithBtn.SetActive(true);
			m_rebirthHintObjWithoutBtn.SetActive(false);


			// With no extra count the generic hint shows; otherwise DispExtraCount fills the {0}
			// placeholder.
			if(m_rebirthModel.ExtraCount == 0)
			{
				m_rebirthHintLabel.text = UIManager.LocalizeKey("REBIRTH_HINT_TEXT_01", "モンスターのSOUL条件を1体達成するごとに\n最後の試練の難易度が下がります");
			}
			else
			{
				m_rebirthHintLabel.text = 
					string.Format(UIManager.LocalizeKey("REBIRTH_HINT_TEXT_03", "{0}体のSOUL条件が達成されました(最大5体)\n[62FE04]最後の試練の難易度が減少中です"), m_rebirthModel.DispExtraCount);
			}
		}
		else
		{
			m_rebirthHintObjWithBtn.SetActive(false);
			m_rebirthHintObjWithoutBtn.SetActive(true);

			// The text depends on whether all SOUL requirements are already met.
			if(m_rebirthModel.SoulReqAllSatisfy)
			{
				m_rebirthHintLabelNoBtn.text = 
					UIManager.LocalizeKey("REBIRTH_HINT_TEXT_05", "SOUL以外の条件を全て達成すると、\n最後の試練に挑戦できます");
			}
			else
			{
				m_rebirthHintLabelNoBtn.text = 
					UIManager.LocalizeKey("REBIRTH_HINT_TEXT_02", "モンスターを各1体ずつ集めると最後の試練に挑戦できます");
			}
		}
	}

    /// <summary>
    /// Opens the information modal for the evolved monster, with the gacha-top and rebirth-tab
    /// flags set.
    /// </summary>
    public void OnClick_ShowMonsterInformation()
    {			
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("MonsterId", this.m_masterEvolvedMonster.MonsterId);
        dictionary.Add("GachaTop", true);
        dictionary.Add("IsRebirthTab", true);
        UIManager.ShowModal("ModalMonsterInformation", dictionary, null, false);
    }

    public void OnClick_ShowHowTo()
    {
		ShowHowTo();
    }
	
	/// <summary>
	/// Opens the rebirth info page in a web window. The optional callback runs when the modal
	/// reports back, and the result argument is ignored.
	/// </summary>
	private void ShowHowTo(Action callback = null)
	{
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_REBIRTH_INFO));
        dictionary.Add("title", UIManager.LocalizeKey("HOW_TO_REBIRTH", null));
		UIManager.ShowModal("ModalWebWindow", dictionary, 
			(x) => 
			{
				if(callback != null) callback();
			}, false);
	}
    /// <summary>
    /// The first challenge for a monster goes to the opening screen. Once the per-monster opening
    /// flag is set, or the screen was auto-opened, it goes to the confirm popup instead, which also
    /// receives the item-use flag.
    /// </summary>
    public void OnClick_ChallengeBoss()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("MonsterMaster", this.m_masterEvolvedMonster);
        dictionary.Add("prevMonsterMaster", this.m_masterMonster);
        if (this.m_userMonster != null)
        {
            dictionary.Add("userMonster", this.m_userMonster);
        }
        
		if(  (this.m_data != null && this.m_data.ContainsKey("AutoOpenChallenge")) || PlayerPrefs.GetInt("REBIRTH_OPENING_" + m_masterMonster.MonsterId) == 1)
        {
            if (!dictionary.ContainsKey("MonsterMaster"))
            {
                dictionary.Add("MonsterMaster", this.m_masterEvolvedMonster);
            }
			dictionary.Add("isRebirthItemUse", m_isRebirthItemUse);
			UIManager.ShowModal("PopupRebirthQuestConfirm", dictionary, null, false);
        }
        else
        {
            GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK, false);
            UIManager.ChangeScreen("ScreenRebirthQuestOpen", dictionary, null, false);
        }
    }
	
    /// <summary>
    /// Leaves the screen the same way the back button does.
    /// </summary>
    public void OnClick_LevelUp()
    {
        this.OnBack();
    }
	
    public void OnSound_BookDrop()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_BOOK_DROP, false);
    }

    public void OnSound_LightFlash()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_HERO_FLASH, false);
    }

    /// <summary>
    /// Opens the rebirth detail window for the evolved monster.
    /// </summary>
    public void OnClick_QuestDetail()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("MonsterMaster", this.m_masterEvolvedMonster);
        UIManager.ShowModal("WindowRebirthDetail", dictionary, null, false);
    }
	
}
