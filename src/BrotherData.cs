/*
 * Holds one player entry, either built from a compact JSON record keyed by short names such as lv,
 * mId and eCnt, or filled partly through SetData when only the lead monster matters. The
 * parameterless constructor followed by SetData leaves every other property at its default. Follow
 * state is read only when the caller asks for it, so the same record yields NONE when parsed
 * without that request.
 */
using UnityEngine;
using System.Diagnostics;

public class BrotherData
{
    #region Enum
    public enum FOLLOW_TYPE
    {
        NONE = 0,
        FOLLOW,         // 仮友達相手が自分を登録いるかどうか（自分がフォロー出来るかどうか）
        FOLLOWER
    }

    /// <summary>
    /// DisCallReasonType is stored as a raw int. Its documented values 0, 1 and 2 match the ordinal
    /// values of this enum, so a cast recovers the reason.
    /// </summary>
    public enum DISCALL_REASON_TYPE
    {
        NONE = 0,
        PUSH_OFF,   // プッシュ通知拒否
        PLAY_STAGE_LIMIT_OVER, // プレイ制限を超えています
    }
    #endregion

    #region Field & Property
    public int UserId { get; private set; }
    public string Nickname { get; private set; }
    public int Level { get; private set; }

    // 画質確認のための追加
    public int LeadMonsterId { get; private set; }
    public bool IsLeadMonsterAwake { get; private set; }

    /** メダルコロ等の選択モンスターの獲得したジャイアントトロフィー */
    public int TrophyCnt { get; private set; }

    public int ArenaClassId { get; private set; }

    public int EventClrCnt { get; private set; }

    /** 仮友達情報を使った呼び出し可能かどうか */
    public FOLLOW_TYPE FollowType { get; private set; }

    /** [JP-2456] フレンドリストが使われるタイミングで毎回リフレッシュしないように 
     * ✘ 実際はfriend.jsonで持つが、1度のjsonRequestで徹底管理できないのでこちらで対応
     * ・friend.json ... 守護者リストに登場したモンスターがfriend.jsonにも登場しているとか
     * 守護者リストjson.json、たまにそこにしか出現しないモンスターがいるので。ちなみに初心者も登録しない限り載らない */
    public bool isNew { get; private set; }

    /** ログウィンドウ(アプリを開いた時に出るのやつ)のみで参照するログイン時間を入れる */
    public string LoginTime { get; private set; }

    /** ↑と同等。TimeManager時間を入れる。時間が若く他プレイヤーへの影響は知らんけど、上手く言ったらひとつのプレイヤーを監視で使えるかも。
     * 実際Timemanagerでかなり試験した(約4時間)し精度は問題ないけど、ゲームリンクの端末ユーザー同士はちょっとかもしれない */
    public int LoginMinutes { get; private set; }

    /** お知らせ文言置き換え用 モンスターの獲得数 */
    public int MonsterCnt { get; private set; }

    /**
     * [ara] 友達詳細で、プッシュ拒否している理由を表示するための変数
     * 0:on
     * 1:拒否
     * 2:制限
     * exportはlua/pvp_list.lua GetShortDataFromListInfo
     * */
    public int DisCallReasonType { get; private set; }

    /** フレームID */
    public int FrameId { get; private set; }
    /** 称号ID */
    public int TitleId { get; private set; }

    public bool IsLeadMonsterExUnlock { get; private set; }

    /** 0   ゲスト
     *  1   何もプレイしていない
     *  .
     *  .
     *  ?? グ
     *  ??  ブ=レース
     *  7 ブ */
    public int rType { get; private set; }
    #endregion

    #region Method

    public BrotherData()
    {
    }

    // public json data override
    public BrotherData(JSONObject json, bool needFollowType = false)
    {
        // A record without userId is rejected: an error is logged and all properties keep their
        // defaults.
        if(json!=null && json.HasField("userId"))
        {
            UserId = json.GetInt("userId", 0);
            Nickname = json.GetString("name", string.Empty);
            Level = json.GetInt("lv", 0);
            LeadMonsterId = json.GetInt("mId", 0);
            // isAbi, isN and exUnlock are read as flags, so any positive value is true.
            IsLeadMonsterAwake = json.GetInt("isAbi", 0)>0;
            ArenaClassId = json.GetInt("aId", 0);
            EventClrCnt = json.GetInt("eCnt", 0);
            MonsterCnt = json.GetInt("mCnt",0);
            TrophyCnt = json.GetInt("tCnt",0);
            FrameId = json.GetInt("frameId", 0);
            TitleId = json.GetInt("titleId", 0);
            isNew = json.GetInt("isN",0)>0;
            // [JP-2189] 故にログウィンドウ(アプリを開いた時に出るのやつ)のみで参照する文字列と秒数を記録する
            LoginTime = json.GetString("lt", string.Empty);
            LoginMinutes = json.GetInt("ltNum", 0);
            IsLeadMonsterExUnlock = json.GetInt("exUnlock", 0) > 0;

            if (needFollowType)
            {
                // With the option set, a positive isF gives FOLLOW and any other value gives
                // FOLLOWER. NONE only appears when the option is off.
                FollowType = json.GetInt("isF", 0) > 0 ? FOLLOW_TYPE.FOLLOW : FOLLOW_TYPE.FOLLOWER;
            }
            else
            {
                FollowType = FOLLOW_TYPE.NONE;
            }

            // Kept as the raw number so callers can compare or cast it as needed.
            DisCallReasonType = json.GetInt("dcrt", 0);

            rType = json.GetInt("rtype", 0);

        }else{
            // Debug is written with its namespace because System.Diagnostics is also imported and
            // has its own Debug class, which would make the bare name ambiguous.
            UnityEngine.Debug.LogError(System.String.Format("BrotherData constra invalid json"));
        }
    }
    #endregion

    public struct SetInfo
    {
        public int UserId;
        public int LeadMonsterId;
        public bool IsLeadMonsterAwake;
        public bool IsLeadMonsterExUnlock;
    }
    /// <summary>
    /// Overwrites only the id and the three lead monster fields, leaving nickname, level, counts
    /// and every other property as they were.
    /// </summary>
    public void SetData(SetInfo _info)
    {
        UserId = _info.UserId;
        LeadMonsterId = _info.LeadMonsterId;
        IsLeadMonsterAwake = _info.IsLeadMonsterAwake;
        IsLeadMonsterExUnlock = _info.IsLeadMonsterExUnlock;
    }

    public void Dump()
    {
    }
}
