/*
 * Fills a small trailer panel with either a CM reward or an arena-league banner, or hides it. The
 * first, second and fourth trailer states go to LoadCMTrailer and the seventh to tenth go to
 * LoadArenaTrailer. The third, fifth and sixth keep the base behaviour of hiding. The CM path
 * depends on missionCmBalloonStageId and specialGachaOpenFlg, and the arena path depends on an
 * arena event item and PvPSystem's tutorial check.
 */
using UnityEngine;

public class FadeTrailer_SmallCM : FadeTrailerObject
{

    private const int STAGE_3 = 3;
    [SerializeField]
    private UITexture m_mainTexture;
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_subLabel;
    [SerializeField]
    private GameObject m_rewardBackground;

    protected override void LoadFirstTrailer()
    {
        LoadCMTrailer();
    }

    protected override void LoadSecondTrailer()
    {
        LoadCMTrailer();
    }

    protected override void LoadFourthTrailer()
    {
        LoadCMTrailer();
    }

    protected override void LoadSeventhTrailer()
    {
        LoadArenaTrailer();
    }

    protected override void LoadEighthTrailer()
    {
        LoadArenaTrailer();
    }

    protected override void LoadNinthTrailer()
    {
        LoadArenaTrailer();
    }

    protected override void LoadTenthTrailer()
    {
        LoadArenaTrailer();
    }

    protected void LoadArenaTrailer()
    {
        bool isOpen = false;
        // The arena counts as open only when user data exists and holds an item for the arena
        // event type.
        if (masterDataManager.Instance.userEtcData != null &&
            masterDataManager.Instance.userEtcData.GetEventItemFromEventType(EventData.EVENT_TYPE.PVP_BATTLE_ARENA_EVENT) != null)
        {
            isOpen = true;
        }

        // PvPSystem.Instance is null-checked, so a missing PvP system hides the panel.
        if (isOpen == true && PvPSystem.Instance != null && PvPSystem.Instance.IsExistArenaTutorial())
        {
            // テクスチャ名
            m_mainTexture.mainTexture = AssetManager.Tutorial.GetTexture("arena_reward_image");
            // @Localized
            m_titleLabel.text = UIManager.LocalizeTitleKey("ARENA_LEAGUE_LOADING");
            // @Localized
            m_subLabel.text = UIManager.LocalizeKey("ARENA_LEAGUE_LOADING");
            if (string.IsNullOrEmpty(m_subLabel.text) == true)
            {
                m_rewardBackground.SetActive(false);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    protected void LoadCMTrailer()
    {
        // A stage id of 0 or below hides the panel outright.
        if (masterDataManager.Instance.missionCmBalloonStageId > 0)
        {
            // With this flag false and a texture widget present, the panel is hidden before the
            // labels below are written.
            bool notSmallGacha = masterDataManager.Instance.specialGachaOpenFlg;
            if (m_mainTexture != null)
            {
                if (notSmallGacha == true)
                {
                    m_mainTexture.mainTexture = AssetManager.Tutorial.GetTexture("BnrCmImage_002");
                }
                else
                {
                    //mainTextureと言いつつ、テクスチャを指定してないけど
                    this.gameObject.SetActive(false);
                }
            }

            if (notSmallGacha == true)
            {
                m_titleLabel.text = UIManager.LocalizeTitleKey("NEXT_REWARD_SUB_TITLE_STAGE01_70GACHA");
            }
            else
            {
                // @Localized
                m_titleLabel.text = UIManager.LocalizeKey("NEXT_REWARD_NAME_STAGE03CM");
            }
            // subLabel
            if (notSmallGacha == true)
            {
                // @Localized
                m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01_70GACHA");
            }
            else if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3)
            {
                // Whichever value IsShowGacha20Balloon returns, the object is hidden here and the
                // sub label keeps whatever text it had.
                if (TutorialManager.Instance.IsShowGacha20Balloon)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    this.gameObject.SetActive(false);
                }
                m_rewardBackground.SetActive(false);
            }
            else
            {
                m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE03CM");
                // The reward background is turned off here even though a subtitle was just set.
                m_rewardBackground.SetActive(false);
            }

            // Only the special-gacha path reaches this point with the background still on, so the
            // background is hidden when that subtitle localizes to empty.
            if (string.IsNullOrEmpty(m_subLabel.text) == true)
            {
                m_rewardBackground.SetActive(false);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
