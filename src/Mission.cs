/*
 * Holds one mission parsed from a server JSON object. The constructor copies the scalar fields,
 * builds the decent and prize lists, and keeps the action bitfield that the Is* properties read.
 * Progress and remaining time are computed on each read from the stored counts and limit. For the
 * world map, the mission creates one strategy object on first use, chosen by its animation type
 * through a static factory table. That strategy finds the map object to point at and puts the
 * mission-rank icon on it. GetTargetPosition and SetMapObjectIcon both go through the same cached
 * strategy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * @file    Mission.cs
 * @brief   ミッションデータクラス
 */
public class Mission
{
	/** ミッション行動ビット */
    private enum MissionActionBf
    {
		// ミッションクリア時の挙動を塔の移動演出に変更する用フラグ、これがあると塔、義勇軍の移動演出を行う
        ClearInTower = 1,

		// 子供のミッション用フラグ、これ有りはmc_idが入っているので「子供ミッションの一部」として名前を出すかどうか
        CompChild = 2,

		// 親のミッション用フラグ　親の達成度を子ミッションのクリア数で算出する
        CompParent = 4,

		// ギルドミッションフラグ これもちでかつ受注状態の場合ギルドミッションの必要表示を出す
        GuildMission = 8,

		// ギルドに所属していないギルドミッション
        GuildMissionNoEntry = 0x10,

		// ギルドに所属しているギルドミッション
        GuildMissionEntry = 0x20,

		// クリアしてるよフラグ
        Clear = 0x40,

        // 受取済み
        AlreadyReceive = 128,

		// 新規ミッションかどうか
        NewMission = 256,

		// 毎日クエストフラグ
        DailyMission = 512,

		// 週間クエスト
        WeeklyMission = 1024,

        /** 遷移先がWebView.dll内にあるのでショートカットで飛ばすと表示できない */
        WebView = 2048,

        /** 宝箱非表示 */
        TreasureBoxHide = 4096,

        /** ウェブビューを概要画面(最新・すすめ)に配置（MOB-16502） */
        TutorialMissionWebView = 8192,

        /** バッジ：ビギナー用ミッション */
        BadgeBeginerMission = 16384,

        /** バッジ：カムバック用ミッション */
        BadgeComebackMission = 32768,


    }
	/// <summary>
	/// Cache for the strategy built by CreateWorldAnimation. It is filled on first access through
	/// the WorldAnimation property and then reused, so the animation type is looked up only once
	/// per mission.
	/// </summary>
	private IWorldAnimation _WorldAnimation;
    /// <summary>
    /// Maps each animation type to a constructor for its strategy, shared by every Mission
    /// instance. A type with no entry here falls back to NoneAnimation in CreateWorldAnimation.
    /// </summary>
    private static readonly Dictionary<MissionWorldAnimationType, Func<Mission, IWorldAnimation>> WorldAnimationFactoryDic = new Dictionary<MissionWorldAnimationType, Func<Mission, IWorldAnimation>>
    {
        { MissionWorldAnimationType.Normal, x => new NormalAnimation(x) },
        { MissionWorldAnimationType.WorldEvent, x => new WorldEventAnimation(x) },
        { MissionWorldAnimationType.Quest, x => new QuestAnimation(x) },
        { MissionWorldAnimationType.Pvp, x => new PvpAnimation(x) },
        { MissionWorldAnimationType.Borg, x => new BorgAnimation(x) },
        { MissionWorldAnimationType.SingleEvent, x => new SingleEventAnimation(x) },
        { MissionWorldAnimationType.None, x => new NoneAnimation() },
    };

	/** タブ種別 */
	public MissionTabType TabType         { get; private set; }
	/** イベントタイプ */
	public EventData.EVENT_TYPE EventType { get; private set; }
	/** イベントID */
	public int EventId                    { get; private set; }
	/** セグメントID */
	public int SegmentId                  { get; private set; }
	/** 報酬追加値 */
	public int PrizeExtraValue            { get; private set; }
	/** ミッションID */
	public int MissionId                  { get; private set; }

