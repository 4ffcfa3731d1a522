/*
 * Holds private handlers that each play one fixed sound effect through the GameSoundManager
 * singleton, all with the same trailing arguments false, false, 3; the regions group a defeat
 * sound and three ability-awakening cues.
 */
using UnityEngine;

public class EffectSEManager : MonoBehaviour {

    #region 消滅
    private void PlaySE_Dead()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_PUZZLE_MIKATA_DEAD,false,false,3);
    }
    #endregion
    #region 覚醒SE
    private void PlaySE_AbilityArousal_Beat()
    {

        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_BEAT,false,false,3);
    }
    private void PlaySE_AbilityArousal_Kin()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_KIN,false,false,3);
    }
    private void PlaySE_AbilityArousal_Ripple()
    {
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_ABILITY_SIGN_RIPPLE,false,false,3);
    }
    #endregion
}
