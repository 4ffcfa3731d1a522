/*
 * Shows one mission prize in a challenge detail panel by turning on exactly one of several child
 * containers, chosen by the prize category. Initialize requires a MissionPrize under "PrizeData"
 * and may also receive a PopupMissionChallenge or a WidgetMissionChallengeCollect. It hides every
 * container, then builds a parameter dictionary for the chosen child widget and initializes it.
 * Most categories share the generic "other" widget and differ only in which keys they pass. The
 * owner reference is forwarded only to the monster, equipment, weapon and selectable evolve
 * widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetMissionDetailChallenge : UICommonWidget {
    [SerializeField]
    private GameObject m_monsterObject;

    [SerializeField]
    private WidgetMissionDetailMonster m_widgetMonster;

    [SerializeField]
    private GameObject m_monsterPieceObject;

    [SerializeField]
    private WidgetMissionDetailMonsterPiece m_widgetMonsterPiece;

    [SerializeField]
    private GameObject m_evolveIconObject;

    [SerializeField]
    private GameObject m_evolveIconSelectionObject;

    [SerializeField]
    private WidgetMissionDetailEvolveIcon m_widgetEvolveIcon;

    [SerializeField]
    private WidgetMissionDetailEvolveIcon m_widgetEvolveSelectionIcon;

    [SerializeField]
    private GameObject m_otherObject;

    [SerializeField]
    private WidgetMissionDetailOther m_widgetOther;

    [SerializeField]
    private GameObject m_abilityObject;

    [SerializeField]
    private WidgetMissionDetailAbility m_widgetAbility;

    [SerializeField]
    private GameObject m_weaponObject;

    [SerializeField]
    private WidgetMissionDetailWeapon m_widgetWeapon;

    // ミッションチャレンジ
    PopupMissionChallenge m_challengeWindow = null;
    /// <summary>
    /// Both references are rewritten on every Initialize call, so a reused widget never keeps an
    /// earlier caller's popup or collect widget.
    /// </summary>
    WidgetMissionChallengeCollect m_challengeWidget = null;

	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb) {
		base.Initialize(data, cb);

		// This key is required: a missing key throws KeyNotFoundException, another type throws
		// InvalidCastException, and a null value fails at the first PrizeCategory read.
		MissionPrize prizeData = (MissionPrize)data["PrizeData"];

        // The `is` test turns a present key holding null or another type into a null field instead
        // of a cast error.
        if (data.ContainsKey("PopupMissionChallenge") && data["PopupMissionChallenge"] is PopupMissionChallenge) {
            m_challengeWindow = data["PopupMissionChallenge"] as PopupMissionChallenge;
        }
        else {
            m_challengeWindow = null;
        }

        if (data.ContainsKey("WidgetMissionChallengeCollect") && data["WidgetMissionChallengeCollect"] is WidgetMissionChallengeCollect) {
            m_challengeWidget = data["WidgetMissionChallengeCollect"] as WidgetMissionChallengeCollect;
        }
        else {
            m_challengeWidget = null;
        }

		// 全部消す
		m_monsterObject.SetActive(false);
		// Every container is hidden first so that a reused widget shows only the branch chosen
		// below. The ability object is hidden here too, so it cannot stay visible after an earlier
		// BOOST_DISK prize.
		m_monsterPieceObject.SetActive(false);
		m_abilityObject.SetActive(false);
		m_evolveIconObject.SetActive(false);
		m_otherObject.SetActive(false);
		m_evolveIconSelectionObject.SetActive(false);
		m_weaponObject.SetActive(false);

		// ZENY and GEM send the same shape: the category as Type and the amount as Num, with no
		// Value.
		if (prizeData.PrizeCategory == RewardData.PrizeCategory.ZENY) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.GEM) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			m_widgetOther.Initialize(otherParam, null);
		}
        else if (prizeData.PrizeCategory == RewardData.PrizeCategory.STONE) {
            m_otherObject.SetActive(true);

            // 汎用ウィジェット
            Dictionary<string, object> otherParam = new Dictionary<string, object>();
            otherParam.Add("Type", prizeData.PrizeCategory);
            m_widgetOther.Initialize(otherParam, null);
        }
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.MONSTER) {
			m_monsterObject.SetActive(true);

			Dictionary<string, object> monsterParam = new Dictionary<string, object>();
			// PrizeValue is the monster id here, and it is used twice: once as the "MonsterId"
			// parameter and once in SetMonsterData, which runs after Initialize.
			monsterParam.Add("MonsterId", prizeData.PrizeValue);
            // Because this is an else-if, only the popup is forwarded when both references are
            // set. For example, data holding both a PopupMissionChallenge and a
            // WidgetMissionChallengeCollect gives the monster widget only the
            // "PopupMissionChallenge" entry.
            if (m_challengeWindow != null) {
                monsterParam.Add("PopupMissionChallenge", m_challengeWindow);
            }
            else if (m_challengeWidget != null) {
                monsterParam.Add("WidgetMissionChallengeCollect", m_challengeWidget);
            }
            m_widgetMonster.Initialize(monsterParam, null);
			m_widgetMonster.SetMonsterData(prizeData.PrizeValue);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.ITEM) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			otherParam.Add("Value", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.EQUIPMENT) {
			m_otherObject.SetActive(true);

            // 汎用ウィジェット
            Dictionary<string, object> otherParam = new Dictionary<string, object>();
            otherParam.Add("Type", prizeData.PrizeCategory);
            otherParam.Add("Num", prizeData.PrizeNum);
            otherParam.Add("Value", prizeData.PrizeValue);
            // Of the generic-widget categories, only EQUIPMENT also forwards the owner reference,
            // with the same popup-first priority.
            if (m_challengeWindow != null) {
                otherParam.Add("PopupMissionChallenge", m_challengeWindow);
            }
            else if (m_challengeWidget != null) {
                otherParam.Add("WidgetMissionChallengeCollect", m_challengeWidget);
            }
            m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.WEAPON) {
			// WEAPON sends the same keys as EQUIPMENT but to its own container and widget.
			m_weaponObject.SetActive(true);

			Dictionary<string, object> weaponParam = new Dictionary<string, object>();
			weaponParam.Add("Type", prizeData.PrizeCategory);
			weaponParam.Add("Num", prizeData.PrizeNum);
			weaponParam.Add("Value", prizeData.PrizeValue);
			if (m_challengeWindow != null) {
				weaponParam.Add("PopupMissionChallenge", m_challengeWindow);
			}
			else if (m_challengeWidget != null) {
				weaponParam.Add("WidgetMissionChallengeCollect", m_challengeWidget);
			}
			m_widgetWeapon.Initialize(weaponParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.COIN) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			otherParam.Add("Value", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.COMMON_ITEM) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			otherParam.Add("Value", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.SPECIAL_ITEM) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			otherParam.Add("Value", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.EVOLVE) {
			// When NoticeViewType is None, the plain icon gets only the material id. Any other
			// view type uses the selection icon, which also gets the whole prize and the owner
			// reference.
			if (prizeData.NoticeViewType == MissionNoticeViewType.None) {
				m_evolveIconObject.SetActive(true);
				Dictionary<string, object> evolveIconParam = new Dictionary<string, object>();
				evolveIconParam.Add("MaterialId", prizeData.PrizeValue);
				m_widgetEvolveIcon.Initialize(evolveIconParam, null);
			} else {
				m_evolveIconSelectionObject.SetActive(true);
				Dictionary<string, object> evolveIconParam = new Dictionary<string, object>();
				evolveIconParam.Add("MaterialId", prizeData.PrizeValue);
                evolveIconParam.Add("PrizeData", prizeData);
                if (m_challengeWindow != null) {
                    evolveIconParam.Add("PopupMissionChallenge", m_challengeWindow);
                }
                else if (m_challengeWidget != null) {
                    evolveIconParam.Add("WidgetMissionChallengeCollect", m_challengeWidget);
                }
                m_widgetEvolveSelectionIcon.Initialize(evolveIconParam, null);
			}
		}
		else if(prizeData.PrizeCategory == RewardData.PrizeCategory.MONSTER_PIECE) {
			m_monsterPieceObject.SetActive(true);
			Dictionary<string, object> stampParam = new Dictionary<string, object>();
			// For MONSTER_PIECE, PrizeValue is passed under the key "ChunkId".
			stampParam.Add("ChunkId", prizeData.PrizeValue);
			m_widgetMonsterPiece.Initialize(stampParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.BOOST_DISK) {
			m_abilityObject.SetActive(true);
			Dictionary<string, object> abilityParam = new Dictionary<string, object>();
			// BOOST_DISK takes its monster id from PrizeExtraValue, not PrizeValue.
			abilityParam.Add("MonsterId", prizeData.PrizeExtraValue);
			m_widgetAbility.Initialize(abilityParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.BADGE) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("Num", prizeData.PrizeNum);
			otherParam.Add("Value", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.SKILL_STONE || prizeData.PrizeCategory == RewardData.PrizeCategory.LEADER_SKILL_STONE) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("SubType", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.FRIENDSHIP) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("SubType", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
		else if (prizeData.PrizeCategory == RewardData.PrizeCategory.GACHATICKET) {
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();
			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("SubType", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
        else if (prizeData.PrizeCategory == RewardData.PrizeCategory.ADVENTURE) {
            m_otherObject.SetActive(true);

            // 汎用ウィジェット
            Dictionary<string, object> otherParam = new Dictionary<string, object>();
            otherParam.Add("Type", prizeData.PrizeCategory);
            otherParam.Add("SubType", prizeData.PrizeValue);
            m_widgetOther.Initialize(otherParam, null);
        }
        else {
			// Any category not listed above lands here and is drawn by the generic widget with the
			// same Type and SubType shape.
			m_otherObject.SetActive(true);

			// 汎用ウィジェット
			Dictionary<string, object> otherParam = new Dictionary<string, object>();

			otherParam.Add("Type", prizeData.PrizeCategory);
			otherParam.Add("SubType", prizeData.PrizeValue);
			m_widgetOther.Initialize(otherParam, null);
		}
	}

	/// <summary>
	/// Configures the existing tween component to move along local X with a cubic ease-out. It
	/// requires a AlviVoTween on this GameObject, otherwise a NullReferenceException is thrown.
	/// </summary>
	void Awake() {
		var tween = gameObject.GetComponent <AlviVoTween>();
		tween.Ease = new CpEaseCubicOut();

		// A new move-X animation object is made on each Awake and replaces whatever Tween the
		// component held before.
		var animation = new AlviVoTweenMoveXTo ();
		animation.IsLocal = true;
		tween.Tween = animation;
	}
}
