/// <summary>
/// Holds display data for one archive top entry, either empty defaults or values read from a JSON
/// object; IsAddNew and WorldFooterPop become true only when their JSON integer is above zero.
/// </summary>
public class ArchiveTopInfo
{
	public int Priority
	{
		get;
		set;
	}

	public string Description
	{
		get;
		set;
	}

	public string BannerPath
	{
		get;
		set;
	}

	public string BannerUrl
	{
		get;
		set;
	}

	public bool IsAddNew
	{
		get;
		set;
	}

	public bool WorldFooterPop
	{
		get;
		set;
	}

	public ArchiveTopInfo()
	{
		Priority = 0;
		Description = string.Empty;
		BannerPath = string.Empty;
		BannerUrl = string.Empty;
		IsAddNew = false;
		WorldFooterPop = false;
	}

	public ArchiveTopInfo(JSONObject json)
	{
		Priority = json.GetInt("priority");
		Description = json.GetString("description");
		BannerPath = json.GetString("bannerPath");
		BannerUrl = json.GetString("bannerUrl");
		IsAddNew = json.GetInt("isAddNew") > 0;
		WorldFooterPop = json.GetInt("worldFooterPop") > 0;
	}
}
