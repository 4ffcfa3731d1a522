/*
 * Holds one sound's type and file name; its AudioClip starts as null.
 */
using UnityEngine;

// サウンドのファイル情報
public class SoundInfo
{
	public GameSoundManager._SOUND_SE_TYPE	seType ;					// サウンドの種類

	public string					seFileName ;				// サウンドのファイル名
	public AudioClip				seClip ;					// クリップ情報

	// コンストラクタ
	public SoundInfo( GameSoundManager._SOUND_SE_TYPE t, string file )
	{
		seType		= t ;
		seFileName	= file ;
		seClip		= null ;
	}
}
