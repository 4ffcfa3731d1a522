/*
 * Accordion row for profile data whose expand arrow and interaction stay off until
 * SetSubItemsCreated is called. Labels, textures and sprites are set by index, and any index
 * outside its array is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfileAccordionObject : WidgetAccordionObject
{
    [SerializeField]
    private UISprite m_background;
    [SerializeField, Header("Profile Items")]
    private UILabel[] m_labels;
    [SerializeField]
    private UITexture[] m_textures;
    [SerializeField]
    private UISprite[] m_sprites;
    private bool m_subItemsAdded;

    public bool AreSubItemsCreated()
    {
        return this.m_subItemsAdded;
    }

    public override void IncreaseSize(int addHeight)
    {
        if (this.m_background != null)
        {
            // The background height is in local units, so the added pixels are divided by its
            // vertical scale. With a scale of 0.5, adding 20 raises the height by 40.
            this.m_background.height += (int) (addHeight * (1f / this.m_background.transform.localScale.y));
        }
        base.IncreaseSize(addHeight);
    }

    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb)
    {
        base.Initialize(data, cb);
        // Interaction stays off until sub items exist, and the arrow's parent object is hidden
        // along with it.
        this.m_canInteract = false;
        if (this.m_arrowTransform != null)
        {
            this.m_arrowTransform.parent.gameObject.SetActive(false);
        }
    }

    public void SetLabel(int index, string value)
    {
        if ((index >= 0) && (index < this.m_labels.Length))
        {
            this.m_labels[index].text = value;
        }
    }

    public void SetSpriteName(int index, string name)
    {
        if ((index >= 0) && (index < this.m_sprites.Length))
        {
            this.m_sprites[index].spriteName = name;
        }
    }

    public void SetSubItemsCreated()
    {
        this.m_subItemsAdded = true;
        this.m_canInteract = true;
        if (this.m_arrowTransform != null)
        {
            this.m_arrowTransform.parent.gameObject.SetActive(true);
        }
    }

    public void SetTexture(int index, Texture t)
    {
        if ((index >= 0) && (index < this.m_textures.Length))
        {
            this.m_textures[index].mainTexture = t;
        }
    }
}