    /** ミッションカテゴリーID */
    public int MissionCategoryId { get; private set; }

	/** アニメーション種別 */
	public MissionWorldAnimationType WorldAnimationType { get; private set; }
	/** アニメーション値 */
	public int WorldAnimationValue        { get; private set; }
	/** 達成条件進捗 */
	public int ClearCount                 { get; private set; }
	/** 達成条件目標 */
	public int Border                     { get; private set; }
	/** ミッション説明 */
	public string Description             { get; private set; }
	/** ヒントメッセージ */
	public string HintMessage             { get; private set; }
	/** 制限時間 */
	public int LimitTime                  { get; private set; }
	/** 遷移先種別 */
	public MissionDestinationType DestinationType { get; private set; }
	/** 遷移先ID */
	public int DestinationId              { get; private set; }
	/** ミッションメッセージ */
	public string Message                 { get; private set; }
	/** 選択肢ID */
	public int SelectionId                { get; private set; }
	/** ミッションランク */
	public int MissionRank                { get; private set; }
	/** アイコンキャラクターの名称（文言） */
	public string MissionIconCategoryText { get; private set; }
	/** ヘッダータイプ */
	public MissionHeaderType HeaderType   { get; private set; }
	/** ミッションリスト作成ビット */
	public int ActionBf                   { get; private set; }
	/** ポップアップ演出タイプ */
	public MissionWorldPopupType WorldPopupType { get; private set; }

    /** デセント情報 */
    public List<MissionDecent> DecentList = new List<MissionDecent>();
	/** 報酬情報 */
	public List<MissionPrize> PrizeList   = new List<MissionPrize>();

	/**
	 * コンストラクタ
	 */
	public Mission(JSONObject json, MissionTabType tab)
	{
		// The tab comes from the caller, while every other field is read by its short JSON key.
		// Enum fields are cast straight from the raw integer, so a number with no named member is
		// kept as that value.
		TabType         = tab;
		EventType       = (EventData.EVENT_TYPE)json.GetInt("eType");
		EventId         = json.GetInt("eId");
		SegmentId       = json.GetInt("segId");
		PrizeExtraValue = json.GetInt("pExVal");
		MissionId       = json.GetInt("miId");
		MissionCategoryId = json.GetInt("miCId");
		WorldAnimationType  = (MissionWorldAnimationType)json.GetInt("wAniType");
		WorldAnimationValue = json.GetInt("wAniVal");
		ClearCount      = json.GetInt("cCnt");
		Border          = json.GetInt("bdr");
		// Only the description is passed through UIUtil.ReplaceLine before being stored; the hint,
		// message and icon text are stored as received.
		Description     = UIUtil.ReplaceLine(json.GetString("desc"));
		HintMessage     = json.GetString("hMes");
		LimitTime       = json.GetInt("limUT");
		DestinationType = (MissionDestinationType)json.GetInt("dType");
		DestinationId   = json.GetInt("dId");
		Message         = json.GetString("mes");
		SelectionId     = json.GetInt("sId");
		MissionRank     = json.GetInt("miRank");
		MissionIconCategoryText = json.GetString("miIconCatText");
		HeaderType      = (MissionHeaderType)json.GetInt("newMHType");
		WorldPopupType  = (MissionWorldPopupType)json.GetInt("wPopType");
		// This is the bitfield tested by the Is* properties below using the MissionActionBf
		// values. For example, 0x40 | 0x80 = 192 makes both IsClear and IsAlreadyReceive true.
		ActionBf        = json.GetInt("aBf");

		/** デセント */
		var dList = json.GetJSONObject("dList");
		// A missing or empty dList leaves DecentList empty rather than null. Each element becomes
		// one MissionDecent, in source order.
		if (dList != null && !dList.IsEmpty) {
			foreach (var value in dList.list) {
                DecentList.Add(new MissionDecent(value));
			}
		}

		/** 報酬 */
		var pList = json.GetJSONObject("pList");
		if (pList != null && !pList.IsEmpty) {
			foreach (var value in pList.list) {
				// Each prize is given this mission so it can expose MissionId, EventType,
				// IsGuildMission and a result message built from the description.
				PrizeList.Add(new MissionPrize(value, this));
			}
		}
	}

