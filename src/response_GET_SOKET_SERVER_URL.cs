/*
 * Reads the socket server address and three groups of socket timing settings from a reply. Each
 * group is built from its own sub-object, and every field has its own default. CreateTimeData()
 * fills a fresh SocketTimeData with all three groups. CreateTimeData(UpdateType) instead writes
 * only the chosen groups into the SocketTimeData kept on masterDataManager.Instance.userTemporary,
 * and creates that object first if it is absent. The GetFloat and GetInt helpers return the
 * default for a null sub-object or a missing key, so a reply without "pvpTime" still yields a
 * complete set of PvP settings.
 */
using UnityEngine;

/// <summary>
/// Reply of the socket server address: the address, and the timing settings of the multiplayer,
/// PvP and championship sockets ("multiTime", "pvpTime", "championshipTime"). A setting the reply
/// leaves out keeps the default written here.
/// </summary>
public class response_GET_SOKET_SERVER_URL : responseBase
{
	/// <summary>
	/// Which settings CreateTimeData(UpdateType) writes into the current SocketTimeData.
	/// </summary>
	public class UpdateType
	{
		public bool UpdateMulti;
		public bool UpdatePvP;
		public bool UpdateChampionship;

		/// <summary>
		/// All three switches take the one value: true selects every group and false selects none.
		/// Fields can then be set one by one to pick a subset.
		/// </summary>
		public UpdateType(bool all)
		{
			UpdateMulti = all;
			UpdatePvP = all;
			UpdateChampionship = all;
		}
	}

	// マルチ
	public class TimeSettingMulti
	{
		public float PieceSendSec;
		public float GuestKeepAliveSec;
		public float HostKeepAliveSec;
		public float TimeOutSec;
		public float GuestStatusMarginSec;
		public float BackGroundLimit;
		public float AddLineLobbyBgLimitSec;
		public int GPSTimeOutSec;
		public float RetrySec;
		public float RetryKeepAliveSec;
		public int RetryLimit;
		public bool UseRetry;
		public bool UseMessagePack;
		public bool UseCutPeice;
		public bool UseBrotherSyncSystem;

		/// <summary>
		/// json is null when the reply has no "multiTime"; every field then takes the default
		/// written beside it.
		/// </summary>
		public TimeSettingMulti(JSONObject json)
		{
			PieceSendSec = GetFloat(json, "pieceSendSec", 0.5f);
			GuestKeepAliveSec = GetFloat(json, "guestKeepAliveSec", 5f);
			HostKeepAliveSec = GetFloat(json, "hostKeepAliveSec", 5f);
			TimeOutSec = GetFloat(json, "timeOutSec", 30f);
			GuestStatusMarginSec = GetFloat(json, "guestStatusMarginSec", 0f);
			BackGroundLimit = GetFloat(json, "backGroundLimit", 30f);
			AddLineLobbyBgLimitSec = GetFloat(json, "addLineLobbyBgLimitSec", 0f);
			GPSTimeOutSec = GetInt(json, "gpsTimeOutSec", 10);
			RetrySec = GetFloat(json, "retrySec", 3f);
			RetryKeepAliveSec = GetFloat(json, "retryKeepAliveSec", 1f);
			RetryLimit = GetInt(json, "retryLimit", 5);
			// Switches are sent as integers, and any nonzero value reads as true.
			UseRetry = GetInt(json, "useRetry", 0) != 0;
			UseMessagePack = GetInt(json, "useMessagePack", 0) != 0;
			// Unlike the other switches, useCutPiece defaults to 1, so a reply that leaves it out
			// turns UseCutPeice on.
			UseCutPeice = GetInt(json, "useCutPiece", 1) != 0;
			UseBrotherSyncSystem = GetInt(json, "useBrotherSyncSystem", 0) != 0;
		}
	}

	// PvP
	public class TimeSettingPvP
	{
		public float PieceSendSec;
		public float GuestKeepAliveSec;
		public float HostKeepAliveSec;
		public float TimeOutSec;
		public float BackGroundLimit;
		public float PvpGameBackGroundLimitSec;
		public float PvpGameBackGroundMarginSec;
		public float PvpGameStatusTimeOutSec;
		public float PvpMatchingKeepAliveSec;
		public float RetryKeepAliveSec;
		public int RetryLimit;
		public int GoBackGroundLimitNum;
		public int ReportLogBackGroundNum;
		public bool IsEnableBackGroundDead;
		public bool UseMessagePack;

		public TimeSettingPvP(JSONObject json)
		{
			PieceSendSec = GetFloat(json, "pieceSendSec", 0.5f);
			GuestKeepAliveSec = GetFloat(json, "guestKeepAliveSec", 5f);
			HostKeepAliveSec = GetFloat(json, "hostKeepAliveSec", 5f);
			TimeOutSec = GetFloat(json, "timeOutSec", 30f);
			BackGroundLimit = GetFloat(json, "backGroundLimit", 30f);
			PvpGameBackGroundLimitSec = GetFloat(json, "gameBackGroundLimitSec", 30f);
			PvpGameBackGroundMarginSec = GetFloat(json, "gameBackGroundMarginSec", 0f);
			PvpGameStatusTimeOutSec = GetFloat(json, "gameStatusTimeOutSec", 0f);
			// Unlike the other time values, this one defaults to -1 when the key is absent.
			PvpMatchingKeepAliveSec = GetFloat(json, "matchingKeepAliveSec", -1f);
			RetryKeepAliveSec = GetFloat(json, "retryKeepAliveSec", 1f);
			RetryLimit = GetInt(json, "retryLimit", 5);
			GoBackGroundLimitNum = GetInt(json, "goBackGroundLimitNum", 0);
			ReportLogBackGroundNum = GetInt(json, "reportLogBackGroundNum", 2);
			IsEnableBackGroundDead = GetInt(json, "isEnableBackGroundDead", 0) != 0;
			UseMessagePack = GetInt(json, "useMessagePack", 0) != 0;
		}
	}

