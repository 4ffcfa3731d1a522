/*
 * Renders a TextMesh once into a RenderTexture sized to the text's pixel size on screen, then
 * hides the original text. Awake measures the text in screen pixels through the GUI camera and
 * instantiates the TextRenderCam prefab from Resources. It creates the texture, shows it on the
 * prefab's Quad and makes it the prefab camera's target. It then hands the text material to the
 * prefab's TextBlur. After two GUI-camera passes, OnRenderObject switches off the capture camera
 * and the text renderer, and OnDestroy releases the texture.
 */
using UI;
using UnityEngine;

public class PreRenderText : MonoBehaviour
{
    private const float SCALE_SIZE = 1.15f; // default는 1.1f임.
    private const float MAGIC_SCALE = 1.0f;

    public float Spread = 1;
    public float Sharpness = 1;

    void GetCamera()
    {
        m_GUICamera = GameObject.Find("GUI").GetComponent<Camera>();
    }

    // Get the font size in pixels on screen
    // Create a rendervideo to scale
    // Set the rendervideo camera orientation and position
    void Awake()
    {
        TextMesh textObj = GetComponent<TextMesh>();
        gameObject.layer = LayerMask.NameToLayer("GUIText");

        Bounds bounds = textObj.renderer.bounds;

        GetCamera();

        // Screen pixels per world unit across the view at depth 0.5, times the text's world width,
        // gives its width in pixels. For example, 1280 px over 2 units is 640 px per unit, so a
        // text 0.25 units wide comes to 160 px.
        float width = Vector3.Distance(m_GUICamera.ViewportToWorldPoint(new Vector3(0, 1, 0.5f)), m_GUICamera.ViewportToWorldPoint(new Vector3(1, 1, 0.5f)));
        width = Screen.width / width;
        width = bounds.extents.x * 2 * width;

        float height = Vector3.Distance(m_GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0.5f)), m_GUICamera.ViewportToWorldPoint(new Vector3(0, 1, 0.5f))); ;
        height = Screen.height / height;
        height = bounds.extents.y * 2 * height;

        float scale = 1;

        // Small text is captured at a height of at least 128 px, with the width scaled by the same
        // factor to keep the aspect ratio; 64 x 200 becomes 128 x 400.
        if (height < 128)
        {
            scale = 128 / height;
            height = 128;

            width *= scale;
        }

        GameObject renderCam = Instantiate(Resources.Load("TextRenderCam")) as GameObject;
        renderCam.transform.parent = transform;
        renderCam.transform.localPosition = Vector3.zero - (Vector3.forward * 0.015f);

        // The same SCALE_SIZE margin of 15% is applied to the capture object's scale and to the
        // camera's orthographic half-height, so the view and the quad cover the same area.
        renderCam.transform.localScale = new Vector3(bounds.extents.x * 2 * SCALE_SIZE * MAGIC_SCALE, bounds.extents.y * 2 * SCALE_SIZE * MAGIC_SCALE, 1);

        renderCam.camera.clearFlags = CameraClearFlags.Color;
        renderCam.camera.backgroundColor = Color.clear;
        // orthographicSize is half the view height, which is why extents.y is used rather than the
        // full height.
        renderCam.camera.orthographicSize = bounds.extents.y * SCALE_SIZE;

        RenderTexture target = new RenderTexture((int)width, (int)height, 0, RenderTextureFormat.ARGB32);

        target.Create();
        m_target = target;

        GameObject quad = renderCam.transform.FindChild("Quad").gameObject;
        quad.renderer.material.mainTexture = target;

        renderCam.camera.targetTexture = target;

        renderCam.camera.rect = new Rect(0, 0, 1, 1);

        m_renderObject = renderCam;

        // TextBlur receives this renderer's material and resets its _Spread to 0 after its single
        // image pass.
        TextBlur textBlur = renderCam.GetComponent<TextBlur>();
        textBlur.m_textMaterial = renderer.material;
        textBlur.m_textMaterial.SetFloat("_Spread", Spread);

        textBlur.sharpness = Sharpness;

        m_renderObject.camera.enabled = true;
    }

    int m_framesRendered;

    /// <summary>
    /// OnRenderObject is called once for each camera, so only passes by the GUI camera are counted.
    /// </summary>
    void OnRenderObject()
    {
        if (Camera.current != m_GUICamera)
            return;

        m_framesRendered++;

        // After two GUI frames the capture camera and the original text renderer are turned off
        // and this component disables itself, leaving the Quad to show the captured texture.
        if (m_framesRendered >= 2)
        {
            m_renderObject.camera.enabled = false;

            renderer.enabled = false;
            enabled = false;
        }
    }

    void OnDestroy()
    {
        if (m_target != null)
        {
            m_target.Release();
            Destroy(m_target);
        }
    }

    GameObject m_renderObject;
    Camera m_GUICamera;
    RenderTexture m_target;
}
