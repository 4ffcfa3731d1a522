/*
 * Image effect for the capture camera. It downsamples the camera image to quarter size, blurs it
 * over several four-tap passes, sharpens it and writes the result to the destination, then
 * disables itself after that single pass. The blur and sharpen materials are built on first use
 * from the shader fields and destroyed in OnDisable. After the pass it sets the text material's
 * _Spread to 0 and stops the camera from clearing.
 */
using UnityEngine;
[ExecuteInEditMode()]
public class TextBlur : MonoBehaviour
{
	public Shader blurShader = null;
	public Shader SharpenShader = null;
	public Material m_textMaterial = null;


	public int iterations = 1;
	public float blurSpread = 0.6f;
    public float sharpness = 1;
	private Material m_Material = null;
    private Material m_SharpMaterial = null;

	protected Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material (blurShader);
				m_Material.hideFlags = HideFlags.DontSave;
			}
			return m_Material;
		}
	}

    protected Material sharpMaterial
    {
        get
        {
            if (m_SharpMaterial == null)
            {
                m_SharpMaterial = new Material(SharpenShader);
                m_SharpMaterial.hideFlags = HideFlags.DontSave;
                // _Intensity is read only when the material is created, so sharpness must be set
                // before the first render; later changes have no effect until OnDisable destroys
                // the material.
                m_SharpMaterial.SetFloat("_Intensity", this.sharpness);
            }
            return m_SharpMaterial;
        }
    }
	/// <summary>
	/// The materials are marked DontSave, so they are destroyed here; the getters build them again
	/// if they are needed later.
	/// </summary>
	protected void OnDisable() {
		if( m_Material ) {
			DestroyImmediate( m_Material );
		}
        if (m_SharpMaterial)
        {
            DestroyImmediate(m_SharpMaterial);
        }
	}
		
	// Use this for initialization
	protected void Start () {
		// Disabling the component stops Unity from calling OnRenderImage, so the camera image
		// passes through unchanged.
		if( !SystemInfo.supportsImageEffects ) {
			enabled = false;
			return;
		}
		
		if( !blurShader || !material.shader.isSupported ) {
			enabled = false;
			return;
		}	
	}

    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        // The tap offset grows with each pass: at a spread of 0.6, passes 0, 1 and 2 use 0.5, 1.1
        // and 1.7.
        float off = 0.5f + iteration * blurSpread;
        Graphics.BlitMultiTap(source, dest, material,
                               new Vector2(-off, -off),
                               new Vector2(-off, off),
                               new Vector2(off, off),
                               new Vector2(off, -off)
            );
    }


    private void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        // Four taps at ±1 around each output pixel, run through the blur material, merge the
        // source into the smaller target.
        float off = 1.0f;
        Graphics.BlitMultiTap(source, dest, material,
                               new Vector2(-off, -off),
                               new Vector2(-off, off),
                               new Vector2(off, off),
                               new Vector2(off, -off)
            );
    }

    private void SharpenBlur(RenderTexture source, RenderTexture dest)
    {
        Graphics.Blit(source, dest, sharpMaterial);
    }
    
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Each dimension is a quarter of the source, so a 512 x 256 source gives 128 x 64
        // temporaries.
        int width = source.width / 4;
        int height = source.height / 4;

        RenderTexture tmp1 = RenderTexture.GetTemporary(width, height, 0);

        // 4개의 픽셀을 픽셀 하나로 DownSample
        DownSample4x(source, tmp1);

        // Each pass reads tmp1 into a fresh tmp2 and releases the old buffer, so tmp1 always holds
        // the latest result. With 0 iterations, only the downsampled image is sharpened.
        for (int i = 0; i < iterations; ++i)
        {
            RenderTexture tmp2 = RenderTexture.GetTemporary(width, height, 0);
            FourTapCone(tmp1, tmp2, i);
            RenderTexture.ReleaseTemporary(tmp1);
            tmp1 = tmp2;
        }

        RenderTexture tmp3 = RenderTexture.GetTemporary(width, height, 0);
        SharpenBlur(tmp1, tmp3);
        RenderTexture.ReleaseTemporary(tmp1);
        tmp1 = tmp3;

        Graphics.Blit(tmp1, destination);
        RenderTexture.ReleaseTemporary(tmp1);

        m_textMaterial.SetFloat("_Spread", 0);

        // With clearing off and the component disabled, this effect runs exactly once per enable.
        camera.clearFlags = CameraClearFlags.Nothing;
        this.enabled = false;
    }
}
