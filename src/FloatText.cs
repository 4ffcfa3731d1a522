/*
 * Drives a floating text label. ShowText sets the text, fires the animator's Rise trigger and
 * plays the star particles. Colour fades run as iTween value tweens that call SetLabelColor on
 * each update. The three tween tables are rebuilt from labelColor and alphaZero in Start and on
 * every SetColor, so a new colour only affects fades started afterwards.
 */
using UnityEngine;
using System.Collections;

public class FloatText : MonoBehaviour {

    private const float FADE_DURATION = 0.3f;

    public enum RISE_TYPE
    {
        TYPE1 =1,
        TYPE2,
        TYPE3,
        TYPE4
    }
    
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private Animator anim;

    [SerializeField]
    private Color alphaZero;
    [SerializeField]
    private Color labelColor;

    Hashtable fadeOutTween;
    Hashtable fadeInTween;
    Hashtable flashTween;
    private void Start()
    {
        SetHashTables();
    }
    /// <summary>
    /// This also resets the label to alphaZero, so after Start or SetColor the text stays invisible
    /// until a fade-in or SkipToEnd restores the colour.
    /// </summary>
    private void SetHashTables()
    {
        SetLabelColor(alphaZero);
        fadeInTween = new Hashtable();
        fadeInTween.Add("time", FADE_DURATION);
        fadeInTween.Add("from", alphaZero);
        fadeInTween.Add("to", labelColor);
        // iTween calls the named method on this GameObject with each interpolated Color, so
        // SetLabelColor must keep its name and its single Color parameter.
        fadeInTween.Add("onupdate", "SetLabelColor");

        fadeOutTween = new Hashtable();
        fadeOutTween.Add("time", FADE_DURATION);
        fadeOutTween.Add("from", labelColor);
        fadeOutTween.Add("to", alphaZero);
        fadeOutTween.Add("onupdate", "SetLabelColor");

        flashTween = new Hashtable();
        // The flash takes 0.15 seconds, half of FADE_DURATION, going from white back to
        // labelColor.
        flashTween.Add("time", 0.15f);
        flashTween.Add("from", Color.white);
        flashTween.Add("to", labelColor);
        flashTween.Add("onupdate", "SetLabelColor");

        
    }
    public void Erase()
    {
        label.text = string.Empty;
        StopStars();
    }
    public void ShowText(string text)
    {
        Debug.Log("ShowText " + text);
        // A null text leaves the previous text, animation and particles untouched.
        if (text == null)
            return;
        label.text = text;
        anim.SetTrigger("Rise");
        stars.Play();
    }
    public void SkipToEnd()
    {
        // Snaps straight to full labelColor and drops a pending Rise trigger, so the animator goes
        // to its end state; clearing the stars removes particles already emitted, not just new
        // ones.
        SetLabelColor(labelColor);
        anim.ResetTrigger("Rise");
        anim.SetTrigger("SkipToEnd");
        stars.Stop();
        stars.Clear();
    }

    public void StopStars()
    {
        stars.Stop();
    }

    public void SetColor(Color color)
    {
        labelColor = color;
        SetHashTables();
    }
    
    public void SetScale(float scale)
    {
        this.gameObject.transform.localScale = Vector3.one * scale;
    }

    public void SetAlignment(NGUIText.Alignment alignment)
    {
        label.alignment = alignment;
    }

    public void SetStartPosition(Vector3 pos)
    {
        this.transform.position = pos;
    }
    [SerializeField]
    private ParticleSystem stars;
    private void Rise()
    {
        anim.ResetTrigger("Rise");
        fadeIn();
    }
    public void ResetRise()
    {
        anim.ResetTrigger("Rise");
    }

    private void fadeIn()
    {
        iTween.ValueTo(this.gameObject, fadeInTween);
    }
    private void fadeOut()
    {
        iTween.ValueTo(this.gameObject, fadeOutTween);
    }

    private void flash()
    {
        iTween.ValueTo(this.gameObject, flashTween);
    }

    private void SetLabelColor(Color newColor)
    {
        label.color = newColor;
    }
}
