/*
 * Shows or clears a single ability icon. `SetEmpty` hides the texture and background and zeroes
 * the id, and `SetAbilityIcon` re-enables both and loads the texture by id. `SetAlpla` changes
 * only the alpha of a white tint.
 */
using UnityEngine;

public class AbilityIcon : MonoBehaviour
{

	public enum AbilityIconState
    {
        EMPTY,
        ACTIVE,
    }

    [SerializeField]
    private UITexture textureIcon;
    [SerializeField]
    private UISprite spriteIconBg;

    private int abilityId;
    private Color m_TextureColor = Color.white;

    public void SetEmpty()
    {
        textureIcon.enabled = false;
        spriteIconBg.enabled = false;
        abilityId = 0;
    }

    public void SetAbilityIcon(int _abilityId)
    {
        textureIcon.enabled = true;
        spriteIconBg.enabled = true;
        abilityId = _abilityId;

        MonsterManager.SetAbilityIconTexture(abilityId, textureIcon);
    }

    public void SetAlpla( float _value )
    {
        if( textureIcon != null )
        {
            m_TextureColor.a = _value;
            textureIcon.color = m_TextureColor;
        }
    }
}
