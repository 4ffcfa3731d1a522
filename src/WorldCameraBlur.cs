using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one extra camera that draws the masked layers, blurs them, and shows them on a quad behind
/// the main camera.
/// </summary>
public class BlurCamera
{
	#region chvb_; Member
   PostBlur m_blurScript;
	public string CamName			;//ブラーカメラの名前　管理クラスのディクショナリキー
	public GameObject m_quad		;//ブラーをかけるためにUnityタグ付けしているオブジェクトのレファ
	public GameObject m_gameObject	;//ブラーをかけるためにUnityタグ付けしているオブジェクトのレファ
	public Camera m_mainCamera		;//ブラーをかけるためにUnityタグ付けしているカメラのレファ
	Camera m_camera					;//ブラーをかけるためにUnityタグ付けしているカメラのレファ
	public int m_mask				;//ブラー対象のレイヤーのマスク
	public float m_previousSpread	;//この前のPEブラーの拡散率
	public float m_desiredSpread	;//次PEブラーの拡散率
	public float m_previousQuadSpread;//この前のQuadブラーの拡散率
	public float m_desiredQuadSpread;//次Quadブラーの拡散率
	public float m_blurTimer		;//ブラータイマー
	/// <summary>
	/// The default is replaced by UIManager.BlurTime in the constructor.
	/// </summary>
	float BLUR_TIME = 0.15f;
	/// <summary>
	/// Height in pixels of the render texture; its width follows the camera aspect.
	/// </summary>
	float RENDER_SIZE = 256f;
	private bool m_blur;
	private bool m_cameraCreated;
	private bool m_useRenderTexture;
	
	private System.Action m_finishCallback;
	#endregion

	
	#region chvb_; Init
	public BlurCamera (string name, float renderSize, float PEspread, float quadSpread, Color color, bool UseRenderTexture
		, System.Action finishCallback
		)
	{
		CamName = name;
		RENDER_SIZE = renderSize;
		m_blurSpread = PEspread;
		m_color = color;
		m_quadSpread = quadSpread;
		m_useRenderTexture = UseRenderTexture;
		
		//空のオブジェクトを作る
		m_gameObject = new GameObject();
		m_gameObject.name = "BlurCamera::" + CamName;
		m_gameObject.transform.localPosition = Vector3.zero;
		m_gameObject.transform.localScale = Vector3.one;
		m_finishCallback = finishCallback;
		// The fade length always comes from UIManager, never from the caller.
		BLUR_TIME = UIManager.BlurTime;
	}

	public void AddLayerMask( string m )
	{
		// An unknown layer name gives -1, and a shift by -1 sets only bit 31.
		m_mask = m_mask | 1 << LayerMask.NameToLayer (m);
	}
	
	#endregion
	
	#region chvb_; 色やレートを変更する系
	public Color m_previousColor = Color.white;	//この前のPEブラーの色付けＲＧＢＡ
	public Color m_desiredColor	= new Color( 0.6f, 0.6f, 0.6f, 1.0f ) ;		//次PEブラーの色付けＲＧＢＡ

	public float m_blurSpread = 0.5f;
	public float m_quadSpread = 0.3f;
	public Color m_color = new Color( 0.6f, 0.6f, 0.6f, 1.0f );

	public void SetColor( Color c )
	{
		m_color = c;
	}

	public void SetBlurRate( float r )
	{
		m_blurSpread = r;
	}
	#endregion
	
