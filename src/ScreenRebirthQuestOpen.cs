/*
 * Shows the rebirth-quest unlock scene for the rebirth target monster. Initialize sets up the
 * background, the target's image, the raised BGM volume and the unlock sound. EndAnimation resets
 * the volume to 1.0 and returns to the rebirth list, passing back the owned monster and asking
 * that screen to open the challenge automatically.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenRebirthQuestOpen : UIScreen
{
    #region SERIALIZED_PREFAB
    [SerializeField, Header("For Monster Image")]
    private UITexture monsterTexture = null;
    [SerializeField]
    private UITexture m_background = null;
    #endregion

    private userMonsterData m_userMonsterData = null;
    private monsterMasterData m_rebirthMonsterMstData = null;

    //UI初期化処理
    public override void Initialize(Dictionary<string, object> data, Action<Dictionary<string, object>> cb) {
        //モンスター情報を設定
        base.Initialize(data, cb);

        // Base initialization has already run, so returning on null data leaves the base set up
        // but with no images or sound.
        if (data != null)
        {
            //ユーザーモンスターデータ
            if (data.ContainsKey("userMonster"))
            {
                m_userMonsterData = (userMonsterData)data["userMonster"];
            }
            //リバース先モンスターのマスターデータ
            if (data.ContainsKey("MonsterMaster"))
            {
                m_rebirthMonsterMstData = (monsterMasterData)data["MonsterMaster"];
            }
        } else {
            return;
        }
        AssetManager.SetGeneralTexture("Single_Rebirth_Bg", m_background);
        // Requires MonsterMaster in data; the image shown is the rebirth target, not the owned
        // monster.
        MonsterManager.SetMonsterTexture(m_rebirthMonsterMstData.MonsterId, monsterTexture);

        //BGM再生
        float m_animBgmVolume = masterDataManager.Instance.REBIRTH_ANIMATION_BGM_VOLUME;
        GameSoundManager.Instance.setBgmNextVol(m_animBgmVolume);
        GameSoundManager.Instance.playSE(GameSoundManager._SOUND_SE._SOUND_SE_REBIRTH_BATTLE_UNLOCK);
    }

    //対象に遷移する処理
    public void EndAnimation()
    {
        //BGM音量を戻す
        GameSoundManager.Instance.setBgmNextVol(1.0f);
        // Hands back the owned monster from the incoming data, with AutoOpenChallenge set to the
        // string "1".
        Dictionary<string, object> nextData = new Dictionary<string, object>()
        {
            {
                "userMonster",
                m_userMonsterData
            },
            {
                "AutoOpenChallenge",
                "1"
            }
        };
        //リバース対象一覧に遷移
        UIManager.ChangeScreen("ScreenRebirthTop", nextData, null, false);
    }

    public override void OnBack()
    {

    }
}
