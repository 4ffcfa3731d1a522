using UnityEngine;

[ExecuteInEditMode]
public class PostBlur : MonoBehaviour
{
	public int iterations = 1;
	public float iterationSpread = 1f;
	public float blurOffset = 6f;
	public Shader blurShader;
	public Color color = Color.white;
	
	private Material m_Material;
	
    protected Material material
    {
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(blurShader);
				// DontSave keeps the runtime material out of the scene, so OnDisable must destroy
				// it by hand.
				m_Material.hideFlags = HideFlags.DontSave;
			}
			return m_Material;
		}
	}

	protected void OnDisable()
	{
		if (m_Material)
			DestroyImmediate( m_Material );
	}
	
	protected void Start()
	{
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
	
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!blurShader || !material.shader.isSupported)
		{
			enabled = false;
			return;
		}
	}
	
	// Performs one blur iteration.
	public void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
	{
		// Each pass widens the taps, for example with spread 1 they sit at 0.5, 1.5, 2.5 texels.
		float off = 0.5f + iteration*iterationSpread;
		Graphics.BlitMultiTap (source, dest, material,
							   new Vector2(-off, -off),
							   new Vector2(-off,  off),
							   new Vector2( off,  off),
							   new Vector2( off, -off)
			);
	}
	
	// Downsamples the texture to a quarter resolution.
	private void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		float off = 1.0f * blurOffset;
		Graphics.BlitMultiTap (source, dest, material,
							   new Vector2(-off,-off),
							   new Vector2(-off, off),
							   new Vector2( off, off),
							   new Vector2( off,-off)
			);
	}
	
	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// The blur runs at half width and half height, so the cost per pass falls by about four.
		int rtW = source.width / 2;
		int rtH = source.height / 2;

		material.color = color;

		// downsample
		RenderTexture rt = RenderTexture.GetTemporary (rtW, rtH, 0);
		DownSample4x (source, rt);
		
		// Blur the small texture
		for(int i = 0; i < iterations; i++)
		{
			RenderTexture rt2 = RenderTexture.GetTemporary (rtW, rtH, 0);
			FourTapCone (rt, rt2, i);
			// Each temporary texture is released as soon as the next pass has read it, so at most
			// two are held at once.
			RenderTexture.ReleaseTemporary (rt);
			rt = rt2;
		}
		
		Graphics.Blit (rt, destination);
		// The last texture is released only after it has been copied to the destination.
		RenderTexture.ReleaseTemporary (rt);
	}
}
