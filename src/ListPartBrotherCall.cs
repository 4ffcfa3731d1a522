/*
 * Shows one candidate user as a list row (lead monster icon, rank, event clear count, login time,
 * name frame and title) and lets the player mark or unmark that user in the BrotherManager request
 * list. Initialize and OnUpdateData both pass their dictionary to SetUp. SetUp reads the
 * BrotherData and the confirm flag, asks BrotherManager whether the user can be called, and shows
 * the refusal reason. It then fills the display and copies the check state from the manager's
 * request list. OnTapBrother toggles that list entry, and the row's check flag only flips when the
 * manager accepts the change, so both stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListPartBrotherCall : DRVColumn
{
	/// <summary>
	/// Keys that SetUp reads from the data dictionary passed to Initialize and OnUpdateData.
	/// </summary>
	public const string INITKEY_BROTHERDATA = "brotherData";
	public const string INITKEY_ISCONFIRM = "isConfirm";

	//=========================================================================================================================================================
	// DisplayParameter

	[HeaderAttribute("DisplayParameter")]
	public const int PartHeight = 150;



	//=========================================================================================================================================================
	// ControlActive

	[HeaderAttribute("ControlActive")]
	[SerializeField] private GameObject m_bgCheckOn = null;
	[SerializeField] private GameObject m_bgCheckOff = null;
	[SerializeField] private GameObject m_checkBox = null;
	[SerializeField] private GameObject m_pushOff = null;



	//=========================================================================================================================================================
	// SetIcon

	[HeaderAttribute("SetIcon")]
	[SerializeField] private UITexture		m_MonsterIcon		= null;
	[SerializeField] private UISprite		m_MonsterBorder		= null;
	[SerializeField] private UISprite		m_MonsterAwake		= null;
	[SerializeField] private UISprite		m_ArenaIcon			= null;
	[SerializeField] private UISprite m_userNameFrame	= null;
	[SerializeField] private UISprite		m_titleSprite		= null;
	[SerializeField] private UITexture m_titleSubTexture	= null;
	[SerializeField] private UILabel m_titleLabel = null;


	//=========================================================================================================================================================
	// SetText

	[HeaderAttribute("SetText")]
	[SerializeField] private UILabel		m_NameValue		 = null;	// 名前のText.
	[SerializeField] private UILabel		m_RankValue		 = null;	// ランクのText.
	[SerializeField] private UILabel		m_OrdealValue	 = null;	// イベントクリア数のText.
	[SerializeField] private UILabel		m_LoginValue	 = null;	// ログイン時間のText.
	[SerializeField] private UILabel m_pushOffLabel	 = null;	// エラー時表示

	/// <summary>
	/// Stays null until a dictionary containing the brother data key arrives, and OnTapBrother
	/// ignores taps while it is null.
	/// </summary>
	private BrotherData Brother = null;
	/// <summary>
	/// Only assigned when the key is present, so an update without the key keeps the previous
	/// value.
	/// </summary>
	private bool m_isConfirm = false;
	/// <summary>
	/// Mirrors whether the user's id is in BrotherManager's request list, and is refreshed from
	/// that list on every SetUp.
	/// </summary>
	private bool m_isChecked = false;
	/// <summary>
	/// Reset to false on each SetUp and only raised outside confirm mode, so a confirm row is never
	/// callable.
	/// </summary>
	private bool m_isCallable = false;	// 出撃可能


	public override void Initialize(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		SetUp(data);
	}

	protected override void OnUpdateData(Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.OnUpdateData(data, cb);

		SetUp(data);
	}


	/// <summary>
	/// Returns without touching any field when data is null or lacks the brother data key, which
	/// leaves the row showing its previous content.
	/// </summary>
	private void SetUp(Dictionary<string, object> data)
	{
		if (data == null) return;

		if (data.ContainsKey(INITKEY_BROTHERDATA))
		{
			Brother = (BrotherData)data[INITKEY_BROTHERDATA];
		}
		else
		{
			return;
		}

		if (data.ContainsKey(INITKEY_ISCONFIRM))
		{
			m_isConfirm = (bool)data[INITKEY_ISCONFIRM];
		}

		m_isCallable = false;

		// 呼ぶチェック.
		if (m_isConfirm == false)
		{
			// Starts as callable, and only the cases below may clear it.
			m_isCallable = true;
			BrotherCtrlData.PushMultiCallable chkResult = Singleton<BrotherManager>.Instance.CheckPushMultiCallable(Brother);
			switch( chkResult.discallReason )
			{
			case BrotherCtrlData.DISCALL_REASON.NONE:
				// セット忘れ防止
				m_isCallable = true;
				break;
			// An already-called user stays callable unless the master data enables the
			// M_CALL_ONCE_ROOM_USER mode.
			case BrotherCtrlData.DISCALL_REASON.ALREADY_CALLED:
				if( masterDataManager.Instance.isEnableBrother( masterDataManager.CTRL_BROTHER.M_CALL_ONCE_ROOM_USER )  )
				{
					// 一度のみ呼出モードが有効.
					m_isCallable = false;
				}
				break;
			default:
				// 呼出不可
				m_isCallable = false;
				break;
			}

			// 呼出不可アイコン
			if (m_pushOff != null)
			{
				// The push-off marker is only updated outside confirm mode, so in confirm mode it
				// keeps whatever state it had.
				m_pushOff.SetActive(!m_isCallable);

				// エラー時メッセージ表示
				if (m_pushOffLabel != null && !m_isCallable)
				{
                    switch (chkResult.discallReason)
                    {
                        case BrotherCtrlData.DISCALL_REASON.ALREADY_CALLED:
    						m_pushOffLabel.text = UIManager.LocalizeKey("BROTHER_CANT_CALL_ALREADY");
                            break;
                        case BrotherCtrlData.DISCALL_REASON.COOLINGDOWN:
    						m_pushOffLabel.text = UIManager.LocalizeKey("BROTHER_CANT_CALL_COOLDOWN");
                            break;
                        case BrotherCtrlData.DISCALL_REASON.PUSH_OFF:
    						m_pushOffLabel.text = UIManager.LocalizeKey("BROTHER_CANT_CALL_PUSH_OFF");
                            break;
                        default:
                            // Any other reason uses a localization key built by formatting
                            // discallOtherVariable into the BROTHER_CANT_CALL_OTHER_VAR{0}
                            // pattern.
                            m_pushOffLabel.text = UIManager.LocalizeKey(UIUtil.Format("BROTHER_CANT_CALL_OTHER_VAR{0}", chkResult.discallOtherVariable));
                            break;
                    }
				}
			}
		}

		//--------------------------------------------------.

		// 基本情報
		monsterMasterData monMas = masterDataManager.Instance.getMonsterMasterData(Brother.LeadMonsterId);
		// Brother is known to be non-null here because SetUp returned earlier without it.
		MonsterManager.SetMonsterIconTexture(monMas.MonsterId, m_MonsterIcon);
		// Passes attribute 0 when the lead monster is not awakened, in place of the monster's real
		// attribute.
		MonsterManager.SetMonsterBorderTexture(Brother.IsLeadMonsterAwake ? monMas.Attribute : 0, m_MonsterBorder, m_MonsterAwake);
		PvPUserClassInfo.SetupClassIcon(m_ArenaIcon, Brother.ArenaClassId);

		m_NameValue.text		= Brother.Nickname;
		m_RankValue.text		= Brother.Level.ToString();
		m_OrdealValue.text		= Brother.EventClrCnt.ToString();
		m_LoginValue.text 		= Brother.LoginTime;

		// ユーザーフレーム設定(フレーム変更機能追加に伴い変更).
		m_userNameFrame.spriteName = UserFrame.GetNameFrameSprite(Brother.FrameId);

		// ユーザーの称号画像を設定(世界冒険の称号末広対応).
		UserTitle.SetupTitle(m_titleLabel, m_titleSprite, m_titleSubTexture, Brother.TitleId);

		// 選択チェック状態.
		m_isChecked = Singleton<BrotherManager>.Instance.IsContainsReqUserIdList(Brother.UserId);
		// The check state is taken from the manager, so a reused or refreshed row shows the
		// current request list membership.
		ChangeCheck(m_isChecked);
	}


	/// <summary>
	/// The checkbox and the "on" background follow the flag, while the "off" background shows the
	/// opposite; any unassigned object is skipped.
	/// </summary>
	private void ChangeCheck(bool _check)
	{
		if (m_checkBox != null)
		{
			m_checkBox.SetActive(_check);
		}
		if (m_bgCheckOn != null)
		{
			m_bgCheckOn.SetActive(_check);
		}
		if (m_bgCheckOff != null)
		{
			m_bgCheckOff.SetActive(!_check);
		}
	}



	//--------------------------------------------------.

	public void OnTapBrother()
	{
		// Taps do nothing without data, in confirm mode, or when the user cannot be called.
		if (Brother == null)
		{
			return;
		}
		if (m_isConfirm)
		{
			return;
		}

		if( m_isCallable == false )
		{
			return;
		}

		// Starts true because only the add path reports success; removal is treated as always
		// succeeding.
		bool result = true;

		if (m_isChecked)
		{
			Singleton<BrotherManager>.Instance.RemoveReqUserIdList(Brother.UserId);
		}
		else
		{
			result = Singleton<BrotherManager>.Instance.AddReqUserIdList(Brother.UserId);
		}

		if (!result)
		{
			// 失敗
			return;
		}

		// Flipped only after the manager accepted the change, so a rejected add leaves the row
		// unchecked.
		m_isChecked = !m_isChecked;
		ChangeCheck(m_isChecked);
	}
}
