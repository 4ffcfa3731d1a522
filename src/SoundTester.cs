/*
 * Debug screen for trying sounds: OnGUI draws a text field and buttons for a sound effect number
 * and a BGM number, plays or stops them through GameSoundManager, and shows the enum member each
 * number maps to. Typed text and button presses stay in step, so either can set the number.
 */
using UnityEngine;

public class SoundTester : MonoBehaviour
{


	private int tracknum = 0;
	private bool trackLoop = false;
	private bool trackOverlap = false;
	
	private int bgmnum = 0;
	
	private string gui_track = "0";
	private string gui_track_old = "0";
	
	private string gui_bgm = "0";
	private string gui_bgm_old = "0";
	
	
	// Use this for initialization
	void Start () {
		// Loads the normal and battle sound effect types once at start, before any button can play
		// them.
		GameSoundManager.Instance.loadAllSEofType ( true, new GameSoundManager._SOUND_SE_TYPE[]{GameSoundManager._SOUND_SE_TYPE._SE_NORMAL, GameSoundManager._SOUND_SE_TYPE._SE_BATTLE} );
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI()
	{
		
		// button track settings
		GUI.color = Color.green;		
		GUI.Label ( new Rect ( 20, 50, 40, 20 ), "Track : " );
		this.gui_track = GUI.TextField ( new Rect ( 60, 50, 50 , 20 ), this.gui_track, 25 );

		// Casting to the enum prints the member name, or the bare number when no member has that
		// value, so out-of-range numbers stay visible.
		string tn = "Track Name : " + ( GameSoundManager._SOUND_SE ) tracknum;
		
		GUI.Label ( new Rect ( 20, 70, 2000, 20 ), tn );
		
		if ( GUI.Button ( new Rect ( 20, 100, 80, 50 ), "Change+" ) ) 
		{
			tracknum++;
			// Rewriting the field makes the change check below reparse it, which yields the same
			// number again.
			this.gui_track = string.Empty + tracknum;
		}
		if ( GUI.Button ( new Rect ( 20, 150, 80, 50 ), "Change-" ) ) 
		{
			tracknum--;
			this.gui_track = string.Empty + tracknum;
		}
		
		trackLoop = GUI.Toggle ( new Rect ( 100, 100, 100, 50 ), trackLoop, "Loop?" ) ;
		trackOverlap = GUI.Toggle ( new Rect ( 100, 150, 100, 50 ), trackOverlap, "Overlap?" ) ;
		
		if ( GUI.Button ( new Rect ( 20, 200, 100, 60 ), "Play Track" ) ) 
			GameSoundManager.Instance.playSE( (GameSoundManager._SOUND_SE)tracknum, trackLoop, trackOverlap, 3 );
		
		if ( GUI.Button ( new Rect ( 120, 200, 100, 60 ), "Stop SE" ) ) 
			GameSoundManager.Instance.stopAllSE();
		
		
		
		// Changed text sets the number to -1 so the parse fills it: typing 12 gives 12, unparsable
		// text gives 0, and a negative value from Change- is reparsed every pass and kept.
		if(  this.gui_track.CompareTo( this.gui_track_old ) != 0)
		{
			tracknum = -1;
			this.gui_track_old = this.gui_track;
		}
		if(  tracknum < 0)
		{
			int.TryParse( this.gui_track, out tracknum );
		}
		
		
		
		// button bgm
		GUI.Label ( new Rect ( 20, 300, 40, 20 ), "bgm : " );
		this.gui_bgm = GUI.TextField ( new Rect ( 60, 300, 50 , 20 ), this.gui_bgm, 25 );

		string tn2 = "BGM Name : " + ( GameSoundManager._SOUND_BGM ) bgmnum;		
		GUI.Label ( new Rect ( 20, 320, 2000, 20 ), tn2 );
		
		if ( GUI.Button ( new Rect ( 20, 360, 80, 50 ), "Change+" ) ) 
		{
			bgmnum++;
			this.gui_bgm = string.Empty + bgmnum;
		}
		if ( GUI.Button ( new Rect ( 20, 420, 80, 50 ), "Change-" ) ) 
		{
			bgmnum--;
			this.gui_bgm = string.Empty + bgmnum;
		}
		
		if ( GUI.Button ( new Rect ( Screen.width-120, Screen.height-200, 100, 60 ), "Play BGM" ) ) 
			GameSoundManager.Instance.playBGM( (GameSoundManager._SOUND_BGM)bgmnum, -1, 0, 0, true, true );
		
		if ( GUI.Button ( new Rect ( Screen.width-220, Screen.height-200, 100, 60 ), "Stop BGM" ) ) 
			GameSoundManager.Instance.stopBGM();
		
		
		
		if ( GUI.Button ( new Rect ( Screen.width-320, Screen.height-200, 100, 60 ), "Check loop" ) ) 
		{
		
			AudioSource[] sourceArray = this.gameObject.GetComponents<AudioSource>();
			foreach ( AudioSource source in sourceArray )
			{
				// Moves each playing source to 95 percent of its clip, so a 40-second clip resumes
				// at 38 seconds and reaches its end, and any loop, within 2 seconds.
				if ( source.isPlaying )
					source.time = source.clip.length * 0.95f;
			}
		
		}
		
		if ( GUI.Button ( new Rect ( Screen.width-120, Screen.height-140, 100, 60 ), "Fade To BGM" ) ) 
			GameSoundManager.Instance.FadeOutToPlay( (GameSoundManager._SOUND_BGM)bgmnum, true );
		
		
		
		// Same text-to-number sync as for the track field, applied to the BGM number.
		if(  this.gui_bgm.CompareTo( this.gui_bgm_old ) != 0)
		{
			bgmnum = -1;
			this.gui_bgm_old = this.gui_bgm;
		}
		if(  bgmnum < 0)
		{
			int.TryParse( this.gui_bgm, out bgmnum );
		}
	}
}
