/*
 * Cycles a set of UI textures through a palette by chaining two iTween value tweens. ChangeColor
 * fades from white to the next palette color, and its completion calls RestoreColor to fade back
 * to white; that completion calls ChangeColor again, so the loop never stops. Both tweens pass
 * each frame's color to SetColor.
 */
using System.Collections;
using UnityEngine;

public class CrystalColor : MonoBehaviour
{
    [SerializeField]
    private Color[] crystalColors;
    private int colorIndex = 0;

    [SerializeField]
    private UITexture[] crystalTextures;

    private Hashtable tweenData;
    private Hashtable restoreTweenData;

    private float tweenDuration = 1.0f;

    private void Start()
    {
        Debug.Log("Start crystal color");
        // iTween finds the oncomplete and onupdate handlers by method name on this GameObject, so
        // renaming those methods breaks the loop.
        this.tweenData = new Hashtable {
            { "time", this.tweenDuration },
            { "from", Color.white },
            { "to", this.crystalColors [this.colorIndex] },
            { "oncomplete", "RestoreColor" },
            { "onupdate", "SetColor" }
        };

        this.restoreTweenData = new Hashtable {
            { "time", this.tweenDuration },
            { "from", this.crystalColors [this.colorIndex] },
            { "to", Color.white },
            { "oncomplete", "ChangeColor" },
            { "onupdate", "SetColor" }
        };
        
        ChangeColor();
    }

    public void ChangeColor()
    {
        if (crystalColors != null)
        {
            // The index advances before each tween, so the first cycle started from Start shows
            // index 1; with three colors the order is 1, 2, 0, 1.
            colorIndex++;
            if (colorIndex >= crystalColors.Length)
            {
                colorIndex = 0;
            }
            tweenData ["to"] = crystalColors [colorIndex];
            // The duration is stored so RestoreColor fades back over the same time.
            tweenDuration = Random.Range(0.5f, 1.0f);
            tweenData ["time"] = tweenDuration;
            iTween.ValueTo(this.gameObject, tweenData);
        }
    }

    public void RestoreColor()
    {
        restoreTweenData ["from"] = crystalColors [colorIndex];
        restoreTweenData ["time"] = tweenDuration;
        iTween.ValueTo(this.gameObject, restoreTweenData);
    }

    private void SetColor(Color updatedColor)
    {
        foreach (var item in crystalTextures)
        {
            item.color = updatedColor;
        }
    }
}
