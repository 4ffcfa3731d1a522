using UnityEngine;

/// <summary>
/// This is for Basic Drawables that are NOT ANIMATED
/// Animated drawables will be coded individually
/// </summary>

[ExecuteInEditMode]
public class MapDrawable : MonoBehaviour 
{
	//To  Set/////////////
	[SerializeField] DrawableType m_current;

	//Need to load from Resources
	public Sprite m_Active;
	public Sprite m_Inactive;
	public Sprite m_Unrevealed;
	public Sprite[] m_Custom;
	
	//For Reference
	[HeaderAttribute("For Reference(DO NOT EDIT)")]
	[SerializeField] public string m_ActiveName;
	[SerializeField] public string m_InactiveName;
	[SerializeField] public string m_UnrevealedName;
	[SerializeField] public string[] m_CustomNames;
	/////////////////////
	
	//Current Drawable
	public SpriteRenderer m_renderer;

	private int m_lastCustomIndex = 0;

	public enum DrawableType
	{
		ACTIVE = 0,
		INACTIVE,
		UNREVEALED,
		CUSTOM
	}

	//世界的バトルやイベントの懸賞につかわれるindex
	private enum CUSTOM_INDEX
	{
		SUPER_METAL = 0,		// 超メタル
		AWAKE_METAL = 1,		// あかめたる
		PUTI_AWAKE_METAL = 2	// プチあかめたる
	}

	// Use this for initialization
	void Awake () 
	{
		if(m_renderer == null)
			m_renderer = GetComponent<SpriteRenderer>();
				
		{
			Sprite s = GetCurrentDrawable(0);
			if(s != null)
			{
				m_renderer.sprite = s;
				m_renderer.enabled = true;
			}
		}
		
		
	}

	// Update is called once per frame
	void Update () 
	{			
	}

	public Sprite GetCurrentDrawable(int index)
	{
		WorldMapSpriteMap spriteMap = WorldMapStaticInterface.GetWorldMapSpriteMap();
		if(spriteMap == null)
		{
			return null;
		}
	
		switch( m_current )
		{
			case DrawableType.ACTIVE:		return spriteMap.GetSprite(m_ActiveName);
			case DrawableType.INACTIVE:		return spriteMap.GetSprite(m_InactiveName);
			case DrawableType.UNREVEALED:	return spriteMap.GetSprite(m_UnrevealedName);
			case DrawableType.CUSTOM:		
				if(index >= m_CustomNames.Length || index < 0)
				{
					m_lastCustomIndex = m_CustomNames.Length-1;
				}
				else
				{
					m_lastCustomIndex = index;
				}
			
				return spriteMap.GetSprite(m_CustomNames[m_lastCustomIndex]);	
			default:						return m_Active;		
		}	
	}
	
	public void ToggleRenderer(bool state)
	{
		if(m_renderer == null)
			m_renderer = GetComponent<SpriteRenderer>();		
		
		m_renderer.enabled = state;
	}
	
	public void SetCurrentDrawable(DrawableType type,int index=0)
	{
		if(m_renderer == null)
			m_renderer = GetComponent<SpriteRenderer>();	
		
		m_current = type;
		
		Sprite s = GetCurrentDrawable(index);
		m_renderer.sprite = s;

		m_renderer.enabled = true;
	}

	/// <summary>
	/// ブラザー専用画像か
	/// </summary>
	public bool IsBrotherOnlySprite()
	{
		if(m_renderer == null || m_renderer.sprite == null)
		{
			return false;
		}

		if(m_current == DrawableType.CUSTOM && CUSTOM_INDEX.PUTI_AWAKE_METAL == (CUSTOM_INDEX)m_lastCustomIndex)
		{
			return true;
		}
		
		return false;
	}
}
