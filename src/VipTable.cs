using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// VIP tier rows, stored in the order they were added; nothing here sorts or deduplicates them by
/// id or level.
/// </summary>
public class VipTable : ScriptableObject
{
	[SerializeField]
	protected VipData[] data_list = new VipData[0];
	public virtual string GetMasterTableName()
	{
		return "vip_m.csv";
	}

	public VipData[] GetAllData
	{
		get
		{
			return data_list;
		}
	}

	public void AddData(VipData item)
	{
		// Array.Resize allocates a fresh array each time, so references to the previous array
		// obtained from GetAllData no longer see new rows.
		System.Array.Resize(ref data_list, data_list.Length + 1);

		data_list[data_list.Length - 1] = item;
	}

	/// <summary>
	/// Thirteen columns per row, matching the declared property order rather than the field order.
	/// Output grows with repeated string concatenation, so large tables allocate heavily.
	/// </summary>
	public string Dump(VipTable table)
	{
		var datas = table.GetAllData.Select(x => x);
		string output = string.Empty;
		foreach(var data in datas)
		{
		output += data.VipId + ",";
		output += data.VipLv + ",";
		output += data.NeedCrystal + ",";
		output += data.EvolutionSoulAdd + ",";
		output += data.FlowSpeedAdd + ",";
		output += data.DropRateAdd + ",";
		output += data.FreeExpCoin + ",";
		output += data.ActionAdd + ",";
		output += data.StageSpeedUp + ",";
		output += data.FreeSoulBerry + ",";
		output += data.GachaAddCoin + ",";
		output += data.FlowMaxAdd + ",";
		output += data.FreeVipTicket + "\n";
		}
		output += "\n";
		Debug.Log(output);
		return output;
	}

	[System.Serializable]
	[SELLEVIK.Zenbevan.Script.CpLuaClass("VipData")]
	public class VipData
	{
		public int vip_id_;
		public int vip_lv_;
		public int need_crystal_;
		public int evolution_soul_add_;
		public int flow_speed_add_;
		public int drop_rate_add_;
		public int free_exp_coin_;
		public int action_add_;
		public int stage_speed_up_;
		public int free_soul_berry_;
		public int gacha_add_coin_;
		public int flow_max_add_;
		public int free_vip_ticket_;

		public int VipId { get { return vip_id_; } }
		public int VipLv { get { return vip_lv_; } }
		public int NeedCrystal { get { return need_crystal_; } }
		public int EvolutionSoulAdd { get { return evolution_soul_add_; } }
		public int FlowSpeedAdd { get { return flow_speed_add_; } }
		public int DropRateAdd { get { return drop_rate_add_; } }
		public int FreeExpCoin { get { return free_exp_coin_; } }
		public int ActionAdd { get { return action_add_; } }
		public int StageSpeedUp { get { return stage_speed_up_; } }
		public int FreeSoulBerry { get { return free_soul_berry_; } }
		public int GachaAddCoin { get { return gacha_add_coin_; } }
		public int FlowMaxAdd { get { return flow_max_add_; } }
		public int FreeVipTicket { get { return free_vip_ticket_; } }
	}
}