	#region chvb_; ブラーエフェクトON/OFF
	public void ToggleBlur(bool blur)
	{
		//カメラがない、あるいは作られていない場合は作成を試みる
		if (!m_cameraCreated)
		{
			CreateCamera(CamName);
			// The main camera was not found by name, so nothing can be blurred yet.
			if (m_cameraCreated == false) { return; }
		}

		if (m_camera == null || m_mainCamera == null || m_quad == null || 
			m_quad.renderer == null) { return; }
		
		m_blur = blur;
		m_camera.enabled = true;

		if( blur )
		{
			// While blurred, the main camera stops drawing the masked layers because the blur
			// camera draws them.
			m_mainCamera.cullingMask &= ~m_mask;

		}
		// Each target and start value is swapped by direction, so turning blur off fades back from
		// the blurred look to white and zero spread.
		m_desiredColor	= (blur) ? m_color : Color.white;
		m_previousColor = (!blur) ? m_color : Color.white;

		m_desiredSpread = (blur) ? m_blurSpread : 0.0f;
		m_previousSpread = (!blur) ? m_blurSpread : 0.0f;

		m_desiredQuadSpread = (blur) ? m_quadSpread : 0.0f;
		m_previousQuadSpread = (!blur) ? m_quadSpread : 0.0f;
		
		// A negative timer restarts the fade in UpdateColorAndSpread.
		m_blurTimer = -1;
		if (m_useRenderTexture)
		{
			m_quad.renderer.enabled = true;
		}
		UpdateColorAndSpread();
		// One forced render fills the texture at once, before Update runs again.
		m_camera.Render();
	}
	#endregion

	#region chvb_; 作成系
	/// <summary>
	/// ブラーカメラを作成します
	/// </summary>
	public void CreateCamera (string mainCamName )
	{	
		if( m_cameraCreated ) return;
		GameObject mainCam = GameObject.Find(mainCamName);

		if( mainCam == null ) return;
		// *****************************************************
		// #1 My camera uses the RGB channels for rendering.
		// The alpha channel stores how blurry the image should
		// be at that location, so that when we finally do the
		// blur pass, we'll know how blurry to make the image.
		// *****************************************************
		
		// get a reference to the main camera
		m_mainCamera = mainCam.camera;
		
		
		// we're done with the camera setup
		m_cameraCreated = true;
		
		// *****************************************************
		// #2 We create a camera that will draw just the
		// to-be-blurred objects into a render texture
		// *****************************************************
		
		// add the camera component to the blur object
		m_camera = m_gameObject.AddComponent<Camera>();


		//ブラーをかけるスクリプトをゲームオブジェクトにアタッチ
		m_blurScript = m_gameObject.AddComponent<PostBlur>();
		// #3 We add the effect that will do the actual blurring.

		//PostBlurScriptで使うシェーダーのパスを指定
		Shader shader = Shader.Find("SELLEVIK/UI/BlurEffectConeTap");
		m_blurScript.blurShader = shader;

		//すでに登録されているレイヤーをCamera.CopyFrom()したら上書きされてしまうので
		//カメラを作るレイヤー番号は控えておく
		int save_defaultLayer = m_gameObject.layer;

		m_camera.CopyFrom(m_mainCamera);


		//レイヤーを戻す
		m_gameObject.layer = save_defaultLayer;

		// this camera only needs to render background color 
		// (alpha will be zero), so we set a black background color 
		// with an alpha of zero
		if (m_useRenderTexture)
		{
			m_camera.clearFlags = CameraClearFlags.SolidColor;
			m_camera.backgroundColor = Color.clear;
		}
		else
		{
			//ブラーカメラのクリアフラグはオリジナルカメラのクリアフラグと同じにしないと動かない
			m_camera.clearFlags = CameraClearFlags.Skybox;			 	
		}
		
		// ブラーカメラは常にメインカメラより前
		m_camera.depth = m_mainCamera.depth - 1.0f;
		

		// blurcam's culling mask only shows the blurry objects

		m_camera.cullingMask = m_mask;
		// The main camera keeps drawing the masked layers until a blur starts, and always draws
		// the quad layer.
		m_mainCamera.cullingMask |= m_mask;
		m_mainCamera.cullingMask |= (1 << LayerMask.NameToLayer("UIBackgroundEffect"));

		//------------------------------------------------------------------------------
		//RenderTexture作成
		//------------------------------------------------------------------------------
		RenderTexture temporaryRenderTexture = null;
		if (m_useRenderTexture)
		{
			RenderTextureFormat decidedFormat = RenderTextureFormat.Default; 
			
			// ARGBHalf is used where supported, otherwise the default format.
			if( SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf) ) {
				decidedFormat = RenderTextureFormat.ARGBHalf;
			}
			// With size 256 and aspect 1.5 the texture is 384 by 256 with no depth buffer.
			temporaryRenderTexture = new RenderTexture((int)(RENDER_SIZE*m_camera.aspect), (int)RENDER_SIZE, 0, decidedFormat);
			temporaryRenderTexture.Create();
			
			//最終的な出力先はColorbuffer 深度なし でＯＫ
			m_camera.targetTexture = temporaryRenderTexture;
		}
		
		
		//------------------------------------------------------------------------------
		// #4 Create the quad rendering object that will blur the output
		// of above camera
		//------------------------------------------------------------------------------
		
