/// <summary>
/// プレイ方法(サーバーに送る playType。0はシングル)
/// </summary>
public class MultiTowerUtil
{
    public enum Scene
    {
        SINGLE = 0,                 // シングル
        SINGLE_JOIN_PVP,            // 対人戦
        SINGLE_JOIN_GUILD_WAR,      // ギルド戦
        MULTI,                      // マルチ
    }
}
