/*
 * Tints one of several cut-in textures by monster attribute, and can jump the cut-in's playing
 * legacy animation to a chosen point.
 */
using UnityEngine;

public class BrotherAbilityCutIn : MonoBehaviour {
	#region 公開変数
	public UITexture[] TargetTextures;
	public Color Red = Util.convertColor(255, 12, 0, 255);
	public Color Blue = Util.convertColor(0, 181, 255, 255);
	public Color Green = Util.convertColor(24, 221, 91, 255);
	public Color Yellow = Util.convertColor(212, 234, 22, 255);
	public Color Purple = Util.convertColor(191, 30, 193, 255);
	#endregion

	#region 公開関数
	/// <summary>
	/// Picks the colour first, then sets it only when unitNum is a valid index whose texture is
	/// non-null; otherwise nothing changes. With 3 textures, unitNum 3 fails the check (2 &lt; 3)
	/// and returns.
	/// </summary>
	public void SetColor(int unitNum, monsterMasterData.MONSTER_ATTRIBUTE attribute)
	{
		Color color;

		switch(attribute)
		{
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_RED:
			color = Red;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_BLUE:
			color = Blue;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_GREEN:
			color = Green;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_YELLOW:
			color = Yellow;
			break;
		case monsterMasterData.MONSTER_ATTRIBUTE.ATTRIBUTE_PURPLE:
			color = Purple;
			break;
		// Any attribute other than the five listed is tinted with the red colour.
		default:
			color = Red;
			break;
		}

		// TargetTextures.Count > unitNum を満たしていない場合関数を終了
		if ( TargetTextures.Length - 1 < unitNum ) return;
		// 指定ユニットが null の場合も関数終了
		if ( TargetTextures[unitNum] == null ) return;

		// 該当TargetTextureに色設定
		TargetTextures[unitNum].color = color;
	}

	/// <summary>
	/// 指定した地点に遷移する
	/// </summary>
	public void SkipTo(float normalizedTime = 1.0f)
	{
		// 現在のアニメーション名を保存しておく
		string animationName = string.Empty;
		
		//For this component
		foreach (AnimationState state in animation)
		{
		    // Only the first playing state is used; normalizedTime 1.0 means the end of the clip.
		    if(animation.IsPlaying(state.name)) 
		    {
		    	animationName = state.name;
		    	break;
		    }
		}

		// 現在再生しているアニメーションが無い場合は処理しない
		if(animationName == string.Empty) return;

		// 指定のタイミングに移動させる
		animation[animationName].normalizedTime = normalizedTime;
	}
	#endregion
}