		// create a new object that we'll use to aim our blur camera at
		m_quad = new GameObject();
		m_quad.name = "RenderQuad";
		
		// put quad in scene, facing Vector3.forward
		m_quad.transform.parent = m_gameObject.transform;
		m_quad.layer = LayerMask.NameToLayer("UIBackgroundEffect");

		// add a quad mesh, so we can show our render onto the whole screen
		MeshFilter quadMesh = m_quad.AddComponent<MeshFilter>();
		MeshRenderer quadMeshRenderer = m_quad.AddComponent<MeshRenderer>();

		Mesh mesh = new Mesh();

		Vector3[] vertices = new Vector3[4];
		
		var v1 = mainCam.transform.position;
		var v2 = m_mainCamera.orthographicSize;
		// The camera is moved to the origin with size 1 for a moment so the corners come out as
		// unit viewport coordinates, then put back.
		m_mainCamera.orthographicSize = 1.0f;
		mainCam.transform.position = Vector3.zero;

		vertices[0] = m_mainCamera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.5f));
		vertices[1] = m_mainCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.5f));
		vertices[2] = m_mainCamera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.5f));
		vertices[3] = m_mainCamera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 0.5f));

		mainCam.transform.position = v1;
		m_mainCamera.orthographicSize = v2;

		for(int i = 0; i < 4; ++i)//skyboxの法線に合わせて持ってこないとずれる
		{
			// All corners are pushed to 5 units inside the far clip plane so the quad lies behind
			// the scene.
			vertices[i].z = m_mainCamera.farClipPlane - 5f + mainCam.transform.position.z;
		}
		Vector2[] uvs = new Vector2[4];
		
		uvs[0] = new Vector2(0.0f, 1.0f);
		uvs[1] = new Vector2(0.0f, 0.0f);
		uvs[2] = new Vector2(1.0f, 1.0f);
		uvs[3] = new Vector2(1.0f, 0.0f);
		
		// quad is composed of 2 triangles
		int[] triangles = new int[6];
		
		// The triangles are wound 2-1-0 and 2-3-1 so they face the camera.
		triangles[0] = 2;
		triangles[1] = 1;
		triangles[2] = 0;
		triangles[3] = 2;
		triangles[4] = 3;
		triangles[5] = 1;
		
		// assign the quad's values
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		// put this quad object in order to render it
		quadMesh.mesh = mesh;
		
		Shader screenBlurToBrowseShader = Shader.Find( "SELLEVIK/UI/Background (Blur)" );
		
		// Shaders are warmed here to avoid a stall on the first blur.
		Shader.WarmupAllShaders();
		
		Material screenBlurToBrowse = new Material( screenBlurToBrowseShader );

		m_quad.renderer.material = screenBlurToBrowse;
		
		m_blurScript.color = Color.white;
		m_quad.renderer.material.SetFloat("_Spread", 0.0f);

		m_blurScript.blurOffset = 0.0f;
		
		
		
		// *******************************************************************
		// #6 Finally, we assign the render texture as the shader's source
		// texture. This shader element will show that render
		// across the entire world
		// *******************************************************************
		m_quad.renderer.material.mainTexture = temporaryRenderTexture;
		
		
		// *******************************************************************
		// #7 Disable the camera so that we can turn it on when we want
		// to re-render the scene
		// *******************************************************************
		m_camera.enabled = false;
		// Both stay off until ToggleBlur turns them on.
		m_quad.renderer.enabled = false;
	
		//ブラーカメラをオリジナルカメラの子にする
		m_gameObject.transform.parent = mainCam.transform;
		m_gameObject.transform.localPosition = Vector3.zero;
		Vector3 ls = m_gameObject.transform.localScale; ls.z = 1.0f; m_gameObject.transform.localScale = ls;

		// The quad was built for orthographic size 1, so its scale equals the camera size.
		m_quad.transform.localScale = new Vector3( m_mainCamera.orthographicSize, m_mainCamera.orthographicSize, 1.0f );
		// put the blur quad in front of the camera, pointing
		// directly at the camera
		m_quad.transform.localPosition = new Vector3( 0, 0, m_gameObject.transform.localScale.x );
	}

	public void FollowCamera()
	{
		// Nothing to follow until the camera exists.
		if( m_cameraCreated == false ) return;
		{
			// The quad is rescaled each frame so it still covers the screen after the main camera
			// zooms.
			m_camera.orthographicSize = m_mainCamera.orthographicSize;
			m_quad.transform.localScale = new Vector3( m_mainCamera.orthographicSize, m_mainCamera.orthographicSize, 1.0f );
		}
	}
	#endregion
	
	#region chvb_; Color and Spread 
	/// <summary>
	/// ブラーエフェクト効かせているかどうかのカラー＆拡散処理をします
	/// </summary>
	public void UpdateColorAndSpread()
	{
		if (m_cameraCreated == false) { return; }

		// The fade runs only while the timer is below BLUR_TIME; a negative timer also means a
		// fade was just started.
		if (m_blurTimer < 0f || m_blurTimer < BLUR_TIME)
		{
			if (m_blurTimer < 0) { m_blurTimer = 0; }
			m_blurTimer += Time.deltaTime;
			
			bool isFinished = (m_blurTimer >= BLUR_TIME);
			if (isFinished)
			{
				//ぼかし解除時
				if (m_blur == false)
				{
					// At the end of an unblur the masked layers go back to the main camera and the
					// blur objects turn off.
					m_mainCamera.cullingMask |= m_mask;


						m_quad.renderer.enabled = m_blur;
						m_camera.enabled = m_blur;

					//コールバック検査
					if (m_finishCallback != null)
					{
						m_finishCallback();
					}

				}
				
				//ぼかし時
				if (m_blur == true)
				{
					// At the end of a blur the camera is turned off a frame later, so the last
					// image stays in the texture.
					WorldCameraBlur.Instance.TurnOffCamera(m_camera);
				}
			}

			// A zero fade length would divide by zero, so the target values are set at once.
			if (BLUR_TIME > 0)
			{
				// The ratio can pass 1 on the last frame; Lerp clamps it.
				m_blurScript.color = Color.Lerp(m_previousColor, m_desiredColor, m_blurTimer / BLUR_TIME);
				m_quad.renderer.material.SetFloat("_Spread", Mathf.Lerp(m_previousQuadSpread, m_desiredQuadSpread, m_blurTimer / BLUR_TIME));
				m_blurScript.blurOffset = Mathf.Lerp(m_previousSpread, m_desiredSpread, m_blurTimer / BLUR_TIME);
			}
			else
			{
				m_blurScript.color = m_desiredColor;
				m_quad.renderer.material.SetFloat("_Spread", m_desiredQuadSpread);
				m_blurScript.blurOffset = m_desiredSpread;
			}
		}
	}

	#endregion
}