	/** ミッションのフラグデータ群 */
	public bool IsClearInTower      { get { return (ActionBf & (int)MissionActionBf.ClearInTower) > 0; } }
	public bool IsCompParent        { get { return (ActionBf & (int)MissionActionBf.CompParent)   > 0; } }
	public bool IsCompChild         { get { return (ActionBf & (int)MissionActionBf.CompChild)    > 0; } }
	public bool IsGuildMission      { get { return (ActionBf & (int)MissionActionBf.GuildMission) > 0; } }
	public bool IsClear             { get { return (ActionBf & (int)MissionActionBf.Clear)        > 0; } }
	public bool IsAlreadyReceive    { get { return (ActionBf & (int)MissionActionBf.AlreadyReceive) > 0; } }
	/// <summary>
	/// Unlike the other flags, the new-mission bit is also masked by the local IsRead. Marking a
	/// mission read therefore removes it from MissionTab.NewCount without changing ActionBf.
	/// </summary>
	public bool IsNewMission        { get { return (ActionBf & (int)MissionActionBf.NewMission)  > 0 && !IsRead; } }
	public bool IsDailyMission      { get { return (ActionBf & (int)MissionActionBf.DailyMission) > 0; } }
	public bool IsWeeklyMission     { get { return (ActionBf & (int)MissionActionBf.WeeklyMission) > 0; } }
    public bool IsWebView           { get { return (ActionBf & (int)MissionActionBf.WebView) > 0; } }
    public bool IsTreasureBoxHide   { get { return (ActionBf & (int)MissionActionBf.TreasureBoxHide) > 0; } }
    public bool IsTutorialMissionWebView  { get { return (ActionBf & (int)MissionActionBf.TutorialMissionWebView) > 0;  } }
    public bool IsGuildMissionNoEntry     { get { return (ActionBf & (int)MissionActionBf.GuildMissionNoEntry) > 0; } }
    public bool IsGuildMissionEntry       { get { return (ActionBf & (int)MissionActionBf.GuildMissionEntry) > 0;   } }

	/** バッジ「ビギナーミッション」表示フラグ */
	public bool IsBeginnerMission { get { return (ActionBf & (int)MissionActionBf.BadgeBeginerMission) > 0; } }
	/** バッジ「カムバックミッション」表示フラグ */
	public bool IsComebackMission { get { return (ActionBf & (int)MissionActionBf.BadgeComebackMission) > 0; } }

	/** マイモンスター関連（HeaderTypeで判断） */
	public bool IsMyMonsterMission  { get { return HeaderType == MissionHeaderType.MyMonster; } }

	/** 既読にしたかどうか */
	public bool IsRead { get; set; }

	/** 期限までの残り秒数 */
	public int RemainSec {
		get {
			// Delegates to UIUtil.CalcRemainingSec with the stored limit. SetMapObjectIcon treats
			// a negative result as expired, but only when LimitTime is positive.
			return UIUtil.CalcRemainingSec(LimitTime);
		}
	}

	/** 進捗率 */
	public float Progress {
		get {
			// A Border of 0 or less yields 0 instead of dividing by zero. Otherwise the ratio is
			// clamped to 0..1: ClearCount 3 with Border 5 gives 0.6, and 7 of 5 gives 1.
			return (Border > 0) ? Mathf.Clamp01((float)ClearCount / (float)Border) : 0.0f;
		}
	}

	/** 選択肢付き報酬が含まれているかどうか */
	public bool IsContainSelectablePrize {
		get {
			// Returns as soon as one prize has view type Select. An empty PrizeList returns false.
			foreach (var prize in PrizeList) {
				if (prize.NoticeViewType == MissionNoticeViewType.Select) {
					return true;
				}
			}
			return false;
		}
	}
	

