/*
 * Shows an emotion texture fetched from ChatManager by id.
 */
using UnityEngine;

public class EmotionWidget : MonoBehaviour
{
    [SerializeField]
    UITexture       m_texture;

    public  void    SetTextureId(int EmotionId)
    {
        if (this.m_texture != null)
        {
            // An id of 0 or below leaves the current texture unchanged.
            if(EmotionId > 0) {
                this.m_texture.mainTexture = Singleton<ChatManager>.Instance.GetEmotionTexture(EmotionId);
            }
        }
    }
}
