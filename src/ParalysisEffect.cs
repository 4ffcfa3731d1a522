/*
 * Plays its own particle system, then fades the start alpha of a separate stars system to zero.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(ParticleSystem))]

public class ParalysisEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem stars;

    public void Play()
    {
        this.particleSystem.Play();
        StartCoroutine(FadeStars());
    }

    IEnumerator FadeStars()
    {
        // Waiting a quarter of the main duration keeps the stars fully visible at first.
        yield return new WaitForSeconds(this.particleSystem.duration / 4);

        Color color = this.stars.startColor;
        float alpha = this.stars.startColor.a;
        
        while (alpha > 0.0f)
        {
            // Drops 0.05 every 0.1 s; from alpha 1 that is 20 steps, about two seconds. The clamp
            // ends the loop at exactly zero.
            alpha -= 0.05f;
            if (alpha < 0.0f)
            {
                alpha = 0.0f;
            }

            Color newColor = new Color(color.r, color.g, color.b, alpha);
            this.stars.startColor = newColor;

            yield return new WaitForSeconds(0.1f);
        }                
    }
    
}
