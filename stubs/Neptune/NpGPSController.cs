// Stand-in for Neptune's NpGPSController: a desktop host has no location service. Permission is
// answered false, the location settings read DISABLE, and a lookup ends at once with state 400
// (location off) and no coordinates.
using System;

public class NpGPSController : NpSingleton<NpGPSController>
{
	public enum SETTING_LOCÅTION_STATE
	{
		DISABLE,
		NOT_CONFIGURED,
		ENABLE_NETWORK_ONLY,
	}

	const int StateDisabled = 400;

	bool finished;

	public Action<bool> OnGPSPermissionResult;

	public void Init()
	{
		if (OnGPSPermissionResult != null) OnGPSPermissionResult(false);
	}

	public SETTING_LOCÅTION_STATE IsSettingsLocationServicesEnabled()
	{
		return SETTING_LOCÅTION_STATE.DISABLE;
	}

	public bool ShouldShowRequestPermissionRationale()
	{
		return false;
	}

	public void StartLocation(bool useGps, bool useNetwork)
	{
		finished = true;
	}

	public void StopLocation()
	{
		finished = false;
	}

	public bool GetIsFinishGpsEnable()
	{
		return finished;
	}

	public int GetGpsEnableState()
	{
		return StateDisabled;
	}

	public string GetLongitude()
	{
		return "0";
	}

	public string GetLatitude()
	{
		return "0";
	}
}
