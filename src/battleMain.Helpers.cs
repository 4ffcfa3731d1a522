/*
 * Battle-scene helpers that map a stage's emblem attribute to an icon object name, delay a sound
 * effect or BGM volume change through coroutines, and write or delete the auto-save. Normal-mode
 * saves record Unity's global random seed, while multi-mode saves record the battle's shared multi
 * seed.
 */
using UnityEngine;
using System.Collections;
public partial class battleMain : MonoBehaviour
{
    private string getStageAttributeObjectName(int _stageId)
    {
        int attr = DataAgent.Instance.GetEmblemAttr(_stageId);
        if (attr == 1)        return "ELEMENTALICON1";
        else if (attr == 2)  return "ELEMENTALICON2";
        else if (attr == 3)  return "ELEMENTALICON3";
        else if (attr == 4)  return "ELEMENTALICON4";
        else if (attr == 5)   return "ELEMENTALICON5";
        else if (attr == 0)   return "ELEMENTALICON0";
        // Attributes outside 0 to 5 fall back to the same icon as attribute 1.
        return "ELEMENTALICON1";
    }
    IEnumerator delayPlaySE(float _time, int _se)
    {
        yield return new WaitForSeconds(_time);
        // The int is cast straight to the sound enum, so callers must pass a valid sound ID.
        GameSoundManager.Instance.playSE((GameSoundManager._SOUND_SE)_se, false, false, 3);
    }
    //BGMの音量を指定の時間後に変化させる。
    IEnumerator delaySetBgmNextVol(float _time, float _volume)
    {
        yield return new WaitForSeconds(_time);
        GameSoundManager.Instance.setBgmNextVol(_volume);
    }
    //セーブデータを書き出す
    private void setSaveData(battleAutoSaveController.AUTO_SAVE_POINT _savePoint)
    {
        // Game modes other than normal and multi never save.
        if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_NORMAL)
        {
            //チュートリアル進行中はチュートリアルが終わるまでオートセーブしない
            if (tutorialController.tutorialAutoSaveOffFlag != true)
            {
                autoSaveController.setSaveData(this, _savePoint, Random.seed);
            }
        }
        else if (GameManager.instance.GameMode == GameManager.GAME_MODE.GAME_MODE_MULTI)
        {
            autoSaveController.setSaveData(this, _savePoint, this.battleMultiData.multiRandSeed);
        }
    }
    //セーブデータを消去する
    void clearSaveData()
    {
        LocalQuestMgr.DeleteSaveFile();
    }
}
