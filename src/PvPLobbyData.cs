/// <summary>
/// 対人戦のロビーの定数
/// </summary>
public class PvPLobbyData
{
    /// <summary>
    /// 対戦の種類(ロビーの種類 PvPInfomation.LobbyInfo.LobbyType で見る)
    /// </summary>
    public static class BATTLE_TYPE
    {
        // ランダムマッチのアリーナ戦は公開ロビー
        public const PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE ARENA = PvPInfomation.LobbyInfo.ARENA_ROOM_TYPE.PUBLIC;
    }
}