/// <summary>
/// Owns every BlurCamera by name and drives them each frame.
/// </summary>
public sealed class WorldCameraBlur : MonoBehaviour
{
	#region chvb_; Managed
	//管理
	public Dictionary<string,BlurCamera> m_setList;
    private bool m_blur;
	/// <summary>
	/// 遷移前に呼ぶ
	/// </summary>
	public void AddCamera( string name, string layer ,float renderSize, float PEspread, float quadSpread, Color color, bool UseRenderTexture = true
		, System.Action finishCallback = null
		)
	{
		// The render height is capped at the screen height.
		if (renderSize > Screen.height)
		{
			renderSize = Screen.height;
		}
		
		// A second call with the same name is ignored, so its layer and settings are not added.
		if( !m_setList.ContainsKey(name) )
		{
			BlurCamera c = new BlurCamera( name,renderSize,PEspread,quadSpread,color, UseRenderTexture
										 , finishCallback
										 );
			c.AddLayerMask(layer);
			m_setList.Add(name,c);
		}
	}


	public void TurnOffCamera( Camera c )
	{
		if (c != null)
		{
			// The camera is switched off later by the coroutine.
			StartCoroutine (_TurnOffCamera (c));
		}
	}
	IEnumerator _TurnOffCamera( Camera c )
	{
		//1フレーム描写待つ
		yield return null;
		// The camera may have been destroyed during the wait.
		if (c != null)
		{
			c.enabled = false;
		}
	}
	
