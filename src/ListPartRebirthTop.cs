/*
 * Shows one rebirth requirement as a card in a scrolling carousel and picks the action the player
 * can take to meet it. Setup supplies the scroll view, the owning screen, the item size and a
 * color palette; LateUpdate then reads the card's horizontal offset each frame and eases position,
 * depth and Y rotation of an inner wrap, using the wide or narrow tuning by camera aspect.
 * SetRequirement fills the card from a RequirementInfo and, only when the requirement is unmet,
 * calls SetButton to choose a button. SetButton stores the stage, world position, owned monster
 * and event info that the click handlers later read. The reserve and cancel success callbacks
 * clear m_apiLock and swap the reserve and cancel buttons.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using static MonsterTable;

public class ListPartRebirthTop : UICommonWidget 
{
#region UI Instances

	[SerializeField] private UITexture m_monsterIconTexture = null;
	[SerializeField] private UILabel m_monsterName = null;
	[SerializeField] private UILabel m_monsterRelation = null;
	[SerializeField] private UILabel m_haveLabel = null;
	[SerializeField] private UILabel m_needLabel = null;
		
	/// <summary>
	/// Self and other paper backgrounds; SetRequirement shows exactly one of them, chosen by
	/// whether the requirement's TargetType is 0.
	/// </summary>
	[SerializeField] private GameObject m_paperOther = null;
	[SerializeField] private GameObject m_paperSelf = null;
	[SerializeField] private UISprite m_frameBorder = null;
	[SerializeField] private UITexture m_paperText = null;
		
	/// <summary>
	/// Condition markers; SetRequirement turns on the one matching NeedType and hides the others,
	/// and for SOUL or EVOLVE may also hide the number holder.
	/// </summary>
	[SerializeField] private GameObject m_conditionNumberHolder = null;
	[SerializeField] private GameObject m_needSouls = null;
	[SerializeField] private GameObject m_needLevel = null;
	[SerializeField] private GameObject m_needEvolve = null;
	[SerializeField] private GameObject m_needRebirth = null;
	[SerializeField] private GameObject m_needEtc = null;
	[SerializeField] private GameObject m_soulBurstObjs = null;
	
	/// <summary>
	/// Exactly one of these two is active after SetRequirement: the condition panel when the have
	/// count is below the need count, the clear panel otherwise.
	/// </summary>
	[SerializeField] private GameObject m_conditionObject = null;
	[SerializeField] private GameObject m_clearObject = null;
		
	/// <summary>
	/// Action buttons; SetButton hides all of them first and then turns on at most one, except when
	/// CheckPushSchedule chooses between reserve and cancel.
	/// </summary>
	[SerializeField] private GameObject m_reserveButton = null;
	[SerializeField] private GameObject m_cancelButton = null;
	[SerializeField] private GameObject m_soulsButton = null;
		
	[SerializeField] private GameObject m_questButton = null;
	[SerializeField] private GameObject m_levelUpButton = null;
	
	[SerializeField] private GameObject m_dropPositionObject = null;
	[SerializeField] private UILabel m_dropPositionLabel = null;
		
	/// <summary>
	/// Sprite name is built from the requirement's Idx, and its tint follows the self or other
	/// color pair.
	/// </summary>
	[SerializeField] private UISprite m_cardNumber = null;
	[SerializeField] private UITexture m_cardBorder = null;

	/// <summary>
	/// Child transform moved and rotated by LateUpdate; the widget's own transform is left alone
	/// because its position feeds the offset calculation.
	/// </summary>
	[SerializeField] private Transform m_sizeWrap = null;
	/// <summary>
	/// Scroll view transform whose local x, added to this widget's own x, gives the card's place in
	/// the carousel.
	/// </summary>
	[SerializeField] private Transform m_scrollViewTransform = null;
	
	[SerializeField] private float m_YPositionValueStart = 0f;
	[SerializeField] private float m_YPositionValueEnd_wide = 0f;

	/// <summary>
	/// Palette taken from the screen in Setup and indexed by attribute minus one when a monster
	/// requirement is cleared.
	/// </summary>
	private Color32[] m_textColors = null;		
	/// <summary>
	/// Quest stage found by SetButton's boss search; when set it takes priority over
	/// m_worldPositionId in OnClick_GoToQuest.
	/// </summary>
	private WorldStageMasterData m_stageMasterData = null;
    /// <summary>
    /// Set by SetUndergroundWorldPosition when an underground action is found, so the world map
    /// jump also sends ForceTouchJump.
    /// </summary>
    private bool m_forceTouchQuest = false;
		
#endregion

#region Member Variables

	/// <summary>
	/// Number and letter tints for a requirement whose TargetType is 0, paired with the self paper.
	/// </summary>
	readonly Color32 m_colorMyNumbers = new Color32 (255,230,220, 255);
	readonly Color32 m_colorMyLetters = new Color32 (255,240,200, 1);

	/// <summary>
	/// Number and letter tints for the other paper.
	/// </summary>
	readonly Color32 m_colorReqNumbers = new Color32 (90, 63, 30, 255);
	readonly Color32 m_colorReqLetters = new Color32 (178, 160, 110, 1);
		
	/// <summary>
	/// Applied to the have label once the have count reaches the need count.
	/// </summary>
	readonly Color32 m_colorClearLabel = new Color32 (255,150,0, 255);
		
	/// <summary>
	/// Every monster record in the required category; SetButton sorts it in place when searching
	/// for a boss stage.
	/// </summary>
	private List<MonsterData> m_reqMonsterList = null;
	private MonsterRebirthRelationTable.MonsterRebirthRelationData m_requirement = null;
	private ScreenRebirthTop m_screen = null;

	/// <summary>
	/// Item size times group count sets the wrap period of the carousel offset; with 200 and 6 the
	/// offset repeats every 1200 units.
	/// </summary>
	[SerializeField] private bool m_changeSizeOnMove = true;
	[SerializeField] private int m_itemSize = 200;
	[SerializeField] private int m_groupCount = 6;

	/// <summary>
	/// Event schedule entry matched to the stage in CheckPushSchedule and handed to the reserve or
	/// cancel modal.
	/// </summary>
	private WorldEventInfo m_reserveEventInfo = null;
	/// <summary>
	/// Blocks the click handlers while true; Initialize and every success and error callback reset
	/// it.
	/// </summary>
	private bool m_apiLock = false;

	/// <summary>
	/// Recomputed each frame in LateUpdate and passed to the screen when the paper is touched.
	/// </summary>
	[SerializeField] private float m_xPosition = 0f;
	/// <summary>
	/// The player's monster of the required category, found in SetButton and opened by
	/// OnClick_LevelUp.
	/// </summary>
	private userMonsterData m_userMonster = null;
	
#endregion

#region Depth
	/// <summary>
	/// Depth tuning for narrow screens: the eased result scales m_DepthZValue and becomes the
	/// wrap's local z.
	/// </summary>
	[Header("Z Depth (narrow)")]
	[SerializeField] private float m_DepthDistanceEnd = 1f;
	[SerializeField] private float m_DepthZValue      = 88f;
#endregion

#region XOffset	
	/// <summary>
	/// X offset for narrow screens only starts once the card is m_XOffsetStart away from center,
	/// pushing it further out on the same side.
	/// </summary>
	[Header("X Offset (narrow)")]
	[SerializeField] private float m_XOffsetStart 	   = 400f;
	[SerializeField] private float m_XOffsetEnd       = 1000f;
	[SerializeField] private float m_XOffsetValue     = 130f;
#endregion

#region Rotation	
	/// <summary>
	/// Rotation for narrow screens; the angle is signed against the card's side so cards on each
	/// side turn opposite ways.
	/// </summary>
	[Header("Rotation (narrow)")]
	[SerializeField] private float m_RotateDistanceEnd = 1.5f;
	[SerializeField] private float m_RotateMaxAngle    = 116f;
#endregion

#region Y Position	
	/// <summary>
	/// Y tuning for narrow screens; the eased result is added to m_YPositionValueStart.
	/// </summary>
	[Header("Y Position (narrow)")]
	[SerializeField] private float m_YOffsetDistanceEnd = 1.5f;
	[SerializeField] private float m_YPositionValueEnd = 45f;
#endregion

#region Easing Exponential	
	/// <summary>
	/// Exponent shared by all narrow-screen easing curves; larger values keep cards near center
	/// flatter.
	/// </summary>
	[Header("Easing Exponential(narrow)")]
	[SerializeField] private float m_timeEaseing 	  = 2.4f;
#endregion
	
#region Depth (wide)
	[Header("Z Depth (wide)")]
	[SerializeField] private float m_DepthDistanceEnd_wide = 1f;
	[SerializeField] private float m_DepthZValue_wide      = 130f;
#endregion

#region XOffset (wide)	
	[Header("X Offset (wide)")]
	[SerializeField] private float m_XOffsetStart_wide 	   = 400f;
	[SerializeField] private float m_XOffsetEnd_wide       = 1000f;
	[SerializeField] private float m_XOffsetValue_wide     = 130f;
#endregion

#region Rotation (wide)	
	[Header("Rotation (wide)")]
	[SerializeField] private float m_RotateDistanceEnd_wide = 1f;
	[SerializeField] private float m_RotateMaxAngle_wide    = 40f;
#endregion

#region Y Position	(wide)
	[Header("Y Position (wide)")]
	[SerializeField] private float m_YOffsetDistanceEnd_wide = 1f;
	[SerializeField] private float m_YPositionValueStart_wide = -10f;
#endregion
	
#region Easing Exponential (wide)	
	[Header("Easing Exponential(wide")]
	[SerializeField] private float m_timeEaseing_wide    = 2.2f;
#endregion
#region setting param

	/// <summary>
	/// World position for the underground jump; -1 means none, and 0 from a failed parse also keeps
	/// OnClick_GoToQuest from jumping since it needs a value above zero.
	/// </summary>
	private int m_worldPositionId = -1;
	
	/// <summary>
	/// Element attribute of the shown monster, used for text color, border tint and the underground
	/// action tag; reset to fire on each monster requirement.
	/// </summary>
	private int m_attribute = (int)CommonElement.fire;
	
#endregion

	/// <summary>
	/// Clears the API lock on each initialization so a reused widget starts with enabled handlers.
	/// </summary>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		m_apiLock = false;
	}

	/// <summary>
	/// Reused per frame to write position and rotation of m_sizeWrap.
	/// </summary>
	private Vector3 m_workingDepthVector = Vector3.zero;
	private Vector3 m_workingRotationVector = Vector3.zero;
		
	private void LateUpdate()
	{			
		// Does nothing until a scroll view transform is assigned, normally by Setup.
		if (m_changeSizeOnMove && m_scrollViewTransform != null) {
			float depth = 0f;
			float rot = 0f;
			float yOffset = 0f;
			float xOffset = 0f;
				
			int Displacement = m_groupCount * m_itemSize;
			
			// C# remainder keeps the sign of the dividend: scroll x -1500 plus item x 200 is
			// -1300, and -1300 % 1200 gives -100, plus the parent's x; the int casts drop
			// fractions first.
			m_xPosition = (((int)m_scrollViewTransform.localPosition.x+(int)transform.localPosition.x) % Displacement + transform.parent.localPosition.x);
			
			// Aspect is width over height, so a 1080x1920 view (0.5625) uses the narrow set and a
			// 3:4 view (0.75) uses the wide set.
			if (UIManager.Camera.aspect > (2f/3f))
			{
				depth = easeIn (Mathf.Abs (m_xPosition), m_DepthDistanceEnd_wide, 0, m_DepthZValue_wide, m_timeEaseing_wide);
				// Magnitude comes from the distance alone; the sign of m_xPosition flips the
				// angle, so cards left and right of center face opposite ways.
				rot = easeIn (Mathf.Abs (m_xPosition), m_RotateDistanceEnd_wide, 0, -(m_RotateMaxAngle_wide * Mathf.Sign (m_xPosition)), m_timeEaseing_wide);
				yOffset = easeIn (Mathf.Abs (m_xPosition), m_YOffsetDistanceEnd_wide, m_YPositionValueStart_wide, m_YPositionValueEnd_wide, m_timeEaseing_wide);
				if (Mathf.Abs (m_xPosition) >= m_XOffsetStart_wide)
				{
					// The easing input is measured from the start threshold, so the x offset
					// begins at zero right at m_XOffsetStart_wide.
					xOffset = easeIn ((Mathf.Abs (m_xPosition) - m_XOffsetStart_wide), m_XOffsetEnd_wide, 0, m_XOffsetValue_wide * Mathf.Sign (m_xPosition), m_timeEaseing_wide);	
				}
			}
			else
			{
				depth = easeIn (Mathf.Abs (m_xPosition), m_DepthDistanceEnd, 0, m_DepthZValue, m_timeEaseing);
				rot = easeIn (Mathf.Abs (m_xPosition), m_RotateDistanceEnd, 0, -(m_RotateMaxAngle * Mathf.Sign (m_xPosition)), m_timeEaseing);
				yOffset = easeIn (Mathf.Abs (m_xPosition), m_YOffsetDistanceEnd, m_YPositionValueStart, m_YPositionValueEnd, m_timeEaseing);
				if (Mathf.Abs (m_xPosition) >= m_XOffsetStart)
				{
					xOffset = easeIn ((Mathf.Abs (m_xPosition) - m_XOffsetStart), m_XOffsetEnd, 0, m_XOffsetValue * Mathf.Sign (m_xPosition), m_timeEaseing);	
				}
			}
			// x, y and depth become the wrap's local position, and only the Y axis is rotated.
			m_workingDepthVector.Set(xOffset, yOffset, depth);
			m_workingRotationVector.Set(0f, rot, 0f);
			m_sizeWrap.localPosition = m_workingDepthVector;
			m_sizeWrap.localEulerAngles = m_workingRotationVector;
		}
	}
		
	/// <summary>
	/// Divides time by duration, raises it to exp, scales by end and adds start; end is an
	/// amplitude, not a target, so at time equal to duration the result is start plus end. With
	/// time 0.5, duration 1, start 0, end 88 and exp 2.4 the result is about 88 times 0.189,
	/// roughly 16.7. Callers pass absolute distances, so the base is never negative; duration must
	/// be non-zero.
	/// </summary>
	private float easeIn (float time, float duration,float start , float end , float exp)
	{		
		time = time/duration;
		float postTime = Mathf.Pow(time , exp);
		return end*postTime + start;
	}
		
	/// <summary>
	/// Must run before the carousel effect starts; it also replaces the serialized item size with
	/// the given one.
	/// </summary>
	public void Setup(ScreenRebirthTop screen, Transform scrollView, int size)
	{
		m_scrollViewTransform = scrollView;
		m_screen = screen;
		m_itemSize = size;
		m_textColors = screen.GetColors ();
	}

	//===============================================
	//Set Up for Gatcha Monster id
	public bool SetRequirement(RebirthModel.RequirementInfo info)
	{
		// Returns true only when the requirement is met; it returns false for a null requirement,
		// missing labels, a missing monster list, an unknown category or an unmet count.
		var req = info.Requirement;
		if (req == null) {
			return false;
		}
		// Stored before the checks below, so the field holds the new requirement even when this
		// method returns false.
		m_requirement = req;
		int haveValue = info.HaveValue;
		var dispMonster = info.DispMonster;
		
		// paper & number      
		if (m_requirement.TargetType == 0) {
			m_paperOther.SetActive (false);
			m_paperSelf.SetActive (true);
			m_paperText.color = m_colorMyLetters;
			m_cardNumber.color = m_colorMyNumbers; 
		} else {
			m_paperOther.SetActive (true);
			m_paperSelf.SetActive (false);
			m_paperText.color = m_colorReqLetters;
			m_cardNumber.color = m_colorReqNumbers;
		}
		// Idx is zero-padded to two digits, so Idx 3 gives the sprite name ending in 03.
		m_cardNumber.spriteName = "window_text_number_" + m_requirement.Idx.ToString("D2");

		// The asset category decides the icon and name source; any category other than monster or
		// item ends the setup with false.
		switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType)) {
			case AssetData.CATEGORY.MONSTER: {
				// 進化モンスターの場合
				m_userMonster = null;
				m_attribute = (int)CommonElement.fire;

				if (m_monsterName == null || m_monsterRelation == null) {
					return false;
				}

				m_monsterRelation.text = m_requirement.Relation;
				
				// Kept for SetButton, which searches these records for a boss stage.
				m_reqMonsterList = MasterDataAssets.GetMonsterRecordsByCategory(m_requirement.NeedMonsterCategoryId);
				if( m_reqMonsterList == null ) {
					return false;
				}
		
				// Without a display monster the name, icon and attribute are not touched, so the
				// attribute stays fire.
				if( dispMonster != null ) {
					// 名前
					m_monsterName.text = dispMonster.MonsterName;
					m_attribute = dispMonster.Attribute;
					
					// Icon
					MonsterManager.SetMonsterIconTexture( dispMonster.MonsterId, m_monsterIconTexture, 0 );
				}
			}
			break;
			case AssetData.CATEGORY.ITEM: {
				// アイテムの場合
				if (m_monsterName == null || m_monsterRelation == null) {
					return false;
				}

				m_monsterRelation.text = m_requirement.Relation;
				
				haveValue = info.HaveValue;

				// Set Icon
				UserItemData.SetItemTexture(m_requirement.NeedMonsterCategoryId, m_monsterIconTexture);
				
				ItemTable.ItemData itemData = MasterDataAssets.GetItemData(m_requirement.NeedMonsterCategoryId);
				if( itemData != null ) {
					m_monsterName.text = itemData.Name;
				}
			}
			break;
			default: {
				// error
				return false;
			}
		}
		
		// 所持数
		m_haveLabel.text = haveValue.ToString();
		
		// 必要数
		m_needLabel.text = m_requirement.NeedValue.ToString();

		// Condition items
		switch ((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType) {
			// A soul requirement whose owned monster has already soul-burst shows the soul burst
			// marker in place of the number holder.
			case UserMonster.REBIRTH_REQ_TYPE.SOUL:
				// ソウルブラスト
				// Check if based monster is sould burst done already
				if (info.HaveMonster != null && info.HaveMonster.IsSoulBurst) {
					// Set soul burst icon
					m_conditionNumberHolder.SetActive (false);
					m_soulBurstObjs.SetActive (true);
				} else {
					m_conditionNumberHolder.SetActive (true);
					m_soulBurstObjs.SetActive (false);
				}
				m_needSouls.SetActive (true);
				m_needLevel.SetActive (false);
				m_needEvolve.SetActive (false);
				m_needRebirth.SetActive (false);
				m_needEtc.SetActive (false);
				break;
			case UserMonster.REBIRTH_REQ_TYPE.LEVEL:
				m_conditionNumberHolder.SetActive (true);
				m_needSouls.SetActive (false);
				m_needLevel.SetActive (true);
				m_needEvolve.SetActive (false);
				m_needRebirth.SetActive (false);
				m_needEtc.SetActive (false);
				break;
			case UserMonster.REBIRTH_REQ_TYPE.EVOLVE:
				m_needSouls.SetActive (false);
				m_needLevel.SetActive (false);
				m_needEtc.SetActive (false);
				if (dispMonster != null) {
					// A display monster that already has a rebirth stage shows the rebirth marker
					// without a number; the break leaves the switch right here.
					if (dispMonster.RebirthStageId > 0) {
					// After rebirth
						m_needEvolve.SetActive (false);
						m_needRebirth.SetActive (true);
						m_conditionNumberHolder.SetActive (false);
						break;
					} 
					// Before rebirth
					m_needEvolve.SetActive (true);
					m_needRebirth.SetActive (false);
					m_conditionNumberHolder.SetActive (true);
				} else {
					m_needEvolve.SetActive (true);
					m_needRebirth.SetActive (false);
					m_conditionNumberHolder.SetActive (true);
				}
				break;
			case UserMonster.REBIRTH_REQ_TYPE.ITEM:
				m_conditionNumberHolder.SetActive (true);
				m_needSouls.SetActive (false);
				m_needLevel.SetActive (false);
				m_needEvolve.SetActive (false);
				m_needRebirth.SetActive (false);
				m_needEtc.SetActive (true);
				break;
			default:
				// error
				break;
		}

		// Set Clear items
		if (haveValue < m_requirement.NeedValue) {
			// No have enough.
			m_conditionObject.SetActive (true);
			m_clearObject.SetActive (false);
			// Buttons are reset and chosen only on this unmet path; a cleared card does not call
			// SetButton.
			SetButton ();
		} else {
			m_conditionObject.SetActive (false);
			m_clearObject.SetActive (true);
			m_haveLabel.color = m_colorClearLabel;
			// The color lookup reads index m_attribute minus one, so attribute 1 reads the first
			// palette entry; an attribute below 1 gives a negative index, which the catch logs
			// instead of throwing.
			try {
				switch (UserMonster.GetRebirthReqAssetCategory ((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType)) {
					case AssetData.CATEGORY.MONSTER: {
						// Monster Attributes
						if (m_textColors != null && m_attribute-1 < m_textColors.Length) {
							m_paperText.color = m_textColors [m_attribute - 1];
						}
					}
						break;
					case AssetData.CATEGORY.ITEM: {
						m_paperText.color = new Color32 (128, 128, 128, 200);
					}
						break;
					default: {
                    }
						break;
				}
			} catch (Exception e) {
				Debug.LogError ("Assigned Color not loaded (" + m_attribute + " ) " + e.Message);
			}

			switch (UserMonster.GetRebirthReqAssetCategory ((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType)) {
				case AssetData.CATEGORY.MONSTER: {
					// Tints the card border by element; an attribute outside these five leaves the
					// border color unchanged.
					switch (m_attribute) {
						case (int)CommonElement.fire:
							m_cardBorder.color = new Color32 (255,0,0, 107);
							break;
						case (int)CommonElement.water:
							m_cardBorder.color = new Color32 (0,128,255, 180);
							break;
						case (int)CommonElement.wood:
							m_cardBorder.color = new Color32 (0,255,23, 230);
							break;
						case (int)CommonElement.light:
							m_cardBorder.color = new Color32 (255,180,0, 221);
							break;
						case (int)CommonElement.dark:
							m_cardBorder.color = new Color32 (200,0,200, 100);
							break;
					}
				}
					break;
				case AssetData.CATEGORY.ITEM: {
						m_cardBorder.color = new Color32 (180, 180, 180, 200);
					}
					break;
				default: {
						// error
                        }
					break;
			}

			// 条件クリア
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Picks the underground action tagged with the current attribute and reads its value as the
	/// world position id; without a matching action, both the id and the force flag keep their
	/// earlier values.
	/// </summary>
	private void SetUndergroundWorldPosition()
	{
		WorldMapAction act = null;
		switch (m_attribute) {
		case (int)CommonElement.fire:
			act = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(fire)");
			break;
		case (int)CommonElement.water:
			act = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(water)");
			break;
		case (int)CommonElement.wood:
			act = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(wood)");
			break;
		case (int)CommonElement.light:
			act = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(light)");
			break;
		case (int)CommonElement.dark:
			act = WorldMapDataManager.Instance.GetActionByTag("Action:Underground(dark)");
			break;
		}
		
		// 地底は別途
		if (act != null) {
			// 位置データ
			if( !int.TryParse(act.Value, out m_worldPositionId) ) {
				// A non-numeric action value leaves the id at 0, which OnClick_GoToQuest treats as
				// no position.
				m_worldPositionId = 0;
                }

            // Next action Set flag for ignore door:x:tag
            m_forceTouchQuest = true;
        }
	}

	// ボタン設定
	private void SetButton()
	{
		// ボタン
		m_reserveButton.SetActive(false);
		m_cancelButton.SetActive(false);
		m_soulsButton.SetActive(false);
		m_questButton.SetActive(false);
		m_levelUpButton.SetActive(false);
		m_dropPositionObject.SetActive(false);
		// Cleared so a stage from an earlier requirement cannot drive the quest jump.
		m_stageMasterData = null;
		
		// For monsters the branches are tried in order: not owned with an underground drop shows
		// the quest button; not owned with no quest drop shows drop text; owned with a SOUL or
		// LEVEL need shows level up; an underground drop shows the souls button; a quest drop
		// searches for a stage; anything else shows drop text.
		switch (UserMonster.GetRebirthReqAssetCategory((UserMonster.REBIRTH_REQ_TYPE)m_requirement.NeedType)) {
			// 進化モンスターの場合
			case AssetData.CATEGORY.MONSTER: {
				// 必要進化モンスターマスターデータ
				var evolutionBaseMonsterMasterData = masterDataManager.Instance.getEvolutionMonsterMasterData(m_requirement.NeedMonsterCategoryId, 1);
					// The base record is looked up at evolution step 1; without it the error is
					// logged and every button stays hidden.
					if(evolutionBaseMonsterMasterData == null) {
						Debug.LogError("baseMonsterData is null");
						return;
                    }

					// ユーザーモンスターデータ
					m_userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(m_requirement.NeedMonsterCategoryId);
					
					// 地底へいけるかをユーザーデータで確認
					if (m_userMonster == null && (evolutionBaseMonsterMasterData.dropPosition & (1 << (int)MonsterTable.DROP_POSITION.UNDERGROUND_MAP)) > 0) {
						// 地底へ特別直行ボタン表示
						m_questButton.SetActive(true);
						
						// 地底へ行くための、アクションデータがないので、MonsterMasterdataにワールドポジションID
						SetUndergroundWorldPosition();
					} else if( m_userMonster == null && (evolutionBaseMonsterMasterData.dropPosition & (1 << (int)MonsterTable.DROP_POSITION.QUEST)) <= 0 ) {
						// 入手経路がクエスト以外
						SetDropPosition( evolutionBaseMonsterMasterData.MonsterId );
					} else if( (m_requirement.NeedType == (int)UserMonster.REBIRTH_REQ_TYPE.SOUL || m_requirement.NeedType == (int)UserMonster.REBIRTH_REQ_TYPE.LEVEL) && m_userMonster != null ) {
						// モンスターがいればLevelUp
						// LevelUpへのボタン表示
						m_levelUpButton.SetActive(true);
					} else if( (evolutionBaseMonsterMasterData.dropPosition & (1 << (int)MonsterTable.DROP_POSITION.UNDERGROUND_MAP)) > 0 ) {
						// 地底へ特別直行ボタン表示
						m_soulsButton.SetActive(true);
						
						// 地底へ行くための、アクションデータがないので、MonsterMasterdataにワールドポジションID
						SetUndergroundWorldPosition();
					} else if( (evolutionBaseMonsterMasterData.dropPosition & (1 << (int)MonsterTable.DROP_POSITION.QUEST)) > 0 ) {
						// ステージデータを探す
						// 進化段階ソート
						m_reqMonsterList.Sort(delegate(MonsterData a, MonsterData b) { 
							// b minus a sorts by evolution step from high to low, so steps 1, 3, 2
							// become 3, 2, 1 and the highest step is tried first.
							return b.EvolutionStep - a.EvolutionStep;
						});
						// ステージを下から探す
						foreach(MonsterData val in m_reqMonsterList) {
							// The first record whose monster is the boss of a quest stage stops
							// the search.
							m_stageMasterData = masterDataManager.Instance.getWorldStageMasterDataFromBossId( val.MonsterId, 2, (int)WorldStageMasterData.CATEGORY.QUEST );
							if( m_stageMasterData != null ) {
								break;
							}
						}
						
						// No boss stage found, so the drop route text is shown instead of any
						// button.
						if( m_stageMasterData == null ) {
							// クエストAtステージ不明
							SetDropPosition( evolutionBaseMonsterMasterData.MonsterId );
						} else {
							// イベントに出現がある場合のみ、出現予約ボタンを表示
							if( APIAgent.Instance != null ) {
								// If a valid world map event has a difficulty on this stage, only
								// the souls button is shown and the return skips
								// CheckPushSchedule, leaving reserve and cancel hidden.
								Dictionary<int, WorldEventInfo> worlEeventinfo = masterDataManager.Instance.worldQuestData.GetWorldEventInfoByMapType(WorldMap.MapType.WORLD);
								if (worlEeventinfo != null && worlEeventinfo.Count > 0) {
									foreach (var item in worlEeventinfo) {
										WorldEventInfo eventinfo = item.Value;
										if (!eventinfo.IsValid) {
											continue;
										}

										Dictionary<int, WorldEventDifficultyInfo> difficultyList = eventinfo.GetDifficultyInfo ();
										foreach (var difficulty in difficultyList) {
											if (difficulty.Value.WorldStageId == m_stageMasterData.WorldStageID) {
												// Soul Button
												m_soulsButton.SetActive (true);
												return;			
											}
										}
									}
								}
							}
							// アクションの判定
							CheckPushSchedule();
						} // End クエストAtステージ特定
					} else {
						// Reached when the base record has none of the drop bits tested above.
						SetDropPosition( evolutionBaseMonsterMasterData.MonsterId );
					}
				}
				break;
			// アイテムの場合：入手経路がイベントの場合
			case AssetData.CATEGORY.ITEM: {
					// Without item data the item card shows no button and no drop text.
					ItemTable.ItemData itemData = MasterDataAssets.GetItemData(m_requirement.NeedMonsterCategoryId);
					if (itemData == null) {
						return;
                    }

					// アイテムは後から変わる場合があるので、直接埋め込む.
					m_dropPositionObject.SetActive(true);
					// The localized key is used when present; otherwise the given fallback text is
					// shown.
					m_dropPositionLabel.text = UIManager.LocalizeKey("RELATION_ITEM_DROP_POSITION", "イベントで\n獲得できます");
                }
				break;
			default: {
					return;
                }
		}
	}
	
	// 入手経路をテキストに表示
	private void SetDropPosition( int monsterId )
	{
		// Makes the drop route label visible with text from GetDropInfoText.
		m_dropPositionObject.SetActive(true);
		m_dropPositionLabel.text = GetDropInfoText( monsterId );
	}
	
	private string GetDropInfoText( int monsterId )
	{
		// ドロップ経路
		int drop_position = 0;
		int monsterId_lowest = 0;// ステージ検索ように

		string text = string.Empty;
		 // Goes from the monster to its category and takes the drop bits and id of the category's
		 // step-1 record; if several records are step 1, the last one in the list wins.
		 int monsterCategory_tmp = masterDataManager.Instance.getMonsterMasterData(monsterId).MonsterCategoryId;
		var Evolution_data = masterDataManager.Instance.getMonsterMasterDataListByMonsterCategoryId(monsterCategory_tmp);
		foreach ( monsterMasterData val in Evolution_data ) {
			if(val.EvolutionStep == 1){// 最低進化数
				drop_position = val.dropPosition;
				monsterId_lowest = val.MonsterId;
			}  
		}
		
		// No step-1 record, or one with no drop bits, gives the generic error text.
		if(drop_position <= 0) {
			return UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_ERROR", null);
        }

		// Scans bit indexes from OTHER down to CAPTURE and stops at the first set bit, so the
		// highest set route is the one described; if bits 1 and 2 both lie in that range and are
		// set, bit 2 is picked.
		for(int i  = (int)DROP_POSITION.OTHER; i >= (int)DROP_POSITION.CAPTURE; i--) {
			// ビットがたってたら
			if( (drop_position & ( 1 << i ) ) != 0) {
				// The text key is built from the bit index, with the error text as its fallback.
				text = UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_" + i, UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_ERROR", null));
				switch( i ) {
					case (int)DROP_POSITION.QUEST:
					case (int)DROP_POSITION.SUBQUEST:
						// ステージ名取得
						List<UserStageData> userStageDatas = new List<UserStageData>();
						// Quest routes fill the text with the area and name of the first stage
						// that drops the step-1 monster; with no such stage a warning is logged
						// and the error text replaces it.
						userStageDatas = QuestManager.Instance.GetMonsterDropStages(monsterId_lowest);
						if(userStageDatas.Count > 0) {
							int stageId = userStageDatas[0].StageId;
							text = UIUtil.Format( text, QuestManager.Instance.GetAreaName(stageId), userStageDatas[0].StageName  );
						} else {
							Debug.LogWarning("No stage drop monster");
							text = UIManager.LocalizeKey("RELATION_MONSTER_DROP_TYPE_ERROR", null);
						}
						break;
				}
				break;
			}
		}
		
		return text;
	}

	/// <summary>
	/// Runs only when event push scheduling is on and a quest stage was found.
	/// </summary>
	private void CheckPushSchedule()
	{
		if (!masterDataManager.Instance.eventSchedulePushFlg) {
			return;
		}
		if (m_stageMasterData == null) {
			return;
        }
        var eventInfoList = masterDataManager.Instance.worldQuestData.worldEventScheduleInfo;
		foreach (var item in eventInfoList) {
			// The first schedule entry on this stage is kept for the modal; if its push was
			// already received, cancel is shown, otherwise the scan stops and the pending push
			// list is checked.
			if (m_stageMasterData.WorldStageID == item.Value.WorldStageId) {
				m_reserveEventInfo = item.Value;
				if (item.Value.PushRecivedFlg) {
					// cancel disable
					m_reserveButton.SetActive(false);
					m_cancelButton.SetActive(true);
					return;
				} 
                break;
            }
        }
        var resultList = masterDataManager.Instance.worldQuestData.worldEventSchedulePushInfo;
		foreach (var item in resultList) {
			// The stage id is stored as a string and int.Parse throws on a non-numeric value.
			if (m_stageMasterData.WorldStageID == int.Parse(item.stageId)) {
				// cancel disable
				m_reserveButton.SetActive(false);
				m_cancelButton.SetActive(true);
				return;
            }
		}

		// Reserve is shown when no received or pending push matches the stage.
		m_reserveButton.SetActive(true);
		m_cancelButton.SetActive(false);
    }

	public void OnClick_TouchPaper()
	{
		if( m_screen != null ) {
			// Passes this card's object and its current carousel offset to the screen.
			m_screen.OnClick_PaperTouch(this.gameObject, m_xPosition);
        }
    }

	public void OnClick_GoToQuest()
	{
		// A found stage jumps by stage level; otherwise an underground position above zero jumps
		// by position, adding ForceTouchJump when SetUndergroundWorldPosition set the flag.
		if (m_stageMasterData != null) {
			// ワールドマップへ：スプライト
			var bridgeData = new Dictionary<string, object>();
			bridgeData.Add("JumpToLevel", m_stageMasterData.WorldStageID);
			UIManager.ChangeScreen("ScreenWorldMap", bridgeData);
        } else if (m_worldPositionId > 0) {
            // ワールドマップへ：位置対応
            var bridgeData = new Dictionary<string, object>();
            bridgeData.Add("JumpToWorldPosition", m_worldPositionId);
            if (m_forceTouchQuest) {
                bridgeData.Add("ForceTouchJump", true);
            }
            UIManager.ChangeScreen("ScreenWorldMap", bridgeData);
        }
    }

	// このアクションはコールバックで呼ばれるため、ボタンが表示されているかどうかは関係ない
	public void OnClick_ReserveQuest()
	{
		// APIロック
		if (m_apiLock) {
			return;
		}
		
		// 予約
		var dicBridgeData = new Dictionary<string, object>();
		
		// Event info and stage are added only when SetButton or CheckPushSchedule found them;
		// reserveAction calls ReserveSuccess when the reservation succeeds.
		if (m_reserveEventInfo != null) {
			dicBridgeData.Add("reserveEventInfo", m_reserveEventInfo);
        }

			if (m_stageMasterData != null) {
				dicBridgeData.Add("stageData", m_stageMasterData);
			}

		// 予約成功時
		dicBridgeData.Add("reserveAction", new Action(ReserveSuccess));

		// isReserveNow:即座に予約を行うフラグ
		dicBridgeData.Add("isReserveNow", false);
		
		// The highest evolution step of the required category picks the monster id sent to the
		// modal; m_requirement must already be set.
		int maxStepId = masterDataManager.Instance.getMaxStepMonsterMasterData(m_requirement.NeedMonsterCategoryId);
		monsterMasterData monster_data = masterDataManager.Instance.getEvolutionMonsterMasterData(m_requirement.NeedMonsterCategoryId, maxStepId);
		dicBridgeData.Add("monsterId", monster_data.MonsterId);
		
		UIManager.ShowModal("ModalChallengeSelect", dicBridgeData);
	}
	
	// このアクションはコールバックで呼ばれるため、ボタンが表示されているかどうかは関係ない
	public void OnClick_CancelReserve()
	{
		// APIロック
		if (m_apiLock) {
			return;
		}

		// 取り消し
		var dicBridgeData = new Dictionary<string, object>();
		
		if (m_reserveEventInfo != null) {
			dicBridgeData.Add("reserveEventInfo", m_reserveEventInfo);
			}

			if (m_stageMasterData != null) {
				dicBridgeData.Add("stageData", m_stageMasterData);
			}

		// キャンセル成功
		dicBridgeData.Add("cancelAction", new Action(CancelSuccess));

		// キャンセル:既に予約されている場合のみ
		dicBridgeData.Add("isReserveNow", true);
		
		int maxStepId = masterDataManager.Instance.getMaxStepMonsterMasterData(m_requirement.NeedMonsterCategoryId);
		monsterMasterData monster_data = masterDataManager.Instance.getEvolutionMonsterMasterData(m_requirement.NeedMonsterCategoryId, maxStepId);
		dicBridgeData.Add("monsterId", monster_data.MonsterId);
		
		UIManager.ShowModal("ModalChallengeSelect", dicBridgeData);
	}
	
	// このアクションはコールバックで呼ばれるため、ボタンが表示されているかどうかは関係ない
	public void OnClick_LevelUp()
	{
		// APIロック
		if (m_apiLock) {
			return;
		}

		// Only a monster found by SetButton opens the monster management screen.
		if( m_userMonster != null ) {
			// LevelUpScreenへ
			var bridgeData = new Dictionary<string, object>();
			bridgeData.Add("userMonsterData", m_userMonster);
			UIManager.ChangeScreen("ScreenMonsterManage", bridgeData);
		}
	}
	
	/// <summary>
	/// After a cancel, reserve becomes available again; the null checks cover a widget whose
	/// buttons are gone.
	/// </summary>
	private void CancelSuccess()
	{
		m_apiLock = false;
		if (m_reserveButton != null && m_cancelButton != null) {
			m_reserveButton.SetActive(true);
			m_cancelButton.SetActive(false);
		}
	}

	private void CancelError()
	{
		m_apiLock = false;
	}

	/// <summary>
	/// Clears the lock and updates the buttons from the first push result.
	/// </summary>
	private void ReserveSuccess()
	{

		m_apiLock = false;
		SetupReserveData ();
	}

	/// <summary>
	/// An index past the end of the result list, including an empty list, leaves the buttons
	/// unchanged.
	/// </summary>
	private void SetupReserveData(int _index = 0)
	{
		List<EventSchedulePushResult> resultList = masterDataManager.Instance.worldQuestData.worldEventSchedulePushResult;
		EventSchedulePushResult result = new EventSchedulePushResult();

		if (_index < resultList.Count) {
			result = resultList [_index];
        } else {
            return;
		}

		if (m_reserveButton != null && m_cancelButton != null) {
			// Only a successful result swaps to the cancel button; a failed one leaves reserve
			// showing.
			if( result.successFlg )  {
				m_reserveButton.SetActive(false);
				m_cancelButton.SetActive(true);
			}
		}
	}

	private void ReserveError()
	{
		m_apiLock = false;
	}
	
}
