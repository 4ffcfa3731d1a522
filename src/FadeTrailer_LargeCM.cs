/*
 * Fills a large commercial-reward trailer panel with an image, title and subtitle chosen from
 * master data, or hides it. The first three trailer states always go to LoadCMTrailer. The fourth
 * to sixth go there only when missionCmBalloonStageId is above 3, and the rest keep the base
 * behaviour of hiding. LoadCMTrailer picks a texture and a Display value from the gacha flags, the
 * stage id and m_trailer, then derives both labels from that Display value.
 */
using UnityEngine;

public class FadeTrailer_LargeCM : FadeTrailerObject
{
    /// <summary>
    /// Records which image branch was chosen so the label logic can match it; NONE means nothing
    /// fits and the panel is hidden.
    /// </summary>
    private enum Display : int
    {
        NONE = 0,
        STAGE_ONE,
        STAGE_THREE,
        STAGE_THREE_AND_SIX,
        STAGE_SIX,
        STAGE_THIRD_TO_SEVENTH,
    }

    private const int STAGE_3 = 3;
    private const int STAGE_6 = 6;
    [SerializeField]
    private UITexture               m_mainTexture;
    [SerializeField]
    private UILabel                 m_titleLabel;
    [SerializeField]
    private UILabel                 m_subLabel;
    [SerializeField]
    private GameObject              m_rewardBackground;

    protected override void LoadFirstTrailer()
    {
        LoadCMTrailer();
    }

    protected override void LoadSecondTrailer()
    {
        LoadCMTrailer();
    }

    protected override void LoadThirdTrailer()
    {
        LoadCMTrailer();
    }

    protected override void LoadFourthTrailer()
    {
		    // A stage of 3 or below hides the panel for this trailer, so stage 3 is shown only
		    // through the first three loaders.
		    if (masterDataManager.Instance.missionCmBalloonStageId > STAGE_3)
        {
            LoadCMTrailer();
        }
        else
        {
            this.gameObject.SetActive(false);        
        }
    }

    protected override void LoadFifthTrailer()
    {
		if (masterDataManager.Instance.missionCmBalloonStageId > STAGE_3)
        {
            LoadCMTrailer();
        }
        else
        {
            this.gameObject.SetActive(false);        
        }
    }

    protected override void LoadSixthTrailer()
    {
		if (masterDataManager.Instance.missionCmBalloonStageId > STAGE_3)
        {
            LoadCMTrailer();
        }
        else
        {
            this.gameObject.SetActive(false);        
        }
    }

