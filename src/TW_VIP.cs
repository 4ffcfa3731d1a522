/*
 * Shows the player's profile (name, user code, leader monster icon and a name-plate frame chosen
 * by VIP level) together with a swipeable carousel of VIP levels. Initialize loads the VipTable
 * asset into a level-keyed dictionary, fills the profile from masterDataManager, and then sets up
 * SwipeRotation, which calls SetupSwipeWidget for each item and hands it that dictionary. Profile
 * edits go through a modal whose callback refreshes the profile. The nested UserVipData turns a
 * server JSON payload into VIP fields, expiry dates and a tier index.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class TW_VIP : UIWindow
{
	[Header("UserData")]
	[SerializeField]
	private MonsterIconLight m_monsterIcon;

	[SerializeField]
	private UILabel Lbl_UserName;

	[SerializeField]
	private UILabel Lbl_UserID;

	[SerializeField]
	private UISprite m_userNameFrame;

	[SerializeField]
	[Header("For Swipe")]
	private SwipeRotation SwipeRotation;

	[SerializeField]
	private UIPanel SwipeRotationPanel;

	/// <summary>
	/// While true, Hide returns early and the window stays open.
	/// </summary>
	private bool m_apiLock;

	/// <summary>
	/// Set when the profile-edit modal opens and cleared in its callback, so repeated clicks open
	/// only one modal.
	/// </summary>
	private bool m_popupLock;

	private userData m_userData;

	/// <summary>
	/// Keyed by VipLv, so a repeated level in the table makes Add throw. Its Count becomes the
	/// carousel's item total.
	/// </summary>
	private Dictionary<int, VipTable.VipData> Vip_LvTable = new Dictionary<int, VipTable.VipData>();

	private VipTable vipTabledata;

	public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
	{
		base.Initialize(data, cb);
		vipTabledata = (VipTable)DataAssetManager.Instance.GetTable("VipTable");
		// Cleared before refilling so that a second Initialize does not hit duplicate keys.
		Vip_LvTable.Clear();
		if (vipTabledata.GetAllData != null)
		{
			foreach (VipTable.VipData getAllDatum in vipTabledata.GetAllData)
			{
				Vip_LvTable.Add(getAllDatum.VipLv, getAllDatum);
			}
		}
		m_userData = masterDataManager.Instance.userDataInfo;
		LoadUserData();
		// Must run after the dictionary is filled, because the carousel reads its Count.
		SetupRotationPanel();
	}

	public void LoadUserData()
	{
		SetupMainProfile();
	}

	public override void Hide()
	{
		if (m_apiLock)
		{
			return;
		}
		base.Hide();
	}

	public override void OnFinal()
	{
		base.OnFinal();
		Resources.UnloadUnusedAssets();
	}

	public void OnClick_ChangeProfile()
	{
		if (!m_popupLock)
		{
			m_popupLock = true;
			Action<Dictionary<string, object>> cb = delegate(Dictionary<string, object> dict)
			{
				m_popupLock = false;
				// A null result only releases the lock; the profile is reloaded only when the
				// modal reports "userDataChanged".
				if (dict != null && dict.ContainsKey("userDataChanged"))
				{
					m_userData = masterDataManager.Instance.userDataInfo;
					SetupMainProfile();
				}
			};
			UIManager.ShowModal("PopupUserProfileEdit", null, cb);
		}
	}

	private void SetupMainProfile()
	{
		m_userData = masterDataManager.Instance.userDataInfo;
		Lbl_UserName.text = m_userData.Name;
		Lbl_UserID.text = m_userData.UserCode;
		SetVipSprite(m_userNameFrame);
		m_monsterIcon.SetMonster(m_userData.LeaderMonster);
	}

	public void SetVipSprite(UISprite _NameFrmae)
	{
		// Level 0 is shown as level 1 and anything above 12 as 12. Adding 3 then gives frames 004
		// to 015; for example, level 5 gives "NamePlate_008".
		int num = masterDataManager.Instance.TW_userVipData.vip_lv;
		if (num == 0)
		{
			num++;
		}
		if (num >= 12)
		{
			num = 12;
		}
		if (_NameFrmae != null)
		{
			_NameFrmae.spriteName = string.Format("NamePlate_{0:000}", num + 3);
		}
	}

	public void OnClick_MonsterIcon()
	{
		// Builds a display-only monster from the leader summary and does nothing when the master
		// data for its id is missing.
		monsterMasterData monsterMasterData = masterDataManager.Instance.getMonsterMasterData(m_userData.LeaderMonster.MonsterId);
		if (monsterMasterData != null)
		{
			userMonsterData userMonsterData = new userMonsterData();
			userMonsterData.UserMonsterId = 1;
			userMonsterData.Level = m_userData.LeaderMonster.MonsterLevel;
			userMonsterData.MonsterId = m_userData.LeaderMonster.MonsterId;
			userMonsterData.Souls = m_userData.LeaderMonster.MonsterSouls;
			userMonsterData.ForceSetAbilities(m_userData.LeaderMonster.MonsterAwakend);
			// The EX ability is shown only when the leader has it unlocked.
			userMonsterData.ExAbilityId = (m_userData.LeaderMonster.MonsterExUnlock ? monsterMasterData.ExAbilityId : 0);
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("monster:userMonsterData", userMonsterData);
			dictionary.Add("IsGacha", true);
			UIManager.ShowModal("ModalMonsterInformation", dictionary);
		}
	}

	private void SetupRotationPanel()
	{
		SetPanelDepthByParent(SwipeRotationPanel, 1);
		// Passes the number of table levels and the player's current level to the carousel.
		SwipeRotation.SetDataTotal(Vip_LvTable.Count, masterDataManager.Instance.TW_userVipData.vip_lv);
		SwipeRotation.SetUpdateFunction(SetupSwipeWidget);
		Dictionary<string, object> dictionary2 = new Dictionary<string, object>
		{
			{
				"onScreen",
				false
			}
		};
		SwipeRotation.Initialize(dictionary2);
	}

	private void SetupSwipeWidget(int index, GameObject go, int centerIndex)
	{
		if (!(go == null))
		{
			// The item's first child is expected to carry TW_VIP_Swipe; items without it are
			// skipped.
			GameObject gameObject = go.transform.GetChild(0).gameObject;
			TW_VIP_Swipe component = gameObject.GetComponent<TW_VIP_Swipe>();
			if (!(component == null))
			{
				component.UPdateData(masterDataManager.Instance.TW_userVipData, index, Vip_LvTable);
			}
		}
	}

	public class UserVipData
	{
		public int vip_id;

		public int vip_lv;

		public int total_purchase;

		public DateTime _expire_time1;

		public DateTime _expire_time2;

		public DateTime _expire_time3;

		public int need_crystal;

		public int evolution_soul_add;

		public int flow_speed_add;

		public int drop_rate_add;

		public int free_exp_coin;

		public int free_vip_ticket;

		public int version;

		public int VipIndex;

		public int Todayexpcoin;

		public int Todaymana;

		public int Todaycrystal;

		public int Todaysoulkey;

		public int Todaystamina;

		public int AddCrystalCard_Stamina;

		public int StageSpeedUP;

		public int TodaysoulBerry;

		public int CrystalGacha10GetBorg;

		public int ManaIzumiMaxAdd;

		public MissionPrizeData GetReward;

		/// <summary>
		/// Captures six groups (year, month, day, hour, minute, second) from text shaped like
		/// "Y-M-D h:m:s".
		/// </summary>
		private Regex outer = new Regex("(.*?)-(.*)-(.*)\\s(.*):(.*):(.*)");

		public string expire_time1
		{
			get
			{
				return string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), _expire_time1.ToString("yyyy/MM/dd HH:mm"));
			}
		}

		public string expire_time2
		{
			get
			{
				return string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), _expire_time2.ToString("yyyy/MM/dd HH:mm"));
			}
		}

		public string expire_time3
		{
			get
			{
				return string.Format(UIManager.LocalizeKey("PROFILE_CARD_EXPIRE"), _expire_time3.ToString("yyyy/MM/dd HH:mm"));
			}
		}

		private DateTime GetDateTime(string ServerTime)
		{
			// Only the first match is used. Text with no match throws on matchCollection[0]. A
			// group that fails to parse stays 0, and new DateTime rejects a zero year, month or
			// day.
			MatchCollection matchCollection = outer.Matches(ServerTime);
			int[] array = new int[6];
			for (int i = 0; i < array.Length; i++)
			{
				int.TryParse(matchCollection[0].Groups[i + 1].Value, out array[i]);
			}
			DateTime result = new DateTime(array[0], array[1], array[2], array[3], array[4], array[5]);
			return result;
		}

		public void SetVipData(JSONObject _OriData, JSONObject _OriPrizeData = null)
		{
			// Level-specific values come from the nested "vipLv" object, while the purchase total
			// and expiry times come from the top level.
			JSONObject jSONObject = _OriData.GetJSONObject("vipLv");
			vip_id = jSONObject.GetInt("vipId");
			vip_lv = jSONObject.GetInt("vipLv");
			total_purchase = _OriData.GetInt("totalPurchase");
			_expire_time1 = GetDateTime(_OriData.GetString("expireTime1"));
			_expire_time2 = GetDateTime(_OriData.GetString("expireTime2"));
			_expire_time3 = GetDateTime(_OriData.GetString("expireTime3"));
			need_crystal = jSONObject.GetInt("needCrystal");
			evolution_soul_add = jSONObject.GetInt("evolutionSoulAdd");
			flow_speed_add = jSONObject.GetInt("flowSpeedAdd");
			// A missing or non-positive speed bonus falls back to 100.
			if (flow_speed_add <= 0)
			{
				flow_speed_add = 100;
			}
			// Integer division drops the remainder; for example, 250 becomes 2.
			drop_rate_add = jSONObject.GetInt("dropRateAdd") / 100;
			free_exp_coin = jSONObject.GetInt("freeExpCoin");
			free_vip_ticket = jSONObject.GetInt("freeVipTicket");
			version = jSONObject.GetInt("version");
			jSONObject = _OriData.GetJSONObject("todayCnt");
			Todayexpcoin = jSONObject.GetInt("expcoin");
			Todaymana = jSONObject.GetInt("mana");
			Todaycrystal = jSONObject.GetInt("crystal");
			Todaysoulkey = jSONObject.GetInt("soulkey");
			Todaystamina = jSONObject.GetInt("stamina");
			TodaysoulBerry = jSONObject.GetInt("soulberry");
			// Without prize data, GetReward keeps whatever it held before.
			if (_OriPrizeData != null)
			{
				GetReward = new MissionPrizeData(_OriPrizeData);
			}
			// Groups levels into tiers of three: 1 to 3 give 2, 4 to 6 give 3, 7 to 9 give 4 and
			// 10 to 12 give 5. Any other level, including 0, also gives 2.
			switch (vip_lv)
			{
			case 1:
			case 2:
			case 3:
				VipIndex = 2;
				break;
			case 4:
			case 5:
			case 6:
				VipIndex = 3;
				break;
			case 7:
			case 8:
			case 9:
				VipIndex = 4;
				break;
			case 10:
			case 11:
			case 12:
				VipIndex = 5;
				break;
			default:
				VipIndex = 2;
				break;
			}
		}
	}
}
