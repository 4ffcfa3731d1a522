/// <summary>
/// Plain holder for one gacha banner's id, image name, image path and open and close times, each
/// exposed through a property over a private field. A new item starts with id 0 and empty strings;
/// the times are kept as text and nothing here parses them.
/// </summary>
public class GachaBannerItem
{
	private int gacha_banner_id;

	private string gacha_banner_img_name;

	private string open_time;

	private string close_time;

	private string gacha_banner_img_path;

	public int GachaBannerId
	{
		get
		{
			return gacha_banner_id;
		}
		set
		{
			gacha_banner_id = value;
		}
	}

	public string GachaBannerImgName
	{
		get
		{
			return gacha_banner_img_name;
		}
		set
		{
			gacha_banner_img_name = value;
		}
	}

	public string OpenTime
	{
		get
		{
			return open_time;
		}
		set
		{
			open_time = value;
		}
	}

	public string CloseTime
	{
		get
		{
			return close_time;
		}
		set
		{
			close_time = value;
		}
	}

	public string GachaBannerImgPath
	{
		get
		{
			return gacha_banner_img_path;
		}
		set
		{
			gacha_banner_img_path = value;
		}
	}

	public GachaBannerItem()
	{
		gacha_banner_id = 0;
		gacha_banner_img_name = string.Empty;
		open_time = string.Empty;
		close_time = string.Empty;
		gacha_banner_img_path = string.Empty;
	}

	public void DumpLog(int id)
	{
	}
}
