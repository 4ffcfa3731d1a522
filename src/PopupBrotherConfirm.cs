/*
 * Shows a confirmation popup about one other player and sends the matching friend request when the
 * player confirms. Initialize reads the player record, the confirm kind and an optional callback
 * from the data dictionary, then SetUp fills the icons, labels and headline for that kind. A tap
 * stores the target's user id on the shared BrotherManager before naming this window's callback
 * methods to APIAgent by string. Success and failure end the same way: the manager's timer is
 * cleared, the stored callback runs and the window hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBrotherConfirm : UIWindow
{
	/// <summary>
	/// Only Cancel, Search and Approval have a headline and a request; delete and apply just hide
	/// the window on the done button.
	/// </summary>
	public enum ConfirmType
	{
		Cancel,
		Search,
		Approval,
		delete,
		apply,
	}

	[Header("ControlActive")]
	[SerializeField]
	private GameObject m_TextSearch;

	[SerializeField]
	private GameObject m_TextCancel;

	[SerializeField]
	private GameObject m_TextApproval;

	[Header("SetIcon")]
	[SerializeField]
	private UITexture m_MonsterIcon;

	[SerializeField]
	private UISprite m_MonsterBorder;

	[SerializeField]
	private UISprite m_MonsterAwake;

	[SerializeField]
	private UISprite m_ArenaIcon;

	[SerializeField]
	private UISprite m_userNameFrame;

	[SerializeField]
	private UISprite m_titleSprite;

	[SerializeField]
	private UITexture m_titleSubTexture;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	[Header("SetText")]
	private UILabel m_NameValue;

	[SerializeField]
	private UILabel m_RankValue;

	[SerializeField]
	private UILabel m_OrdealValue;

	[SerializeField]
	private UILabel m_LoginValue;

	[Header("DisplayParameter")]
	[SerializeField]
	private ConfirmType Type;

	private BrotherData Brother;

	private Action Callback;

	/// <summary>
	/// SetUp runs at the end, so every needed key must be in the dictionary before this call; if
	/// "type" is absent, Type keeps its serialized value.
	/// </summary>
	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		if (data.ContainsKey("brotherData"))
		{
			Brother = (BrotherData)data["brotherData"];
		}
		if (data.ContainsKey("type"))
		{
			Type = (ConfirmType)data["type"];
		}
		if (data.ContainsKey("callback"))
		{
			Callback = (Action)data["callback"];
		}
		SetUp();
	}

	private void SetUp()
	{
		// Exactly one headline object is shown for Search, Cancel or Approval; for delete or apply
		// all three stay hidden.
		m_TextSearch.SetActive(Type == ConfirmType.Search);
		m_TextCancel.SetActive(Type == ConfirmType.Cancel);
		m_TextApproval.SetActive(Type == ConfirmType.Approval);
		monsterMasterData monsterMasterData2 = masterDataManager.Instance.getMonsterMasterData(Brother.LeadMonsterId);
		if (monsterMasterData2 != null)
		{
			MonsterManager.SetMonsterIconTexture(monsterMasterData2.MonsterId, m_MonsterIcon);
			// The border gets attribute 0 when the lead monster is not awake, otherwise the
			// monster's own attribute value.
			MonsterManager.SetMonsterBorderTexture((!Brother.IsLeadMonsterAwake) ? 0 : monsterMasterData2.Attribute, m_MonsterBorder, m_MonsterAwake);
		}
		PvPUserClassInfo.SetupClassIcon(m_ArenaIcon, Brother.ArenaClassId);
		m_NameValue.text = Brother.Nickname;
		m_RankValue.text = Brother.Level.ToString();
		m_OrdealValue.text = Brother.EventClrCnt.ToString();
		m_LoginValue.text = Brother.LoginTime;
		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(Brother.FrameId);
		UserTitle.SetupTitle(m_titleLabel, m_titleSprite, m_titleSubTexture, Brother.TitleId);
	}

	public override void OnFinal()
	{
		base.OnFinal();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public void OnTapDone()
	{
		// The request calls carry no user id, so the target is passed through this BrotherManager
		// field, which must be set before Access runs.
		Singleton<BrotherManager>.Instance.requestTargetUserId = Brother.UserId;
		switch (Type)
		{
		case ConfirmType.Search:
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_APPLY, this, "ApplySuccessCallback", "FailCallback");
			break;
		case ConfirmType.Cancel:
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_DEVIATE, this, "SuccessCallback", "FailCallback");
			break;
		case ConfirmType.Approval:
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_APPROVE, this, "SuccessCallback", "FailCallback");
			break;
		default:
			Hide();
			break;
		}
	}

	public void OnTapCancel()
	{
		// For Approval the cancel button denies the request on the server instead of just closing.
		if (Type == ConfirmType.Approval)
		{
			Singleton<BrotherManager>.Instance.requestTargetUserId = Brother.UserId;
			APIAgent.Instance.Access(APIAccessId.ID.BROTHER_DENY, this, "SuccessCallback", "FailCallback");
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// A successful search first shows a message modal; SuccessCallback runs only once that modal
	/// closes.
	/// </summary>
	private void ApplySuccessCallback()
	{
		Dictionary<string, object> arg = new Dictionary<string, object>
		{
			{
				"Message",
				UIManager.LocalizeKey("BROTHER_SEARCH_COMPLETE")
			},
			{
				"Title",
				UIManager.LocalizeTitleKey("BROTHER_SEARCH_COMPLETE")
			}
		};
		UIManager.ShowModal("ModalMessage", arg, delegate
		{
			SuccessCallback();
		});
	}

	private void SuccessCallback()
	{
		Singleton<BrotherManager>.Instance.ClearTimer();
		if (Callback != null)
		{
			Callback();
		}
		Hide();
	}

	/// <summary>
	/// Failure takes the same steps as success, so the caller's callback still runs and the window
	/// still closes.
	/// </summary>
	private void FailCallback()
	{
		Singleton<BrotherManager>.Instance.ClearTimer();
		if (Callback != null)
		{
			Callback();
		}
		Hide();
	}
}
