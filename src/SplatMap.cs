/*
 * Paints a stamp into a render texture that the parent's material samples as _VisibilityMap,
 * fading the stamp in over TimeToRender seconds and then leaving the camera off. Initialize must
 * be called first; until then Update, ToggleCamera and DrawSplat return at once. Update runs a
 * small state machine: a stamp move or a DrawSplat request resets it, one frame is skipped and the
 * alpha ramps up. Clearing is then turned off, and OnRenderObject stops the camera after the next
 * render.
 */
using UnityEngine;

/// <summary>
/// ミニマップ項目
/// </summary>
public class SplatMap : MonoBehaviour
{
	public RenderTexture rt;
	
	private Material mat;
	private GameObject m_Stamp;
	private Material StampMaterial;
	private bool init = false;
	/// <summary>
	/// Step of the draw sequence: 0 waits a frame, 1 fades in, 2 finalizes, 3 is done.
	/// </summary>
	private int state = 0;

	private bool m_drawing = false;
	private bool m_forceDraw = false;
	private bool m_instantDraw = false;
	
	public Vector3 LastPosition = Vector3.zero;
	public float TimeToRender = 2f;
	
	private Color m_Color = Color.white;
	private float m_timer;
	
	private bool overrideCamera = false;
	
	void Start ()
	{
	}
	
	void OnDestroy()
	{
		if (mat != null) 
		{
			mat.SetTexture("_VisibilityMap", null);	
		}
		rt = null;
		mat = null;
		m_Stamp = null;
		StampMaterial = null;
	}
	
	/// <summary>
	/// 組み込みメソッド
	/// </summary>
	public void Initialize()
	{
		// Find our Assets
		mat = transform.parent.gameObject.renderer.sharedMaterial;
		m_Stamp = transform.parent.FindChild("Stamp").gameObject;
		
		// Set our camera size according to the device screen
		camera.orthographicSize = 6144f / Screen.height;
		// Viewport width is height over width, e.g. 1536/2048 gives 0.75 of the screen.
		camera.rect = new Rect(0, 0, (float)Screen.height/(float)Screen.width, 1);

		if (rt == null) 
		{
			// Choose an appropriate texture format for this device
			// Preferably RGB because we don't need alpha for our splat map
			if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565))
			{
				Debug.Log("RenderTexture - Using RGB565");
				rt = new RenderTexture(2048, 2048, 0, RenderTextureFormat.RGB565);
			}
			else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB1555))
			{
				Debug.Log("RenderTexture - Using ARGB1555");
				rt = new RenderTexture(2048, 2048, 0, RenderTextureFormat.ARGB1555);
			}
			else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
			{
				Debug.Log("RenderTexture - Using ARGB4444");
				rt = new RenderTexture(2048, 2048, 0, RenderTextureFormat.ARGB4444);
			}
			else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
			{
				Debug.Log("RenderTexture - Using ARGB32 ( ;-;) ");
				rt = new RenderTexture(2048, 2048, 0, RenderTextureFormat.ARGB32);
			}
			
			if (rt != null) 
			{
				rt.Create();
			}			
		}
		
		// Set our camera up
		camera.targetTexture = rt;
		mat.SetTexture("_VisibilityMap", rt);
		
		// perform shader check
		StampMaterial = m_Stamp.renderer.sharedMaterial;
		bool UseShaderTransparent = true;
		if (!StampMaterial.shader.isSupported ||
		    !transform.parent.gameObject.renderer.material.shader.isSupported)
		{
			Debug.Log("UNSUPPORTED SHADER FOR STAMP OR CLOUDS");
			UseShaderTransparent = false;
		}
		
		if (rt == null || !UseShaderTransparent) 
		{
			Debug.LogWarning("UNSUPPORTED SHADER or No render texture");
			transform.parent.gameObject.renderer.enabled = false;
		}
		
		state = 0;
		
		init = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!init) { return; }
		
		if (overrideCamera) return;
		if (m_forceDraw || m_Stamp.transform.localPosition != LastPosition)
		{
			m_forceDraw = false;
			LastPosition = m_Stamp.transform.localPosition;
			camera.enabled = true;
			state = 0;
			// An instant draw starts the timer at TimeToRender, so the stamp reaches full alpha on
			// the first fading frame.
			m_timer = m_instantDraw ? TimeToRender : 0;
			m_Color.a = 0f;
			StampMaterial.color = m_Color;
		}
		
		if (state < 1) 
		{
			state ++;
		} 
		else if (state == 1)
		{
			//draw
			camera.enabled = true;
			m_drawing = true;
			if (m_timer >= TimeToRender)
			{
				state ++;
				// Fully makes the stamp
			}
			
			// Alpha follows elapsed time, e.g. with TimeToRender 2 it is 0.5 after one second.
			m_Color.a = m_timer/TimeToRender;
			StampMaterial.color = m_Color;
			m_timer += Time.deltaTime;
		}
		else if (state == 2)
		{
			// From here on the camera stops clearing, so the painted stamp stays in the texture.
			camera.clearFlags = CameraClearFlags.Nothing;
			m_Color.a = 1f;
			StampMaterial.color = m_Color;
			state ++;
		}
	}
	
	public void ToggleCamera(bool state)
	{
		if (!init) return;
		camera.enabled = state;
		// While true, Update and DrawSplat do nothing, leaving the camera under outside control.
		overrideCamera = state;
	}
	
	public void DrawSplat(bool instant=false)
	{
		if (!init) return;
		if (overrideCamera) return;
		m_forceDraw = true;
		m_instantDraw = instant;
	}
	
	void OnRenderObject()
	{
		// Runs after the camera has rendered the finished stamp, then switches the camera off
		// until the next draw.
		if (m_drawing && state == 3)
		{
			m_drawing = false;
			camera.enabled = false;
			camera.clearFlags = CameraClearFlags.Nothing;
		}	
	}
}
