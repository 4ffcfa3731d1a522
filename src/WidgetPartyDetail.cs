/*
 * Shows a summary card for one of the user's monsters taken from m_data: its image, name, rarity,
 * level and, unless it is soul-burst, its soul count. The monster's user data and master data are
 * fetched lazily through cached properties, and the derived properties read through them. Setup
 * needs both to exist before drawing anything. The image loads in a coroutine that keeps the
 * texture hidden until the download finishes. OnTapDetail opens the detailed monster popup, but
 * only once that texture is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WidgetPartyDetail : UICommonWidget
{
	/// <summary>
	/// Colour with RGB 255, 200, 0 given to the level or soul label when the value is at its
	/// maximum; a label below the maximum keeps whatever colour it already has.
	/// </summary>
	private static readonly Color MaxColor = new Color32(byte.MaxValue, 200, 0, byte.MaxValue);

	[SerializeField]
	private UITexture MonsterTexture;

	[SerializeField]
	private GameObject SkinMarkObj;

	[SerializeField]
	private UILabel MonsterNameLabel;

	[SerializeField]
	private UILabel MonsterRarityLabel;

	[SerializeField]
	private GameObject RaritySprite;

	[SerializeField]
	private UILabel MonsterLevelLabel;

	[SerializeField]
	private UILabel MonsterLevelLabelForBurst;

	[SerializeField]
	private UILabel MonsterSoulLabel;

	[SerializeField]
	private GameObject m_SoulNormalObj;

	[SerializeField]
	private GameObject m_SoulBurstObj;

	/// <summary>
	/// Both backing fields are filled on first non-null read and then reused, so later changes to
	/// m_data are not picked up.
	/// </summary>
	private userMonsterData _UserMonsterData;

	private monsterMasterData _MonsterMasterData;

	private userMonsterData UserMonsterData
	{
		get
		{
			if (this._UserMonsterData == null)
			{
				this._UserMonsterData = UIUtil.GetData<userMonsterData>(this.m_data, "MonsterData", null);
			}
			return this._UserMonsterData;
		}
	}

	private monsterMasterData MonsterMasterData
	{
		get
		{
			if (this._MonsterMasterData == null)
			{
				this._MonsterMasterData = masterDataManager.Instance.getMonsterMasterData(this.MonsterId);
			}
			return this._MonsterMasterData;
		}
	}

	private int MonsterId
	{
		get
		{
			return this.UserMonsterData.MonsterId;
		}
	}

	private string MonsterName
	{
		get
		{
			return this.MonsterMasterData.MonsterName;
		}
	}

	private int Rarity
	{
		get
		{
			return this.MonsterMasterData.BaseRare;
		}
	}

	private int Level
	{
		get
		{
			return this.UserMonsterData.Level;
		}
	}

	private bool IsLevelMax
	{
		get
		{
			return this.UserMonsterData.IsLevelMax;
		}
	}

	private int Soul
	{
		get
		{
			return this.UserMonsterData.Souls;
		}
	}

	private bool IsSoulMax
	{
		get
		{
			return this.UserMonsterData.IsSoulMax;
		}
	}

	private bool IsArousal
	{
		get
		{
			return UIUtil.GetData<bool>(this.m_data, "IsArousal", false);
		}
	}

	private int MonsterSkinId
	{
		get
		{
			return this.UserMonsterData.MonsterSkinId;
		}
	}

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		this.Setup();
	}

	private void Setup()
	{
		// UserMonsterData must be checked first, because MonsterMasterData reads MonsterId through
		// it; if either is missing nothing is drawn.
		if (this.UserMonsterData == null)
		{
			return;
		}
		if (this.MonsterMasterData == null)
		{
			return;
		}
		this.SetupTexture();
		this.SetupName();
		this.SetupRarity();
		// Soul-burst monsters show only the burst level label, and others show the normal level
		// and the soul count.
		if (this.UserMonsterData.IsSoulBurst)
		{
			this.m_SoulNormalObj.SetActive(false);
			this.m_SoulBurstObj.SetActive(true);
			this.SetupLevelForBurst();
		}
		else
		{
			this.m_SoulNormalObj.SetActive(true);
			this.m_SoulBurstObj.SetActive(false);
			this.SetupLevel();
			this.SetupSoul();
		}
	}

	private void SetupTexture()
	{
		base.StartCoroutine(this.setupTexture());
	}

	private IEnumerator setupTexture()
	{
		// The texture stays hidden while MonsterManager downloads it, which also keeps OnTapDetail
		// inactive until the image is ready.
		UIUtil.SetActive(this.MonsterTexture, false);
		yield return MonsterManager.SetMonsterTextureWithDL(this.MonsterId, this.MonsterTexture, this.MonsterSkinId, false, null);
		UIUtil.SetActive(this.MonsterTexture, true);
		if (this.SkinMarkObj)
		{
			// The skin mark is shown only for a skin id above 0, and only when the object is
			// assigned.
			this.SkinMarkObj.SetActive(this.UserMonsterData.MonsterSkinId > 0);
		}
		yield break;
	}

	private void SetupName()
	{
		UIUtil.SetActive(this.MonsterNameLabel, true);
		UIUtil.SetText(this.MonsterNameLabel, this.MonsterName);
	}

	private void SetupRarity()
	{
		UIUtil.SetActive(this.MonsterRarityLabel, true);
		UIUtil.SetText(this.MonsterRarityLabel, this.Rarity.ToString());
		// The sprite name pads BaseRare to four digits, so rarity 5 uses ReaityIcon_0005.
		UIUtil.UISprite_SetSprite(this.RaritySprite, string.Format("ReaityIcon_{0:D4}", this.MonsterMasterData.BaseRare));
	}

	private void SetupLevel()
	{
		// When UIUtil.SetActive returns false, the label is left untouched.
		if (!UIUtil.SetActive(this.MonsterLevelLabel, true))
		{
			return;
		}
		UIUtil.SetText(this.MonsterLevelLabel, this.Level.ToString());
		if (this.IsLevelMax)
		{
			this.MonsterLevelLabel.color = WidgetPartyDetail.MaxColor;
		}
	}

	private void SetupLevelForBurst()
	{
		if (!UIUtil.SetActive(this.MonsterLevelLabelForBurst, true))
		{
			return;
		}
		UIUtil.SetText(this.MonsterLevelLabelForBurst, this.Level.ToString());
		if (this.IsLevelMax)
		{
			this.MonsterLevelLabelForBurst.color = WidgetPartyDetail.MaxColor;
		}
	}

	private void SetupSoul()
	{
		if (!UIUtil.SetActive(this.MonsterSoulLabel, true))
		{
			return;
		}
		UIUtil.SetText(this.MonsterSoulLabel, this.Soul.ToString());
		if (this.IsSoulMax)
		{
			this.MonsterSoulLabel.color = WidgetPartyDetail.MaxColor;
		}
	}

	public void OnTapDetail()
	{
		// Taps are ignored until the coroutine has made the monster texture active.
		if (this.MonsterTexture == null || !this.MonsterTexture.gameObject.activeSelf)
		{
			return;
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("UserMonsterData", this.UserMonsterData);
		dictionary.Add("isPickuped", false);
		// IsUseArenaMagnification is forwarded from m_data with true passed as the fallback, and
		// isPickuped is always false from this widget.
		dictionary.Add("IsUseArenaMagnification", UIUtil.GetData<bool>(this.m_data, "IsUseArenaMagnification", true));
		Dictionary<string, object> data = dictionary;
		UIManager.ShowModal("PopupSynergyMonsterPartyDetail", data, null, false);
	}
}