	//最初に作ろう
	public void InitializeCameras()
	{
		// Every camera is created up front, then one blur cycle is run.
		foreach (var c in m_setList)
		{
			c.Value.CreateCamera (c.Value.CamName);
		}
		
		StartCoroutine (_drawOnce ());
	}
	
	IEnumerator _drawOnce()
	{
		// One blur on and off warms the cameras and ends with the background unblurred.
		this.BlurBackground (true);
		yield return new WaitForEndOfFrame ();
		this.BlurBackground (false);
	}
	#endregion


	#region chvb_; Singleton シーンロード時に About クリアしてください
	#region Singleton
	private static WorldCameraBlur _instance = null;
	private static readonly object padlock = new object();
	void OnDestroy()
	{
		// The next Instance call builds a fresh object.
		_instance = null;
	}
	#endregion
	#endregion
	#region chvb_; 色やレートを変更する系
	public void SetBlurRate( string key, float r )
	{
		if (m_setList.ContainsKey(key))
		{
			BlurCamera c = m_setList[key];
			c.SetBlurRate(r);
		}
	}

	public void SetColor( string key, Color c )
	{
		if (m_setList.ContainsKey(key))
		{
			BlurCamera x = m_setList[key];
			x.SetColor(c);
		}
	}
	#endregion
	
	#region chvb_; ブラーマスク
	public void AddLayerMask( string key, string layer )
	{
		if (m_setList.ContainsKey(key))
		{
			m_setList[key].AddLayerMask(layer);
		}

	}

	//背景ぼかせ！
	public void BlurBackground(bool blur)
	{
		//変更なし
		if (blur == m_blur) return;
		m_blur = blur;

		//カメラにブラー属性を与える
		foreach (var c in m_setList)
		{
			c.Value.ToggleBlur(blur);
		}
	}
	#endregion

	#region chvb_; 通常系
	void Update()
	{
		if (m_setList == null)
			return;
		
		// Only one entry whose object was destroyed is removed per frame; any others go in later
		// frames.
		string willDelete = null;
		foreach (var c in m_setList )
		{
			// カメラの位置だけ追従しています。 ブラーエフェクトの効き始め時に位置の調整
			if( c.Value.m_gameObject != null ) {
				c.Value.FollowCamera();
				c.Value.UpdateColorAndSpread ();
			} else {
				willDelete = c.Key;
			}
		}

		if (!string.IsNullOrEmpty(willDelete))
		{
			m_setList.Remove( willDelete );
		}
	}
	public static WorldCameraBlur Instance
	{
		get
		{
			//排他ロック
			lock (padlock)
			{
				// Outside play mode no object is made and null is returned.
				if ((_instance == null) && Application.isPlaying)
				{
					var o = new GameObject("SINGLETON::WorldCameraBlur");
					_instance = o.AddComponent<WorldCameraBlur>();
					_instance.m_setList = new Dictionary<string, BlurCamera>();
				}
				return _instance;
			}
		}
	}
	#endregion
}
