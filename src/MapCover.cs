/*
 * Fades a map cover's alpha over one second with iTween, writing each value to both the mesh
 * material and any sprite renderer, and sets the cover's active state from an isAfter flag
 * combined with its fade direction.
 */
using System;
using UnityEngine;

public class MapCover : MonoBehaviour
{
    //********パブリック変数*************
    public int OpenPath;
    public int OpenProgress;
    public bool IsFadeOut = true;

    //********プライベート変数*************
    private Material m_material;

    void Start()
    {
        MeshRenderer renderer = this.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            // renderer.material gives this renderer its own material instance, so alpha changes
            // here do not tint other objects that share the material.
            m_material = renderer.material;
        }
    }

    public void SetFadeOut()
    {
        float srcAlpha, dstAlpha;
        if (this.IsFadeOut)
        {
            srcAlpha = 1.0f;
            dstAlpha = 0.0f;
        }
        else
        {
            srcAlpha = 0.0f;
            dstAlpha = 1.0f;
        }

        // The tween calls SetAlpha on every update; easeInExpo keeps alpha near its start value
        // and makes most of the change at the end.
        iTween.ValueTo(this.gameObject, iTween.Hash("time", 1.0f, "from", srcAlpha, "to", dstAlpha, "easetype", iTween.EaseType.easeInExpo, "onupdate", new Action<float>(SetAlpha)));
    }

    public void SetAlpha(float a)
    {
        if (m_material != null)
        {
            m_material.SetColor("_Color", new Color(1, 1, 1, a));
        }

        SpriteRenderer spriteRenderer = this.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.color = new Color(1, 1, 1, a);
        }
    }

    public void SetupActive(bool isAfter)
    {
        // XOR: a fade-out cover is shown before (isAfter false) and hidden after, and a fade-in
        // cover does the reverse.
        bool isActive = isAfter ^ this.IsFadeOut;   // 排他的論理和
        UIUtil.SetActive(this.gameObject, isActive);
    }
}