	// ワールドアニメーションの対象となるマップオブジェクトを返す
	// ただし、該当しない場合はnullを返す
	public MapObject GetTargetPosition()
	{
		// Forwards to the cached strategy, which returns null when the current screen is not the
		// world map, when the map is missing, or when no target matches.
		if (WorldAnimation == null) return null;
		return WorldAnimation.TargetPosition;
	}

	// マップオブジェクトにアイコンを設定する
	public void SetMapObjectIcon()
	{
		// No icon is set when the treasure box is hidden, or when a positive time limit has
		// already passed. With LimitTime 0 the remaining time is not checked.
		if (IsTreasureBoxHide) return;
		if (LimitTime > 0 && RemainSec < 0) return;
		if (WorldAnimation == null) return;
		WorldAnimation.SetMapObjectIcon();
	}

	#region Animation
	/// <summary>
	/// Builds the strategy on the first read and returns the cached instance afterward.
	/// </summary>
	private IWorldAnimation WorldAnimation
	{
		get
		{
			if (_WorldAnimation == null)
			{
				_WorldAnimation = CreateWorldAnimation();
			}
			return _WorldAnimation;
		}
	}

	private IWorldAnimation CreateWorldAnimation()
	{
        // An animation type with no table entry, such as one cast from an unknown server number,
        // gets a NoneAnimation instead of a lookup failure.
        if (!WorldAnimationFactoryDic.ContainsKey(WorldAnimationType))
        {
            return new NoneAnimation();
        }
        // The factory receives this mission so the strategy can later read WorldAnimationValue and
        // MissionRank.
        return WorldAnimationFactoryDic[WorldAnimationType](this);
	}

	/// <summary>
	/// Base for the strategies that need the world map. It applies the screen and map checks,
	/// defers the target lookup to subclasses, and places the icon using the mission's rank.
	/// </summary>
	private abstract class AbstractWorldAnimationType : IWorldAnimation
	{
        public AbstractWorldAnimationType(Mission mission)
        {
            MissionData = mission;
        }

        protected Mission MissionData { get; private set; }

        /// <summary>
        /// Fetched anew from the world map manager's object on every access; no reference is kept.
        /// </summary>
        protected WorldMap Map { get { return WorldMapDataManager.Instance.WorldMapObj.GetComponent<WorldMap>(); } }

		public MapObject TargetPosition
		{
			get
			{
				// Compares exact runtime types, so a subclass of ScreenWorldMap does not count as
				// the world map screen.
				if (typeof(ScreenWorldMap) != UIManager.CurrentScreen().GetType()) return null;
				if (Map == null) return null;
				return GetTargetPosition();
			}
		}
		protected abstract MapObject GetTargetPosition();

		public void SetMapObjectIcon()
		{
			var mapObject = TargetPosition;
			if (mapObject == null) return;
			// The target is fetched before the subclass can veto, so overrides of
			// CanSetMapObjectIcon that need the target fetch it again.
			if (!CanSetMapObjectIcon) return;
			mapObject.ShowMissionIcon(MissionData.MissionRank, true);
		}

		protected virtual bool CanSetMapObjectIcon { get { return true; } }
	}

	private class NormalAnimation : AbstractWorldAnimationType
	{
        public NormalAnimation(Mission mission) : base(mission) { }

		protected override MapObject GetTargetPosition()
		{
			// Normal missions have no map target, so SetMapObjectIcon shows nothing for them.
			return null;
		}
	}

	private class WorldEventAnimation : AbstractWorldAnimationType
	{
        public WorldEventAnimation(Mission mission) : base(mission) { }

		protected override MapObject GetTargetPosition()
		{
			// A position id of 0 or below means no event matched. The value 9999 is remapped to 0
			// before the lookup, so position 0 is reached only through that remap.
			var positionId = GetPositionIdByWorldEventInfo();
			if (positionId <= 0) return null;
			if (positionId == 9999) positionId = 0; //!< KCOMREV-893 特殊イベント0での交換時のみ、義勇兵ではなく塔のひし形が出る
			return Map.GetAdventMapObject(positionId);
		}

