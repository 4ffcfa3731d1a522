/*
 * Drives a legacy Animation clip and the particle systems of an effect object. PlayAnim starts the
 * clip, StopPoint freezes it and EndAnim resumes it and then turns emission off. Each method does
 * nothing when the Animation component or the clip is missing.
 */
using UnityEngine;

public class BattleEffectAnim : MonoBehaviour
{
    [SerializeField]
    private bool includeChildren = true;
    
    [SerializeField]
    private AnimationClip m_animClip;
    
    public  void    PlayAnim()
    {
        if(this.animation != null)
        {
            if(m_animClip != null)
            {
                // The clip is played by name, so it must be registered on the Animation component
                // under that name.
                this.animation.Play(m_animClip.name);
            }
        }
    }
    
    public  void    StopPoint()
    {
        if (this.animation != null){
            if (m_animClip != null) {
                AnimationState animState = this.animation[m_animClip.name];
                // Speed 0 holds the clip on its current frame instead of stopping it, so EndAnim
                // can resume it by restoring speed 1.
                animState.speed = 0;
            }
        }
    }
    public void EndAnim()
    {        
        if(this.animation != null)
        {
            if(m_animClip != null)
            {
                AnimationState animState = this.animation[m_animClip.name];
                animState.speed = 1;
            
                this.SetEnableEmittion(false);
            }
        }
    }
    
    public void SetEnableEmittion(bool _flag)
    {
        if (includeChildren) {
            ParticleSystem[] particles = this.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem particle in particles)
            {
                particle.enableEmission = _flag;
            }
        } else {
            ParticleSystem particle = this.GetComponent<ParticleSystem>();
            if(particle != null)
            {
                particle.enableEmission = _flag;
            }
        }
        
    }
}