	// チャンピオンシップ
	public class TimeSettingChampionship
	{
		public float PieceSendSec;
		public float GuestKeepAliveSec;
		public float TimeOutSec;
		public float ChampionshipGameBackGroundLimitSec;
		public float ChampionshipGameBackGroundMarginSec;
		public float ChampionshipGameStatusTimeOutSec;
		public float ChampionshipMatchingKeepAliveSec;
		public float RetryKeepAliveSec;
		public int RetryLimit;
		public int GoBackGroundLimitNum;
		public int ReportLogBackGroundNum;
		public bool IsEnableBackGroundDead;
		public bool UseMessagePack;

		/// <summary>
		/// Reads the same keys as the PvP settings but from "championshipTime". It has no host
		/// keep-alive and no plain backGroundLimit.
		/// </summary>
		public TimeSettingChampionship(JSONObject json)
		{
			PieceSendSec = GetFloat(json, "pieceSendSec", 0.5f);
			GuestKeepAliveSec = GetFloat(json, "guestKeepAliveSec", 5f);
			TimeOutSec = GetFloat(json, "timeOutSec", 30f);
			ChampionshipGameBackGroundLimitSec = GetFloat(json, "gameBackGroundLimitSec", 30f);
			ChampionshipGameBackGroundMarginSec = GetFloat(json, "gameBackGroundMarginSec", 0f);
			ChampionshipGameStatusTimeOutSec = GetFloat(json, "gameStatusTimeOutSec", 0f);
			ChampionshipMatchingKeepAliveSec = GetFloat(json, "matchingKeepAliveSec", -1f);
			RetryKeepAliveSec = GetFloat(json, "retryKeepAliveSec", 1f);
			RetryLimit = GetInt(json, "retryLimit", 5);
			GoBackGroundLimitNum = GetInt(json, "goBackGroundLimitNum", 0);
			ReportLogBackGroundNum = GetInt(json, "reportLogBackGroundNum", 2);
			IsEnableBackGroundDead = GetInt(json, "isEnableBackGroundDead", 0) != 0;
			UseMessagePack = GetInt(json, "useMessagePack", 0) != 0;
		}
	}

	private string m_socketUrl;
	private TimeSettingMulti m_multi;
	private TimeSettingPvP m_pvp;
	private TimeSettingChampionship m_championship;

	public response_GET_SOKET_SERVER_URL(JSONObject json)
	{
		// Unlike the three sub-objects, the reply object itself is not null-checked before use.
		m_socketUrl = json.GetString("socketUrl", string.Empty);
		// GetJSONObject can hand back null for a group the reply leaves out; each setting
		// constructor copes with that through GetFloat and GetInt.
		m_multi = new TimeSettingMulti(json.GetJSONObject("multiTime"));
		m_pvp = new TimeSettingPvP(json.GetJSONObject("pvpTime"));
		m_championship = new TimeSettingChampionship(json.GetJSONObject("championshipTime"));
	}

	public string SocketUrl
	{
		get { return m_socketUrl; }
	}

	public SocketTimeData CreateTimeData()
	{
		// Each call builds a new SocketTimeData and fills all three groups, no matter what the
		// current SocketTimeData on userTemporary holds.
		SocketTimeData data = new SocketTimeData();
		data.SetMultiTime(m_multi);
		data.SetPvPTime(m_pvp);
		data.SetChampionshipData(m_championship);
		return data;
	}

	/// <summary>
	/// Writes the settings that updateType names into the current SocketTimeData (making one
	/// when there is none).
	/// </summary>
	public void CreateTimeData(UpdateType updateType)
	{
		// This changes shared state: the SocketTimeData on userTemporary, not a new object.
		UserTemporary userTemporary = masterDataManager.Instance.userTemporary;
		if (userTemporary.m_SocketTimeData == null)
		{
			userTemporary.m_SocketTimeData = new SocketTimeData();
		}
		// Groups that are not selected keep what the current SocketTimeData already holds. For
		// example, with new UpdateType(false) and only UpdatePvP set to true, the multiplayer and
		// championship settings stay as they were.
		if (updateType.UpdateMulti)
		{
			userTemporary.m_SocketTimeData.SetMultiTime(m_multi);
		}
		if (updateType.UpdatePvP)
		{
			userTemporary.m_SocketTimeData.SetPvPTime(m_pvp);
		}
		if (updateType.UpdateChampionship)
		{
			userTemporary.m_SocketTimeData.SetChampionshipData(m_championship);
		}
	}

	private static float GetFloat(JSONObject json, string key, float defaultValue)
	{
		// HasField is checked first, so only a key that is present reaches json.GetFloat. For
		// example, "pvpTime" of {"timeOutSec":20} gives TimeOutSec 20, while RetryKeepAliveSec
		// keeps 1.
		return (json != null && json.HasField(key)) ? json.GetFloat(key, defaultValue) : defaultValue;
	}

	private static int GetInt(JSONObject json, string key, int defaultValue)
	{
		// Same rule as GetFloat, for integer settings.
		return (json != null && json.HasField(key)) ? json.GetInt(key, defaultValue) : defaultValue;
	}
}