    protected void LoadCMTrailer()
    {
        // Needs both a positive stage id and some CM gacha count left; otherwise the panel is
        // hidden.
        if (masterDataManager.Instance.missionCmBalloonStageId > 0 && masterDataManager.Instance.remainingCmGachaCnt > 0)
        {   
            Display Display = Display.NONE;
            // Without a texture widget Display stays NONE, so the panel is hidden.
            if (m_mainTexture != null)
            {
                string texturename = string.Empty;
                // Branches run in order, so the movie-gacha flag wins over the special-gacha flag
                // and both win over the stage checks. The <= compares TRAILER_STATE by its
                // underlying values, so this relies on that enum's declaration order.
                if (masterDataManager.Instance.specialMovieGachaOpenFlg == true && m_trailer <= TrailerManager.TRAILER_STATE.SECOND_TRAILER)
                {
                    texturename = "BnrCmImage_003";
                    Display = Display.STAGE_ONE;
                }
                else if (masterDataManager.Instance.specialMovieGachaOpenFlg == true && m_trailer <= TrailerManager.TRAILER_STATE.SEVENTH_TRAILER)
                {
                    texturename = "cm_mission_image_movie_gacha";
                    Display = Display.STAGE_THIRD_TO_SEVENTH;
                }
			    else if (masterDataManager.Instance.specialGachaOpenFlg == true && m_trailer <= TrailerManager.TRAILER_STATE.FIRST_TRAILER)
                {
                    texturename = "BnrCmImage_002";
                    Display = Display.STAGE_ONE;
			    }
			    else if (masterDataManager.Instance.specialGachaOpenFlg == true && m_trailer <= TrailerManager.TRAILER_STATE.THIRD_TRAILER)
                {
                    texturename = "Icm_mission_image_70";
                    Display = Display.STAGE_THREE_AND_SIX;
                }
			    else if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_3 && m_trailer <= TrailerManager.TRAILER_STATE.THIRD_TRAILER)
			    {
				    // Example: stage 3, no gacha flags, first trailer; every earlier branch needs
				    // a flag, so this one matches.
				    texturename = "cm_mission_image_target3";
                    Display = Display.STAGE_THREE;
			    }
                else if (masterDataManager.Instance.missionCmBalloonStageId == STAGE_6)
                {
                    // Example: stage 6 with no flags on the fourth trailer passes
                    // LoadFourthTrailer (6 > 3) and lands here, since this branch has no trailer
                    // limit. Stage 4 with no flags matches nothing and is hidden.
                    texturename = "cm_mission_image";
                    Display = Display.STAGE_SIX;
                }
                
                SetImageTexture(texturename, m_mainTexture);
            }  

            if (Display == Display.NONE)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                // Title keys for the special gacha go through LocalizeTitleKey and the others
                // through LocalizeKey. With the special flag set, any Display not matched above
                // takes the CM variant.
                if (masterDataManager.Instance.specialMovieGachaOpenFlg == true && Display == Display.STAGE_ONE)
                {
                    m_titleLabel.text = UIManager.LocalizeKey("NEXT_REWARD_TITLE_STAGE01_MOVIEGACHA");
                }
                else if ( masterDataManager.Instance.specialMovieGachaOpenFlg == true && Display == Display.STAGE_THIRD_TO_SEVENTH)
                {
                    m_titleLabel.text = UIManager.LocalizeKey("NEXT_REWARD_TITLE_STAGE03_MOVIEGACHA");
                }
			    else if (masterDataManager.Instance.specialGachaOpenFlg == true && Display == Display.STAGE_ONE)
                {
                    m_titleLabel.text = UIManager.LocalizeTitleKey( "NEXT_REWARD_SUB_TITLE_STAGE01_70GACHA");
			    }
                else if (masterDataManager.Instance.specialGachaOpenFlg == true)
                {
                    m_titleLabel.text = UIManager.LocalizeTitleKey( "NEXT_REWARD_SUB_TITLE_STAGE01CM_70GACHA");
                }
                else
                {
                    // Example: the stage-6 case above gets NEXT_REWARD_NAME_STAGE03CM here.
                    m_titleLabel.text = UIManager.LocalizeKey( "NEXT_REWARD_NAME_STAGE03CM");
                }

                // The subtitle follows Display. The final else is reached by STAGE_ONE without the
                // movie flag and gives the same key as STAGE_SIX.
                if (masterDataManager.Instance.specialMovieGachaOpenFlg == true && Display == Display.STAGE_ONE)
                {
                    m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01_MOVIEGACHA");
                }
                else if (masterDataManager.Instance.specialMovieGachaOpenFlg == true && Display == Display.STAGE_THIRD_TO_SEVENTH)
                {
                    m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE03_MOVIEGACHA");
                }
                else if (Display == Display.STAGE_THREE_AND_SIX)
                {
                    m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_70GACHA");
                }
                else if (Display == Display.STAGE_SIX)
                {
                    m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM");
                }
                else if (Display == Display.STAGE_THREE)
                {
                    m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM_TARGET3");
                }
                else
                {
                    m_subLabel.text = UIManager.LocalizeKey("NEXT_REWARD_SUB_TITLE_STAGE01CM");
                }

                // An empty localized subtitle also hides the reward background, and nothing here
                // turns it back on.
                if (string.IsNullOrEmpty(m_subLabel.text) == true)
                {
                    m_rewardBackground.SetActive(false);
                }

            }

        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }


}
