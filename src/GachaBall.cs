/*
 * Shows a gacha prize as either a ball or a box built from layered sprite renderers, with helpers
 * for its look and physics. Set applies shape, then type, then effect. Shape chooses which
 * renderers are active. Type picks sprites for ball and box renderers alike by using the type's
 * integer value as an array index. Effect toggles a thunder particle system. Darken, SetBallAlpha,
 * SetBoxAlpha, SetLayerAndOrder and Freeze adjust the prize after setup. The inner renderers may
 * be left unassigned, and the code tests them for null rather than requiring them.
 */
using UnityEngine;

/// <summary>
/// Freeze depends on the Rigidbody2D that this attribute makes Unity attach.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class GachaBall : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRendererFront;
    [SerializeField]
    private SpriteRenderer spriteRendererBack;
    
    [SerializeField]
    private SpriteRenderer spriteRendererFrontInner;
    [SerializeField]
    private SpriteRenderer spriteRendererBackInner;
    
    /// <summary>
    /// These arrays are indexed by the integer value of GachaBallType. They need one entry per
    /// type, and one extra entry after the highest type below Random when inner renderers are used.
    /// </summary>
    [SerializeField]
    private Sprite[] gachaBallSpritesFront;
    [SerializeField]
    private Sprite[] gachaBallSpritesBack;

    [SerializeField]
    private SpriteRenderer boxSpriteRendererLeft;
    [SerializeField]
    private SpriteRenderer boxSpriteRendererRight;
    [SerializeField]
    private SpriteRenderer boxSpriteRendererTop;

    [SerializeField]
    private SpriteRenderer boxSpriteRendererLeftInner;
    [SerializeField]
    private SpriteRenderer boxSpriteRendererRightInner;
    [SerializeField]
    private SpriteRenderer boxSpriteRendererTopInner;
    
    /// <summary>
    /// The box arrays follow the same type-value indexing as the ball arrays.
    /// </summary>
    [SerializeField]
    private Sprite[] gachaBoxSpritesLeft;
    [SerializeField]
    private Sprite[] gachaBoxSpritesRight;
    [SerializeField]
    private Sprite[] gachaBoxSpritesTop;

    [SerializeField]
    private Sprite gachaBallEtcSpritesFront;
    [SerializeField]
    private Sprite gachaBallEtcSpritesBack;

    [SerializeField]
    private Collider2D ballCollider;

    [SerializeField]
    private ParticleSystem effectThunder;
    
    /// <summary>
    /// These hold what Set last applied, so callers can read it back through the read-only
    /// properties below.
    /// </summary>
    private GachaBallType       type;
    private GachaBallShape      shape;
    private GachaBallEffect     effect;

    /// <summary>
    /// Darken replaces the tint with this color, including its alpha. Any alpha set earlier by
    /// SetBallAlpha or SetBoxAlpha is therefore overwritten.
    /// </summary>
    [SerializeField]
    private Color darkenColor = Color.gray;

    #region Properties
    public GachaBallType Type
    {
        get { return type; }
    }
    public GachaBallShape Shape
    {
        get{ return shape;}
    }
    public GachaBallEffect Effect
    {
        get{ return effect;}
    }
    #endregion

    /// <summary>
    /// Type fills the sprites of both ball and box renderers whichever shape is active, so every
    /// renderer has a sprite after Set.
    /// </summary>
    public void Set(GachaBallDto dto, GachaBallDto dtoBox = null)
    {
        SetShape(dto.Shape);
        SetType(dto.Type);
        SetEffect(dto.Effect);
    }
    
    private void SetType(GachaBallType gachaBallType)
    {
        type = gachaBallType;
        this.spriteRendererFront.sprite = gachaBallSpritesFront[(int)gachaBallType];
        this.spriteRendererBack.sprite = gachaBallSpritesBack[(int)gachaBallType];
        
        if (spriteRendererFrontInner != null)
        {
            int typeIndex = (int)gachaBallType;
            // Types below Random take their inner layer from the next entry. For example, a type
            // with value 2 shows sprite 2 outside and sprite 3 inside. Random and later types use
            // the same entry for both layers.
            if (gachaBallType < GachaBallType.Random)
            {
                typeIndex ++;
            }
            
            this.spriteRendererFrontInner.sprite = gachaBallSpritesFront[typeIndex];
            this.spriteRendererBackInner.sprite = gachaBallSpritesBack[typeIndex];
        }
        
        this.boxSpriteRendererLeft.sprite = gachaBoxSpritesLeft[(int)gachaBallType];
        this.boxSpriteRendererRight.sprite = gachaBoxSpritesRight[(int)gachaBallType];
        this.boxSpriteRendererTop.sprite = gachaBoxSpritesTop[(int)gachaBallType];
        
        if (boxSpriteRendererLeftInner != null)
        {
            // The box inner layer uses the same offset rule as the ball inner layer.
            int typeIndex = (int)gachaBallType;
            if (gachaBallType < GachaBallType.Random)
            {
                typeIndex ++;
            }
            
            this.boxSpriteRendererLeftInner.sprite = gachaBoxSpritesLeft[typeIndex];
            this.boxSpriteRendererRightInner.sprite = gachaBoxSpritesRight[typeIndex];
            this.boxSpriteRendererTopInner.sprite = gachaBoxSpritesTop[typeIndex];
        }
    }

    private void SetEffect(GachaBallEffect gachaBallEffect)
    {
        this.effect = gachaBallEffect;
        // Only Thunder shows the particle system. Any other effect hides it, so setting a new
        // effect on a reused ball turns off an earlier thunder.
        switch (this.effect)
        {
            case GachaBallEffect.Thunder:
                this.effectThunder.gameObject.SetActive(true);
                this.effectThunder.Play();
                break;
            default:
                this.effectThunder.gameObject.SetActive(false);
                break;
        }
    }

    private void SetShape(GachaBallShape gachaBallShape)
    {
        shape = gachaBallShape;
        // Shapes other than BALL and BOX match no case and leave every renderer's active state
        // unchanged.
        switch (this.shape)
        {
            case GachaBallShape.BALL:
                this.spriteRendererFront.gameObject.SetActive(true);
                this.spriteRendererBack.gameObject.SetActive(true);
                
                if (spriteRendererFrontInner != null && spriteRendererBackInner != null)
                {
                    this.spriteRendererFrontInner.gameObject.SetActive(true);
                    this.spriteRendererBackInner.gameObject.SetActive(true);
                }
                
                this.boxSpriteRendererRight.gameObject.SetActive(false);
                this.boxSpriteRendererLeft.gameObject.SetActive(false);
                this.boxSpriteRendererTop.gameObject.SetActive(false);
                
                if (boxSpriteRendererLeftInner != null &&
                    boxSpriteRendererRightInner != null &&
                    boxSpriteRendererTopInner != null)
                {
                    boxSpriteRendererLeftInner.gameObject.SetActive(false);
                    boxSpriteRendererRightInner.gameObject.SetActive(false);
                    boxSpriteRendererTopInner.gameObject.SetActive(false);
                }
                
                break;
            case GachaBallShape.BOX:
                this.spriteRendererFront.gameObject.SetActive(false);
                this.spriteRendererBack.gameObject.SetActive(false);
                
                if (spriteRendererFrontInner != null &&
                    spriteRendererBackInner != null)
                {
                    this.spriteRendererFrontInner.gameObject.SetActive(false);
                    this.spriteRendererBackInner.gameObject.SetActive(false);
                }
                
                this.boxSpriteRendererRight.gameObject.SetActive(true);
                this.boxSpriteRendererLeft.gameObject.SetActive(true);
                this.boxSpriteRendererTop.gameObject.SetActive(true);
                
                if (boxSpriteRendererLeftInner != null &&
                    boxSpriteRendererRightInner != null &&
                    boxSpriteRendererTopInner != null)
                {
                    boxSpriteRendererLeftInner.gameObject.SetActive(true);
                    boxSpriteRendererRightInner.gameObject.SetActive(true);
                    boxSpriteRendererTopInner.gameObject.SetActive(true);
                }
                
                break;
        }
    }

    public void Darken()
    {
        // Only the outer renderers are tinted; the inner layers keep their current color.
        this.spriteRendererFront.color = this.darkenColor;
        this.spriteRendererBack.color = this.darkenColor;
        this.boxSpriteRendererLeft.color = this.darkenColor;
        this.boxSpriteRendererRight.color = this.darkenColor;
        this.boxSpriteRendererTop.color = this.darkenColor;
    }

    public void Freeze()
    {
        // A kinematic body is not moved by gravity or collisions, so the ball stays where it is
        // until script code moves it.
        this.gameObject.rigidbody2D.isKinematic = true;
    }

    public void SetLayerAndOrder(string layerName, int order)
    {
        // Within a layer, the front draws above the back, and for boxes the top draws above the
        // right, which draws above the left. With order 10 this gives back 10, front 11, box left
        // 10, right 11, top 12. Inner renderers keep their own sorting.
        this.spriteRendererFront.sortingLayerName = layerName;
        this.spriteRendererBack.sortingLayerName = layerName;

        this.spriteRendererFront.sortingOrder = order + 1;
        this.spriteRendererBack.sortingOrder = order;

        this.boxSpriteRendererLeft.sortingLayerName = layerName;
        this.boxSpriteRendererRight.sortingLayerName = layerName;
        this.boxSpriteRendererTop.sortingLayerName = layerName;

        this.boxSpriteRendererLeft.sortingOrder = order;
        this.boxSpriteRendererRight.sortingOrder = order + 1;
        this.boxSpriteRendererTop.sortingOrder = order + 2;
    }

    public void DisableCollider()
    {
        if (ballCollider != null)
        {
            ballCollider.enabled = false;
        }
    }

    public void DisableEffectThunder()
    {
        UIUtil.SetActive( this.effectThunder, false );
    }
    
    public void SetBallAlpha( float alpha )
    {
        // Alpha also reaches the inner layers, and unassigned ones are skipped by the helper.
        this.SetAlphaSpriteRenderer(this.spriteRendererBack, alpha);
        this.SetAlphaSpriteRenderer(this.spriteRendererFront, alpha);
        this.SetAlphaSpriteRenderer(this.spriteRendererBackInner, alpha);
        this.SetAlphaSpriteRenderer(this.spriteRendererFrontInner, alpha);
    }
    
    public void SetBoxAlpha( float alpha )
    {
        this.SetAlphaSpriteRenderer(this.boxSpriteRendererLeft, alpha);
        this.SetAlphaSpriteRenderer(this.boxSpriteRendererRight, alpha);
        this.SetAlphaSpriteRenderer(this.boxSpriteRendererTop, alpha);
        this.SetAlphaSpriteRenderer(this.boxSpriteRendererLeftInner, alpha);
        this.SetAlphaSpriteRenderer(this.boxSpriteRendererRightInner, alpha);
        this.SetAlphaSpriteRenderer(this.boxSpriteRendererTopInner, alpha);
    }
    
    private void SetAlphaSpriteRenderer( SpriteRenderer renderer, float alpha )
    {
        if( renderer == null )
        {
            return;
        }
        
        // Color is a struct, so it is read, changed and assigned back; only alpha changes and the
        // RGB tint is kept.
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
}
