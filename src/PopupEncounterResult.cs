/*
 * Shows the result popup for an encounter floor: a title, two mission rows with star and chest
 * rewards, a point gauge with reward markers, a grade-up mark and a key. Initialize puts every
 * widget into its "before" state. Update then plays the steps in OpeningFactoryList in order: each
 * step is built from its factory, updated every frame until IsFinish, then dropped while
 * OpeningIndex advances. Steps share the popup's serialized widgets and the values read through
 * GetData, and the timed ones derive from AbstractTimerOpening, which advances a timer and fires
 * one-shot actions at progress marks. OpeningSetup writes the final state through Setup, so OnTap
 * can skip the animation by moving the index there; after OpeningFinish a second tap hides the
 * popup, and OpeningClose hides it on its own in auto or multi play.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class PopupEncounterResult : UIWindow
{
    /// <summary>
    /// Position of OpeningSetup in OpeningFactoryList, counting from 0 (Start, SlideWrap,
    /// SlideCondition, MissionClear, MoveStar, UpGauge, GradeUp, Wait, GetKey, Setup); OnTap relies
    /// on it, so it must change whenever that list is reordered.
    /// </summary>
    private const int SetupIndex = 9;

	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private GameObject SlideWrap;
	/// <summary>
	/// Entries 0 and 1 are the two mission rows; OpeningSlideCondition indexes both directly, so
	/// two entries are required.
	/// </summary>
	[SerializeField]
	private List<GameObject> SlideConditionList;
	[SerializeField]
	private List<GameObject> ChanceObjectList;
	/// <summary>
	/// Indexed by mission number in SetupChestGet with no bounds check, so it needs an entry for
	/// missions 0 and 1, as does GetEffectList.
	/// </summary>
	[SerializeField]
	private List<GameObject> GetObjectList;
	[SerializeField]
	private List<ParticleSystem> GetEffectList;
	[SerializeField]
	private List<UILabel> ConditionLabelList;
	[SerializeField]
	private List<UITexture> ChestTextureList;
	[SerializeField]
	private List<UILabel> ChestCountLabelList;
	/// <summary>
	/// Besides showing the lit or unlit sprite, each entry's transform is the one
	/// OpeningMissionClear scales from 8 down to 1.
	/// </summary>
	[SerializeField]
	private List<UISprite> StarSpriteList;
	[SerializeField]
	private List<UILabel> StarCountLabelList;
	/// <summary>
	/// Parent of the reward markers and the flying star effects; their x positions are in its local
	/// space, measured from 0 to GaugeTexture.width.
	/// </summary>
	[SerializeField]
	private GameObject GaugeParent;
	[SerializeField]
	private UIProgressBar GaugeProgress;
	[SerializeField]
	private UITexture GaugeTexture;
	[SerializeField]
	private UITexture GaugeBgTexture;
	[SerializeField]
	private GameObject GradeUpObject;
	[SerializeField]
	private GameObject KeyGetObject;
	[SerializeField]
	private GameObject KeyGetEffect;
	[SerializeField]
	private UITexture KeyTexture;

    /// <summary>
    /// The step being played; null before the first frame and for the rest of a frame in which a
    /// step finished.
    /// </summary>
    private IOpening CurrentOpening;
    /// <summary>
    /// Set by the first tap and cleared only by OpeningFinish, so taps in between are ignored.
    /// </summary>
    private bool IsButtonPressed = false;
    /// <summary>
    /// Filled once in the pre pass in RewardInfoList order; OpeningUpGauge indexes it by reward
    /// index, which lines up only if no marker failed to load.
    /// </summary>
    private List<WidgetEncounterTargetChest> TargetChestList = new List<WidgetEncounterTargetChest>();
    /// <summary>
    /// Keyed by whether the star is shown as earned: true for a succeeded mission outside the pre
    /// pass, false otherwise.
    /// </summary>
    private Dictionary<bool, string> StarSpriteName = new Dictionary<bool, string>() { { true, "Challengestar_result" }, { false, "Challengestar_result_01" } };
    /// <summary>
    /// Cache for IsGradeUp; null means not yet computed.
    /// </summary>
    private bool? _IsGradeUp = null;

	/// <summary>
	/// Play order of the result sequence; OpeningIndex walks it from 0, and a step is created only
	/// when the sequence reaches it.
	/// </summary>
	private static readonly List<Func<PopupEncounterResult, IOpening>> OpeningFactoryList = new List<Func<PopupEncounterResult, IOpening>>()
	{
		x => new OpeningStart(x),
		x => new OpeningSlideWrap(x),
		x => new OpeningSlideCondition(x),
		x => new OpeningMissionClear(x),
		x => new OpeningMoveStar(x),
		x => new OpeningUpGauge(x),
		x => new OpeningGradeUp(x),
		x => new OpeningWait(x, .5f),
		x => new OpeningGetKey(x),
		x => new OpeningSetup(x),
		x => new OpeningFinish(x),
		x => new OpeningWait(x, 1.5f),
        x => new OpeningClose(x),
	};

    /// <summary>
    /// True while steps remain; once OpeningIndex passes the last entry, UpdateOpening does
    /// nothing.
    /// </summary>
    private bool IsOpening { get { return OpeningIndex < OpeningFactoryList.Count; } }
    /// <summary>
    /// The key is earned when either of the first two missions succeeded.
    /// </summary>
    private bool IsGetKey { get { return MissionSuccessList[0] || MissionSuccessList[1]; } }
    /// <summary>
    /// The data entry is a Func&lt;bool&gt; evaluated on every read, so the answer can change while
    /// the popup is open; when the entry is absent the default lambda yields false.
    /// </summary>
    private bool IsAuto { get { return GetData<Func<bool>>("IsAuto", () => false) != null ? GetData<Func<bool>>("IsAuto", () => false)() : false; } }
    private bool IsMulti { get { return GetData<bool>("IsMulti", false); } }

    private int StageNo { get { return GetData<int>("StageNo", 0); } }
    private int BeforePoint { get { return GetData<int>("BeforePoint", 0); } }
    private int CurrentPoint { get { return GetData<int>("CurrentPoint", 0); } }
    /// <summary>
    /// Divisor for every gauge fraction; 15 when not supplied.
    /// </summary>
    private int MaxPoint { get { return GetData<int>("MaxPoint", 15); } }

    private List<BattleFloorMission> FloorMissionList { get { return GetData<List<BattleFloorMission>>("FloorMissionList", null); } }
    private List<BattleEncounterInfo.RewardInfo> RewardInfoList { get { return GetData<List<BattleEncounterInfo.RewardInfo>>("RewardInfoList", null); } }
    /// <summary>
    /// Falls back to two false entries, so indexes 0 and 1 are readable even when no success list
    /// was passed.
    /// </summary>
    private List<bool> MissionSuccessList { get { return GetData<List<bool>>("MissionSuccessList", null) ?? new List<bool>() { false, false }; } }

    /// <summary>
    /// Maps a reward type to a chest texture; type 0 is what rows show before their chest is
    /// revealed.
    /// </summary>
    private Func<int, Texture> GetChestTexture { get { return GetData<Func<int, Texture>>("GetChestTexture", null); } }
    private Func<Texture> GetKeyTexture { get { return GetData<Func<Texture>>("GetKeyTexture", null); } }

    /// <summary>
    /// StageNo counts from 0, so stage 0 is shown as floor 1.
    /// </summary>
    private string Title { get { return string.Format(UIManager.LocalizeKey("SCORE_EVENT_FLOOR_NAME"), StageNo + 1); } }
    private bool IsGradeUp
    {
        get
        {
            // True when any reward threshold lies in (BeforePoint, CurrentPoint], e.g. before 3,
            // current 9 and a reward at 6 gives true, a reward at 3 does not.
            if (_IsGradeUp == null)
            {
                foreach (var reward in RewardInfoList)
                {
                    // Reset on each pass, so with an empty RewardInfoList the cache stays null and
                    // the getter returns false, repeating the empty loop on every read.
                    _IsGradeUp = false;
                    if (BeforePoint < reward.point && reward.point <= CurrentPoint)
                    {
                        _IsGradeUp = true;
                        break;
                    }
                }
            }

            return _IsGradeUp ?? false;
        }
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);

        // Draws the pre-animation state right after the data is handed over, before the first
        // Update plays any step.
        PreSetup();
    }

    void Update()
    {
        UpdateOpening();
    }

    /// <summary>
    /// Called every frame; builds the step at OpeningIndex if none is held, updates it once, and
    /// advances when it reports IsFinish. Each step therefore takes at least one frame, even
    /// instant ones like OpeningStart.
    /// </summary>
    private void UpdateOpening()
    {
        if (IsOpening == false) return;

        if (CurrentOpening == null)
        {
            // A null entry would hold the sequence at that index indefinitely.
            if (OpeningFactoryList[OpeningIndex] == null) return;
            CurrentOpening = OpeningFactoryList[OpeningIndex](this);
            CurrentOpening.Initialize();
        }

        if (CurrentOpening == null) return;
        CurrentOpening.Update();

        if (CurrentOpening.IsFinish)
        {
            // Clearing the step before the increment makes the next frame build the step at the
            // new index.
            CurrentOpening = null;
            OpeningIndex++;
        }
    }

    /// <summary>
    /// Puts each widget in its before state: panels shifted to x 800, stars and chests unlit, gauge
    /// at BeforePoint, grade-up mark shrunk, key hidden, and the reward markers spawned along the
    /// gauge.
    /// </summary>
    private void PreSetup()
    {
        SetupSlide(true);
        SetupTitle();
        // Only the first two missions have rows.
        for (int i = 0; i < 2; i++) SetupCondition(i, true);
        SetupGauge(true);
        SetupKey(true);
    }

    /// <summary>
    /// Final state used by OpeningSetup; it leaves the title and markers alone, so markers made in
    /// the pre pass are not created again.
    /// </summary>
    private void Setup()
    {
        SetupSlide();
        for (int i = 0; i < 2; i++) SetupCondition(i);
        SetupGauge();
        SetupKey();
    }

    private void SetupSlide(bool isPre = false)
    {
        if (SlideWrap != null)
        {
            Vector3 position = SlideWrap.transform.localPosition;
            // 800 places the panel off to the right; OpeningSlideWrap eases it from there to 0.
            position.x = isPre ? 800f : 0;
            SlideWrap.transform.localPosition = position;

            foreach (var slideCondition in SlideConditionList)
            {
                if (slideCondition == null) continue;
                Vector3 conditionPosition = slideCondition.transform.localPosition;
                conditionPosition.x = isPre ? 800f : 0;
                slideCondition.transform.localPosition = conditionPosition;
            }
        }
    }

	private void SetupTitle()
	{
		UIUtil.SetText(TitleLabel, Title);
	}

	private void SetupCondition(int i, bool isPre = false)
	{
		// Missions beyond the supplied list are skipped, so their row keeps whatever the prefab
		// shows.
		if (i >= FloorMissionList.Count) return;
		var mission = FloorMissionList[i];
		SetupChanceObject(i, mission);
		SetupConditionLabel(i, mission);
		SetupChest(i, mission, isPre);
		SetupChestGet(i, isPre);
		SetupStar(i, mission, isPre);
	}

	private void SetupChanceObject(int i, BattleFloorMission mission)
	{
		if (i >= ChanceObjectList.Count) return;
		UIUtil.SetActive(ChanceObjectList[i], mission.IsChance);
	}

	private void SetupConditionLabel(int i, BattleFloorMission mission)
	{
		if (i >= ConditionLabelList.Count) return;
		UIUtil.SetText(ConditionLabelList[i], mission.Description);
	}

	private void SetupChest(int i, BattleFloorMission mission, bool isPre = false)
	{
		// Only chance missions have a chest; other rows return here and keep their prefab chest.
		if (mission.IsChance == false) return;
		if (GetChestTexture == null) return;
		if (ChestTextureList == null) return;
		if (i >= ChestTextureList.Count) return;
		if (ChestCountLabelList == null) return;
		if (i >= ChestCountLabelList.Count) return;

		if (ChestTextureList[i] != null)
			ChestTextureList[i].mainTexture = MissionSuccessList[i] && isPre == false ? GetChestTexture(mission.RewardType) : GetChestTexture(0);
		UIUtil.SetText(ChestCountLabelList[i], FormatCount(mission.RewardNum));
	}

	private void SetupChestGet(int i, bool isPre = false)
	{
		// Both the "got" marker and its particle effect appear only for a succeeded mission
		// outside the pre pass.
		UIUtil.SetActive(GetObjectList[i], MissionSuccessList[i] && isPre == false);
		UIUtil.SetActive(GetEffectList[i], MissionSuccessList[i] && isPre == false);
	}

	private void SetupStar(int i, BattleFloorMission mission, bool isPre = false)
	{
		if (StarSpriteList == null) return;
		if (i >= StarSpriteList.Count) return;
		if (StarCountLabelList == null) return;
		if (i >= StarCountLabelList.Count) return;

		// Looks up the sprite name by the earned state, e.g. mission 1 succeeded and isPre false
		// picks the true entry.
		UIUtil.SetSprite(StarSpriteList[i], StarSpriteName[MissionSuccessList[i] && isPre == false]);
		UIUtil.SetText(StarCountLabelList[i], FormatCount(mission.Point));
	}

    private void SetupGauge(bool isPre = false)
    {
        if (GaugeTexture != null)
        {
            Rect rect = GaugeTexture.uvRect;
            // The gauge art's horizontal UV range is set to MaxPoint units, e.g. 15 by default,
            // for both the fill and its background.
            rect.width = MaxPoint;
            GaugeTexture.uvRect = rect;
        }

        if (GaugeBgTexture != null)
        {
            Rect bgRect = GaugeBgTexture.uvRect;
            bgRect.width = MaxPoint;
            GaugeBgTexture.uvRect = bgRect;
        }

        if (GaugeProgress != null)
        {
            // Pre pass shows BeforePoint, the final pass CurrentPoint; point is a float so the
            // division keeps the fraction, e.g. 6 of 15 gives 0.4.
            float point = isPre ? BeforePoint : CurrentPoint;
            GaugeProgress.value = Mathf.Clamp01(point / MaxPoint);
        }
        
        if (GradeUpObject != null)
        {
            Vector3 scale = GradeUpObject.gameObject.transform.localScale;
            // Pre pass shrinks the mark to 0.01; the final pass shows it at full size only if a
            // threshold was crossed, and OpeningGradeUp animates between the two.
            scale.x = IsGradeUp && isPre == false ? 1f : 0.01f;
            scale.y = IsGradeUp && isPre == false ? 1f : 0.01f;
            GradeUpObject.gameObject.transform.localScale = scale;
        }

        // Markers are created only in the pre pass, one per reward, so the final Setup call does
        // not add a second set.
        if (isPre == true)
        {
            for (int i = 0; i < RewardInfoList.Count; i++)
            {
                var data = new Dictionary<string, object>()
                {
                    { "RewardInfo", RewardInfoList[i] },
                    { "GetChestTexture", GetChestTexture },
                };
                var target = UIManager.LoadCommonWidget("WidgetEncounterTargetChest", data, GaugeParent.transform, true) as WidgetEncounterTargetChest;
                if (target == null) continue;

                // A reward's place on the gauge is its threshold over MaxPoint, clamped, e.g.
                // point 6 of 15 gives 0.4 and x = 0.4 × GaugeTexture.width.
                float progress = Mathf.Clamp01((float)RewardInfoList[i].point / MaxPoint);

                Vector3 position = target.gameObject.transform.localPosition;
                position.x = UIUtil.Ease(UIUtil.Easing.Linear, 0f, (float)GaugeTexture.width, progress);
                target.gameObject.transform.localPosition = position;

                Vector3 scale = target.gameObject.transform.localScale;
                scale.x = 0.8f;
                scale.y = 0.8f;
                target.gameObject.transform.localScale = scale;

                TargetChestList.Add(target);
            }
        }
    }

	private void SetupKey(bool isPre = false)
	{
		// Shows the key object, its effect and the key texture only in the final pass and only
		// when a key was earned; otherwise both objects are turned off.
		if (IsGetKey && isPre == false)
		{
			UIUtil.SetActive(KeyGetObject, true);
			UIUtil.SetActive(KeyGetEffect, true);
			if (KeyTexture != null && GetKeyTexture != null) KeyTexture.mainTexture = GetKeyTexture();
		}
		else
		{
			UIUtil.SetActive(KeyGetObject, false);
			UIUtil.SetActive(KeyGetEffect, false);
		}
	}

    /// <summary>
    /// Formats a number through the localized count string, used for chest and star counts.
    /// </summary>
    private string FormatCount(int count)
    {
        return string.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), count);
    }

    /// <summary>
    /// First tap skips ahead: the index becomes SetupIndex − 1 (8), the step in progress runs to
    /// its end, and the increment after it lands on OpeningSetup (9). If the tap comes on a frame
    /// where no step is held, the next frame builds step 8 (OpeningGetKey) first. Once
    /// OpeningFinish has cleared IsButtonPressed, a tap at index 9 or later hides the popup.
    /// </summary>
    public void OnTap()
    {
        if (IsButtonPressed) return;
        IsButtonPressed = true;

        if (OpeningIndex < SetupIndex) OpeningIndex = SetupIndex - 1;
        else Hide();
    }

	/// <summary>
	/// Contract for a sequence step: Initialize runs once on the frame the step is built, then
	/// Update runs each frame until IsFinish turns true.
	/// </summary>
	private interface IOpening
	{
		void Initialize();
		void Update();
		bool IsFinish { get; }
	}

	/// <summary>
	/// Placeholder first step that finishes on its first frame.
	/// </summary>
	private class OpeningStart : IOpening
	{
		public OpeningStart(PopupEncounterResult popup) { }
		public void Initialize() { }
		public void Update() { }
		public bool IsFinish { get { return true; } }
	}

    /// <summary>
    /// Base for timed steps: Timer grows by Time.deltaTime each frame, UpdateAction animates from
    /// Progress, and each TimingActionDic entry fires once when Progress crosses its key.
    /// </summary>
    private abstract class AbstractTimerOpening : IOpening
    {
        protected float Timer = 0f;

        public abstract void Initialize();
        protected abstract Action UpdateAction { get; }
        protected abstract float TotalTime { get; }

        /// <summary>
        /// Timer over TotalTime, clamped to 0..1; a zero TotalTime counts as complete.
        /// </summary>
        protected float Progress { get { return TotalTime == 0 ? 1f : Mathf.Clamp01(Timer / TotalTime); } }
        /// <summary>
        /// Progress as of the previous frame, assuming the same deltaTime, which gives the lower
        /// edge of the crossing window.
        /// </summary>
        protected float BeforeProgress { get { return TotalTime == 0 ? 1f : Mathf.Clamp01((Timer - Time.deltaTime) / TotalTime); } }

        public void Update()
        {
            // A zero TotalTime skips animation and actions entirely; IsFinish is then true at once
            // because Timer 0 ≥ 0.
            if (TotalTime == 0f) return;

            Timer += Time.deltaTime;

            if (UpdateAction != null) UpdateAction();

            if (TimingActionDic != null)
            {
                foreach (var timingAction in TimingActionDic)
                {
                    // Fires on the frame where BeforeProgress < key ≤ Progress, e.g. with
                    // TotalTime 0.5 and deltaTime 0.02 the first frame spans 0 to 0.04, so a key
                    // of 0.01 fires then; a key of 1 fires on the frame progress reaches 1 because
                    // of the clamp.
                    if (BeforeProgress < timingAction.Key && timingAction.Key <= Progress)
                        if (timingAction.Value != null) timingAction.Value();
                }
            }
        }

        protected virtual Dictionary<float, Action> TimingActionDic { get { return null; } }
        public virtual bool IsFinish { get { return Timer >= TotalTime; } }
    }

    /// <summary>
    /// Slides the whole panel in from x 800 to 0 over half a second with a cubic ease-out and plays
    /// one sound as it starts.
    /// </summary>
    private class OpeningSlideWrap : AbstractTimerOpening
    {
        private PopupEncounterResult Popup;
        private Dictionary<float, Action> _TimingActionDic;

        public OpeningSlideWrap(PopupEncounterResult popup) { Popup = popup; }
        public override void Initialize() { }

        protected override Action UpdateAction { get { return UpdateSlide; } }
        private void UpdateSlide()
        {
            if (Popup.SlideWrap == null) return;

            Vector3 position = Popup.SlideWrap.transform.localPosition;
            position.x = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, 800f, 0, Progress);
            Popup.SlideWrap.transform.localPosition = position;
        }

        protected override Dictionary<float, Action> TimingActionDic
        {
            get
            {
                if (_TimingActionDic == null)
                {
                    // Built once on first use; the 0.01 key makes the sound play on the first
                    // frame.
                    _TimingActionDic = new Dictionary<float, Action>()
                    {
                        {.01f, () => GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, true, 3)},
                    };
                }

                return _TimingActionDic;
            }
        }

        protected override float TotalTime { get { return .5f; } }
    }

    /// <summary>
    /// Slides the two mission rows in, staggered: row 0 moves during 0–0.3 s and row 1 during
    /// 0.2–0.5 s, each with one sound at its start.
    /// </summary>
    private class OpeningSlideCondition : AbstractTimerOpening
    {
        private Dictionary<float, Action> _TimingActionDic;
        private PopupEncounterResult Popup;
        private const float DiffTime = 0.2f;

        public OpeningSlideCondition(PopupEncounterResult popup) { Popup = popup; }
        /// <summary>
        /// Each row's move lasts TotalTime − DiffTime = 0.3 s; row 1's progress stays at 0 until
        /// Timer passes 0.2.
        /// </summary>
        protected float Progress1 { get { return Mathf.Clamp01(Timer / (TotalTime - DiffTime)); } }
        protected float Progress2 { get { return Mathf.Clamp01((Timer - DiffTime) / (TotalTime - DiffTime)); } }

        public override void Initialize() { }

        protected override Action UpdateAction { get { return UpdateSlide; } }
        private void UpdateSlide()
        {
            if (Popup.SlideConditionList == null) return;

            Vector3 position1 = Popup.SlideConditionList[0].transform.localPosition;
            position1.x = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, 800f, 0, Progress1);
            Popup.SlideConditionList[0].transform.localPosition = position1;

            Vector3 position2 = Popup.SlideConditionList[1].transform.localPosition;
            position2.x = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, 800f, 0, Progress2);
            Popup.SlideConditionList[1].transform.localPosition = position2;
        }

        protected override Dictionary<float, Action> TimingActionDic
        {
            get
            {
                if (_TimingActionDic == null)
                {
                    // The second key is 0.2 / 0.5 = 0.4, the point where row 1 begins to move.
                    _TimingActionDic = new Dictionary<float, Action>()
                    {
                        {.01f, () => GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, true, 3)},
                        {DiffTime / TotalTime, () => GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, true, 3)},
                    };
                }

                return _TimingActionDic;
            }
        }

        protected override float TotalTime { get { return .5f; } }
    }

    /// <summary>
    /// Reveals each succeeded mission in turn: the star pops from scale 8 to 1 over 0.5 s, then
    /// after a 0.2 s gap the chest does the same for chance missions, then another 0.2 s gap, all
    /// run as a queue.
    /// </summary>
    private class OpeningMissionClear : IOpening
    {
        private PopupEncounterResult Popup;
        private List<GetReward> GetRewardList = new List<GetReward>();

        public OpeningMissionClear(PopupEncounterResult popup) { Popup = popup; }
        public void Initialize() 
        {
            if (Popup.MissionSuccessList == null) return;
            if (Popup.FloorMissionList == null) return;

            // Pause entries: no Parent and no actions, they only let WaitTime pass.
            var standardWait = new Func<float, GetReward>((waitTime) => new GetReward() { WaitTime = waitTime });
            for (int index = 0; index < Popup.MissionSuccessList.Count; index++)
            {
                if (Popup.MissionSuccessList[index] == false) continue;
                // Stops at the first index lacking a mission, star or chest widget, so later
                // successes are not animated here; Setup still shows them.
                if (index >= Popup.FloorMissionList.Count) break;
                if (index >= Popup.StarSpriteList.Count) break;
                if (index >= Popup.ChestTextureList.Count) break;

                var reward = new GetReward();
                reward.Parent = Popup.StarSpriteList[index].gameObject.transform;
                // Copies the loop index so each lambda keeps its own row number rather than the
                // loop's final value.
                var setIndex = index;
                var mission = Popup.FloorMissionList[index];
                reward.StartAction = () =>
                {
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, false, false, 3);
                    Popup.SetupStar(setIndex, mission, false);
                };
                reward.Easing = UIUtil.Easing.EaseOutBack;
                reward.WaitTime = .5f;
                reward.FinishAction = () => 
                {
                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_MAP_MISSION_START, false, false, 3);
                };
                GetRewardList.Add(reward);
                GetRewardList.Add(standardWait(.2f));

                // Only chance missions get the chest pop and the "got" marker.
                if (Popup.FloorMissionList[index].IsChance)
                {
                    var reward2 = new GetReward();
                    reward2.Parent = Popup.ChestTextureList[index].gameObject.transform;
                    reward2.StartAction = () =>
                    {
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, false, false, 3);
                        Popup.SetupChest(setIndex, mission, false);
                    };
                    reward2.Easing = UIUtil.Easing.EaseOutBack;
                    reward2.WaitTime = .5f;
                    reward2.FinishAction = () => 
                    {
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST, false, false, 3);
                        Popup.SetupChestGet(setIndex, false);
                    };
                    GetRewardList.Add(reward2);
                    GetRewardList.Add(standardWait(.2f));
                }
            }
        }
        /// <summary>
        /// Plays the head of the queue only, and removes it once finished, so entries run strictly
        /// one after another.
        /// </summary>
        public void Update()
        {
            if (GetRewardList.Count == 0) return;
            var reward = GetRewardList[0];
            reward.Update();
            if (reward.IsFinish) GetRewardList.RemoveAt(0);
        }
        public bool IsFinish { get { return GetRewardList.Count == 0; } }

        /// <summary>
        /// One queued item: on its first update it runs StartAction, then scales Parent from
        /// StartScale to EndScale with the chosen ease over WaitTime, and runs FinishAction on the
        /// frame progress reaches 1.
        /// </summary>
        private class GetReward
        {
            private const float StartScale = 8f;
            private const float EndScale = 1f;

            public Transform Parent { get; set; }
            public Action StartAction { get; set; }
            public UIUtil.Easing Easing { get; set; }
            public float WaitTime { get; set; }
            public Action FinishAction { get; set; }

            private float? Timer { get; set; }

            public void Update()
            {
                // A zero WaitTime leaves Timer null, so IsFinish is true and the item is dropped
                // without its actions running.
                if (WaitTime == 0f) return;

                float timer = Timer ?? 0f;
                // The first call starts at timer 0 and runs StartAction; time is added only from
                // the second call on.
                if (Timer == null)
                {
                    if (StartAction != null) StartAction();                    
                }
                else
                {
                    timer = Timer.Value + Time.deltaTime;
                }
                float progress = timer / WaitTime;
                Timer = timer;

                // Without a Parent, as with pause entries, the item only counts time, and
                // FinishAction is never reached.
                if (Parent == null) return;

                float scale = UIUtil.Ease(Easing, StartScale, EndScale, progress);
                Vector3 localScale = Parent.localScale;
                localScale.x = scale;
                localScale.y = scale;
                Parent.localScale = localScale;

                // Reached on one frame only, because IsFinish is true from then on and the queue
                // removes the item.
                if (progress >= 1.0f)
                {
                    if (FinishAction != null) FinishAction();
                }
            }

            /// <summary>
            /// Counts as finished before its first update; the queue always calls Update first, so
            /// this branch does not end an item early there.
            /// </summary>
            public bool IsFinish { get { return Timer == null ? true : Timer.Value >= WaitTime; } }
        }
    }

    /// <summary>
    /// Flies a star effect from each succeeded mission row to the gauge: each flight takes 0.45 s,
    /// the second starts 0.3 s after the first, and the gauge pulses as each lands.
    /// </summary>
    private class OpeningMoveStar : AbstractTimerOpening
    {
        private const float MoveTime = .45f;
        private const float DiffTime = .3f;
        private const int MaxCount = 2;
        private PopupEncounterResult Popup;
        private List<int> MoveIndex = new List<int>();
        private List<EncounterDropItemEffect> Star = new List<EncounterDropItemEffect>() { null, null };
        /// <summary>
        /// Start points for rows 0 and 1 in GaugeParent's local space.
        /// </summary>
        private static readonly List<Vector3> StartPosition = new List<Vector3>() { new Vector3(436f, 265f, 0f), new Vector3(436f, 160f, 0f) };
        private Vector3? _EndPosition = null;
        private Dictionary<float, Action> _TimingActionDic;

        public OpeningMoveStar(PopupEncounterResult popup) { Popup = popup; }
        private int MoveCount { get { return MoveIndex.Count; } }
        private Vector3 EndPosition
        {
            get
            {
                if (_EndPosition == null)
                {
                    // Aim at the middle of the gain on the gauge, e.g. before 3, current 9, max 15
                    // gives (3 + 9) / 2 / 15 = 0.4 and x = 0.4 × GaugeTexture.width.
                    float progress = ((float)Popup.BeforePoint + (float)Popup.CurrentPoint) / 2 / Popup.MaxPoint;
                    float goalX = UIUtil.Ease(UIUtil.Easing.Linear, 0f, Popup.GaugeTexture.width, progress);
                    _EndPosition = new Vector3(goalX, 0f, 0f);
                }
                return _EndPosition ?? new Vector3(0f, 0f, 0f);
            }
        }

        public override void Initialize()
        {
            // Spawns stars for the first two missions only; MoveIndex records their rows in order,
            // and its size later fixes TotalTime and the timing marks.
            for (int i = 0; i < MaxCount; i++)
            {
                if (Popup.MissionSuccessList[i] == false) continue;

                Star[i] = UIManager.LoadCommonWidget("EncounterDropItemEffect", null, Popup.GaugeParent.transform, true) as EncounterDropItemEffect;
                Vector3 position = Star[i].transform.localPosition;
                position.x = StartPosition[i].x;
                position.y = StartPosition[i].y;
                Star[i].transform.localPosition = position;
                Vector3 localScale = Star[i].transform.localScale;
                // Starts near invisible, so the second star does not show while it waits its turn.
                localScale.x = 0.01f;
                localScale.y = 0.01f;
                Star[i].transform.localScale = localScale;
                Star[i].Play();
                MoveIndex.Add(i);
            }
        }

        protected override Action UpdateAction { get { return UpdateMove; } }
        private void UpdateMove()
        {
            foreach (var index in MoveIndex)
            {
                if (Star[index] == null) continue;
                float progress = GetProgress(index);

                Vector3 position = Star[index].transform.localPosition;
                // x moves linearly and y with a quad ease-out, giving a curved path; size drops
                // from 1 to 0.01 with a cubic ease-in so the star vanishes into the gauge.
                position.x = UIUtil.Ease(UIUtil.Easing.Linear, StartPosition[index].x, EndPosition.x, progress);
                position.y = UIUtil.Ease(UIUtil.Easing.EaseOutQuad, StartPosition[index].y, EndPosition.y, progress);
                Star[index].transform.localPosition = position;
                Vector3 localScale = Star[index].transform.localScale;
                var targetScale = UIUtil.Ease(UIUtil.Easing.EaseInCubic, 1f, 0.01f, progress);
                // A star whose turn has not come stays at 0.01.
                if (progress == 0f) targetScale = 0.01f;
                localScale.x = targetScale;
                localScale.y = targetScale;
                Star[index].transform.localScale = localScale;

                // A landed star is switched off, not destroyed.
                if (progress >= 1f) UIUtil.SetActive(Star[index], false);
            }
        }

        protected override Dictionary<float, Action> TimingActionDic
        {
            get
            {
                if (_TimingActionDic == null)
                {
                    Action playSE = () => GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE, false, true, 3);
                    Action playSE2 = () =>
                    {
                        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_RIPPLE, false, true, 3);
                        Popup.StartCoroutine(ChangeScale(Popup.GaugeProgress.gameObject, 1f, 1.1f, 0.1f, () => Popup.StartCoroutine(ChangeScale(Popup.GaugeProgress.gameObject, 1.1f, 1f, 0.1f))));
                    };
                    _TimingActionDic = new Dictionary<float, Action>();
                    // With two stars (TotalTime 0.75): sound at start, second sound at 0.3 / 0.75
                    // = 0.4 as the second star leaves, pulse at 0.45 / 0.75 = 0.6 when the first
                    // lands and at 1 when the second lands. One star: start sound and a pulse at
                    // 1.
                    switch (MoveCount)
                    {
                        case 1:
                            _TimingActionDic.Add(.01f, playSE);
                            _TimingActionDic.Add(1f, playSE2);
                            break;
                        case 2:
                            _TimingActionDic.Add(.01f, playSE);
                            _TimingActionDic.Add(DiffTime / TotalTime, playSE);
                            _TimingActionDic.Add(MoveTime / TotalTime, playSE2);
                            _TimingActionDic.Add(1f, playSE2);
                            break;
                        default:
                            break;
                    }
                }
                return _TimingActionDic;
            }
        }

        /// <summary>
        /// 0.45 s for one star, 0.75 s for two; zero with no stars, which finishes the step at
        /// once.
        /// </summary>
        protected override float TotalTime
        {
            get
            {
                switch (MoveCount)
                {
                    case 1: return MoveTime;
                    case 2: return MoveTime + DiffTime;
                    default: return 0f;
                }
            }
        }

        /// <summary>
        /// The delay comes from the star's position in MoveIndex, not its row, so a lone star from
        /// row 1 starts immediately, e.g. slot 1 at Timer 0.6 gives (0.6 − 0.3) / 0.45 ≈ 0.67.
        /// </summary>
        private float GetProgress(int index)
        {
            if (MoveCount == 0) return 1.0f;
            for (int i = 0; i < MoveIndex.Count; i++)
            {
                if (index == MoveIndex[i]) return Mathf.Clamp01((Timer - DiffTime * i) / MoveTime);
            }
            return 1.0f;
        }

        /// <summary>
        /// Coroutine on the popup that eases the object's x and y scale over waitTime seconds,
        /// waiting a frame before each step, then runs the callback; chained twice it pulses the
        /// gauge 1 → 1.1 → 1.
        /// </summary>
        private IEnumerator ChangeScale(GameObject targetObject, float startScale, float endScale, float waitTime, Action callback = null)
        {
            if (targetObject == null) yield break;
            float timer = 0f, progress = 0f;
            Vector3 scale = targetObject.transform.localScale;
            do
            {
                yield return 0;
                timer += Time.deltaTime;
                progress = Mathf.Clamp01(timer / waitTime);
                scale.x = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, startScale, endScale, progress);
                scale.y = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, startScale, endScale, progress);
                targetObject.transform.localScale = scale;
            }
            while (progress < 1f);

            if (callback != null) callback();
        }
    }

    /// <summary>
    /// Fills the gauge from BeforePoint to CurrentPoint over 0.75 s and plays each reward marker
    /// whose threshold the fill crosses.
    /// </summary>
    private class OpeningUpGauge : AbstractTimerOpening
    {
        private PopupEncounterResult Popup;
        private float? _StartPoint = null;
        private float? _EndPoint = null;
        private Dictionary<float, Action> _TimingActionDic;

        public OpeningUpGauge(PopupEncounterResult popup) { Popup = popup; }
        private float StartPoint
        {
            get
            {
                if (_StartPoint == null)
                {
                    // Both ends are cached as clamped gauge fractions, e.g. 3 of 15 gives 0.2.
                    _StartPoint = Mathf.Clamp01((float)Popup.BeforePoint / Popup.MaxPoint);
                }
                return _StartPoint ?? 0f;
            }
        }
        private float EndPoint
        {
            get
            {
                if (_EndPoint == null)
                {
                    _EndPoint = Mathf.Clamp01((float)Popup.CurrentPoint / Popup.MaxPoint);
                }
                return _EndPoint ?? 1f;
            }
        }

        public override void Initialize()
        {
            // Only a real gain starts the gauge sound; it is stopped when progress reaches 1 and
            // again by OpeningSetup, which covers a skipped fill.
            if (Popup.CurrentPoint > Popup.BeforePoint)
            {
                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_EXP_GAUGE_UP, true, false, 3);
            }
        }

        protected override Action UpdateAction { get { return UpdateUpGauge; } }
        private void UpdateUpGauge()
        {
            if (Popup.GaugeProgress != null) Popup.GaugeProgress.value = UIUtil.Ease(UIUtil.Easing.Linear, StartPoint, EndPoint, Progress);

            if (Progress >= 1)
            {
                GameSoundManager.Instance.stopLoopSe(); 
            }
        }

        protected override Dictionary<float, Action> TimingActionDic
        {
            get
            {
                if (_TimingActionDic == null)
                {
                    _TimingActionDic = new Dictionary<float, Action>();
                    int maxTarget = 0;
                    for (int i = 0; i < Popup.RewardInfoList.Count; i++)
                    {
                        if (Popup.BeforePoint < Popup.RewardInfoList[i].point && Popup.RewardInfoList[i].point <= Popup.CurrentPoint)
                        {
                            // Mark is where the threshold sits within the gain, e.g. before 3,
                            // current 9, reward at 6 gives (6 − 3) / (9 − 3) = 0.5; a reward
                            // exactly at CurrentPoint gets key 1. Two rewards sharing a point
                            // would give the same key, and Dictionary.Add throws on a repeated
                            // key.
                            float progress = (float)(Popup.RewardInfoList[i].point - Popup.BeforePoint) / (Popup.CurrentPoint - Popup.BeforePoint);
                            var targetIndex = i;
                            // The lambdas capture the variable maxTarget itself, so when they run
                            // it holds the last crossed index: that marker plays as the current
                            // target, earlier ones as passed targets.
                            maxTarget = targetIndex;
                            _TimingActionDic.Add(progress, () =>
                            {
                                if (targetIndex >= Popup.TargetChestList.Count) return;

                                if (targetIndex == maxTarget)
                                {
                                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST, false, false, 3);
                                    Popup.TargetChestList[targetIndex].PlayCurrentTarget();
                                }
                                else
                                {
                                    GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST, false, false, 3);
                                    Popup.TargetChestList[targetIndex].PlayBeforeTarget();
                                }
                            });
                        }
                    }
                }

                return _TimingActionDic;
            }
        }

        /// <summary>
        /// No gain means zero time, so the step ends on its first frame without animating.
        /// </summary>
        protected override float TotalTime { get { return Popup.CurrentPoint > Popup.BeforePoint ? .75f : 0f; } }
    }

    /// <summary>
    /// Grows the grade-up mark from 0.1 to full size with an overshooting ease over 0.5 s when a
    /// threshold was crossed, and is skipped otherwise.
    /// </summary>
    private class OpeningGradeUp : AbstractTimerOpening
    {
        private PopupEncounterResult Popup;

        public OpeningGradeUp(PopupEncounterResult popup) { Popup = popup; }
        public override void Initialize() { }

        protected override Action UpdateAction { get { return UpdateGradeUp; } }
        private void UpdateGradeUp()
        {
            if (Popup.IsGradeUp == false) return;
            if (Popup.GradeUpObject == null) return;

            float eased = UIUtil.Ease(UIUtil.Easing.EaseOutBack, 0.1f, 1f, Progress);
            Vector3 scale = Popup.GradeUpObject.gameObject.transform.localScale;
            scale.x = eased;
            scale.y = eased;
            Popup.GradeUpObject.gameObject.transform.localScale = scale;
        }
            
        protected override float TotalTime { get { return Popup.IsGradeUp ? .5f : 0f; } }
    }

    /// <summary>
    /// When a key was earned, turns the key object on and scales it from 8 down to 1 over 0.5 s,
    /// then shows its effect with a sound just before the end; the key texture itself is applied by
    /// Setup in the next step.
    /// </summary>
    private class OpeningGetKey : AbstractTimerOpening
    {
        private PopupEncounterResult Popup;
        private Dictionary<float, Action> _TimingActionDic;

        public OpeningGetKey(PopupEncounterResult popup) { Popup = popup; }

        public override void Initialize()
        {
            if (Popup.IsGetKey == false) return;
            if (Popup.KeyGetObject == null) return;
            UIUtil.SetActive(Popup.KeyGetObject, true);
        }

        protected override Action UpdateAction { get { return UpdateKeyObject; } }
        private void UpdateKeyObject()
        {
            if (Popup.IsGetKey == false) return;
            if (Popup.KeyGetObject == null) return;

            Vector3 scale = Popup.KeyGetObject.transform.localScale;
            float newScale = UIUtil.Ease(UIUtil.Easing.EaseOutBack, 8f, 1f, Progress);
            scale.x = newScale;
            scale.y = newScale;
            Popup.KeyGetObject.transform.localScale = scale;
        }

        protected override Dictionary<float, Action> TimingActionDic
        {
            get
            {
                if (_TimingActionDic == null)
                {
                    // A key of 0.99 fires on the frame progress crosses it, which is the last
                    // frame unless one frame jumps from below 0.99 to 1.
                    _TimingActionDic = new Dictionary<float, Action>()
                    {
                        {.99f, () => 
                            {
                                UIUtil.SetActive(Popup.KeyGetEffect, true);
                                GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RESULT_TREASURE_LIST, false, false, 3);
                            }},
                    };
                }

                return _TimingActionDic;
            }
        }

        protected override float TotalTime { get { return Popup.IsGetKey ? .5f : 0f; } }
    }

    /// <summary>
    /// Stops the gauge sound and writes the final state; the step a skip lands on, so every path
    /// ends with the same screen.
    /// </summary>
    private class OpeningSetup : IOpening
    {
        private PopupEncounterResult Popup;

        public OpeningSetup(PopupEncounterResult popup) { Popup = popup; }
        public void Initialize() 
        {
            GameSoundManager.Instance.stopLoopSe();
            Popup.Setup(); 
        }

        
        public void Update() { }
        
        public bool IsFinish { get { return true; } }
    }

    /// <summary>
    /// Re-enables tapping, so the next tap hides the popup.
    /// </summary>
    private class OpeningFinish : IOpening
    {
        private PopupEncounterResult Popup;

        public OpeningFinish(PopupEncounterResult popup) { Popup = popup; }

        public void Initialize()
        {
            Popup.IsButtonPressed = false;
        }

        public void Update() { }
        public bool IsFinish { get { return true; } }
    }

    /// <summary>
    /// Pure delay step; the popup argument is not kept, and only the wait time is used.
    /// </summary>
    private class OpeningWait : AbstractTimerOpening
    {
        private float WaitTime;
        
        public OpeningWait(PopupEncounterResult popup, float waitTime) { WaitTime = waitTime; }
        
        public override void Initialize() { }
        
        protected override Action UpdateAction { get { return null; } }
        protected override float TotalTime { get { return WaitTime; } }
    }

    /// <summary>
    /// Hides the popup itself in auto or multi play; otherwise it stays open until a tap.
    /// </summary>
    private class OpeningClose : IOpening
    {
        private PopupEncounterResult Popup;

        public OpeningClose(PopupEncounterResult popup) { Popup = popup; }
        
        public void Initialize()
        {
            if (Popup.IsAuto || Popup.IsMulti)
            {
                Popup.Hide();
            }
        }
        
        public void Update() { }
        public bool IsFinish { get { return true; } }
    }
}
