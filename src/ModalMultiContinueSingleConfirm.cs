/*
 * Fills a confirmation dialog for a multiplayer guest. The title and description are chosen by
 * whether the unit died and whether the host asked to retire. The dialog also shows the life cost
 * for stageId and the player's current and maximum life. Each label is found by path under the
 * window and skipped when not found. When a life-cost-down campaign is active and actually lowers
 * the cost, the reduced cost is added to the return data and the campaign message is shown.
 * OkButton adds a success response before hiding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 協力プレイ時に「スタミナが足りないです」ポップアップ
/// </summary>
public class ModalMultiContinueSingleConfirm : UIWindow
{
	/// <summary>
	/// Reset to false in Initialize. While it is true, Hide passes the return data to the callback
	/// without closing the window.
	/// </summary>
	private bool LockClose;

    public UIProgressBar m_progressBar;

	public override void Initialize( Dictionary<string, object> data, Action<Dictionary<string, object>> cb )
	{
		base.Initialize(data, cb);

		this.LockClose = false;

		int stageId = 0;

		// Reads m_data, the dictionary kept by the base window, after base.Initialize has run. A
		// missing stageId stays 0.
		if (this.m_data.ContainsKey( "stageId" ))
		{
			stageId = (int)this.m_data[ "stageId" ];
		}

		bool unitDead = false;

		if (this.m_data.ContainsKey( "unitDead" ))
		{
			unitDead = (bool)this.m_data[ "unitDead" ];
		}

		int consumeLife = DataAgent.Instance.GetConsumeLife( stageId, true, false );
		// Differs from the previous call only in its last argument. Its result is the base cost
		// that the campaign check compares against.
		int baseConsumeLife = DataAgent.Instance.GetConsumeLife( stageId, true, true );
		string consumeLifeText = consumeLife.ToString();
		string title = string.Empty;
		string description = string.Empty;
		int maxLife = DataAgent.Instance.MaxLife;
		int life = DataAgent.Instance.Life;


		if (unitDead)
		{
			// A host retire request replaces the title in both branches, while the description
			// still follows unitDead.
			if (MultiplayerSystem.Game.IsHostRequestRetire)
			{
				title = UIManager.LocalizeKey( "GUEST_SINGLE_CHECK_HOST_RETIRE" );
			}
			else
			{
				title = UIManager.LocalizeTitleKey( "GUEST_SIGNLE_CHECK_CONTINUE" );
			}
			description = UIManager.LocalizeKey( "GUEST_SIGNLE_CHECK_CONTINUE" );
		}
		else
		{
			if (MultiplayerSystem.Game.IsHostRequestRetire)
			{
				title = UIManager.LocalizeKey( "GUEST_SINGLE_CHECK_HOST_RETIRE" );
			}
			else
			{
				title = UIManager.LocalizeTitleKey( "GUEST_SIGNLE_CHECK_NEW" );
			}
			description = UIManager.LocalizeKey( "GUEST_SIGNLE_CHECK_NEW" );
		}

		Transform titleTransform = base.transform.Find( "Wrap/title" );

		if (titleTransform != null)
		{
			UILabel titleLabel = titleTransform.GetComponent<UILabel>();
			titleLabel.text = title;
		}

		Transform descTransform = base.transform.Find( "Wrap/desc" );

		if (descTransform != null)
		{
			UILabel descLabel = descTransform.GetComponent<UILabel>();
			descLabel.text = description;
		}

		Transform lifeTitleTransform = base.transform.Find( "Wrap/LifeStock/Label" );

		if (lifeTitleTransform != null)
		{
			UILabel lifeTitleLabel = lifeTitleTransform.GetComponent<UILabel>();
			lifeTitleLabel.text = UIManager.LocalizeKey( "LIFE_TITLE" );
		}


		Transform consumeLifeTransform = base.transform.Find( "Wrap/Life/LifeNum" );
		if (consumeLifeTransform != null)
		{
			UILabel consumeLifeLabel = consumeLifeTransform.GetComponent<UILabel>();
			consumeLifeLabel.text = consumeLifeText;
		}

		Transform maxLifeTransform = base.transform.Find( "Wrap/LifeStock/LifeMaxNum" );
		if (maxLifeTransform != null)
		{
			UILabel maxLifeLabel = maxLifeTransform.GetComponent<UILabel>();
			maxLifeLabel.text = maxLife.ToString();
		}

		Transform lifeTransform = base.transform.Find( "Wrap/LifeStock/LifeNum" );
		if (lifeTransform != null)
		{
			UILabel lifeLabel = lifeTransform.GetComponent<UILabel>();
			lifeLabel.text = life.ToString();
		}

		Transform progressTransform = base.transform.FindChild( "Wrap/LifeStock/LifeProgress" );

		if (progressTransform != null)
		{
			this.m_progressBar = progressTransform.GetComponent<UIProgressBar>();
			// Ratio of current to maximum life; 30 out of 50 gives 0.6. Both operands are cast to
			// float because integer division would give 0.
			this.m_progressBar.value = (float)life / (float)maxLife;
		}

        Transform tf = base.transform.FindChild("Wrap/LifeDiscountLabel_multi");
        if (tf != null)
        {
            CampaignListItem lifeCampaign = masterDataManager.Instance.userEtcData.GetCampaignOfType( CampaignListItem.CAMPAIGN_TYPE.LIFE_COST_DOWN_CAMPAIGN );

            // Both conditions must hold: the campaign exists, and consumeLife is really below
            // baseConsumeLife. This check runs only when the discount label exists.
            if ((lifeCampaign != null) && (consumeLife < baseConsumeLife))
            {
                AddToReturnData("campaignlifeConsumption", consumeLife);
                tf.GetComponent<UILabel>().text = lifeCampaign.GetSetting("detailMsg");
            }
        }
	}

	public override void Hide()
	{
		// When LockClose is true the callback receives the current return data and the window
		// stays open.
		if (this.LockClose)
		{
			if (this.m_callback != null)
			{
				this.m_callback( this.m_returnData );
			}
		}
		else
		{
			base.Hide();
		}
	}

	public void OkButton( string success )
	{
		// The response is added before Hide so that the callback sees it.
		AddToReturnData( "Response", "success" );
		Debug.Log( "success is pushed" );
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_OK);
		Hide();
	}

	public void BackButton( string failed )
	{
		// Adds no Response entry, so the data returned here differs from the OK case by that
		// missing key.
		GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_CANCEL);
		Hide();
	}
}
