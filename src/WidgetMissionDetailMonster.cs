/*
 * Shows a strong monster mission reward together with its further evolved form. Initialize only
 * stores the id and the parent screen; SetMonsterData, called separately, looks up the monster and
 * its evolution up to two steps ahead. It fills name, HP, attack, rarity and skill, then starts
 * loading the images. The before image is set first and only then is the after image loaded, so
 * both share one chain. Images that are not present are downloaded through the parent's
 * APIAccessMA, with a callback that resumes the chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ミッション達成報酬：強モンスター情報の表示用ウィジェットクラス
/// </summary>
public class WidgetMissionDetailMonster : UICommonWidget
{
	[SerializeField]
	private UITexture monsterImage;
	[SerializeField]
	private UITexture afterMonsterImage;
	[SerializeField]
	private UILabel monsterName;
	[SerializeField]
	private UILabel monsterHp;
	[SerializeField]
	private UILabel monsterAtk;
	[SerializeField]
	private UISprite skillIcon;
	[SerializeField]
	private UILabel skillIconText;
	[SerializeField]
	private UILabel skillName;
	[SerializeField]
	private UILabel skillDesc;
	[SerializeField]
	private GameObject[] rarityStars;

	private int m_monsterId;
	/// <summary>
	/// Master data of the reward monster as given.
	/// </summary>
	private monsterMasterData CRMMD;
	/// <summary>
	/// Master data of its evolved form, or null when the monster does not evolve.
	/// </summary>
	private monsterMasterData AFMMD;

    /// <summary>
    /// 親Modal
    /// </summary>
    private PopupMissionChallenge m_challengeWindow;   // 親モーダル情報
    private WidgetMissionChallengeCollect m_challengeWidget;   // 親モーダル情報

	/// <summary>
	/// 初期化関数
	/// </summary>
	public override void Initialize (Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		UIUtil.LocalizeObject(gameObject);

        CRMMD = null;
        AFMMD = null;
		// "MonsterId" must be present as a boxed int; the display itself is filled only when
		// SetMonsterData is called.
		m_monsterId = (int)data["MonsterId"];
        if (data.ContainsKey("PopupMissionChallenge") && (data["PopupMissionChallenge"] is PopupMissionChallenge))
        {
            // ミッションchallenge画面ならば
            m_challengeWindow = data["PopupMissionChallenge"] as PopupMissionChallenge;
        } else {
            m_challengeWindow = null;
        }
        if (data.ContainsKey("WidgetMissionChallengeCollect") && (data["WidgetMissionChallengeCollect"] is WidgetMissionChallengeCollect))
        {
            // アイテム・素材獲得画面ならば
            m_challengeWidget = data["WidgetMissionChallengeCollect"] as WidgetMissionChallengeCollect;
        } else {
            m_challengeWidget = null;
        }
		
    }

    public void OnTapShowDetail()
    {
        monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(m_monsterId);
        if (mmd != null)
        {
            // 最終進化後モンスターIDを取得
            int monsterId = MonsterManager.GetLastEvolutionMonsterId(mmd.MonsterId);
            // Only one parent's collider is turned off, with the popup taking precedence, and that
            // same one is turned back on when the information modal closes.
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
	/// モンスターデータのセット
	/// </summary>
	public void SetMonsterData (int monsterId)
	{
        CRMMD = masterDataManager.Instance.getMonsterMasterData(monsterId);
        if (CRMMD == null)
        {
			return;
        }
		m_monsterId = monsterId;
		// Walks at most two evolution steps. If A evolves to B and B to C, AFMMD ends as C; if B
		// does not evolve, it stays B; if A does not evolve, it is null.
		int afMonsterId = CRMMD.EvolutionAfterID;
		AFMMD = masterDataManager.Instance.getMonsterMasterData (afMonsterId);
		if (AFMMD != null) {
			monsterMasterData mmd = masterDataManager.Instance.getMonsterMasterData(AFMMD.EvolutionAfterID);
			if (mmd != null) {
				AFMMD = mmd;
			}
		}

        if (CRMMD != null)
        {
			LoadCRMonsterImage ();
            // Stats, rarity and skill come from the evolved form when there is one, otherwise from
            // the monster itself, while the name always comes from the monster itself.
            monsterMasterData mmd = AFMMD;
            if (mmd == null)
            {
                mmd = CRMMD;
            }
            monsterName.text = CRMMD.MonsterName;
            monsterHp.text = MonsterManager.GetMonsterMaxHp(mmd.MonsterId, false).ToString();
            monsterAtk.text = MonsterManager.GetMonsterMaxAtk(mmd.MonsterId, false).ToString();
            for (int i = 0; i < rarityStars.Length; i++)
            {
                rarityStars[i].SetActive(i < mmd.Rare);
            }

            actionSkillMasterData masd = masterDataManager.Instance.getActionSkillMasterData(mmd.ActionSkillId);
            MonsterManager.SetSkillIconTexture(masd.SkillID, skillIcon, skillIconText);
            skillName.text = masd.SkillName;
            skillDesc.text = masd.SkillDescription;
        }
	}

	/// <summary>
	/// 進化前モンスターの画像設定
	/// </summary>
	private void SetCRMonsterImage()
	{
		// Setting the before image is what starts loading the after image, so this runs both
		// directly and as the download callback.
		MonsterManager.SetMonsterTexture(CRMMD.MonsterId, monsterImage);
		if (AFMMD != null) {
			LoadAFMonsterImage ();
		}
	}

	/// <summary>
	/// 進化前モンスターの画像ロード関数
	/// </summary>
	private void LoadCRMonsterImage ()
	{
		string monsterImagePath = "Images/QuestMonster/monster_" + CRMMD.MonsterId.ToString ("D4");
		if (AssetManager.IsImageExists (monsterImagePath)) {
			SetCRMonsterImage ();
		} else {
			List<int> monsters = new List<int> ();
			monsters.Add (CRMMD.MonsterId);
			APIAccessParameter apiParam = new APIAccessParameter ();
			apiParam.m_naMonsterIdsForConsume = monsters.ToArray ();
            // With neither parent given, no download is requested and both images stay unset.
            if (m_challengeWindow != null)
            {
                // The callback is registered before the request starts; SetCRMonsterImage then
                // sets the image and continues on to the after image.
                m_challengeWindow.SetCallbackMA(SetCRMonsterImage);
                m_challengeWindow.APIAccessMA(apiParam);
            }
            else if (m_challengeWidget != null)
            {
                m_challengeWidget.SetCallbackMA(SetCRMonsterImage);
                m_challengeWidget.APIAccessMA(apiParam);
            }
		}
	}

	/// <summary>
	/// 進化後モンスターの画像設定
	/// </summary>
	private void SetAFMonsterImage ()
	{
		MonsterManager.SetMonsterTexture (AFMMD.MonsterId, afterMonsterImage);
	}

	/// <summary>
	/// 進化後モンスターの画像ロード関数
	/// </summary>
	private void LoadAFMonsterImage ()
	{
		string monsterImagePath = "Images/QuestMonster/monster_" + AFMMD.MonsterId.ToString ("D4");
		if (AssetManager.IsImageExists (monsterImagePath)) {
			SetAFMonsterImage ();
		} else {
			List<int> monsters = new List<int> ();
			monsters.Add (AFMMD.MonsterId);
			APIAccessParameter apiParam = new APIAccessParameter ();
			apiParam.m_naMonsterIdsForConsume = monsters.ToArray ();
            if (m_challengeWindow != null)
            {
                // Here the callback only sets the after image, which ends the chain.
                m_challengeWindow.SetCallbackMA(SetAFMonsterImage);
                m_challengeWindow.APIAccessMA(apiParam);
            }
            else if (m_challengeWidget != null)
            {
                m_challengeWidget.SetCallbackMA(SetAFMonsterImage);
                m_challengeWidget.APIAccessMA(apiParam);
            }
		}
	}
}
