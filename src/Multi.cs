/// <summary>
/// マルチプレイのロビーの定数(ホストの状態フラグ・部屋の条件・雰囲気)
/// 値はロビー一覧の hostStatusFlg・preference・mood と同じ(MultiplayerLobbySystem.ROOM_PREFERENCE・ROOM_MOOD)
/// </summary>
public class Multi
{
    public class HostMemberData
    {
        /// <summary>
        /// ホストの状態(ビットフラグ)
        /// </summary>
        public enum HostFlg
        {
            Is_Beginner = 1,    // 初心者
            Is_BestKiller = 2,  // ベストキラー
        }
    }

    public class LobbyData
    {
        /// <summary>
        /// 部屋の条件(ビットフラグ)
        /// </summary>
        public enum Preference
        {
            Weak = (int)MultiplayerLobbySystem.ROOM_PREFERENCE.WEAK_ATTR,       // 弱点属性募集
            Private = (int)MultiplayerLobbySystem.ROOM_PREFERENCE.IS_PRIVATE,   // 非公開
            Brother = (int)MultiplayerLobbySystem.ROOM_PREFERENCE.IS_GUILD,     // ギルド(ブラザー)限定
        }

        /// <summary>
        /// 部屋の雰囲気
        /// </summary>
        public enum Mood
        {
            Beginner = (int)MultiplayerLobbySystem.ROOM_MOOD.BEGINNER,     // 初心者OK
            YoshiAshi = (int)MultiplayerLobbySystem.ROOM_MOOD.MIDDLE,      // そこそこ
            Gachi = (int)MultiplayerLobbySystem.ROOM_MOOD.ADVANCE,         // ガチ
        }
    }
}
