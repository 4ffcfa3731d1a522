/*
 * Drives a two-condition mission panel for an encounter stage. It reads its inputs from the widget
 * data dictionary and fills in a title, up to two condition rows with chance badges, chest and
 * star counts, and a goal row for the next reward. When UseOpening is set, OnUpdateData first puts
 * the rows into their pre-animation state. Update then plays the steps in OpeningFactoryList one
 * at a time, building each step only when it is reached. The final step lets taps through again
 * and, in auto or multi play, taps by itself so that OnTap calls the Finish callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class WidgetEncounterMission : UICommonWidget {
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
	}

	protected override void OnUpdateData(Dictionary<string, object> data = null, Action<Dictionary<string, object>> cb = null)
	{
		base.OnUpdateData(data, cb);

		// With the opening, the index restarts so the whole sequence replays on each data update,
		// and IsButtonPressed is set so taps are ignored until OpeningClose clears it.
		if (UseOpening) {
			OpeningIndex = 0;
			IsButtonPressed = true;
			Setup(true);
		}
		else {
			Setup();
		}

		// The fade starts near zero only when the opening will fade it in; without the opening the
		// panel shows at full alpha at once.
		if (FadeObject != null) {
			FadeObject.alpha = UseOpening ? 0.01f : 1f;
		}

		// Pushes every slide row to x = 800, including rows beyond the mission count that
		// SetupSlideObject skips.
		if (UseOpening && SlideConditionList != null) {
			foreach (var obj in SlideConditionList) {
				var pos = obj.transform.localPosition;
				pos.x = 800f;
				obj.transform.localPosition = pos;
			}
		}
	}

	//-----------------
	// 演出
	//

	#region  UPDATE
	void Update()
	{
		UpdateOpening();
	}

	/// <summary>
	/// Runs one opening step at a time. A step is built from the factory and initialized on the
	/// first frame it is current, updated each frame, and dropped once finished, so the next frame
	/// builds the step at the next index. Once the index passes the end of the list, IsOpening
	/// turns false and nothing more runs.
	/// </summary>
	void UpdateOpening()
	{
		if (!UseOpening) return;
		if (!IsOpening) return;

		if (CurrentOpening == null) {
			// A null factory entry stalls the sequence at that index.
			if (OpeningFactoryList[OpeningIndex] == null) return;
			CurrentOpening = OpeningFactoryList[OpeningIndex](this);
			CurrentOpening.Initialize();
		}

		if (CurrentOpening == null) return;

		CurrentOpening.Update();

		if (CurrentOpening.IsFinish) {
			CurrentOpening = null;
			++OpeningIndex;
		}
	}
	#endregion //UPDATE

	#region  FACTORY
	/// <summary>
	/// Order of the opening: a fade in, then for condition 0 and then condition 1 a slide in, the
	/// typed description, the landing scale and the chance badge pop, followed by a pause and the
	/// close step. Each entry creates a fresh step bound to the widget passed in.
	/// </summary>
	static readonly List<Func<WidgetEncounterMission, IOpening>> OpeningFactoryList = new List<Func<WidgetEncounterMission, IOpening>>{
		x => new OpeningFadeWrap(x),
		x => new OpeningSlideCondition(x, 0),
		x => new OpeningTypeWriter(x, 0),
		x => new OpeningLandingCondition(x, 0),
		x => new OpeningChanceBadge(x, 0),
		x => new OpeningSlideCondition(x, 1),
		x => new OpeningTypeWriter(x, 1),
		x => new OpeningLandingCondition(x, 1),
		x => new OpeningChanceBadge(x, 1),
		x => new OpeningWait(x),
		x => new OpeningClose(x),
	};
	#endregion //FACTORY

	#region  CONST

	/// <summary>
	/// Rows start 20% larger in the pre state, and the landing step eases them down to normal size.
	/// </summary>
	const float ConditionStartScale = 1.2f;
	const float ConditionEndScale = 1f;

	#endregion //CONST

	#region  INTERFACE
	interface IOpening
	{
		void Initialize();

		void Update();

		bool IsFinish { get; }
	}
	/// <summary>
	/// Base for timed steps: Timer counts seconds since the step started, Progress maps it to 0..1
	/// of TotalTime, and the step finishes once Timer reaches TotalTime.
	/// </summary>
	abstract class AbstractTimerOpening : IOpening
	{
		protected float Timer = 0f;

		public abstract void Initialize();
		protected abstract Action UpdateAction { get; }
		protected abstract float TotalTime { get; }

		/// <summary>
		/// A zero TotalTime counts as fully done, which avoids dividing by zero.
		/// </summary>
		protected float Progress { get { return TotalTime == 0f ? 1f : Mathf.Clamp01(Timer / TotalTime); } }

		/// <summary>
		/// Progress as it was before this frame's deltaTime was added, so each frame covers the
		/// range from BeforeProgress to Progress.
		/// </summary>
		protected float BeforeProgress { get { return TotalTime == 0f ? 1f : Mathf.Clamp01((Timer - Time.deltaTime) / TotalTime); } }

		public void Update()
		{
			// A zero-length step never advances or fires its actions. IsFinish is already true
			// because Timer 0 is not below TotalTime 0, so UpdateOpening drops the step on the
			// same frame.
			if (TotalTime == 0f) return;

			Timer += Time.deltaTime;
			if (UpdateAction != null) UpdateAction();

			// Each key is a point in progress whose action fires once, on the frame whose range
			// (BeforeProgress, Progress] contains it. Example: TotalTime 0.3 and a first frame of
			// 0.016 s give Progress of about 0.053 and BeforeProgress 0, so a key of 0.01 fires on
			// that first frame. A key of 0.99 fires on the last frame because Progress is clamped
			// to 1.
			if (TimingActionDic != null) {
				foreach (var pair in TimingActionDic) {
					if (BeforeProgress < pair.Key && pair.Key <= Progress && pair.Value != null) {
						pair.Value();
					}
				}
			}
		}

		protected virtual Dictionary<float, Action> TimingActionDic { get { return null; } }

		public virtual bool IsFinish { get { return Timer >= TotalTime; } }
	}
	private class OpeningFadeWrap : AbstractTimerOpening
	{
		WidgetEncounterMission Widget;

		public OpeningFadeWrap(WidgetEncounterMission widget) : base()
		{
			Widget = widget;
		}
		public override void Initialize()
		{
		}

		protected override Action UpdateAction { get { return UpdateSlide; } }
		void UpdateSlide()
		{
			if (Widget.FadeObject == null) return;
			// Eases the alpha from the 0.01 set in OnUpdateData up to 1 over half a second.
			Widget.FadeObject.alpha = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, 0.01f, 1f, Progress);
		}

		protected override float TotalTime { get { return 0.5f; } }
	}
	private class OpeningSlideCondition : AbstractTimerOpening
	{
		WidgetEncounterMission Widget;
		int Index;

		public OpeningSlideCondition(WidgetEncounterMission widget, int index) : base()
		{
			Widget = widget;
			Index = index;
		}

		GameObject SlideCondition { get { return Widget.SlideConditionList[Index]; } }

		public override void Initialize()
		{
		}

		protected override Action UpdateAction { get { return UpdateSlide; } }
		void UpdateSlide()
		{
			if (SlideCondition == null) return;
			var pos = SlideCondition.transform.localPosition;
			// Eases the row from the off-screen x = 800 used in the pre state back to its resting
			// x = 0.
			pos.x = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, 800f, 0f, Progress);
			SlideCondition.transform.localPosition = pos;
		}

		protected override Dictionary<float, Action> TimingActionDic{
			get{
				if (_TimingActionDic == null) {
					// Built on first access and reused afterwards; the 0.01 key plays the sound on
					// the first frame whose progress passes 1%.
					_TimingActionDic = new Dictionary<float, Action>{
						{ 0.01f, () => GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_BATTLE_AREANA_BOX_OUT, false, true, 3) },
					};
				}
				return _TimingActionDic;
			}
		}
		private Dictionary<float, Action> _TimingActionDic;

		protected override float TotalTime { get { return 0.3f; } }
	}
	/// <summary>
	/// Not timer based: it finishes only when UIUtil.TypeWriter invokes the callback passed in
	/// Initialize, and its Update does nothing.
	/// </summary>
	private class OpeningTypeWriter : IOpening
	{
		WidgetEncounterMission Widget;
		int Index;

		public OpeningTypeWriter(WidgetEncounterMission widget, int index) : base()
		{
			Widget = widget;
			Index = index;
		}

		UILabel ConditionLabel { get { return Widget.ConditionLabelList[Index]; } }

		BattleFloorMission Mission { get { return Widget.FloorMissionList[Index]; } }

		public void Initialize()
		{
			Action callback = () => IsFinish = true;
			// Types the mission description into the label that SetupConditionLabel left empty in
			// the pre state.
			UIUtil.TypeWriter(ConditionLabel, Mission.Description, 0.025f, true, callback);
		}

		public void Update()
		{
		}

		public bool IsFinish { get; private set; }
	}
	private class OpeningLandingCondition : AbstractTimerOpening
	{
		WidgetEncounterMission Widget;
		int Index;

		public OpeningLandingCondition(WidgetEncounterMission widget, int index) : base()
		{
			Widget = widget;
			Index = index;
		}

		GameObject SlideCondition { get { return Widget.SlideConditionList[Index]; } }


		public override void Initialize()
		{
		}

		protected override Action UpdateAction { get { return UpdateSlide; } }
		void UpdateSlide()
		{
			if (SlideCondition == null) return;
			var scale = SlideCondition.transform.localScale;
			// Scales the row down from ConditionStartScale to ConditionEndScale on x and y,
			// keeping its z scale.
			var s = UIUtil.Ease(UIUtil.Easing.EaseOutCubic, ConditionStartScale, ConditionEndScale, Progress);
			scale.x = s;
			scale.y = s;
			SlideCondition.transform.localScale = scale;
		}

		protected override float TotalTime { get { return 0.25f; } }
	}
	private class OpeningChanceBadge : AbstractTimerOpening
	{
		WidgetEncounterMission Widget;
		int Index;

		public OpeningChanceBadge(WidgetEncounterMission widget, int index) : base()
		{
			Widget = widget;
			Index = index;
		}

		GameObject ChanceBadge { get { return Widget.ChanceBadgeList[Index]; } }
		ParticleSystem ChanceEffect { get { return Widget.ChanceEffectList[Index]; } }
		BattleFloorMission Mission { get { return Widget.FloorMissionList[Index]; } }

		public override void Initialize()
		{
		}

		protected override Action UpdateAction { get { return UpdateSlide; } }
		void UpdateSlide()
		{
			if (ChanceBadge == null) return;
			var scale = ChanceBadge.transform.localScale;
			// EaseOutBack from 8 to 1 starts the badge large, after its 0.01 pre-state scale, and
			// settles it at normal size.
			var s = UIUtil.Ease(UIUtil.Easing.EaseOutBack, 8f, 1f, Progress);
			scale.x = s;
			scale.y = s;
			ChanceBadge.transform.localScale = scale;
		}

		protected override Dictionary<float, Action> TimingActionDic{
			get{
				if (_TimingActionDic == null) {
					// The cracker sound plays as progress passes 0.9. As progress passes 0.99, the
					// second sound plays and the particle effect is switched on. Both happen near
					// the end of the 0.25 s pop.
					_TimingActionDic = new Dictionary<float, Action>{
						{ 0.9f, () => GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_RANK_UP_CRACKER, false, false, 3) },
						{ 0.99f, () => {
							GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN, false, false, 3);
							UIUtil.SetActive(ChanceEffect, true);
						} },
					};
				}
				return _TimingActionDic;
			}
		}
		private Dictionary<float, Action> _TimingActionDic;

		/// <summary>
		/// Missions without a chance get zero length, so the step ends at once and its badge,
		/// hidden by SetupChanceObject, is never animated.
		/// </summary>
		protected override float TotalTime { get { return Mission.IsChance ? 0.25f : 0f; } }
	}
	private class OpeningWait : AbstractTimerOpening
	{
		WidgetEncounterMission Widget;
		public OpeningWait(WidgetEncounterMission widget) : base()
		{
			Widget = widget;
		}
		/// <summary>
		/// Multi play waits 1.5 s before closing; other play waits 0.5 s.
		/// </summary>
		float WaitTime { get { return Widget.IsMulti ? 1.5f : 0.5f; } }

		public override void Initialize()
		{
		}

		protected override Action UpdateAction { get { return null; } }

		protected override float TotalTime { get { return WaitTime; } }
	}
	private class OpeningClose : IOpening
	{
		WidgetEncounterMission Widget;
		public OpeningClose(WidgetEncounterMission widget)
		{
			Widget = widget;
		}

		/// <summary>
		/// Clearing IsButtonPressed lets taps through again. In auto or multi play, OnTap is called
		/// here so Finish runs without a tap, which also sets IsButtonPressed again.
		/// </summary>
		public void Initialize()
		{
			Widget.IsButtonPressed = false;
			if (Widget.IsAuto || Widget.IsMulti) {
				Widget.OnTap();
			}
		}

		public void Update()
		{
		}

		/// <summary>
		/// Finishes at once, so after its single Initialize the index moves past the list and the
		/// opening ends.
		/// </summary>
		public bool IsFinish { get { return true; } }
	}
	#endregion //INTERFACE

	#region  PROPERTY
	/// <summary>
	/// True while OpeningIndex still points at a factory entry.
	/// </summary>
	bool IsOpening{ get { return OpeningIndex < OpeningFactoryList.Count; } }
	/// <summary>
	/// The data entry is a Func&lt;bool&gt; evaluated on each read, so it gives the current state;
	/// a missing or null entry gives false.
	/// </summary>
	bool IsAuto { get { var action = GetData("IsAuto", (Func<bool>)(() => false)); return action == null ? false : action(); } }
	bool IsMulti { get { return GetData("IsMulti", false); } }
	#endregion //PROPERTY

	#region  DATAGETTER
	int StageNo { get { return GetData("StageNo", 0); } }
	int CurrentPoint { get { return GetData("CurrentPoint", 0); } }
	List<BattleFloorMission> FloorMissionList { get { return GetData("FloorMissionList", (List<BattleFloorMission>)null); } }
	List<BattleEncounterInfo.RewardInfo> RewardInfoList { get { return GetData("RewardInfoList", (List<BattleEncounterInfo.RewardInfo>)null); } }
	Func<int, Texture> GetChestTexture { get { return GetData("GetChestTexture", (Func<int, Texture>)null); } }
	Action Finish { get { return GetData("Finish", (Action)null); } }
	#endregion //DATAGETTER

	#region  DATAFUNC
	/// <summary>
	/// A "Title" entry in the data wins. Otherwise the title is the localized floor name with
	/// StageNo + 1, so StageNo 0 shows floor 1.
	/// </summary>
	string Title { get { return GetData("Title", string.Format(UIManager.LocalizeKey("SCORE_EVENT_FLOOR_NAME"), StageNo + 1)); } }
	/// <summary>
	/// First reward, in list order, whose point is above CurrentPoint. Example: points 10, 20 and
	/// 30 with CurrentPoint 15 give the 20-point reward; with CurrentPoint 30 or more the result is
	/// null.
	/// </summary>
	BattleEncounterInfo.RewardInfo? NextReward{
		get{
			if (RewardInfoList == null) return null;

			foreach (var info in RewardInfoList) {
				if (info.point > CurrentPoint) { return info; }
			}

			return null;
		}
	}
	#endregion //DATAFUNC

	#region  UIPARTS
	[SerializeField]
	bool UseOpening = false;

	[SerializeField]
	UIWidget FadeObject;

	[SerializeField]
	List<GameObject> SlideConditionList;

	[SerializeField]
	UILabel TitleLabel;

	[SerializeField]
	List<GameObject> ChanceObjectList;

	[SerializeField]
	List<GameObject> ChanceBadgeList;

	[SerializeField]
	List<ParticleSystem> ChanceEffectList;

	[SerializeField]
	List<UILabel> ConditionLabelList;

	[SerializeField]
	List<UITexture> ChestTextureList;

	[SerializeField]
	List<UILabel> ChestCountLabelList;

	[SerializeField]
	List<UILabel> StarCountLabelList;

	[SerializeField]
	UILabel GoalChestCountLabel;

	[SerializeField]
	UILabel GoalCountLabel;

	[SerializeField]
	UITexture GoalChestTexture;

	[SerializeField]
	GameObject GoalParent;

	[SerializeField]
	GameObject GoalCompleteParent;
	#endregion //UIPARTS

	#region  PARAMS
	IOpening CurrentOpening = null;
	bool IsButtonPressed = false;

	string FormatCount(int count)
	{
		return string.Format(UIManager.LocalizeKey("TRADE_LIST_ITEM_NUM"), count);
	}
	#endregion //PARAMS

	#region  SETUP
	/// <summary>
	/// isPre true puts the rows into the state the opening animates from; false shows them
	/// finished. Only the first two missions are shown.
	/// </summary>
	void Setup(bool isPre = false)
	{
		SetupTitle();
		for (int i = 0; i < 2; ++i) {
			SetupCondition(i, isPre);
		}

		SetupGoal();
	}
	
	void SetupTitle()
	{
		UIUtil.SetText(TitleLabel, Title);
	}

	void SetupCondition(int i, bool isPre = false)
	{
		// With fewer than two missions, the extra row is left untouched.
		if (i >= FloorMissionList.Count) { return; }
		var mission = FloorMissionList[i];
		SetupSlideObject(i, isPre);
		SetupChanceObject(i, mission, isPre);
		SetupConditionLabel(i, mission, isPre);
		SetupChest(i, mission);
		SetupStar(i, mission);
	}

	void SetupSlideObject(int i, bool isPre = false)
	{
		if (SlideConditionList == null) { return; }
		if (i >= SlideConditionList.Count) { return; }

		// Pre state: off to the right at x = 800 and enlarged. Otherwise the row sits in place at
		// normal scale.
		var pos = SlideConditionList[i].transform.localPosition;
		pos.x = isPre ? 800f : 0f;
		SlideConditionList[i].transform.localPosition = pos;


		var scale =	SlideConditionList[i].transform.localScale;
		var s = isPre ? ConditionStartScale : 1f;
		scale.x = s;
		scale.y = s;
		SlideConditionList[i].transform.localScale = scale;
	}

	void SetupChanceObject(int i, BattleFloorMission mission, bool isPre = false)
	{
		// The chance block is shown only for chance missions. In the pre state its badge shrinks
		// to 0.01 and its particle effect stays off until OpeningChanceBadge turns it on.
		if (i >= ChanceObjectList.Count) return;
		UIUtil.SetActive(ChanceObjectList[i], mission.IsChance);

		if (i >= ChanceBadgeList.Count) { return; }
		var scale = ChanceBadgeList[i].transform.localScale;
		var s = isPre ? 0.01f : 1f;
		scale.x = s;
		scale.y = s;
		ChanceBadgeList[i].transform.localScale = scale;

		if (isPre) {
			UIUtil.SetActive(ChanceEffectList[i], false);
		}
	}

	void SetupConditionLabel(int i, BattleFloorMission mission, bool isPre = false)
	{
		if (i >= ConditionLabelList.Count) { return; }
		// Left empty in the pre state so OpeningTypeWriter can type it in.
		UIUtil.SetText(ConditionLabelList[i], isPre ? string.Empty : mission.Description);
	}

	void SetupChest(int i, BattleFloorMission mission)
	{
		// Chest display applies only to chance missions, and the texture is fetched with argument
		// 0 rather than a mission value.
		if (!mission.IsChance) return;
		if (GetChestTexture == null) return;
		if (i >= ChestTextureList.Count) { return; }
		if (i >= ChestCountLabelList.Count) { return; }

		if (ChestTextureList[i] != null) {
			ChestTextureList[i].mainTexture = GetChestTexture(0);
		}

		UIUtil.SetText(ChestCountLabelList[i], FormatCount(mission.RewardNum));
	}

	void SetupStar(int i, BattleFloorMission mission)
	{
		if (i >= StarCountLabelList.Count) return;
		UIUtil.SetText(StarCountLabelList[i], FormatCount(mission.Point));
	}

	void SetupGoal()
	{
		// With no reward left above CurrentPoint, the goal row is swapped for the completed row.
		if (NextReward == null) {
			UIUtil.SetActive(GoalParent, false);
			UIUtil.SetActive(GoalCompleteParent, true);
			return;
		}

		UIUtil.SetActive(GoalParent, true);
		UIUtil.SetActive(GoalCompleteParent, false);

		var reward = NextReward.Value;
		UIUtil.SetText(GoalChestCountLabel, FormatCount(reward.num));
		// Shows the points still needed. Example: a reward at 20 with CurrentPoint 15 shows 5; the
		// 0 branch covers a reward not above the current point.
		UIUtil.SetText(GoalCountLabel, FormatCount(reward.point > CurrentPoint ? reward.point - CurrentPoint : 0));
		if (GoalChestTexture != null && GetChestTexture != null) {
			GoalChestTexture.mainTexture = GetChestTexture(reward.rewardType);
		}
	}
	#endregion //SETUP

	#region  CALLBACK
	/// <summary>
	/// Ignores presses while the opening runs or after a press has gone through, so Finish is
	/// invoked at most once until OpeningClose clears the flag again.
	/// </summary>
	public void OnTap()
	{
		if (IsButtonPressed) return;
		IsButtonPressed = true;

		if (Finish != null) { Finish(); }
	}
	#endregion //CALLBACK
}
