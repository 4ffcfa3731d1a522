/*
 * Drives one icon in a scrolling list of event stages or monsters, shown inside either a
 * PopupEventList or a PopupForceOpenViewSettings parent. Initialize reads an IconType and related
 * ids from its data dictionary, resolves master and user data, and may destroy the object when a
 * monster id or category cannot be found. It then calls SetIconTex and one of four Set...Icon
 * methods to pick which status and requirement objects are visible and whether the art is dimmed.
 * Input runs from OnPress into either OnClick, possibly through a seasonal API request, or into
 * Update's long-press timer. Both share the parent's icon-pressed flag and _canPressEvent, so one
 * press acts at most once, and both clear the parent's IsLock when their action ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WidgetMonsterIconForceOpen : UIWindow
{
    		/// <summary>
    		/// Largest distance the parent's scroll panel may move between press and long press;
    		/// beyond it the hold counts as a scroll. E.g. press with the panel at y=0 and the
    		/// panel now at y=12: distance 12 &gt; 10, so no detail modal opens.
    		/// </summary>
    		private const float LONG_TAP_DISTANCE = 10f;

    		[SerializeField]
    		private UITexture m_MonsterTexture;

    		[SerializeField]
    		private UISprite m_MonsterBorder;

    		[SerializeField]
    		private UITexture TX_EtcIcon;

    		[SerializeField]
    		private UISprite SP_Attribute;

    		[SerializeField]
    		private UISprite SP_SubAttribute;

    		[SerializeField]
    		private UITexture TX_Tribe;

    		[SerializeField]
    		private GameObject m_CloseObj;

    		[SerializeField]
    		private GameObject m_ForceOpenObj;

    		[SerializeField]
    		private GameObject m_NormalOpenObj;

    		[SerializeField]
    		private GameObject m_OpenNowObj;

    		[SerializeField]
    		private GameObject m_LockObj;

    		[SerializeField]
    		private UILabel m_ForceOpenLabel;

    		[SerializeField]
    		private UILabel m_NormalOpenLabel;

    		[SerializeField]
    		private GameObject m_soulObject;

    		[SerializeField]
    		private UILabel m_soulLabel;

    		[SerializeField]
    		private GameObject m_levelObject;

    		[SerializeField]
    		private UILabel m_levelLabel;

    		[SerializeField]
    		private GameObject m_evolveObject;

    		[SerializeField]
    		private GameObject m_rebirthObject;

    		[SerializeField]
    		private GameObject m_etcObject;

    		[SerializeField]
    		private UILabel m_etcLabel;

    		[SerializeField]
    		private GameObject m_rebirthAfterObject;

    		[SerializeField]
    		private UILabel m_haveLabel;

    		[SerializeField]
    		private UILabel m_notHaveLabel;

    		[SerializeField]
    		private UILabel m_rebirthAfterLabel;

    		[SerializeField]
    		private GameObject m_selectIcon;

    		[SerializeField]
    		private GameObject m_doneIcon;

    		/// <summary>
    		/// Event for the stage, or null for NOT_EVENT_REBIRTH and MONSTER icons and when master
    		/// data has none. Initialize may swap it for the force-opened companion event, and
    		/// _OnClick reloads it for ex-ability stages.
    		/// </summary>
    		private WorldEventInfo m_worldEventInfo;

    		/// <summary>
    		/// The user's monster for m_categoryId; when it is null, the soul and level labels show
    		/// 0 as the owned value.
    		/// </summary>
    		private userMonsterData m_userMonsterData;

    		private IconType m_type;

    		/// <summary>
    		/// Set only by SetMonsterIcon; _OnClick reads it so that a finished MONSTER icon does
    		/// nothing but unlock the parent.
    		/// </summary>
    		private MonsterIconStatus monsterStatus;

    		/// <summary>
    		/// Starts at CLOSE, the enum's zero value, and only the two event setters change it, so
    		/// MONSTER and NOT_EVENT_REBIRTH icons are never LOCKED when OnClick checks it.
    		/// </summary>
    		private EventIconStatus eventStatus;

    		/// <summary>
    		/// Parent for the event icon types; ParentIsLock, OnPress, _OnClick and OnLongPress all
    		/// act on whichever of the two parent fields is set.
    		/// </summary>
    		private PopupEventList m_popupEventList;

    		/// <summary>
    		/// Parent for MONSTER icons; SetCheckIcon reports to it.
    		/// </summary>
    		private PopupForceOpenViewSettings m_popupForceOpenViewSettings;

    		/// <summary>
    		/// Time.time of the last OnPress; 0 before any press and -1 after OnRelease, so
    		/// Update's positive check runs the long-press timer only while a press is held.
    		/// </summary>
    		private float PressStartTicker;

    		/// <summary>
    		/// Parent scroll panel position captured in OnPress and compared in OnLongPress against
    		/// LONG_TAP_DISTANCE.
    		/// </summary>
    		private Vector3 PressScrollPos = Vector3.zero;

    		/// <summary>
    		/// Read from data for MONSTER icons only; SetMonsterIcon shows m_OpenNowObj when it is
    		/// true.
    		/// </summary>
    		private bool m_isDropable;

    		/// <summary>
    		/// True when the monster at the category's highest evolution step has a RebirthStageId
    		/// above 0; together with a COMPLETE rebirth state it makes the icon DONE.
    		/// </summary>
    		private bool m_isRebirthMonster;

    		private bool m_isExAbility;

    		/// <summary>
    		/// Required amount shown against owned souls, level or item count; for EVOLVE it is the
    		/// evolution step that is looked up.
    		/// </summary>
    		private int m_needValue = -1;

    		/// <summary>
    		/// Cast to UserMonster.REBIRTH_REQ_TYPE; picks the requirement widget and, through
    		/// GetRebirthReqAssetCategory, whether the icon art is a monster or an item. EVENT and
    		/// MONSTER icons never read it from data, so it stays 1 for them.
    		/// </summary>
    		private int m_needType = 1;

    		/// <summary>
    		/// -1 means no monster; Initialize destroys the object when the asset category is
    		/// MONSTER and this or m_categoryId is still -1.
    		/// </summary>
    		private int m_monsterId = -1;

    		/// <summary>
    		/// Monster category id, or the item id when the requirement maps to the ITEM category,
    		/// as it is then passed to GetItemCount, SetItemTexture and GetItemData.
    		/// </summary>
    		private int m_categoryId = -1;

    		/// <summary>
    		/// Stored for callers through ListIndex; nothing in this class reads it.
    		/// </summary>
    		private int m_listIndex = -1;

    		private WorldStageMasterData m_worldStageData;

    		/// <summary>
    		/// Set when the seasonal monster list request is sent and cleared only by ApiFail, so
    		/// after a success later clicks skip the request and go straight to _OnClick.
    		/// </summary>
    		private bool m_isCalledSeasonalApi;

    		/// <summary>
    		/// Armed by OnPress and consumed by whichever of _OnClick or OnLongPress first passes
    		/// its pressed-flag checks, so a single press triggers at most one action.
    		/// </summary>
    		private bool _canPressEvent;

    		public UITexture MonsterTexture
    		{
    			get
    			{
    				return this.m_MonsterTexture;
    			}
    		}

    		public UISprite MonsterBorder
    		{
    			get
    			{
    				return this.m_MonsterBorder;
    			}
    		}

    		public UISprite attributeSprite
    		{
    			get
    			{
    				return this.SP_Attribute;
    			}
    		}

    		public UISprite subAttributeSprite
    		{
    			get
    			{
    				return this.SP_SubAttribute;
    			}
    		}

    		public UITexture TribeTexture
    		{
    			get
    			{
    				return this.TX_Tribe;
    			}
    		}

    		public int CategoryID
    		{
    			get
    			{
    				return this.m_categoryId;
    			}
    		}

    		public int ListIndex
    		{
    			get
    			{
    				return this.m_listIndex;
    			}
    			set
    			{
    				this.m_listIndex = value;
    			}
    		}

    		public WorldStageMasterData StageData
    		{
    			get
    			{
    				return this.m_worldStageData;
    			}
    			private set
    			{
    				this.m_worldStageData = value;
    			}
    		}

    		/// <summary>
    		/// Prefers the event list over the force-open settings. With neither parent set,
    		/// reading yields false and writing is dropped, both after a warning.
    		/// </summary>
    		private bool ParentIsLock
    		{
    			get
    			{
    				if (this.m_popupEventList != null)
    				{
    					return this.m_popupEventList.IsLock;
    				}
    				if (this.m_popupForceOpenViewSettings != null)
    				{
    					return this.m_popupForceOpenViewSettings.IsLock;
    				}
    				Debug.LogWarning("parent is nothing!");
    				return false;
    			}
    			set
    			{
    				if (this.m_popupEventList != null)
    				{
    					this.m_popupEventList.IsLock = value;
    				}
    				else if (this.m_popupForceOpenViewSettings != null)
    				{
    					this.m_popupForceOpenViewSettings.IsLock = value;
    				}
    				else
    				{
    					Debug.LogWarning("parent is nothing!");
    				}
    			}
    		}

    		/// <summary>
    		/// OffsetDepth runs before any early return, so even NONE icons get their depths
    		/// shifted. The type-specific reads fill the ids that the shared checks and the
    		/// Set...Icon call below depend on; the input handlers also rely on these fields, so
    		/// this must run first.
    		/// </summary>
    		public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    		{
    			base.Initialize(data, cb);
    			this.OffsetDepth();
    			this.m_type = UIUtil.GetData<IconType>(data, "iconType", IconType.NONE);
    			this.m_isDropable = false;
    			switch (this.m_type)
    			{
    			case IconType.NONE:
    				return;
    			case IconType.EVENT:
    			{
    				// The "eventInfo" key holds a WorldStageMasterData, not a WorldEventInfo; it
    				// must be present because its WorldStageID is read at once. The category is
    				// derived from the monster's master data rather than read from data.
    				this.StageData = UIUtil.GetData<WorldStageMasterData>(data, "eventInfo", null);
    				this.m_popupEventList = UIUtil.GetData<PopupEventList>(data, "PopupEventList", null);
    				this.m_worldEventInfo = masterDataManager.Instance.getWorldEventInfo(this.StageData.WorldStageID, true);
    				this.m_monsterId = UIUtil.GetData<int>(data, "monsterId", -1);
    				monsterMasterData eventMonsterMasterData = masterDataManager.Instance.getMonsterMasterData(this.m_monsterId);
    				this.m_categoryId = ((eventMonsterMasterData != null) ? eventMonsterMasterData.MonsterCategoryId : -1);
    				break;
    			}
    			case IconType.EVENT_REBIRTH:
    				this.StageData = UIUtil.GetData<WorldStageMasterData>(data, "eventInfo", null);
    				this.m_popupEventList = UIUtil.GetData<PopupEventList>(data, "PopupEventList", null);
    				this.m_worldEventInfo = masterDataManager.Instance.getWorldEventInfo(this.StageData.WorldStageID, true);
    				// Rebirth icons take their requirement type and amount from the caller instead
    				// of master data.
    				this.m_needValue = UIUtil.GetData<int>(data, "needValue", -1);
    				this.m_needType = UIUtil.GetData<int>(data, "needType", 1);
    				this.m_monsterId = UIUtil.GetData<int>(data, "monsterId", -1);
    				this.m_categoryId = UIUtil.GetData<int>(data, "categoryId", -1);
    				break;
    			// No stage or event info is read, so OnClick goes straight to _OnClick, which only
    			// unlocks the parent for this type.
    			case IconType.NOT_EVENT_REBIRTH:
    				this.m_popupEventList = UIUtil.GetData<PopupEventList>(data, "PopupEventList", null);
    				this.m_needValue = UIUtil.GetData<int>(data, "needValue", -1);
    				this.m_needType = UIUtil.GetData<int>(data, "needType", 1);
    				this.m_monsterId = UIUtil.GetData<int>(data, "monsterId", -1);
    				this.m_categoryId = UIUtil.GetData<int>(data, "categoryId", -1);
    				break;
    			case IconType.MONSTER:
    			{
    				this.m_popupForceOpenViewSettings = UIUtil.GetData<PopupForceOpenViewSettings>(data, "PopupForceOpenViewSettings", null);
    				this.m_categoryId = UIUtil.GetData<int>(data, "categoryId", -1);
    				// The icon shows the category's highest evolution step: the max step is
    				// fetched first, then the monster at that step. E.g. a category whose steps
    				// reach 3 shows its step-3 monster.
    				int maxStepMonsterMasterData = masterDataManager.Instance.getMaxStepMonsterMasterData(this.m_categoryId);
    				monsterMasterData evolutionMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(this.m_categoryId, maxStepMonsterMasterData);
    				this.m_monsterId = ((evolutionMonsterMasterData != null) ? evolutionMonsterMasterData.MonsterId : -1);
    				this.m_haveLabel.text = UIUtil.GetData<string>(data, "haveText", string.Empty);
    				this.m_notHaveLabel.text = UIUtil.GetData<string>(data, "notHaveText", string.Empty);
    				this.m_isDropable = UIUtil.GetData<bool>(data, "isDropable", false);
    				if (evolutionMonsterMasterData != null && evolutionMonsterMasterData.RebirthStageId > 0)
    				{
    					this.m_isRebirthMonster = true;
    				}
    				break;
    			}
    			}
    			this.m_isExAbility = UIUtil.GetData<bool>(data, "exAbility", false);
    			// Drops icons whose monster cannot be resolved, but only when the requirement maps
    			// to the MONSTER asset category; item requirements survive with -1 ids.
    			if (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)this.m_needType) == AssetData.CATEGORY.MONSTER && (this.m_monsterId == -1 || this.m_categoryId == -1))
    			{
    				UnityEngine.Object.Destroy(base.gameObject);
    				return;
    			}
    			// If this event is not the force-opened one but its companion from GetAnotherEvent
    			// is, the companion is used, so status and click handling treat the stage as
    			// force-opened.
    			if (this.m_worldEventInfo != null && this.m_worldEventInfo.WorldEventId != ForceStageInfo.FORCE_OPENED_EVENT_ID)
    			{
    				WorldEventInfo anotherEvent = this.m_worldEventInfo.GetAnotherEvent();
    				if (anotherEvent != null && anotherEvent.WorldEventId == ForceStageInfo.FORCE_OPENED_EVENT_ID)
    				{
    					this.m_worldEventInfo = anotherEvent;
    				}
    			}
    			this.m_userMonsterData = masterDataManager.Instance.userMonster.getMonsterByCategory(this.m_categoryId);
    			// Runs before the status setters, which may then dim the textures it activated.
    			this.SetIconTex();
    			switch (this.m_type)
    			{
    			case IconType.EVENT:
    				this.SetEventIcon();
    				break;
    			case IconType.EVENT_REBIRTH:
    				this.SetEventRebirthIcon();
    				break;
    			case IconType.MONSTER:
    				this.SetMonsterIcon();
    				break;
    			case IconType.NOT_EVENT_REBIRTH:
    				this.SetNotEventRebirthIcon();
    				break;
    			}
    		}

    		/// <summary>
    		/// Status rule: an event in its open time is FORCE_OPEN or NORMAL_OPEN by event id.
    		/// Otherwise it is LOCKED when the quest manager says the stage cannot be force-opened,
    		/// else it stays CLOSE.
    		/// </summary>
    		private void SetEventIcon()
    		{
    			this.eventStatus = EventIconStatus.CLOSE;
    			if (this.m_worldEventInfo != null && this.m_worldEventInfo.IsOpenTime())
    			{
    				if (this.m_worldEventInfo.WorldEventId == ForceStageInfo.FORCE_OPENED_EVENT_ID)
    				{
    					this.eventStatus = EventIconStatus.FORCE_OPEN;
    				}
    				else
    				{
    					this.eventStatus = EventIconStatus.NORMAL_OPEN;
    				}
    			}
    			else if (!QuestManager.Instance.IsCanForceOpenStage(this.StageData.WorldStageID))
    			{
    				this.eventStatus = EventIconStatus.LOCKED;
    			}
    			// Event icons show no requirement counters, rebirth marker, selection or done
    			// mark.
    			this.m_soulObject.SetActive(false);
    			this.m_levelObject.SetActive(false);
    			this.m_rebirthAfterObject.SetActive(false);
    			this.m_selectIcon.SetActive(false);
    			this.m_doneIcon.SetActive(false);
    			// Each status shows exactly one of the four status objects; m_OpenNowObj stays
    			// hidden in every case.
    			switch (this.eventStatus)
    			{
    			case EventIconStatus.CLOSE:
    				this.m_CloseObj.SetActive(true);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    				break;
    			case EventIconStatus.FORCE_OPEN:
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(true);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    				break;
    			case EventIconStatus.NORMAL_OPEN:
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(true);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    				break;
    			case EventIconStatus.LOCKED:
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(true);
    				break;
    			}
    			// Only LOCKED dims the art and disables the tap tween.
    			this.SetDisableIcon(this.eventStatus == EventIconStatus.LOCKED);
    		}

    		/// <summary>
    		/// Unlike SetEventIcon, any event info counts as open here whatever its IsOpenTime
    		/// says, and m_doneIcon is left as it was.
    		/// </summary>
    		private void SetEventRebirthIcon()
    		{
    			if (this.m_worldEventInfo != null)
    			{
    				if (this.m_worldEventInfo.WorldEventId == ForceStageInfo.FORCE_OPENED_EVENT_ID)
    				{
    					this.eventStatus = EventIconStatus.FORCE_OPEN;
    				}
    				else
    				{
    					this.eventStatus = EventIconStatus.NORMAL_OPEN;
    				}
    			}
    			else if (!QuestManager.Instance.IsCanForceOpenStage(this.StageData.WorldStageID))
    			{
    				this.eventStatus = EventIconStatus.LOCKED;
    			}
    			else
    			{
    				this.eventStatus = EventIconStatus.CLOSE;
    			}
    			this.m_rebirthAfterObject.SetActive(false);
    			this.m_selectIcon.SetActive(false);
    			switch (this.eventStatus)
    			{
    			case EventIconStatus.CLOSE:
    				this.m_CloseObj.SetActive(true);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    				break;
    			case EventIconStatus.FORCE_OPEN:
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(true);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    				break;
    			case EventIconStatus.NORMAL_OPEN:
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(true);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    				break;
    			case EventIconStatus.LOCKED:
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(true);
    				break;
    			}
    			// Shows exactly one requirement widget for the four handled types; any other value
    			// leaves these objects as they were.
    			switch ((UserMonster.REBIRTH_REQ_TYPE)this.m_needType)
    			{
    			case UserMonster.REBIRTH_REQ_TYPE.SOUL:
    				this.m_soulObject.SetActive(true);
    				this.m_levelObject.SetActive(false);
    				this.m_evolveObject.SetActive(false);
    				this.m_rebirthObject.SetActive(false);
    				this.m_etcObject.SetActive(false);
    				// Formats owned and needed values, e.g. 30 and 100, with the localized
    				// DEVIDE_2_VALUES pattern; 0 is used for owned when the user has no such
    				// monster.
    				this.m_soulLabel.text = ((this.m_userMonsterData != null) ? UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					this.m_userMonsterData.Souls,
    					this.m_needValue
    				}) : UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					0,
    					this.m_needValue
    				}));
    				break;
    			case UserMonster.REBIRTH_REQ_TYPE.LEVEL:
    				this.m_levelObject.SetActive(true);
    				this.m_soulObject.SetActive(false);
    				this.m_evolveObject.SetActive(false);
    				this.m_rebirthObject.SetActive(false);
    				this.m_etcObject.SetActive(false);
    				this.m_levelLabel.text = ((this.m_userMonsterData != null) ? UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					this.m_userMonsterData.Level,
    					this.m_needValue
    				}) : UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					0,
    					this.m_needValue
    				}));
    				break;
    			case UserMonster.REBIRTH_REQ_TYPE.EVOLVE:
    			{
    				this.m_levelObject.SetActive(false);
    				this.m_soulObject.SetActive(false);
    				this.m_etcObject.SetActive(false);
    				// The requirement is reaching evolution step m_needValue; if that step's
    				// monster has a rebirth stage, the rebirth marker is shown instead of the
    				// evolve marker.
    				monsterMasterData evolutionMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(this.m_categoryId, this.m_needValue);
    				if (evolutionMonsterMasterData != null && evolutionMonsterMasterData.RebirthStageId > 0)
    				{
    					this.m_evolveObject.SetActive(false);
    					this.m_rebirthObject.SetActive(true);
    				}
    				else
    				{
    					this.m_evolveObject.SetActive(true);
    					this.m_rebirthObject.SetActive(false);
    				}
    				break;
    			}
    			case UserMonster.REBIRTH_REQ_TYPE.ITEM:
    			{
    				this.m_levelObject.SetActive(false);
    				this.m_soulObject.SetActive(false);
    				this.m_evolveObject.SetActive(false);
    				this.m_rebirthObject.SetActive(false);
    				this.m_etcObject.SetActive(true);
    				// m_categoryId is the item id here, so this is the user's stock of that item.
    				int itemCount = masterDataManager.Instance.userDataInfo.GetItemCount(this.m_categoryId);
    				this.m_etcLabel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					itemCount,
    					this.m_needValue
    				});
    				break;
    			}
    			}
    			// As in SetEventIcon, only LOCKED dims the icon.
    			this.SetDisableIcon(this.eventStatus == EventIconStatus.LOCKED);
    		}

    		/// <summary>
    		/// Non-event rebirth icons hide every status object and are dimmed with the tap tween
    		/// off, regardless of requirement; the requirement widgets are chosen as in
    		/// SetEventRebirthIcon.
    		/// </summary>
    		private void SetNotEventRebirthIcon()
    		{
    			this.m_rebirthAfterObject.SetActive(false);
    			this.m_selectIcon.SetActive(false);
    			this.m_CloseObj.SetActive(false);
    			this.m_ForceOpenObj.SetActive(false);
    			this.m_NormalOpenObj.SetActive(false);
    			this.m_OpenNowObj.SetActive(false);
    			this.m_LockObj.SetActive(false);
    			switch ((UserMonster.REBIRTH_REQ_TYPE)this.m_needType)
    			{
    			case UserMonster.REBIRTH_REQ_TYPE.SOUL:
    				this.m_soulObject.SetActive(true);
    				this.m_levelObject.SetActive(false);
    				this.m_evolveObject.SetActive(false);
    				this.m_rebirthObject.SetActive(false);
    				this.m_etcObject.SetActive(false);
    				this.m_soulLabel.text = ((this.m_userMonsterData != null) ? UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					this.m_userMonsterData.Souls,
    					this.m_needValue
    				}) : UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					0,
    					this.m_needValue
    				}));
    				break;
    			case UserMonster.REBIRTH_REQ_TYPE.LEVEL:
    				this.m_levelObject.SetActive(true);
    				this.m_soulObject.SetActive(false);
    				this.m_evolveObject.SetActive(false);
    				this.m_rebirthObject.SetActive(false);
    				this.m_etcObject.SetActive(false);
    				this.m_levelLabel.text = ((this.m_userMonsterData != null) ? UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					this.m_userMonsterData.Level,
    					this.m_needValue
    				}) : UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					0,
    					this.m_needValue
    				}));
    				break;
    			case UserMonster.REBIRTH_REQ_TYPE.EVOLVE:
    			{
    				this.m_levelObject.SetActive(false);
    				this.m_soulObject.SetActive(false);
    				this.m_etcObject.SetActive(false);
    				monsterMasterData evolutionMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(this.m_categoryId, this.m_needValue);
    				if (evolutionMonsterMasterData != null && evolutionMonsterMasterData.RebirthStageId > 0)
    				{
    					this.m_evolveObject.SetActive(false);
    					this.m_rebirthObject.SetActive(true);
    				}
    				else
    				{
    					this.m_evolveObject.SetActive(true);
    					this.m_rebirthObject.SetActive(false);
    				}
    				break;
    			}
    			case UserMonster.REBIRTH_REQ_TYPE.ITEM:
    			{
    				this.m_levelObject.SetActive(false);
    				this.m_soulObject.SetActive(false);
    				this.m_evolveObject.SetActive(false);
    				this.m_rebirthObject.SetActive(false);
    				this.m_etcObject.SetActive(true);
    				int itemCount = masterDataManager.Instance.userDataInfo.GetItemCount(this.m_categoryId);
    				this.m_etcLabel.text = UIUtil.Format(UIManager.LocalizeKey("DEVIDE_2_VALUES"), new object[]
    				{
    					itemCount,
    					this.m_needValue
    				});
    				break;
    			}
    			}
    			// Dims the icon and turns its tap tween off whatever the requirement is.
    			this.SetDisableIcon(true);
    		}

    		/// <summary>
    		/// Monster icons never use the event status objects; only m_OpenNowObj can show, and
    		/// only when the icon is droppable.
    		/// </summary>
    		private void SetMonsterIcon()
    		{
    			this.monsterStatus = MonsterIconStatus.NORMAL;
    			this.m_rebirthAfterObject.SetActive(false);
    			this.m_CloseObj.SetActive(false);
    			this.m_ForceOpenObj.SetActive(false);
    			this.m_NormalOpenObj.SetActive(false);
    			this.m_OpenNowObj.SetActive(this.m_isDropable);
    			this.m_soulObject.SetActive(false);
    			this.m_levelObject.SetActive(false);
    			this.m_selectIcon.SetActive(false);
    			this.m_doneIcon.SetActive(false);
    			// DONE needs all three: the top step has a rebirth stage, the user owns the
    			// category, and the user's rebirth state is COMPLETE.
    			if (this.m_isRebirthMonster && this.m_userMonsterData != null && this.m_userMonsterData.RebirthState == UserMonster.REBIRTH_STATE.COMPLETE)
    			{
    				this.monsterStatus = MonsterIconStatus.DONE;
    			}
    			if (this.monsterStatus == MonsterIconStatus.DONE)
    			{
    				// The done path also hides m_OpenNowObj and greys the icon.
    				this.SetDoneIcon(true);
    			}
    			else
    			{
    				// The not-done path resets every tint to white and re-enables the tween.
    				this.SetDoneIcon(false);
    			}
    		}

    		/// <summary>
    		/// Applies one tint to the art and labels and a separate one to the border, and toggles
    		/// the tap tween; passing false restores white everywhere.
    		/// </summary>
    		public void SetDisableIcon(bool isDisable)
    		{
    			Color color = Color.white;
    			Color color2 = Color.white;
    			// Expects a direct child named "wrap" that carries a UIPlayTween.
    			GameObject gameObject = base.transform.FindChild("wrap").gameObject;
    			if (isDisable)
    			{
    				// 0.5 grey halves each channel of white; the border tint (0.5, 1, 1) lowers
    				// only red.
    				color = new Color(0.5f, 0.5f, 0.5f);
    				color2 = new Color(0.5f, 1f, 1f);
    				gameObject.GetComponent<UIPlayTween>().enabled = false;
    			}
    			else
    			{
    				gameObject.GetComponent<UIPlayTween>().enabled = true;
    			}
    			this.m_MonsterTexture.color = color;
    			this.m_MonsterBorder.color = color2;
    			this.TX_EtcIcon.color = color;
    			this.SP_Attribute.color = color;
    			this.SP_SubAttribute.color = color;
    			this.TX_Tribe.color = color;
    			this.m_rebirthAfterObject.GetComponent<UISprite>().color = color;
    			this.m_haveLabel.color = color;
    			this.m_notHaveLabel.color = color;
    			this.m_rebirthAfterLabel.color = color;
    		}

    		/// <summary>
    		/// Same tints as SetDisableIcon, but also shows or hides m_doneIcon, and the done state
    		/// hides all five status objects.
    		/// </summary>
    		public void SetDoneIcon(bool isDone)
    		{
    			Color color = Color.white;
    			Color color2 = Color.white;
    			GameObject gameObject = base.transform.FindChild("wrap").gameObject;
    			if (isDone)
    			{
    				color = new Color(0.5f, 0.5f, 0.5f);
    				color2 = new Color(0.5f, 1f, 1f);
    				this.m_doneIcon.SetActive(true);
    				gameObject.GetComponent<UIPlayTween>().enabled = false;
    				this.m_CloseObj.SetActive(false);
    				this.m_ForceOpenObj.SetActive(false);
    				this.m_NormalOpenObj.SetActive(false);
    				this.m_OpenNowObj.SetActive(false);
    				this.m_LockObj.SetActive(false);
    			}
    			else
    			{
    				this.m_doneIcon.SetActive(false);
    				gameObject.GetComponent<UIPlayTween>().enabled = true;
    			}
    			this.m_MonsterTexture.color = color;
    			this.m_MonsterBorder.color = color2;
    			this.TX_EtcIcon.color = color;
    			this.SP_Attribute.color = color;
    			this.SP_SubAttribute.color = color;
    			this.TX_Tribe.color = color;
    			this.m_rebirthAfterObject.GetComponent<UISprite>().color = color;
    			this.m_haveLabel.color = color;
    			this.m_notHaveLabel.color = color;
    			this.m_rebirthAfterLabel.color = color;
    		}

    		/// <summary>
    		/// Only acts inside PopupForceOpenViewSettings: hands this widget to the popup and then
    		/// asks it to refine its list. The isChecked argument is not read.
    		/// </summary>
    		public void SetCheckIcon(bool isChecked)
    		{
    			if (this.m_popupForceOpenViewSettings != null)
    			{
    				this.m_popupForceOpenViewSettings.SetWidgetCheck(this);
    				this.m_popupForceOpenViewSettings.OnTapRefine();
    			}
    		}

    		/// <summary>
    		/// Adds the parent widget's depth to every UIWidget under this object, inactive ones
    		/// included, so the icon draws above its parent. E.g. parent depth 10 and a child at
    		/// depth 3 gives 13. Each call adds again, so it must run once.
    		/// </summary>
    		private void OffsetDepth()
    		{
    			if (base.transform.parent != null)
    			{
    				UIWidget[] componentsInChildren = base.gameObject.GetComponentsInChildren<UIWidget>(true);
    				UIWidget component = base.transform.parent.GetComponent<UIWidget>();
    				if (component != null && componentsInChildren != null && componentsInChildren.Length > 0)
    				{
    					UIWidget[] array = componentsInChildren;
    					for (int i = 0; i < array.Length; i++)
    					{
    						UIWidget uIWidget = array[i];
    						uIWidget.depth += component.depth;
    					}
    				}
    			}
    		}

    		/// <summary>
    		/// Picks art by the requirement's asset category: MONSTER shows the monster texture,
    		/// border, attribute and tribe; ITEM shows only TX_EtcIcon with the item texture for
    		/// m_categoryId. Other categories change nothing.
    		/// </summary>
    		public void SetIconTex()
    		{
    			switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)this.m_needType))
    			{
    			case AssetData.CATEGORY.MONSTER:
    			{
    				// A missing monster texture or a negative id leaves the icon untouched.
    				if (this.m_MonsterTexture == null)
    				{
    					return;
    				}
    				if (this.m_monsterId < 0)
    				{
    					return;
    				}
    				UIUtil.SetActive(this.m_MonsterTexture, true);
    				UIUtil.SetActive(this.m_MonsterBorder, true);
    				UIUtil.SetActive(this.TX_EtcIcon, false);
    				MonsterManager.SetMonsterIconTexture(this.m_monsterId, this.m_MonsterTexture, 0);
    				monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(this.m_monsterId);
    				if (monsterMasterData != null)
    				{
    					// Attribute sprites are set only when both are assigned, as
    					// SetAttributeSprite takes both.
    					if (this.SP_Attribute != null && this.SP_SubAttribute != null)
    					{
    						MonsterManager.SetAttributeSprite(monsterMasterData.Attribute, this.SP_Attribute, monsterMasterData.AttributeSub, this.SP_SubAttribute);
    						this.SP_Attribute.gameObject.SetActive(true);
    						this.SP_SubAttribute.gameObject.SetActive(true);
    					}
    					if (this.TX_Tribe != null)
    					{
    						MonsterManager.SetTribeTexture(monsterMasterData.Tribe, this.TX_Tribe);
    						this.TX_Tribe.gameObject.SetActive(true);
    					}
    				}
    				break;
    			}
    			case AssetData.CATEGORY.ITEM:
    				if (this.TX_EtcIcon == null)
    				{
    					return;
    				}
    				UIUtil.SetActive(this.TX_EtcIcon, true);
    				UIUtil.SetActive(this.m_MonsterTexture, false);
    				UIUtil.SetActive(this.m_MonsterBorder, false);
    				UIUtil.SetActive(this.SP_Attribute, false);
    				UIUtil.SetActive(this.SP_SubAttribute, false);
    				UIUtil.SetActive(this.TX_Tribe, false);
    				UserItemData.SetItemTexture(this.m_categoryId, this.TX_EtcIcon);
    				break;
    			}
    		}

    		/// <summary>
    		/// Once a press has lasted over 0.5 seconds, OnLongPress is called each frame; its
    		/// checks let only the first call act, because that call clears the pressed flag and
    		/// _canPressEvent.
    		/// </summary>
    		private void Update()
    		{
    			if (this.PressStartTicker > 0f && Time.time - this.PressStartTicker > 0.5f)
    			{
    				this.OnLongPress();
    			}
    		}

    		/// <summary>
    		/// Arms both the click and long-press paths and records the scroll position for the
    		/// movement check.
    		/// </summary>
    		public void OnPress()
    		{
    			this.PressStartTicker = Time.time;
    			this._canPressEvent = true;
    			if (this.m_popupEventList != null)
    			{
    				this.PressScrollPos = this.m_popupEventList.GetScrollViewPanelPos();
    				this.m_popupEventList.SetIconPressed(true);
    			}
    			if (this.m_popupForceOpenViewSettings != null)
    			{
    				this.PressScrollPos = this.m_popupForceOpenViewSettings.GetScrollViewPanelPos();
    				this.m_popupForceOpenViewSettings.SetIconPressed(true);
    			}
    		}

    		/// <summary>
    		/// Only stops the long-press timer; the pressed flags stay set so the following click
    		/// can still act.
    		/// </summary>
    		public void OnRelease()
    		{
    			this.PressStartTicker = -1f;
    		}

    		public void OnClick()
    		{
    			// A locked parent or a LOCKED event icon ignores clicks.
    			if (this.ParentIsLock)
    			{
    				return;
    			}
    			if (this.eventStatus == EventIconStatus.LOCKED)
    			{
    				return;
    			}
    			// For stage icons without an event, the seasonal monster list is requested once
    			// before acting, with groupId taken from the stage's boss monster.
    			if (this.m_worldStageData != null && this.m_worldEventInfo == null && !this.m_isCalledSeasonalApi)
    			{
    				this.m_isCalledSeasonalApi = true;
    				int worldStageID = this.m_worldStageData.WorldStageID;
    				int bossMonsterID = this.m_worldStageData.bossMonsterID;
    				APIAccessParameter aPIAccessParameter = new APIAccessParameter();
    				aPIAccessParameter.m_parameterDictionary = new Dictionary<string, object>
    				{
    					{
    						"groupId",
    						bossMonsterID
    					},
    					{
    						"stageId",
    						worldStageID
    					}
    				};
    				// Callbacks are resolved by method name on this object: "_OnClick" on success,
    				// "ApiFail" on failure.
    				APIAgent.Instance.Access(APIAccessId.ID.SEASONAL_MONSTER_LIST_EX, this, "_OnClick", "ApiFail", aPIAccessParameter, false);
    			}
    			else
    			{
    				this._OnClick();
    			}
    		}

    		/// <summary>
    		/// Clears the in-flight flag and drops the click without sending the request again,
    		/// so a later tap can retry it.
    		/// </summary>
    		private void ApiFail()
    		{
    			this.m_isCalledSeasonalApi = false;
    		}

    		private void _OnClick()
    		{
    			// Each parent's pressed flag is consumed here, so a click with no prior OnPress,
    			// or after a long press, does nothing.
    			if (this.m_popupForceOpenViewSettings != null)
    			{
    				if (!this.m_popupForceOpenViewSettings.IsIconPressed())
    				{
    					return;
    				}
    				this.m_popupForceOpenViewSettings.SetIconPressed(false);
    			}
    			if (this.m_popupEventList != null)
    			{
    				if (!this.m_popupEventList.IsIconPressed())
    				{
    					return;
    				}
    				this.m_popupEventList.SetIconPressed(false);
    			}
    			// Shared with OnLongPress: whichever runs first takes the press.
    			if (!this._canPressEvent)
    			{
    				return;
    			}
    			this._canPressEvent = false;
    			// A done MONSTER icon and any NOT_EVENT_REBIRTH icon only release the parent's
    			// lock.
    			switch (this.m_type)
    			{
    			case IconType.MONSTER:
    				if (this.monsterStatus == MonsterIconStatus.DONE)
    				{
    					this.ParentIsLock = false;
    					return;
    				}
    				break;
    			case IconType.NOT_EVENT_REBIRTH:
    				this.ParentIsLock = false;
    				return;
    			}
    			// A monster icon that is not done reports its selection to the settings popup and
    			// unlocks.
    			if (this.m_type == IconType.MONSTER)
    			{
    				this.SetCheckIcon(true);
    				this.ParentIsLock = false;
    				return;
    			}
    			// Only stage icons go on; the event list is hidden while a modal or level opens,
    			// and the StartLevel callback below restores it.
    			if (this.m_worldStageData != null)
    			{
    				if (this.m_popupEventList != null)
    				{
    					this.m_popupEventList.GetComponent<UIWidget>().alpha = 0f;
    				}
    				// For ex-ability stages the event is loaded fresh; if none exists, a challenge
    				// selection modal opens instead.
    				if (this.m_isExAbility)
    				{
    					bool isReserveNow = false;
    					this.m_worldEventInfo = masterDataManager.Instance.getWorldEventInfo(this.StageData.WorldStageID, true);
    					if (this.m_worldEventInfo == null)
    					{
    						// isReserveNow becomes true when any scheduled push entry's stageId
    						// string parses to this stage's id; entries that fail to parse are
    						// skipped.
    						List<EventScheulePushInfo> worldEventSchedulePushInfo = masterDataManager.Instance.worldQuestData.worldEventSchedulePushInfo;
    						foreach (EventScheulePushInfo current in worldEventSchedulePushInfo)
    						{
    							int num = -1;
    							if (int.TryParse(current.stageId, out num) && this.StageData.WorldStageID == num)
    							{
    								isReserveNow = true;
    								break;
    							}
    						}
    						Dictionary<string, object> modalData = new Dictionary<string, object>();
    						WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(this.StageData.WorldStageID);
    						if (worldStageMasterData != null)
    						{
    							modalData.Add("stageData", worldStageMasterData);
    							modalData.Add("monsterId", worldStageMasterData.bossMonsterID);
    						}
    						modalData.Add("isReserveNow", isReserveNow);
    						modalData.Add("exAbility", true);
    						UIManager.ShowModal("ModalChallengeSelect", modalData, null, false);
    						return;
    					}
    				}
    				// Data handed to StartLevel for the force-opened path below.
    				Dictionary<string, object> modalInitData = new Dictionary<string, object>();
    				if (this.m_worldEventInfo != null)
    				{
    					modalInitData.Add("EventInfo", this.m_worldEventInfo);
    				}
    				modalInitData.Add("StageMasterData", masterDataManager.Instance.getWorldStageMasterData(this.m_worldStageData.WorldStageID));
    				modalInitData.Add("monsterId", this.m_monsterId);
    				// A normal event within its open time moves the map to the stage; a
    				// force-opened or closed event shows the stage's publicity popup instead.
    				if (this.m_worldEventInfo != null)
    				{
    					if (this.m_worldEventInfo.WorldEventId != ForceStageInfo.FORCE_OPENED_EVENT_ID && this.m_worldEventInfo.IsOpenTime())
    					{
    						this.OpenNormalEventQuest(this.m_worldEventInfo);
    					}
    					else
    					{
    						this.ParentIsLock = false;
    						UIManager.HideAllModals();
    						Dictionary<string, object> dictionary = new Dictionary<string, object>();
    						WorldStageMasterData worldStageMasterData2 = masterDataManager.Instance.getWorldStageMasterData(this.m_worldEventInfo.WorldStageId);
    						dictionary.Add("StageMasterData", worldStageMasterData2);
    						dictionary.Add("monsterId", this.m_monsterId);
    						UIManager.ShowModal("PopupQuestPublicity", dictionary, null, false);
    					}
    					return;
    				}
    				// With no event at all, the stage's level starts as force-opened; the callback
    				// unlocks the parent and shows the event list again.
    				modalInitData.Add("IsForceOpened", true);
    				WorldMapStaticInterface.StartLevel(this.m_worldStageData.WorldStageID, true, modalInitData, delegate(Dictionary<string, object> x)
    				{
    					this.ParentIsLock = false;
    					if (this.m_popupEventList != null)
    					{
    						this.m_popupEventList.GetComponent<UIWidget>().alpha = 1f;
    					}
    				}, null);
    			}
    		}

    		/// <summary>
    		/// Uses the same lock and pressed-flag gates as _OnClick, then rejects holds during
    		/// which the list scrolled more than LONG_TAP_DISTANCE.
    		/// </summary>
    		public void OnLongPress()
    		{
    			if (this.ParentIsLock)
    			{
    				return;
    			}
    			if (this.m_popupForceOpenViewSettings != null)
    			{
    				if (!this.m_popupForceOpenViewSettings.IsIconPressed())
    				{
    					return;
    				}
    				this.m_popupForceOpenViewSettings.SetIconPressed(false);
    			}
    			if (this.m_popupEventList != null)
    			{
    				if (!this.m_popupEventList.IsIconPressed())
    				{
    					return;
    				}
    				this.m_popupEventList.SetIconPressed(false);
    			}
    			if (!this._canPressEvent)
    			{
    				return;
    			}
    			this._canPressEvent = false;
    			// Compares against the position recorded in OnPress for whichever parent exists.
    			if (this.m_popupEventList != null)
    			{
    				float num = Vector3.Distance(this.PressScrollPos, this.m_popupEventList.GetScrollViewPanelPos());
    				if (num > LONG_TAP_DISTANCE)
    				{
    					return;
    				}
    			}
    			if (this.m_popupForceOpenViewSettings != null)
    			{
    				float num2 = Vector3.Distance(this.PressScrollPos, this.m_popupForceOpenViewSettings.GetScrollViewPanelPos());
    				if (num2 > LONG_TAP_DISTANCE)
    				{
    					return;
    				}
    			}
    			// The parent stays locked while the detail modal is open; aCloseCB releases it on
    			// close.
    			this.ParentIsLock = true;
    			Action<Dictionary<string, object>> aCloseCB = delegate(Dictionary<string, object> x)
    			{
    				this.ParentIsLock = false;
    			};
    			// A monster requirement opens the monster information modal on its rebirth tab; an
    			// item requirement opens the item detail popup.
    			switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)this.m_needType))
    			{
    			case AssetData.CATEGORY.MONSTER:
    			{
    				Dictionary<string, object> modalData = new Dictionary<string, object>
    				{
    					{
    						"MonsterId",
    						this.m_monsterId
    					},
    					{
    						"auraOff",
    						false
    					},
    					{
    						"IsRebirthTab",
    						true
    					}
    				};
    				UIManager.ShowModal("ModalMonsterInformation", modalData, aCloseCB, false);
    				break;
    			}
    			case AssetData.CATEGORY.ITEM:
    			{
    				// Builds a DropItem for the item id in m_categoryId, using the item's name
    				// from master data.
    				DropItem dropItem = new DropItem();
    				dropItem.AssetCategory = AssetData.CATEGORY.ITEM;
    				dropItem.Info = MasterDataAssets.GetItemData(this.m_categoryId).Name;
    				dropItem.IconID = this.m_categoryId;
    				Dictionary<string, object> modalData = new Dictionary<string, object>
    				{
    					{
    						"DropItem",
    						dropItem
    					}
    				};
    				UIManager.ShowModal("PopupItemListDetail", modalData, aCloseCB, false);
    				break;
    			}
    			}
    		}

    		/// <summary>
    		/// Unlocks the parent and closes modals before anything else, so even a null event
    		/// leaves the list usable.
    		/// </summary>
    		public void OpenNormalEventQuest(WorldEventInfo eventInfo)
    		{
    			this.ParentIsLock = false;
    			UIManager.HideAllModals();
    			if (eventInfo == null)
    			{
    				return;
    			}
    			MapObject eventStageObject = null;
    			WorldMap nowWorldMap = WorldMapManager.GetNowWorldMap();
    			// A world position id is preferred over the stage id for finding the map object.
    			if (eventInfo.WorldPositionId > 0)
    			{
    				eventStageObject = nowWorldMap.GetAdventMapObject(eventInfo.WorldPositionId);
    			}
    			else if (eventInfo.WorldStageId > 0)
    			{
    				eventStageObject = nowWorldMap.GetMapObjectFromStageId(eventInfo.WorldStageId);
    			}
    			if (eventStageObject != null)
    			{
    				// Moves the camera to the object at default zoom, then triggers its touch
    				// handler once the move ends.
    				nowWorldMap.MoveCameraToObject(eventStageObject, nowWorldMap.DefaultZoomToPercent(), delegate
    				{
    					eventStageObject.ForceTouch();
    				}, 1f, 0f, null);
    				return;
    			}
    			// When no map object is found, the publicity popup uses the stage of the
    			// m_worldEventInfo field.
    			UIManager.HideAllModals();
    			Dictionary<string, object> dictionary = new Dictionary<string, object>();
    			WorldStageMasterData worldStageMasterData = masterDataManager.Instance.getWorldStageMasterData(this.m_worldEventInfo.WorldStageId);
    			dictionary.Add("StageMasterData", worldStageMasterData);
    			UIManager.ShowModal("PopupQuestPublicity", dictionary, null, false);
    		}

    		/// <summary>
    		/// CLOSE is the zero value, so it is the status of every icon that no event setter
    		/// changed.
    		/// </summary>
    		private enum EventIconStatus
    		{
    			CLOSE,
    			NORMAL_OPEN,
    			FORCE_OPEN,
    			LOCKED
    		}

    		/// <summary>
    		/// NONE ends Initialize right after the depth offset, so such an icon is left without
    		/// setup.
    		/// </summary>
    		public enum IconType
    		{
    			NONE,
    			EVENT,
    			EVENT_REBIRTH,
    			MONSTER,
    			NOT_EVENT_REBIRTH
    		}

    		/// <summary>
    		/// DONE marks a monster whose rebirth is complete.
    		/// </summary>
    		private enum MonsterIconStatus
    		{
    			NORMAL,
    			DONE
    		}
}
