
/// <summary>
/// Builds PvP request parameters and holds PvP event display data. PvPAPIData turns a connection
/// type and the current user's id into an APIAccessParameter. PvPEventData keeps event ribbon,
/// text, banner paths and an information id, either empty or filled from a JSON object.
/// </summary>
public class PvPAPIData
{
	public enum PvPConnectionType
	{
		/// <summary>
		/// These values are cast to int and stored in m_nPvpType by MakeParamForArenaTop.
		/// </summary>
		NORMAL = 1,
		EVENT = 2,
	}

	/// <summary>
	/// Uses the NORMAL connection type.
	/// </summary>
	public static APIAccessParameter DefaultParamForArenaTop()
	{
		return MakeParamForArenaTop( PvPConnectionType.NORMAL , 3 , 1 , 0 , 0 , 0 );
	}

	public static APIAccessParameter MakeParamForArenaTop( PvPConnectionType _ConnectionType ,
		int _Limit , int _Offset , int _Upper , int _Lower , int _Option )
	{
		// The user id is read from the masterDataManager singleton at call time, so the user data
		// must be loaded first.
		return new APIAccessParameter(){
			m_nPvpUserId = masterDataManager.Instance.userDataInfo.UserId ,
			m_nPvpType = ( int )_ConnectionType ,
		};
	}
}

public class PvPEventData
{
	
	private bool open;

	private string ribbonText;

	private string eventText;

	private string bannerPath;

	private string bannerUrlPath;
	
	private int informationId;
	public PvPEventData()
	{
		open = false;
		ribbonText = string.Empty;
		eventText = string.Empty;
		bannerPath = string.Empty;
		bannerUrlPath = string.Empty;
		informationId = 0;
	}
	/// <summary>
	/// Starts from the same empty defaults as the parameterless constructor, so a null or JSON-null
	/// input yields a closed event.
	/// </summary>
	public PvPEventData(JSONObject json)
	{
		open = false;
		ribbonText = string.Empty;
		eventText = string.Empty;
		bannerPath = string.Empty;
		bannerUrlPath = string.Empty;
		informationId = 0;
		if( json != null && ! json.IsNull )
		{
			ribbonText = json.GetString( "ribbonText" , string.Empty );
			eventText = json.GetString( "eventText" , string.Empty );
			informationId = json.GetInt( "informationId" , 0 );
			// Banner paths come from a nested assetbundle object; when it is absent both paths
			// stay empty while the event still opens.
			JSONObject _Asset = json.GetJSONObject( "assetbundle" );
			if( _Asset != null )
			{
				bannerPath = _Asset.GetString( "assetbundlePath" , string.Empty );
				bannerUrlPath = _Asset.GetString( "accessPath" , string.Empty );
			}
			// Open becomes true whenever a non-null JSON object was given, even if every field
			// fell back to its default.
			open = true;
		}
		
	}
	
	public bool Open
	{
		set{ open = value;}
		get{ return open;}
	}
	
	public string RibbonText
	{
		set{ ribbonText = value;}
		get{ return ribbonText;}
	}
	
	public string EventText
	{
		set{ eventText = value;}
		get{ return eventText;}
	}
	
	public string BannerPath
	{
		set{ bannerPath = value;}
		get{ return bannerPath;}
	}
	
	public string BannerUrlPath
	{
		set{ bannerUrlPath = value;}
		get{ return bannerUrlPath;}
	}
	
	public int InformationId
	{
		set{ informationId = value;}
		get{ return informationId;}
	}
}
