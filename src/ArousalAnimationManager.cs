/*
 * Plays one animation clip on this object once at startup, through an Animation component it adds
 * itself, and raises IsPlaying when the clip ends; it also shows a flower object depending on play
 * mode.
 */
using UnityEngine;
using System.Collections;

public class ArousalAnimationManager : MonoBehaviour
{

	[SerializeField]
	AnimationClip ArousalAnimation;

	[SerializeField]
	GameObject m_FlowerBlossom = null;

	float pausedTime;

	AnimationState animationState;

	bool isPlaying = false;

	public bool IsPlaying
	{
		get
		{
			return this.isPlaying;
		}
	}

	PLAY_TYPE m_playType;

	public enum PLAY_TYPE
	{
		AROUSAL,
		EPISODE
	}

	// Use this for initialization
	void Start () 
	{
		this.gameObject.AddComponent<Animation>();
		this.animation.AddClip (ArousalAnimation, ArousalAnimation.name);
		
		this.pausedTime = 0f;
		
		// Cached so Pause and Unpause can read and restore the clip time.
		this.animationState = this.animation [this.ArousalAnimation.name];
		
		this.isPlaying = false;
		
		StartCoroutine( this.PlayAnim() );
	}
	
	IEnumerator PlayAnim()
	{
		this.animation.Play (this.ArousalAnimation.name);
		
		while ( this.animation.isPlaying )
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Reached only after the clip stops, so IsPlaying reads true once playback has finished.
		this.isPlaying = true;
	}

	public void ShowFlower()
	{
		// m_playType defaults to AROUSAL, so the flower stays hidden unless SetPlayMode(EPISODE)
		// was called first.
		UIUtil.SetActive( m_FlowerBlossom, PLAY_TYPE.EPISODE == m_playType );
	}

	public void SetPlayMode( PLAY_TYPE _type )
	{
		m_playType = _type;
	}
	
	void Pause()
	{
		this.pausedTime = this.animationState.time;
		this.animation.Stop ();
	}
	
	void Unpause()
	{
		this.animationState.time = this.pausedTime;
		this.animation.Play ();
	}
}
