/*
 * Shows an evolution material reward for a mission. Initialize reads the material id, optional
 * prize data and a parent screen from the data dictionary, resets the select controls with initUI,
 * and fills title, icon, rarity and skill from the monster the material evolves into. It then
 * shows the select or received state. A tap opens either the final evolution monster's information
 * modal or the reward selection list; while a modal is open, the parent's collider is switched
 * off, and the challenge popup takes precedence when both parents were given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミッション達成報酬：進化素材用ウィジェットクラス
/// </summary>
public class WidgetMissionDetailEvolveIcon : UICommonWidget {
    [SerializeField]
    private UITexture monsterImage;
    [SerializeField]
    private UITexture materialImage;
    [SerializeField]
    private UILabel skillName;
    [SerializeField]
    private UILabel skillDesc;
    [SerializeField]
    private GameObject[] rarityStars;
    [SerializeField]
    private UILabel materialTitle;
    [SerializeField]
    private UILabel evolveableLabel;
    /// <summary>
    /// 選択報酬プレイボタン
    /// </summary>
    [SerializeField]
    private UIButton selectButton;
    /// <summary>
    /// 促しTEXT
    /// </summary>
    [SerializeField]
    private UILabel selectTextFirst;
    /// <summary>
    /// 受け取り済みTEXT
    /// </summary>
    [SerializeField]
    private UILabel selectTextSecond;

    /// <summary>
    /// Kept for Success, which receives no arguments.
    /// </summary>
    private int loadimageMonsterId;
    private int m_materialId;             // 进化素材id
    GameObject GO_selectableReward = null;// 进行选择时候的报酬提示
    private MissionPrize m_selectData;   // 素材情報
    private PopupMissionChallenge m_challengeWindow;   // 親モーダル情報
    private WidgetMissionChallengeCollect m_challengeWidget;   // 親モーダル情報

    /// <summary>
    /// Chooses the prize state view; with no prize data, or with any view type other than Select
    /// and Second, the controls stay hidden as initUI left them.
    /// </summary>
    private void SetSelectButton() {
        if (m_selectData != null) {
            if (m_selectData.NoticeViewType == MissionNoticeViewType.Select) {
                SetItemSelectViewFirst();
            } else if (m_selectData.NoticeViewType == MissionNoticeViewType.Second) {
                SetItemSelectViewSecond();
            }
        }
    }

    /// <summary>
    /// 促しボタン表示
    /// </summary>
    private void SetItemSelectViewFirst() {
        if (selectTextFirst != null) {
            selectTextFirst.gameObject.SetActive(true);
            selectButton.GetComponent<BoxCollider>().enabled = true;
        }
        if (selectButton != null) {
            selectButton.gameObject.SetActive(true);
        }
        // The reward hint is found by initUI, so it stays null when that child path does not
        // exist.
        if (GO_selectableReward != null) {
            GO_selectableReward.SetActive(true);
        }
    }

    /// <summary>
    /// 既受け取りボタン表示
    /// </summary>
    private void SetItemSelectViewSecond() {
        if (selectButton != null) {
            selectButton.gameObject.SetActive(true);
            // The button stays visible but disabled, and its collider is turned off so taps no
            // longer reach it.
            selectButton.SetState(UIButtonColor.State.Disabled, false);
            selectButton.GetComponent<BoxCollider>().enabled = false;
        }
        if (selectTextSecond != null) {
            selectTextSecond.gameObject.SetActive(true);
        }
        if (GO_selectableReward != null) {
            GO_selectableReward.SetActive(false);
        }
    }
    // 初始化UI元素
    private void initUI() {
        // The lookup runs only while the reference is unset, so later Initialize calls reuse the
        // object already found.
        if (GO_selectableReward == null) {
            if (this.transform.FindChild("EvolveTexture/RewardText3") != null) {
                GO_selectableReward = this.transform.FindChild("EvolveTexture/RewardText3").gameObject;
            }
        }
        if (selectButton != null) {
            selectButton.gameObject.SetActive(false);
        }
        if (selectTextFirst != null) {
            selectTextFirst.gameObject.SetActive(false);
        }
        if (selectTextSecond != null) {
            selectTextSecond.gameObject.SetActive(false);
        }
    }
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
        base.Initialize(data, cb);
        UIUtil.LocalizeObject(gameObject);
        // "MaterialId" is required and must be a boxed int; the other three keys are optional and
        // fall back to null when absent or of another type.
        m_materialId = (int)data["MaterialId"];
        if (data.ContainsKey("PrizeData") && (data["PrizeData"] is MissionPrize)) {
            m_selectData = data["PrizeData"] as MissionPrize;
        } else {
            m_selectData = null;
        }
        if (data.ContainsKey("PopupMissionChallenge") && (data["PopupMissionChallenge"] is PopupMissionChallenge)) {
            // ミッションchallenge画面ならば
            m_challengeWindow = data["PopupMissionChallenge"] as PopupMissionChallenge;
        } else {
            m_challengeWindow = null;
        }
        if (data.ContainsKey("WidgetMissionChallengeCollect") && (data["WidgetMissionChallengeCollect"] is WidgetMissionChallengeCollect)) {
            // アイテム・素材獲得画面ならば
            m_challengeWidget = data["WidgetMissionChallengeCollect"] as WidgetMissionChallengeCollect;
        } else {
            m_challengeWidget = null;
        }
        // initUI must run before SetSelectButton, since it hides every select control and finds
        // the reward hint that the select views then switch on or off.
        initUI();
        SetMonsterData(m_materialId);
        SetSelectButton();
        // 進化後モンスターが進化可能なら
        evolveableLabel.gameObject.SetActive(MonsterManager.HasCanEvolveMonsterByMaterialId(m_materialId));
    }

    public void OnTapShowEvoAfterMonster()
    {
        // Looks up the monster tied to the material; with no such record the tap does nothing.
        monsterMasterData mmd = masterDataManager.Instance.getMaterialMonsterMasterData(m_materialId);
        if (mmd != null)
        {
            // 最終進化後モンスターIDを取得
            int monsterId = MonsterManager.GetLastEvolutionMonsterId(mmd.MonsterId);
            // Only one parent is disabled: the challenge popup when given, otherwise the collect
            // widget. The close callback below re-enables that same one.
            if (m_challengeWindow != null)
            {
                m_challengeWindow.SetEnabledCollider(false);
            } else if (m_challengeWidget != null) {
                m_challengeWidget.SetEnabledCollider(false);
            }
            Dictionary<string,object> dateParam = new Dictionary<string,object>();
            dateParam.Add ("MonsterId", monsterId);
            dateParam.Add ("auraOff", false);
            UIManager.ShowModal("ModalMonsterInformation", dateParam, (cb) => {
                if (m_challengeWindow != null)
                {
                    m_challengeWindow.SetEnabledCollider(true);
                } else if (m_challengeWidget != null) {
                    m_challengeWidget.SetEnabledCollider(true);
                }
            });
        }
    }

    /// <summary>
    /// 進化素材IDから進化素材の情報を設定します
    /// </summary>
    /// <param name="materialId">進化素材ID</param>
    private void SetMonsterData(int materialId)
    {
        monsterMasterData mmd = masterDataManager.Instance.getMaterialMonsterMasterData (materialId);
        if (mmd != null) {
            // Icon, rarity and skill describe the monster that this material's monster evolves
            // into. The title comes from the material record itself and is set even when that
            // monster is missing.
            int evoAfterId = mmd.EvolutionAfterID;
            MaterialTable.MaterialData record = MasterDataAssets.GetEvolutionMaterialRecord(materialId);
            if(record != null) {
                materialTitle.text = record.Name;
            }
            monsterMasterData evoAfterMonsterMasterData = masterDataManager.Instance.getMonsterMasterData(evoAfterId);
            if (evoAfterMonsterMasterData != null) {
                // 素材アイコンの設定
                MonsterManager.SetEvolutionMaterialIconTexture(materialId, materialImage);
                // レアリティの設定
                for (int i = 0; i< rarityStars.Length; i++) {
                    // A star is shown for each index below Rare: with Rare 3 and five stars,
                    // indices 0 to 2 are active and 3 and 4 are hidden.
                    rarityStars[i].SetActive(i < evoAfterMonsterMasterData.Rare);
                }
                actionSkillMasterData masd = masterDataManager.Instance.getActionSkillMasterData (evoAfterMonsterMasterData.ActionSkillId);
                // アクションスキルの設定
                skillName.text = masd.SkillName;
                skillDesc.text = masd.SkillDescription;
            }

        }
    }

    /// <summary>
    /// 進化後のモンスター画像をロードする
    /// </summary>
    /// <param name="monsterId">モンスターID</param>
    private void LoadMonsterImage(int monsterId)
    {
        // "D4" pads the id to at least four digits: 12 gives monster_0012, while 12345 stays
        // monster_12345.
        string monsterImagePath = "Images/QuestMonster/monster_" + monsterId.ToString ("D4");
        if (AssetManager.IsImageExists (monsterImagePath)) {
            MonsterManager.SetMonsterTexture (monsterId, monsterImage);
        } else {
            loadimageMonsterId = monsterId;
            List<int> monsters = new List<int> ();
            monsters.Add (monsterId);
            APIAccessParameter apiParam = new APIAccessParameter ();
            apiParam.m_naMonsterIdsForConsume = monsters.ToArray ();
            // Success and Fail are named here only by string, so their method names have to match
            // these literals.
            APIAgent.Instance.Access (APIAccessId.ID.MONSTER_ASSETBUNDLE, this, "Success", "Fail", apiParam, false);
        }
    }
    void Success ()
    {
        if(monsterImage != null) {
            MonsterManager.SetMonsterTexture (loadimageMonsterId, monsterImage);
        }
    }
    void Fail ()
    {
    }

    /// <summary>
    /// 報酬選択ボタンのハンドラを呼び出す
    /// </summary>
    public void OnTapRewardSelectButtonTapped()
    {
        // Without prize data there is no mission to select rewards for, so the tap is only logged.
        if (m_selectData == null) {
            Debug.LogError("selectdata is null");
            return;
        }
        if (m_challengeWindow != null) {
            m_challengeWindow.SetEnabledCollider(false);
        } else if (m_challengeWidget != null) {
            m_challengeWidget.SetEnabledCollider(false);
        }
        Dictionary<string,object> dateParam = new Dictionary<string,object>();
        dateParam.Add ("MissionId", m_selectData.MissionId);
        dateParam.Add ("EventType", m_selectData.EventType);
        // When the selection list closes, the same parent reloads its mission data; with no
        // parent, only a warning is logged.
        UIManager.ShowModal("PopupMissionRewardSelectList", dateParam, (cb) => {
            if (m_challengeWindow != null)
            {
                m_challengeWindow.ReloadMissionData();
            } else if (m_challengeWidget != null) {
                m_challengeWidget.ReloadMissionData();
            } else {
                Debug.LogWarning("親のクラスがないからリロードできない");
            }
        });
    }

}