		// 開催中のイベントから表示対象のポジションIDを返す
		private int GetPositionIdByWorldEventInfo()
		{
			// Scans the world-map event info, then the tower-map event info, for the event id held
			// in WorldAnimationValue. Each match overwrites the previous one, so a tower match
			// wins over a world match. Within one dictionary, the last match in enumeration order
			// wins. With no match the result stays 0.
			int worldEventId = MissionData.WorldAnimationValue;
			int positionId = 0;
			var dic = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
			foreach (var kvp in dic)
			{
				if (kvp.Value.WorldEventId == worldEventId)
				{
					positionId = kvp.Value.WorldPositionId;
				}
			}
			dic = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.TOWER);

			if (dic != null && dic.Count > 0)
			{
				foreach (var kvp in dic)
				{
					if (kvp.Value.WorldEventId == worldEventId)
					{
						positionId = kvp.Value.WorldPositionId;
					}
				}
			}
			return positionId;
		}
	}

	private class QuestAnimation : AbstractWorldAnimationType
	{
        public QuestAnimation(Mission mission) : base(mission) { }

		protected override bool CanSetMapObjectIcon
		{
			get
			{
				// The icon is allowed only when a target exists and is not blocked. This repeats
				// the target lookup that SetMapObjectIcon has already done.
				var mapObject = TargetPosition;
				if (mapObject == null) return false;
				return !mapObject.IsBlocked();
			}
		}

		protected override MapObject GetTargetPosition()
		{
			int stageId = MissionData.WorldAnimationValue;
			// WorldAnimationValue is treated as a stage id here; a value of 0 or below gives no
			// target.
			if (stageId <= 0) return null;
			return Map.GetMapObjectFromStageId(stageId);
		}
	}

	private class PvpAnimation : AbstractWorldAnimationType
	{
        public PvpAnimation(Mission mission) : base(mission) { }

		protected override MapObject GetTargetPosition()
		{
			// The PvP target comes from the manager and does not depend on WorldAnimationValue.
			return WorldMapDataManager.Instance.GetPVPMapObject();
		}
	}

	private class BorgAnimation : AbstractWorldAnimationType
	{
		public BorgAnimation(Mission mission) : base(mission) { }

		protected override MapObject GetTargetPosition()
		{
			// Like PvP, the target comes from the manager and ignores WorldAnimationValue.
			return WorldMapDataManager.Instance.GetBorgIslandMapObject();
		}
	}

	private class SingleEventAnimation : AbstractWorldAnimationType
	{
        public SingleEventAnimation(Mission mission) : base(mission) { }

		protected override MapObject GetTargetPosition()
		{
			// WorldAnimationValue is used directly as the position id, with the same handling of
			// values of 0 or below and of 9999 as WorldEventAnimation, but without an event
			// lookup.
			var positionId = MissionData.WorldAnimationValue;
			if (positionId <= 0) return null;
			if (positionId == 9999) positionId = 0; //!< KCOMREV-893 グロサムで交換をしていると特殊イベントへの交換時に塔のひし形が表示される ワークアラウンド的に塔のポジションIDがもし来たら義勇兵ひし形を出しておく
			return Map.GetAdventMapObject(positionId);
		}
	}

	/// <summary>
	/// Fallback for the None type and for unknown types: it has no target, sets no icon and needs
	/// no mission reference.
	/// </summary>
	private class NoneAnimation : IWorldAnimation
	{
        public NoneAnimation() {}

		public MapObject TargetPosition { get { return null; } }

		public void SetMapObjectIcon() {}
	}

	/// <summary>
	/// Contract shared by every strategy. It is private, so only Mission can create or call them.
	/// </summary>
	private interface IWorldAnimation
	{
		MapObject TargetPosition { get; }

		void SetMapObjectIcon();
	}

	#endregion
}
