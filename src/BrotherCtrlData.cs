/// <summary>
/// Tracks, per instance, whether a push multi call may be sent. It combines a one-shot called flag
/// with a cooldown held in a static value shared by every instance. SetCalled records the current
/// time and blocks further calls until ClearCalledOnce lifts that block. After that, CheckCallable
/// reports COOLINGDOWN until more than the shared cooldown has passed since the recorded time.
/// </summary>
public class BrotherCtrlData
{
    #region Enum
    public enum DISCALL_REASON
    {
        NONE = 0,
        PUSH_OFF,   // GuildManager:LocalStorageKey.GMKEY_KIRARALOUNGE_PUSH で DISALLOWED(-1) プッシュ拒否設定がされている
        ALREADY_CALLED, // 前回の呼び出し以来、ゲームが終了していない
        COOLINGDOWN,    // クールダウン中



        OTHER_VARIABLE_BORDER = 1000,   // この値未満はenumに定義がある.この値以上はPushMulti以外の理由で個別にエラーを定義できる
    }
    #endregion

    #region Field & Property
    private int m_lastCalledUnixTime = 0;
    private bool m_isCalledOnce = false;

    #endregion

    public struct PushMultiCallable
    {
        public DISCALL_REASON discallReason;
        public int discallOtherVariable;
    }
    #region StaticMethod
    static int s_coolDownSec = 0;
    public static bool IsNeedInit()
    {
        // A cooldown that was never set, or was set to zero or less, reports that initialisation
        // is still needed.
        return s_coolDownSec <= 0;
    }
    public static void SetCoolDownSec(int _cooldownSec)
    {
        s_coolDownSec = _cooldownSec;
    }
    #endregion

    #region Method
    
    public BrotherCtrlData()
    {

    }

    /** 呼び出しに成功したことを記録する */
    public void SetCalled()
    {
        m_lastCalledUnixTime = UIUtil.UtcNowTime;
        m_isCalledOnce = true;
    }
    /** 呼び出しの可否を返却 */
    public PushMultiCallable CheckCallable()
    {
        int coolingdown = s_coolDownSec;

        PushMultiCallable retval;
        retval = new PushMultiCallable();
        // The called flag is checked before the cooldown, so ALREADY_CALLED wins until
        // ClearCalledOnce runs, however much time has passed.
        if (m_isCalledOnce)
        {
            retval.discallReason = DISCALL_REASON.ALREADY_CALLED;
            return retval;
        }
        else if (m_lastCalledUnixTime <= 0 || UIUtil.UtcNowTime - m_lastCalledUnixTime <= coolingdown)    //マイナス値対策
        {
            retval.discallReason = DISCALL_REASON.COOLINGDOWN;
            return retval;
        }
        retval.discallReason = DISCALL_REASON.NONE;
        return retval;
    }

    public void ClearCalledOnce()
    {
        m_isCalledOnce = false;
    }

    #endregion
}
