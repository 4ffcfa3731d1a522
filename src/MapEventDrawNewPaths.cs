/*
 * Fades a material in while the world map fades the cover of a given path and progress. StartEvent
 * starts the world's fade once, using the values from SetNewProgress. OnUpdate then raises the
 * material's alpha every frame until the timer passes 1, so SetMaterial must have supplied the
 * material before the event plays.
 */
using UnityEngine;

public class MapEventDrawNewPaths : MapEvent
{
	private const float DRAW_SPEED = 1.5f;
	private float m_timer;
	private Material m_material;
	private Color m_color = Color.clear;
	/// <summary>
	/// Both stay -1, and are passed on as -1, unless SetNewProgress is called before StartEvent.
	/// </summary>
	private int m_newPath = -1;
	private int m_newProgress = -1;

	void Awake()
	{
		SortPriority = 3;
	}

	public override void OnFinish(WorldMap world)
	{
		Debug.Log("MapEventMapEventDrawNewPaths - OnFinish");
	}

	public override void StartEvent()
	{
		if(m_state == EventState.READY)
		{
			Debug.Log("Starting MapEventDrawNewPaths event!");
			if(m_world != null)
			{
				m_world.FadeTargetMapCover(m_newPath, m_newProgress);
			}
			m_state = EventState.PLAYING;
		}
	}
	
	public override void OnUpdate()
	{
		if(m_state == EventState.PLAYING)
		{
			if(m_timer < 1.0f)
			{
				// At DRAW_SPEED 1.5 the alpha reaches 1 after about 0.67 seconds. The event
				// finishes on the first frame after that, so the last alpha written may be
				// slightly above 1.
				m_timer += Time.deltaTime * DRAW_SPEED;
				m_color.a = m_timer;
				m_material.color = m_color;
			}
			else
			{
				m_state = EventState.FINISHED;
			}
		}
	}
	
	public override void Load(WorldMap world)
	{
		m_state = EventState.READY;
		m_world = world;
		m_timer = 0.0f;
		
		UseCameraSmoothing = true;
	}
	
	public void SetMaterial(Material m)
	{
		m_material = m;
	}

	public void SetNewProgress(int path, int progress)
	{
		m_newPath = path;
		m_newProgress = progress;
	}
}
