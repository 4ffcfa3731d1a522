/*
 * Shows a championship artifact box popup in one of three modes, chosen by the "viewType" entry: a
 * status view that counts down until the box can be opened, a result view that flies knocked-down
 * monster icons into the box and then plays the rewards, and an artifact-only view. Initialize
 * reads the window data, sets up the shared widgets in SetUp and runs that mode's init. Update
 * then calls that mode's handler every frame, which moves m_CurrentStatus forward. Coroutines,
 * animation clips, modal close callbacks and the public AnimationEnd also change the state, and
 * the frame handler reacts to it. Each flying icon is a nested Bezier mover whose arrival callback
 * raises the box counter and the progress bar, and the popup closes by sliding its root away and
 * fading the background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupChampionshipArtifactGacha : UIWindow
{
	/// <summary>
	/// States of the result and artifact-only sequences. The frame handlers act on the plain states
	/// and then park in a _WAIT state. OPENING_WAIT is left by the StartMoveMonsterIcons coroutine,
	/// OPEN_TREASTURE_BOX_WAIT by AnimationEnd and SHOW_ARTIFACT_WAIT by a modal close callback.
	/// SHOW_MONSTERS_WAIT and HOW_TO_GET_NEXT_WAIT are polled every frame.
	/// </summary>
	private enum ChampionshipArtifactStatus
	{
		NONE = 0,
		OPENING = 1,
		OPENING_WAIT = 2,
		SHOW_MONSTERS = 3,
		SHOW_MONSTERS_WAIT = 4,
		OPEN_TREASTURE_BOX = 5,
		OPEN_TREASTURE_BOX_WAIT = 6,
		SHOW_ARTIFACT = 7,
		SHOW_ARTIFACT_WAIT = 8,
		HOW_TO_GET_NEXT = 9,
		HOW_TO_GET_NEXT_WAIT = 10,
		END = 11,
		TW_Show_Treasure = 12
	}

	/// <summary>
	/// Read from the "viewType" data entry; NONE makes Initialize hide the window and makes Update
	/// do nothing.
	/// </summary>
	public enum ViewType
	{
		NONE = 0,
		SHOW_STATUS = 1,
		SHOW_RESULT = 2,
		SHOW_ARTIFACT_ONLY = 3
	}

	/// <summary>
	/// Moves one GameObject along a cubic Bezier curve from P1 to P4, with P2 and P3 as control
	/// points. It advances only through repeated UpdatePoints calls after StartMoving, and it fires
	/// its finish action once.
	/// </summary>
	private class Bezier
	{
		private Vector3 P1;

		private Vector3 P2;

		private Vector3 P3;

		private Vector3 P4;

		/// <summary>
		/// Normalized progress: 0 at the start, and movement counts as finished once it passes 1.
		/// </summary>
		private float t;

		private GameObject m_MoveObject;

		private float m_duration = 1f;

		private bool m_isFinished;

		private bool m_isStart;

		/// <summary>
		/// True after StartMoving; the result update advances only movers that are started and not
		/// yet finished.
		/// </summary>
		public bool IsStated
		{
			get
			{
				return m_isStart;
			}
		}

		/// <summary>
		/// Cleared after its first call, so it fires at most once, whether the end is reached by
		/// time or by SetToEnd.
		/// </summary>
		private Action m_FinishedAction { get; set; }

		public Bezier(Vector3 _p1, Vector3 _p2, Vector3 _p3, Vector3 _p4, GameObject _obj, Action _finishAction = null, float _duration = 1f)
		{
			P1 = _p1;
			P2 = _p2;
			P3 = _p3;
			P4 = _p4;
			m_MoveObject = _obj;
			m_isFinished = false;
			m_isStart = false;
			t = 0f;
			m_duration = _duration;
			m_FinishedAction = _finishAction;
		}

		/// <summary>
		/// The moved objects are created inactive in SetUpPosition and appear only here.
		/// </summary>
		public void StartMoving()
		{
			m_isStart = true;
			UIUtil.SetActive(m_MoveObject, true);
		}

		public void UpdatePoints()
		{
			if (!m_isStart)
			{
				return;
			}
			// With the default 1 s duration at 60 fps, t passes 1 after about 60 calls. The finish
			// branch does not touch the object, so the callback still fires after ScaleAnimation
			// has destroyed the object; only the position write checks for null.
			t += Time.deltaTime / m_duration;
			if (t > 1f)
			{
				m_isFinished = true;
				if (m_FinishedAction != null)
				{
					m_FinishedAction();
					m_FinishedAction = null;
				}
			}
			else if (m_MoveObject != null)
			{
				// easeOutSine turns t into sin(t·π/2). For t=0.5 that gives about 0.707, so the
				// icon covers most of the curve early and slows as it nears the box.
				m_MoveObject.transform.localPosition = PathEditInfo.CalculateBezierPoint(easeOutSine(0f, 1f, t), P1, P2, P3, P4);
			}
		}

		/// <summary>
		/// Runs alongside the movement. For the first half of the duration the object grows from 1
		/// to 1.5, then it shrinks to 0.001 and is destroyed. With a 1 s duration each phase lasts
		/// 0.5 s, so the object is gone at about the moment movement ends.
		/// </summary>
		public IEnumerator ScaleAnimation()
		{
			float _time = m_duration / 1f * 0.5f;
			iTween.ValueTo(m_MoveObject, iTween.Hash("from", 1f, "to", 1.5f, "time", _time, "easetype", iTween.EaseType.easeInQuad, "onupdate", (Action<float>)delegate(float value)
			{
				if (m_MoveObject != null)
				{
					m_MoveObject.transform.localScale = new Vector3(value, value, 1f);
				}
			}));
			yield return new WaitForSeconds(_time);
			iTween.ValueTo(m_MoveObject, iTween.Hash("from", 1.5f, "to", 0.001f, "time", _time, "easetype", iTween.EaseType.easeInQuad, "onupdate", (Action<float>)delegate(float value)
			{
				if (m_MoveObject != null)
				{
					m_MoveObject.transform.localScale = new Vector3(value, value, 1f);
				}
			}));
			yield return new WaitForSeconds(_time);
			UnityEngine.Object.Destroy(m_MoveObject);
		}

		/// <summary>
		/// Returns start + (end − start)·sin(value·π/2): a value of 0 gives start, and 1 gives end.
		/// </summary>
		private float easeOutSine(float start, float end, float value)
		{
			end -= start;
			return end * Mathf.Sin(value / 1f * ((float)Math.PI / 2f)) + start;
		}

		private float easeInCirc(float start, float end, float value)
		{
			end -= start;
			return 0f - end * (Mathf.Sqrt(1f - value * value) - 1f) + start;
		}

		private float easeOutCirc(float start, float end, float value)
		{
			value -= 1f;
			end -= start;
			return end * Mathf.Sqrt(1f - value * value) + start;
		}

		/// <summary>
		/// Used when the player taps through the flight. It hides the object and fires any pending
		/// finish action, so the box counter still advances once for every icon that has not
		/// arrived, including ones never started.
		/// </summary>
		public void SetToEnd()
		{
			t = m_duration;
			m_isFinished = true;
			UIUtil.SetActive(m_MoveObject, false);
			if (m_FinishedAction != null)
			{
				m_FinishedAction();
				m_FinishedAction = null;
			}
		}

		public bool IsFinishMoving()
		{
			return m_isFinished;
		}
	}

	[SerializeField]
	[Header("Common")]
	private GameObject m_BGForResult;

	[SerializeField]
	private GameObject m_BGForStatus;

	[SerializeField]
	private UISprite m_BGSprite;

	[SerializeField]
	private GameObject m_MonsterKnockDownContainer;

	[SerializeField]
	private GameObject m_ClassDataContainer;

	[SerializeField]
	[Header("For Status")]
	private UILabel m_TimeLabel;

	[SerializeField]
	private UILabel m_RemainNumLabel;

	[SerializeField]
	private ViewType m_ViewType;

	[SerializeField]
	private GameObject m_NextTimeContainer;

	[SerializeField]
	private ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState m_BoxState;

	[SerializeField]
	private UISprite m_ClassIcon;

	[SerializeField]
	private UILabel m_GetArtifactNumLabel;

	[SerializeField]
	private UILabel m_AddArtifactNumByClassUpLabel;

	[SerializeField]
	private UILabel m_NextClassGetLabel;

	[SerializeField]
	private GameObject m_Balloon;

	[SerializeField]
	private UILabel m_BalloonGetArtifactNum;

	/// <summary>
	/// Seconds left before the box opens in the status view; reduced by the frame time on every
	/// update.
	/// </summary>
	private float m_OpenTime;

	/// <summary>
	/// Value last written to the time label; it is compared with m_OpenTime by whole seconds to
	/// limit rewrites.
	/// </summary>
	private float m_DisplayOpenTime;

	/// <summary>
	/// Set when the box state changes, so that the next status update refreshes the visible objects
	/// once.
	/// </summary>
	private bool m_isChangedStatus;

	/// <summary>
	/// Knockdowns needed to open the box: 15 unless the "baseOpenNum" entry overrides it.
	/// </summary>
	private int m_BaseOpenNum = 15;

	[SerializeField]
	[Header("For Result")]
	private Transform m_StartPoint;

	[SerializeField]
	private Transform m_EndPoint;

	[SerializeField]
	private GameObject m_rootWrap;

	[SerializeField]
	private GameObject m_MonsterContainer;

	[SerializeField]
	private GameObject m_LeagueBoxObject;

	[SerializeField]
	private GameObject m_KnockDownBaseObject;

	[SerializeField]
	private GameObject m_MonsterEffectObject;

	[SerializeField]
	private GameObject m_KnockDownMonsterContainer;

	[SerializeField]
	private GameObject m_KnockDownLabelContainer;

	[SerializeField]
	private GameObject m_LeagueBoxOpenObject;

	[SerializeField]
	private GameObject m_ProgressbarContainer;

	[SerializeField]
	private UIWidget m_BoxWidget;

	[SerializeField]
	private UILabel m_TotalKnockDownLabel;

	[SerializeField]
	private UILabel m_BoxKnockDownLabel;

	[SerializeField]
	private UILabel m_OpeningKnockDownLabel;

	[SerializeField]
	private UILabel m_NextNeedKnockDownNumLabel;

	[SerializeField]
	private UIProgressBar m_ProgressBar;

	/// <summary>
	/// Delay between icon launches in StartMoveMonsterIcons; OnTap_Next sets it to zero so the
	/// remaining launches are no longer spaced out.
	/// </summary>
	[SerializeField]
	[Header("次のモンスターアイコンが出るまでの間隔(秒)")]
	private float m_Interval = 0.2f;

	[Header("一つのモンスターアイコンが移動する時間(秒)")]
	[SerializeField]
	private float m_MoveTime = 1f;

	[SerializeField]
	[Header("ボックスアニメーションの後、ラベルが動くまでの秒数(秒)")]
	private float m_LabelInterval = 0.1f;

	/// <summary>
	/// Monster ids from "IDList"; SetUpPosition builds one icon for each of the first
	/// m_TotalKnockDownNum entries.
	/// </summary>
	[SerializeField]
	private int[] m_ShowMonsterIdArray;

	[SerializeField]
	private ChampionshipArtifactStatus m_CurrentStatus;

	[SerializeField]
	private GameObject m_MonsterMoveEffect;

	[SerializeField]
	private GameObject m_artifactBanner;

	/// <summary>
	/// Count already in the box; UpdateBoxKnockDownLabel raises it by one per arrival, up to
	/// m_BaseOpenNum.
	/// </summary>
	private int m_BaseKnockDownNum;

	private int m_AddBoxNum;

	/// <summary>
	/// Knockdowns added per flying icon; it scales the remaining-total label down as icons launch.
	/// </summary>
	private float m_AddRate;

	/// <summary>
	/// Box progress per arrived icon, measured after the total is capped at the open count.
	/// </summary>
	private float m_AddRateRound;

	/// <summary>
	/// Starting value of m_BaseKnockDownNum, kept because that field is raised during the flight.
	/// </summary>
	private int m_BaseDefaultValue;

	private List<Bezier> m_BezierList;

	/// <summary>
	/// Angle in radians of the line from the start point to the end point, taken from world
	/// positions; the curve control points are placed around it.
	/// </summary>
	private float m_StartEndTheta;

	private bool m_IsFinishInitialize;

	/// <summary>
	/// While true, Hide does nothing. InitForResult sets it, and _waitAndHide clears it.
	/// </summary>
	private bool m_IsLock;

	private ExtraRewardOverall m_extraRewardOverall;

	private ChampionshipRewardData TW_extraRewardOverall = null;

	/// <summary>
	/// Set once the treasure chain starts, so that SHOW_ARTIFACT does not start it again when the
	/// chain returns there.
	/// </summary>
	private bool IsShow_TW_Treasure = false;

	private List<ExtraRewardArtifact> m_extraRewAfList = null;

	/// <summary>
	/// Index of the next artifact modal; m_extRewMax holds the count.
	/// </summary>
	private int m_extRewIdx;

	private int m_extRewMax;

	/// <summary>
	/// Seconds left in SHOW_MONSTERS_WAIT; reduced at the end of every UpdateForResult and held at
	/// zero.
	/// </summary>
	private float m_waitTime;

	/// <summary>
	/// Number of icons to fly; after setup StartMoveMonsterIcons lowers it once per launch.
	/// </summary>
	private int m_TotalKnockDownNum;

	/// <summary>
	/// True when the starting count plus the added count reaches the open count. It decides whether
	/// the box opens and which closing clip plays.
	/// </summary>
	private bool m_IsOpenBox;

	/// <summary>
	/// Scale of the box counter label taken at init, used as the base of its pulse.
	/// </summary>
	private Vector2 m_KnockDownScaleVec;

	/// <summary>
	/// True when the arena maximum class id is at least the user's class id; SetUp then shows the
	/// class-max text and clears the bonus label.
	/// </summary>
	private bool IsClassMax
	{
		get
		{
			return masterDataManager.Instance.ArenaMaxClassId >= masterDataManager.Instance.userDataInfo.ClassId;
		}
	}

	/// <summary>
	/// Supplied through the "skipButtonPanel" window data entry, and may be null.
	/// </summary>
	private UIPanel SkipButtonPanel
	{
		get
		{
			return GetData("skipButtonPanel", (UIPanel)null);
		}
	}

	private string m_devideFormat = string.Empty;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		// The view type must be set before SetUp, because SetUp shows and hides widgets by view
		// type.
		m_ViewType = UIUtil.GetData(data, "viewType", ViewType.NONE);
		SetUp();
		switch (m_ViewType)
		{
		case ViewType.SHOW_STATUS:
			InitForStatus();
			break;
		case ViewType.SHOW_RESULT:
			InitForResult();
			break;
		case ViewType.SHOW_ARTIFACT_ONLY:
			InitForArtifactOnly();
			break;
		default:
			base.Hide();
			break;
		}
		// The flag gates the result and artifact-only frame handlers until the mode's init has
		// run. OPENING is set after init even for the status view, which never reads it.
		m_IsFinishInitialize = true;
		m_CurrentStatus = ChampionshipArtifactStatus.OPENING;
	}

	private void SetUp()
	{
		UIUtil.SetActive(m_BGForResult, m_ViewType == ViewType.SHOW_RESULT);
		UIUtil.SetActive(m_BGForStatus, m_ViewType == ViewType.SHOW_STATUS);
		UIUtil.SetActive(m_artifactBanner, m_ViewType == ViewType.SHOW_STATUS);
		UIUtil.SetActive(m_KnockDownLabelContainer, m_ViewType == ViewType.SHOW_RESULT);
		UIUtil.SetActive(m_Balloon, m_ViewType == ViewType.SHOW_STATUS);
		// Overrides the toggle above: the banner shows only in the status view, and only when
		// ArtifactManager reports ALLOW.
		if (Singleton<ArtifactManager>.Instance.CheckGachable() == ArtifactManager.GACHABLE.ALLOW)
		{
			UIUtil.SetActive(m_artifactBanner, m_ViewType == ViewType.SHOW_STATUS);
		}
		else
		{
			UIUtil.SetActive(m_artifactBanner, false);
		}
		UITexture component = m_LeagueBoxObject.GetComponent<UITexture>();
		AssetManager.SetArtifactBoxTexture(6, 1, component);
		UITexture component2 = m_LeagueBoxOpenObject.GetComponent<UITexture>();
		AssetManager.SetArtifactBoxTexture(6, 2, component2);
		// Both box objects get their textures from AssetManager; the second one starts hidden and
		// is swapped in when the box opens.
		UIUtil.SetActive(m_LeagueBoxOpenObject, false);
		m_BaseOpenNum = UIUtil.GetData(m_data, "baseOpenNum", m_BaseOpenNum);
		m_BaseKnockDownNum = UIUtil.GetData(m_data, "baseDownNum", 0);
		m_BaseDefaultValue = m_BaseKnockDownNum;
		m_AddBoxNum = UIUtil.GetData(m_data, "addNum", 0);
		m_devideFormat = UIManager.LocalizeKey("DEVIDE_2_VALUES");
		PvPUserClassInfo.SetupClassIcon(m_ClassIcon, masterDataManager.Instance.userDataInfo.ClassId);
		int data = UIUtil.GetData(m_data, "getArtiNum", 0);
		m_GetArtifactNumLabel.text = data.ToString();
		m_BalloonGetArtifactNum.text = data.ToString();
		// At the class maximum the method returns here and leaves the class-up bonus label empty.
		if (IsClassMax)
		{
			m_NextClassGetLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_ARTIFACT_CLASS_MAX");
			m_AddArtifactNumByClassUpLabel.text = string.Empty;
			return;
		}
		m_NextClassGetLabel.text = UIManager.LocalizeKey("CHAMPIONSHIP_ARTIFACT_NEXT");
		m_AddArtifactNumByClassUpLabel.text = "+" + UIUtil.GetData(m_data, "addArtiClassUP", 0);
	}

	private void InitForArtifactOnly()
	{
		// The artifact list is taken only when the reward entry exists; the knockdown, class and
		// progress widgets are hidden for this mode.
		m_extraRewardOverall = UIUtil.GetData<ExtraRewardOverall>(m_data, "extraRewardOverall", null);
		if (m_extraRewardOverall != null)
		{
			m_extraRewAfList = m_extraRewardOverall.artifactList;
		}
		UIUtil.SetActive(m_KnockDownMonsterContainer, false);
		UIUtil.SetActive(m_ClassDataContainer, false);
		UIUtil.SetActive(m_ProgressbarContainer.gameObject, false);
		SetupSkipButton(false);
	}

	private void InitForStatus()
	{
		// "openTime" is read as seconds and is counted down by UpdateForStatus.
		m_OpenTime = (float)UIUtil.GetData(m_data, "openTime", 0.0);
		m_DisplayOpenTime = m_OpenTime;
		m_isChangedStatus = false;
		m_BoxState = UIUtil.GetData(m_data, "boxState", ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.NONE);
		m_BoxWidget.color = Color.gray;
		m_TimeLabel.text = string.Empty;
		// Left true so that the first WAIT_OPEN update fills the counter labels and the progress
		// bar.
		m_isChangedStatus = true;
		UpdateActiveBoxStateObject();
		UIUtil.UITexture_SetTexture(m_artifactBanner, AssetManager.GetArtifactGachaTexture(Singleton<ArtifactManager>.Instance.RecBannerName));
		SetupSkipButton(false);
	}

	private void InitForResult()
	{
		// Locks Hide until _waitAndHide has finished the closing animation, and hides the root
		// until the opening clip starts.
		m_IsLock = true;
		m_IsOpenBox = false;
		UIUtil.SetActive(m_rootWrap, false);
		m_ShowMonsterIdArray = UIUtil.GetData<int[]>(m_data, "IDList", null);
		m_extraRewardOverall = UIUtil.GetData<ExtraRewardOverall>(m_data, "extraRewardOverall", null);
		if (m_extraRewardOverall != null)
		{
			m_extraRewAfList = m_extraRewardOverall.artifactList;
		}
		TW_extraRewardOverall = null;
		TW_extraRewardOverall = UIUtil.GetData<ChampionshipRewardData>(m_data, "TW_TreasureList", null);
		IsShow_TW_Treasure = false;
		m_BoxWidget.color = Color.white;
		m_TotalKnockDownNum = m_ShowMonsterIdArray.Length;
		m_BoxKnockDownLabel.text = UIUtil.Format(m_devideFormat, m_BaseKnockDownNum, m_BaseOpenNum);
		m_OpeningKnockDownLabel.text = m_BaseOpenNum.ToString();
		m_KnockDownScaleVec = new Vector2(m_BoxKnockDownLabel.gameObject.transform.localScale.x, m_BoxKnockDownLabel.gameObject.transform.localScale.y);
		m_StartEndTheta = Mathf.Atan2(m_EndPoint.position.y - m_StartPoint.position.y, m_EndPoint.position.x - m_StartPoint.position.x);
		// The icon count is capped twice: first at the added count, then at what fits before the
		// box is full. Example: base 10, open 15, addNum 8 and 12 ids. The count goes 12→8. Since
		// 10+8 ≥ 15, num becomes 15 and the box opens; then 8+10 ≥ 15, so 5 icons fly. m_AddRate
		// is 8/5 = 1.6 and m_AddRateRound is (15−10)/5 = 1.
		if (m_TotalKnockDownNum > m_AddBoxNum)
		{
			m_TotalKnockDownNum = m_AddBoxNum;
		}
		int num = m_AddBoxNum + m_BaseKnockDownNum;
		if (m_AddBoxNum + m_BaseKnockDownNum >= m_BaseOpenNum)
		{
			num = m_BaseOpenNum;
			m_IsOpenBox = true;
			// The open time from the window data is formatted like the status countdown, leaving
			// out the hour when it is zero.
			DateTime dateTime = UIUtil.ConvertUnixTimeToUtcDateTime(GetData("openTime", 0.0));
			string format = ((dateTime.Hour <= 0) ? "mm:ss" : "HH:mm:ss");
			m_TimeLabel.text = dateTime.ToString(format);
		}
		else
		{
			// When the box stays shut this shows how many are still needed; for example, base 3,
			// added 4 and open 15 shows 8.
			m_NextNeedKnockDownNumLabel.text = (m_BaseOpenNum - num).ToString();
		}
		if (m_TotalKnockDownNum + m_BaseKnockDownNum >= m_BaseOpenNum)
		{
			m_TotalKnockDownNum = m_BaseOpenNum - m_BaseKnockDownNum;
		}
		m_AddRate = (float)m_AddBoxNum / (float)m_TotalKnockDownNum;
		m_AddRateRound = (float)(num - m_BaseKnockDownNum) / (float)m_TotalKnockDownNum;
		SetUpPosition();
		m_TotalKnockDownLabel.text = m_AddBoxNum.ToString();
		SetupSkipButton(false);
	}

	/// <summary>
	/// Does nothing without a panel. When shown, the panel's depth is placed one above its parent
	/// so it draws over the popup.
	/// </summary>
	private void SetupSkipButton(bool active)
	{
		if (!(SkipButtonPanel == null))
		{
			if (!active)
			{
				UIUtil.SetActive(SkipButtonPanel, false);
				return;
			}
			UIUtil.SetActive(SkipButtonPanel, true);
			SetPanelDepthByParent(SkipButtonPanel, 1);
		}
	}

	/// <summary>
	/// Copies the reward list into a queue for the modal chain. A missing or empty list makes
	/// Show_TW_TreasureRewardItem go back to SHOW_ARTIFACT at once.
	/// </summary>
	private void Start_TW_TreasureGet()
	{
		IsShow_TW_Treasure = true;
		m_CurrentStatus = ChampionshipArtifactStatus.TW_Show_Treasure;
		List<ChampionshipRewardItem> list = new List<ChampionshipRewardItem>();
		if (TW_extraRewardOverall != null && TW_extraRewardOverall.RewardList != null)
		{
			list = TW_extraRewardOverall.RewardList;
		}
		Queue<ChampionshipRewardItem> queue = new Queue<ChampionshipRewardItem>();
		foreach (ChampionshipRewardItem item in list)
		{
			queue.Enqueue(item);
		}
		Show_TW_TreasureRewardItem(queue);
	}

	/// <summary>
	/// Shows one modal per item. Each modal's close callback marks the item RECEIVED and calls this
	/// again on the same queue. Once the queue is empty the status returns to SHOW_ARTIFACT, where
	/// the set flag sends the flow on to the artifacts.
	/// </summary>
	private void Show_TW_TreasureRewardItem(Queue<ChampionshipRewardItem> _itemQueue)
	{
		if (_itemQueue != null && _itemQueue.Count > 0)
		{
			ChampionshipRewardItem _item = _itemQueue.Dequeue();
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string name = "ModalStageClearItemGet";
			bool flag = false;
			// Category id 1 uses the monster get modal with base id and soul count. Any other item
			// uses the item get modal, which is set up through its component after it is shown.
			if (_item.AssetCategoryId == 1)
			{
				flag = true;
				name = "ModalMonsterGetAnimation";
				dictionary.Add("MonsterBaseId", _item.AssetValue);
				dictionary.Add("SoulNum", _item.AssetNum);
			}
			else
			{
				dictionary.Add("IsTreasure", false);
			}
			UIBase uIBase = UIManager.ShowModalNoBgmFade(name, dictionary, delegate
			{
				_item.ChangeStatus(ChampionshipRewardData.RewardStatus.RECEIVED);
				Show_TW_TreasureRewardItem(_itemQueue);
			});
			if (!flag)
			{
				uIBase.GetComponent<ModalStageClearItemGet>().InitDropItem(_item.AssetCategoryId, _item.AssetValue, _item.AssetNum, _item.RewardText, null, null);
			}
		}
		else
		{
			m_CurrentStatus = ChampionshipArtifactStatus.SHOW_ARTIFACT;
		}
	}

	/// <summary>
	/// The progress bar starts at the existing fraction, for example 10/15. Each icon gets random
	/// radii of 200–299 and 600–799, since the integer Random.Range excludes its maximum. For even
	/// indexes the first control angle lies between θ+π/2 and θ+π and the second between θ and
	/// θ+π/2; odd indexes mirror this to the other side. Consecutive icons therefore curve on
	/// alternating sides of the start-to-end line.
	/// </summary>
	private void SetUpPosition()
	{
		m_BezierList = new List<Bezier>();
		Vector3 localPosition = Vector3.zero;
		Vector3 localPosition2 = Vector3.zero;
		UpdateProgressBar((float)m_BaseKnockDownNum / (float)m_BaseOpenNum);
		for (int i = 0; i < m_TotalKnockDownNum; i++)
		{
			localPosition = Vector3.zero;
			localPosition2 = Vector3.zero;
			float num = 0f;
			float num2 = 0f;
			int num3 = UnityEngine.Random.Range(200, 300);
			int num4 = UnityEngine.Random.Range(600, 800);
			if (i % 2 == 0)
			{
				num = m_StartEndTheta + (float)Math.PI / 2f * UnityEngine.Random.value + (float)Math.PI / 2f;
				num2 = m_StartEndTheta + (float)Math.PI / 2f * UnityEngine.Random.value;
			}
			else
			{
				num = m_StartEndTheta - (float)Math.PI / 2f * UnityEngine.Random.value - (float)Math.PI / 2f;
				num2 = m_StartEndTheta - (float)Math.PI / 2f * UnityEngine.Random.value;
			}
			localPosition = new Vector3(Mathf.Cos(num) * (float)num3 + m_StartPoint.localPosition.x, Mathf.Sin(num) * (float)num3 + m_StartPoint.localPosition.y, 1f);
			localPosition2 = new Vector3(Mathf.Cos(num2) * (float)num4 + m_EndPoint.localPosition.x, Mathf.Sin(num2) * (float)num4 + m_EndPoint.localPosition.y, 1f);
			// The icon is drawn one depth above the box widget, carries a copy of the move effect
			// and stays inactive until its mover starts.
			GameObject gameObject = UIManager.LoadCommonWidget("WidgetMonsterIconLight").gameObject;
			MonsterIconLight component = gameObject.GetComponent<MonsterIconLight>();
			component.GetComponent<UIWidget>().depth = m_BoxWidget.depth + 1;
			component.SetMonster(m_ShowMonsterIdArray[i]);
			GameObject gameObject2 = NGUITools.AddChildWithoutInstantiate(m_MonsterContainer, gameObject);
			component.OffsetDepth();
			NGUITools.AddChildWithoutInstantiate(gameObject2, UnityEngine.Object.Instantiate(m_MonsterMoveEffect));
			UIUtil.SetActive(gameObject2, false);
			// Every curve starts at the start point offset by the knockdown container and ends at
			// the end point; arriving calls UpdateBoxKnockDownLabel.
			Vector3 endPos = m_StartPoint.transform.localPosition + m_KnockDownMonsterContainer.transform.localPosition;
			gameObject2.transform.localPosition = endPos;
			Bezier item = new Bezier(endPos, localPosition, localPosition2, m_EndPoint.transform.localPosition, gameObject2, UpdateBoxKnockDownLabel, m_MoveTime);
			m_BezierList.Add(item);
		}
	}

	private void StartOpeningAnimation()
	{
		// Without an Animation component the flow goes straight to the icon flight.
		if (m_animation != null)
		{
			m_animation.enabled = true;
			m_animation.Play("ChampionshipArtifactOpen1");
			UIUtil.SetActive(m_rootWrap, true);
		}
		else
		{
			FinishOpeningAnimation();
		}
	}

	/// <summary>
	/// Plays the second opening clip; without an Animation component it goes straight to the icon
	/// flight.
	/// </summary>
	private void FinishOpening1()
	{
		if (m_animation != null)
		{
			m_animation.enabled = true;
			m_animation.Play("ChampionshipArtifactOpen2");
		}
		else
		{
			FinishOpeningAnimation();
		}
	}

	/// <summary>
	/// The coroutine started here is what moves the state out of OPENING_WAIT into SHOW_MONSTERS.
	/// </summary>
	private void FinishOpeningAnimation()
	{
		StartCoroutine(StartMoveMonsterIcons());
	}

	private void UpdateProgressBar(float _value)
	{
		if (m_ProgressBar != null)
		{
			m_ProgressBar.value = _value;
		}
	}

	/// <summary>
	/// Waits until the end of the frame, then enters SHOW_MONSTERS and launches one icon per
	/// m_Interval.
	/// </summary>
	private IEnumerator StartMoveMonsterIcons()
	{
		yield return new WaitForEndOfFrame();
		m_CurrentStatus = ChampionshipArtifactStatus.SHOW_MONSTERS;
		m_animation.enabled = true;
		for (int i = 0; i < m_BezierList.Count; i++)
		{
			// The count is lowered before the label is written, so with 5 icons and a rate of 1.6
			// the label reads 6, 4, 3, 1 and 0. Movers already finished by a tap skip their launch
			// and their wait, so the label drops to 0 at once.
			m_TotalKnockDownNum--;
			int num = (int)((float)m_TotalKnockDownNum * m_AddRate);
			m_TotalKnockDownLabel.text = num.ToString();
			if (m_BezierList[i].IsFinishMoving())
			{
				continue;
			}
			StartCoroutine(StartScaleAnimation(m_KnockDownBaseObject, 1f, 1.2f, 0.1f, iTween.EaseType.easeInCubic, delegate(float _v)
			{
				if (m_KnockDownBaseObject != null)
				{
					m_KnockDownBaseObject.transform.localScale = new Vector3(_v, _v, 1f);
				}
			}));
			GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_SOUL_CHANGE);
			m_BezierList[i].StartMoving();
			StartCoroutine(m_BezierList[i].ScaleAnimation());
			yield return new WaitForSeconds(m_Interval);
		}
	}

	/// <summary>
	/// Arrival callback for each icon. The box squashes and stretches, and the effect is turned off
	/// and on so it is enabled again on every arrival. The count rises only while it is below the
	/// open count. The label update is delayed by m_LabelInterval through Invoke, which looks up
	/// the method by its name string, so renaming StartLabelAnimation stops that update.
	/// </summary>
	private void UpdateBoxKnockDownLabel()
	{
		StartCoroutine(StartScaleAnimation(m_LeagueBoxObject, 0f, 0.25f, 0.075f, iTween.EaseType.easeInCubic, delegate(float _v)
		{
			if (m_LeagueBoxObject != null)
			{
				m_LeagueBoxObject.transform.localScale = new Vector3(1f - _v, 1f + _v, 1f);
			}
		}, 0.035f));
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_START);
		UIUtil.SetActive(m_MonsterEffectObject, false);
		UIUtil.SetActive(m_MonsterEffectObject, true);
		if (m_BaseKnockDownNum < m_BaseOpenNum)
		{
			m_BaseKnockDownNum++;
			Invoke("StartLabelAnimation", m_LabelInterval);
		}
	}

	private void StartLabelAnimation()
	{
		StartCoroutine(StartScaleAnimation(m_BoxKnockDownLabel.gameObject, m_KnockDownScaleVec.x, m_KnockDownScaleVec.y * 1.1f, 0.1f, iTween.EaseType.easeInCubic, delegate(float _v)
		{
			if (m_BoxKnockDownLabel.gameObject != null)
			{
				m_BoxKnockDownLabel.gameObject.transform.localScale = new Vector3(_v, _v, 1f);
			}
		}, 0.035f));
		Debug.Log("rate = " + m_AddRateRound + " , base = " + m_BaseKnockDownNum + " , def = " + m_BaseDefaultValue);
		// Progress is the arrived count times m_AddRateRound, added to the starting count.
		// Example: start 10, rate 1; after the first arrival the count is 11, num2 is 1, and the
		// bar shows 11/15. A fraction of 0.5 rounds up to 1 through the +0.5 cast.
		int num = m_BaseKnockDownNum - m_BaseDefaultValue;
		if (num < 0)
		{
			num = 0;
		}
		float num2 = m_AddRateRound * (float)num;
		Debug.Log("the float rate ===> " + num2 + " , int rate ===> " + (int)num2);
		UpdateProgressBar((num2 + (float)m_BaseDefaultValue) / (float)m_BaseOpenNum);
		int num3 = (int)(num2 + 0.5f);
		m_BoxKnockDownLabel.text = UIUtil.Format(m_devideFormat, num3 + m_BaseDefaultValue, m_BaseOpenNum);
	}

	/// <summary>
	/// Tweens from _from − _timeDiff up to _to, waits _time − _timeDiff, then tweens back to _from
	/// over _time + _timeDiff. For the box this gives −0.035→0.25 over 0.075 s, a 0.04 s wait, then
	/// 0.25→0 over 0.11 s, with a peak scale of (0.75, 1.25).
	/// </summary>
	private IEnumerator StartScaleAnimation(GameObject _obj, float _from, float _to, float _time, iTween.EaseType _easeType, Action<float> _update, float _timeDiff = 0f)
	{
		StartItweenAnim(_obj, _from - _timeDiff, _to, _time, _easeType, _update);
		yield return new WaitForSeconds(_time - _timeDiff);
		StartItweenAnim(_obj, _to, _from, _time + _timeDiff, _easeType, _update);
	}

	private void StartItweenAnim(GameObject _obj, float _from, float _to, float _time, iTween.EaseType _easeType, Action<float> _update)
	{
		iTween.ValueTo(_obj, iTween.Hash("from", _from, "to", _to, "time", _time, "easetype", _easeType, "onupdate", _update));
	}

	/// <summary>
	/// WAIT_TIME shows the countdown container and grays the box. WAIT_OPEN shows the knockdown
	/// widgets and whitens the box. Any other state leaves the color as it was.
	/// </summary>
	private void UpdateActiveBoxStateObject()
	{
		UIUtil.SetActive(m_NextTimeContainer, m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME);
		UIUtil.SetActive(m_RemainNumLabel.gameObject, m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN);
		UIUtil.SetActive(m_MonsterKnockDownContainer, m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN);
		UIUtil.SetActive(m_StartPoint.gameObject, m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN);
		UIUtil.SetActive(m_BoxKnockDownLabel.gameObject, m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN);
		UIUtil.SetActive(m_ProgressbarContainer, m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN);
		if (m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME)
		{
			m_BoxWidget.color = Color.gray;
		}
		else if (m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN)
		{
			m_BoxWidget.color = Color.white;
		}
	}

	private void ExtraRewardArtifactAnimation(Action _endAct = null)
	{
		// Calls the end action when there are no artifacts or all have been shown; otherwise it
		// shows the artifact at the current index and marks the return data.
		if (m_extRewMax <= 0 || m_extRewIdx >= m_extRewMax)
		{
			if (_endAct != null)
			{
				_endAct();
			}
			return;
		}
		AddToReturnData("GetArtifact", true);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("extraRewardArtifact", m_extraRewAfList[m_extRewIdx]);
		dictionary.Add("getType", ModalArtifactGetAnimation.GET_TYPE.GACHA);
		UIManager.ShowModalNoBgmFade("ModalArtifactGetAnimation", dictionary, delegate
		{
			// After each modal closes the index advances. If more artifacts remain, the state goes
			// back to OPEN_TREASTURE_BOX so the box-open clip plays before the next one.
			m_extRewIdx++;
			if (m_extRewIdx >= m_extRewMax)
			{
				_endAct();
			}
			else
			{
				m_CurrentStatus = ChampionshipArtifactStatus.OPEN_TREASTURE_BOX;
			}
		});
	}

	private void StartHowToGetNextRewardAnimation()
	{
		// The same choice is polled in HOW_TO_GET_NEXT_WAIT, which waits for whichever clip was
		// started here.
		if (m_IsOpenBox)
		{
			m_animation.Play("ChampionshipArtifactNextGetWrap");
		}
		else
		{
			m_animation.Play("ChampionshipArtifactNextGetWrap2");
		}
	}

	/// <summary>
	/// Flow: OPENING waits for any running clip, then the box opens. AnimationEnd sets
	/// SHOW_ARTIFACT, the artifact modals play, and END slides the popup away.
	/// </summary>
	private void UpdateForArtifactOnly()
	{
		if (!m_IsFinishInitialize)
		{
			return;
		}
		switch (m_CurrentStatus)
		{
		case ChampionshipArtifactStatus.OPENING:
			if (IsAnimationPlaying())
			{
				break;
			}
			m_extRewMax = m_extraRewAfList.Count;
			m_extRewIdx = 0;
			m_animation.enabled = true;
			m_CurrentStatus = ChampionshipArtifactStatus.OPEN_TREASTURE_BOX;
			break;
		case ChampionshipArtifactStatus.OPEN_TREASTURE_BOX:
			UIUtil.SetActive(m_LeagueBoxObject, false);
			UIUtil.SetActive(m_LeagueBoxOpenObject, true);
			SetupSkipButton(true);
			m_animation.Play("TreasureBoxOpen_2");
			m_CurrentStatus = ChampionshipArtifactStatus.OPEN_TREASTURE_BOX_WAIT;
			break;
		case ChampionshipArtifactStatus.SHOW_ARTIFACT:
			m_CurrentStatus = ChampionshipArtifactStatus.SHOW_ARTIFACT_WAIT;
			ExtraRewardArtifactAnimation(delegate
			{
				m_CurrentStatus = ChampionshipArtifactStatus.END;
			});
			break;
		case ChampionshipArtifactStatus.END:
			m_CurrentStatus = ChampionshipArtifactStatus.NONE;
			StartCoroutine(_waitAndHide());
			break;
		}
	}

	/// <summary>
	/// The status view keeps counting down while in WAIT_TIME and switches to WAIT_OPEN once the
	/// time runs out.
	/// </summary>
	private void UpdateForStatus()
	{
		m_OpenTime -= Time.deltaTime;
		// In WAIT_TIME nothing happens while the whole second is unchanged, so the label is
		// rewritten once per second. Right after init it stays blank for up to a second.
		if (m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME && (int)m_OpenTime == (int)m_DisplayOpenTime)
		{
			return;
		}
		if (m_BoxState == ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME && m_OpenTime < 0f)
		{
			m_DisplayOpenTime = 0f;
			m_isChangedStatus = true;
			m_BoxState = ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN;
		}
		m_DisplayOpenTime = m_OpenTime;
		switch (m_BoxState)
		{
		case ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_OPEN:
			if (m_isChangedStatus)
			{
				m_BoxKnockDownLabel.text = UIUtil.Format(m_devideFormat, m_BaseKnockDownNum, m_BaseOpenNum);
				UpdateProgressBar((float)m_BaseKnockDownNum / (float)m_BaseOpenNum);
				m_TotalKnockDownLabel.text = (m_BaseOpenNum - m_BaseKnockDownNum).ToString();
				UpdateActiveBoxStateObject();
				m_isChangedStatus = false;
			}
			break;
		case ChampionshipTopInfo.ChampionshipLeagueBoxInfo.EBoxState.WAIT_TIME:
		{
			if (m_isChangedStatus)
			{
				UpdateActiveBoxStateObject();
				m_isChangedStatus = false;
			}
			// The remaining seconds are read as a Unix time, so the time fields form the
			// countdown: 3725 s shows 01:02:05, and 125 s shows 02:05 because the hour is zero.
			DateTime dateTime = UIUtil.ConvertUnixTimeToUtcDateTime(m_DisplayOpenTime);
			string format = ((dateTime.Hour <= 0) ? "mm:ss" : "HH:mm:ss");
			m_TimeLabel.text = dateTime.ToString(format);
			break;
		}
		}
	}

	private void UpdateForResult()
	{
		if (!m_IsFinishInitialize)
		{
			return;
		}
		switch (m_CurrentStatus)
		{
		case ChampionshipArtifactStatus.OPENING:
			if (IsAnimationPlaying())
			{
				return;
			}
			StartOpeningAnimation();
			m_CurrentStatus = ChampionshipArtifactStatus.OPENING_WAIT;
			break;
		case ChampionshipArtifactStatus.SHOW_MONSTERS:
		{
			// The flag stays true on the first frame in which no started mover is still moving.
			// The state then moves on, with a one-second pause and the artifact index reset.
			bool flag = true;
			for (int i = 0; i < m_BezierList.Count; i++)
			{
				if (!m_BezierList[i].IsFinishMoving() && m_BezierList[i].IsStated)
				{
					m_BezierList[i].UpdatePoints();
					flag = false;
				}
			}
			if (flag)
			{
				m_CurrentStatus = ChampionshipArtifactStatus.SHOW_MONSTERS_WAIT;
				m_waitTime = 1f;
				if (m_extraRewAfList != null)
				{
					m_extRewMax = m_extraRewAfList.Count;
					m_extRewIdx = 0;
				}
			}
			break;
		}
		case ChampionshipArtifactStatus.SHOW_MONSTERS_WAIT:
			if (m_waitTime <= 0f)
			{
				m_CurrentStatus = ChampionshipArtifactStatus.OPEN_TREASTURE_BOX;
			}
			break;
		case ChampionshipArtifactStatus.OPEN_TREASTURE_BOX:
			if (m_IsOpenBox)
			{
				UIUtil.SetActive(m_LeagueBoxObject, false);
				UIUtil.SetActive(m_LeagueBoxOpenObject, true);
				SetupSkipButton(true);
				m_animation.enabled = true;
				m_animation.Play("TreasureBoxOpen_2");
				m_CurrentStatus = ChampionshipArtifactStatus.OPEN_TREASTURE_BOX_WAIT;
			}
			else
			{
				m_CurrentStatus = ChampionshipArtifactStatus.HOW_TO_GET_NEXT;
			}
			break;
		case ChampionshipArtifactStatus.SHOW_ARTIFACT:
			// Order of rewards: treasure items first, then the artifacts, then the next-reward
			// hint.
			if (!IsShow_TW_Treasure && TW_extraRewardOverall != null && TW_extraRewardOverall.RewardList != null)
			{
				Start_TW_TreasureGet();
			}
			else if (m_extraRewAfList != null)
			{
				m_CurrentStatus = ChampionshipArtifactStatus.SHOW_ARTIFACT_WAIT;
				ExtraRewardArtifactAnimation(delegate
				{
					m_CurrentStatus = ChampionshipArtifactStatus.HOW_TO_GET_NEXT;
				});
			}
			else
			{
				m_CurrentStatus = ChampionshipArtifactStatus.HOW_TO_GET_NEXT;
			}
			break;
		case ChampionshipArtifactStatus.HOW_TO_GET_NEXT:
			StartHowToGetNextRewardAnimation();
			m_CurrentStatus = ChampionshipArtifactStatus.HOW_TO_GET_NEXT_WAIT;
			break;
		case ChampionshipArtifactStatus.HOW_TO_GET_NEXT_WAIT:
			if (m_IsOpenBox)
			{
				if (!m_animation.IsPlaying("ChampionshipArtifactNextGetWrap"))
				{
					m_CurrentStatus = ChampionshipArtifactStatus.END;
				}
			}
			else if (!m_animation.IsPlaying("ChampionshipArtifactNextGetWrap2"))
			{
				m_CurrentStatus = ChampionshipArtifactStatus.END;
			}
			break;
		case ChampionshipArtifactStatus.END:
			m_CurrentStatus = ChampionshipArtifactStatus.NONE;
			StartCoroutine(_waitAndHide());
			break;
		}
		// Runs every frame after the switch, which is what drains the SHOW_MONSTERS_WAIT pause.
		if (m_waitTime > 0f)
		{
			m_waitTime -= Time.deltaTime;
		}
		else
		{
			m_waitTime = 0f;
		}
	}

	/// <summary>
	/// Public entry point that sets SHOW_ARTIFACT whatever the current state; in the shown flow it
	/// ends OPEN_TREASTURE_BOX_WAIT.
	/// </summary>
	public void AnimationEnd()
	{
		m_CurrentStatus = ChampionshipArtifactStatus.SHOW_ARTIFACT;
	}

	/// <summary>
	/// Slides the root to y 1072 over 0.5 s and fades the background alpha to 0 over 0.2 s. The
	/// lock is released before Hide so the override passes through to the base.
	/// </summary>
	private IEnumerator _waitAndHide()
	{
		float _time = 0.5f;
		iTween.ValueTo(m_rootWrap, iTween.Hash("from", 0f, "to", 1072f, "time", _time, "easetype", iTween.EaseType.easeInOutBack, "onupdate", (Action<float>)delegate(float value)
		{
			if (m_rootWrap != null)
			{
				Vector3 localPosition = m_rootWrap.transform.localPosition;
				localPosition.y = value;
				m_rootWrap.transform.localPosition = localPosition;
			}
		}));
		iTween.ValueTo(m_BGSprite.gameObject, iTween.Hash("from", m_BGSprite.color.a, "to", 0f, "time", 0.2f, "easetype", iTween.EaseType.linear, "onupdate", (Action<float>)delegate(float value)
		{
			if (m_BGSprite != null)
			{
				Color color = m_BGSprite.color;
				color.a = value;
				m_BGSprite.color = color;
			}
		}));
		yield return new WaitForSeconds(_time);
		m_IsLock = false;
		Hide();
	}

	/// <summary>
	/// Ignored while the result view holds its lock, which keeps the closing animation from being
	/// cut off.
	/// </summary>
	public override void Hide()
	{
		if (!m_IsLock)
		{
			base.Hide();
		}
	}

	public override void OnBack()
	{
		base.OnBack();
	}

	/// <summary>
	/// Tap-through works only in the result view and shortens whichever stage is playing.
	/// </summary>
	public void OnTap_Next()
	{
		if (m_ViewType != ViewType.SHOW_RESULT)
		{
			return;
		}
		switch (m_CurrentStatus)
		{
		case ChampionshipArtifactStatus.OPENING_WAIT:
			if (m_animation != null && m_animation.isPlaying)
			{
				if (!m_animation.IsPlaying("ChampionshipArtifactOpen2"))
				{
					m_animation.Play("ChampionshipArtifactOpen2");
				}
				// Jumps the second opening clip to 95% and samples it, so the pose is applied in
				// this frame.
				if (m_animation["ChampionshipArtifactOpen2"].normalizedTime < 0.95f)
				{
					m_animation["ChampionshipArtifactOpen2"].normalizedTime = 0.95f;
				}
				m_animation.Sample();
			}
			break;
		case ChampionshipArtifactStatus.SHOW_MONSTERS:
		{
			// Finishes every unfinished mover, firing its arrival callback, and removes the launch
			// spacing for the coroutine's remaining loop.
			for (int i = 0; i < m_BezierList.Count; i++)
			{
				if (!m_BezierList[i].IsFinishMoving())
				{
					m_BezierList[i].SetToEnd();
				}
			}
			m_Interval = 0f;
			break;
		}
		case ChampionshipArtifactStatus.HOW_TO_GET_NEXT_WAIT:
			if (!(m_animation != null) || !m_animation.isPlaying)
			{
				break;
			}
			// The open-box hint clip can be skipped only after a quarter of it has played; the
			// other clip can be skipped at any point.
			if (m_animation.IsPlaying("ChampionshipArtifactNextGetWrap"))
			{
				if (!(m_animation["ChampionshipArtifactNextGetWrap"].normalizedTime < 0.25f))
				{
					if (m_animation["ChampionshipArtifactNextGetWrap"].normalizedTime < 0.98f)
					{
						m_animation["ChampionshipArtifactNextGetWrap"].normalizedTime = 0.98f;
					}
				}
			}
			if (m_animation.IsPlaying("ChampionshipArtifactNextGetWrap2"))
			{
				if (m_animation["ChampionshipArtifactNextGetWrap2"].normalizedTime < 0.98f)
				{
					m_animation["ChampionshipArtifactNextGetWrap2"].normalizedTime = 0.98f;
				}
				m_animation.Sample();
			}
			break;
		}
	}

	public void OnTapHelp()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		// The help URL is the championship info URL from APIAgent with "11" appended.
		dictionary.Add("url", APIAgent.Instance.GetUrl(APIAgent.URL.URL_CHAMPIONSHIP_INFO) + "11");
		dictionary.Add("title", UIManager.LocalizeKey("CHAMPIONSHIP_HELP_TITLE"));
		UIManager.ShowModal("ModalWebWindow", dictionary);
	}

	public void OnTapSkip()
	{
		UIUtil.SetActive(SkipButtonPanel, false);
		switch (m_ViewType)
		{
		case ViewType.SHOW_RESULT:
			// An index equal to the count makes any later artifact step end at once, and END
			// starts the closing slide on the next update.
			m_extRewIdx = m_extRewMax;
			m_CurrentStatus = ChampionshipArtifactStatus.END;
			break;
		case ViewType.SHOW_ARTIFACT_ONLY:
			m_extRewIdx = m_extRewMax;
			m_CurrentStatus = ChampionshipArtifactStatus.END;
			break;
		}
	}

	/// <summary>
	/// Calls the handler for the current view; NONE does nothing.
	/// </summary>
	private void Update()
	{
		switch (m_ViewType)
		{
		case ViewType.SHOW_STATUS:
			UpdateForStatus();
			break;
		case ViewType.SHOW_RESULT:
			UpdateForResult();
			break;
		case ViewType.SHOW_ARTIFACT_ONLY:
			UpdateForArtifactOnly();
			break;
		}
	}

	public void OnTapBanner()
	{
		// Switches to the gacha top screen with the artifact header.
		UIManager.ChangeScreenScreenGachaTop(GachaHeader.HEADER_TYPE.ARTIFACT);
	}
}
