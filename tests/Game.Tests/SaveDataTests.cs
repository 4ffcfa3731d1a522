/*
 * Round-trips the data the game keeps on the device through its managers: ClientDataMgr settings
 * and transfer code in PlayerPrefs, LocalQuestMgr quest save files, TeldevoPrefs preference files
 * and VersionDataMgr's asset bundle list. Each test writes through a manager, drops or bypasses
 * what is held in memory, then reads back as a new start would and checks both values and the
 * types they return as. PlayerPrefs, the save files and the managers' static caches outlive a
 * test, so most tests clear what they wrote at their end.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The player's data kept on the device: client settings in PlayerPrefs, the quest resume files and the
// preference files (both encrypted under the install's key).
public class SaveDataTests
{
    // Settings of another data version, or a record count that doesn't match the records, are not loaded:
    // the defaults stand.
    [Theory]
    [InlineData("cd_DataVersion", ClientDataMgr.DATA_VERSION - 1)]
    [InlineData("cd_DataNum", 1000)]
    public void StoredSettingsThatDoNotFitAreDropped(string key, int value)
    {
        // Clearing first keeps keys left by an earlier test out of this load.
        ClientDataMgr.ClearAll();
        ClientDataMgr.SetClientData(ClientDataMgr.DATA_ID.OPTION_SE, 5);
        ClientDataMgr.SaveAll();
        // Overwrites one stored header key after the save: the first case sets a data version one
        // below DATA_VERSION, the second a record count of 1000 against the few records actually
        // saved.
        PlayerPrefs.SetInt(key, value);

        // Brings the in-memory settings back to their defaults, so the 5 saved above can return
        // only through LoadAll.
        ClientDataMgr.ResetAll();

        Assert.False(ClientDataMgr.LoadAll());
        // 100 is the OPTION_SE default, not the saved 5.
        Assert.Equal(100, ClientDataMgr.GetClientData(ClientDataMgr.DATA_ID.OPTION_SE));
        ClientDataMgr.ClearAll();
    }

    [Theory]
    [InlineData(3600, true)]
    [InlineData(-3600, false)]
    public void ATransferCodeIsKeptOnlyUntilItsLimit(int secondsLeft, bool kept)
    {
        // The limit is local time in this format: 3600 puts it an hour ahead, -3600 an hour past.
        string limit = System.DateTime.Now.AddSeconds(secondsLeft).ToString("yyyy/MM/dd HH:mm:ss");
        Assert.True(ClientDataMgr.SaveTransferInfo("AB12CD34", limit));

        // For a past limit, LoadTransferInfo returns false, hands back an empty code and removes
        // the stored key.
        Assert.Equal(kept, ClientDataMgr.LoadTransferInfo(out string code, out _));

        Assert.Equal(kept ? "AB12CD34" : "", code);
        Assert.Equal(kept, PlayerPrefs.HasKey("cd_TransferCode"));
        ClientDataMgr.ClearAll();
    }

    [Fact]
    public void QuestAutoSaveComesBackEncrypted()
    {
        // One value of each kind the quest save must carry: int, string, bool, enum, int array,
        // float and string array.
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "turn", 12 },
            { "party", "leader" },
            { "auto", true },
            { "mode", GameManager.GAME_MODE.GAME_MODE_MULTI },
            { "hp", new[] { 300, 0, 125 } },
            { "rate", 1.5f },
            { "names", new[] { "leader", "guest" } },
        };
        Assert.True(LocalQuestMgr.Save_GAME_DATA(data));
        // "leader" must not appear as plain text in the written file.
        Assert.DoesNotContain("leader", File.ReadAllText(AssetManager.SavPath() + "/battleData/games"));

        Dictionary<string, object> back = LocalQuestMgr.Load_GAME_DATA();

        Assert.Equal(12, back["turn"]);
        Assert.Equal("leader", back["party"]);
        Assert.Equal(true, back["auto"]);
        // The enum comes back as its int value, not as the enum type.
        Assert.Equal((int)GameManager.GAME_MODE.GAME_MODE_MULTI, back["mode"]);
        // Arrays of any element type come back as object[].
        Assert.Equal(new object[] { 300, 0, 125 }, (object[])back["hp"]);
        Assert.Equal(1.5f, back["rate"]);
        Assert.Equal(new object[] { "leader", "guest" }, (object[])back["names"]);
        LocalQuestMgr.DeleteSaveFile();
    }

    // The resume data (the quest's BasicData, a multiplayer game's names, members and lobby) comes back
    // as the types that Load_WORLD_START_DUNGEON and MultiplayerGameSystem.LoadMultiData read.
    [Fact]
    public void QuestResumeDataComesBackAsItsTypes()
    {
        WorldMapTests.ForgetQuestSaveData();   // as a new process: an earlier test's battle may have read its own save
        // Add_SaveData gathers entries in memory; Save_OtherData writes them all at once.
        LocalQuestMgr.Add_SaveData("BasicData", new BasicData { DungeonID = 3012, GameMode = 1, tutorialSequence = 7 });
        LocalQuestMgr.Add_SaveData("playerNames", new Dictionary<int, string> { { 501, "ホスト" }, { 502, "guest" } });
        LocalQuestMgr.Add_SaveData("userList", new List<int> { 501, 502 });
        LocalQuestMgr.Add_SaveData("MultiData", new battleAutoSaveController.MULTI_SAVE_DATA { LobbyID = 77, isHost = true, SocketURL = "ws://127.0.0.1:9000/lobby", HostName = "ホスト" });
        LocalQuestMgr.Save_OtherData();

        BasicData basic = (BasicData)LocalQuestMgr.Load_OtherData("BasicData");
        var multi = (battleAutoSaveController.MULTI_SAVE_DATA)LocalQuestMgr.Load_OtherData("MultiData");
        // A Dictionary<int, string> comes back keyed by objects, with the int key 501 read as the
        // string "501".
        var names = (Dictionary<object, object>)LocalQuestMgr.Load_OtherData("playerNames");

        Assert.Equal((3012, 1, 7), (basic.DungeonID, basic.GameMode, basic.tutorialSequence));
        // IsBeginner was never set, so its default false is what comes back.
        Assert.Equal((77, true, "ws://127.0.0.1:9000/lobby", "ホスト", false), (multi.LobbyID, multi.isHost, multi.SocketURL, multi.HostName, multi.IsBeginner));
        Assert.Equal("ホスト", ObjectConverter.ObjToStr(names["501"]));
        Assert.Equal(new[] { 501, 502 }, ObjectConverter.object2Array<int>(LocalQuestMgr.Load_OtherData("userList")));
        // Save_OtherData adds an app_version entry of its own.
        Assert.Equal(NpDeviceInfoController.GetAppVersion(), LocalQuestMgr.Load_OtherData("app_version"));
        LocalQuestMgr.DeleteSaveFile();
    }

    [Fact]
    public void PreferencesComeBackFromTheirFile()
    {
        TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID, 1204);
        TeldevoPrefs.SetData("CM_COMBACK_INFO_3", "seen");
        TeldevoPrefs.Save();

        Assert.Equal(1204, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID));
        Assert.Equal("seen", TeldevoPrefs.GetString("CM_COMBACK_INFO_3"));
    }

    // A set or a delete reads back at once, before Save writes it out.
    [Fact]
    public void APreferenceReadsItsUnsavedChange()
    {
        TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID, 1204);
        TeldevoPrefs.Save();

        TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID, 1301);
        Assert.Equal(1301, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID));
        // DeleteKey takes the key's name as a string; a read after the delete gives 0.
        TeldevoPrefs.DeleteKey(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID.ToString());
        Assert.Equal(0, TeldevoPrefs.GetInt(TeldevoPrefs.GKEY.FIRST_CLEAR_STAGE_ID));
        TeldevoPrefs.Save();
    }

    [Fact]
    public void AnEncryptedPreferenceThatNoLongerOpensIsDeletedAndReadsEmpty()
    {
        TeldevoPrefs.SaveJson(TeldevoPrefs.JsonId.WEAPON_NEW_LIST, new JSONObject("{\"ids\":[5,9]}"));
        Assert.Equal(9, (int)TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.WEAPON_NEW_LIST)["ids"][1].n);
        // RootPath is non-public and static, so it is read by reflection; the file path joins it,
        // the root directory, a fixed prefix and the JsonId's number.
        string root = (string)typeof(TeldevoPrefs).GetProperty("RootPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        string file = root + "/" + TeldevoPrefs.RootDirName + "/friday" + (int)TeldevoPrefs.JsonId.WEAPON_NEW_LIST;
        // Sixteen bytes replace the file, so it no longer decrypts.
        File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });

        JSONObject back = TeldevoPrefs.GetJson(TeldevoPrefs.JsonId.WEAPON_NEW_LIST);

        // The unreadable file yields an object with no "ids" entry.
        Assert.Null(back["ids"]);
        Assert.False(File.Exists(file));
    }

    // The downloaded asset bundle list and its version are kept in files and read back at the next start.
    [Fact]
    public void TheDownloadedBundleListComesBackFromItsFiles()
    {
        VersionDataMgr.ResetAll();
        VersionDataMgr.UpdateAssetBundleVersion(12);
        VersionDataMgr.UpdateAssetBundleInfoVersion(new AssetBundleVersionInfo("ui_common", 3, "common", "ui/") { UseHash = "9f2c" });
        VersionDataMgr.UpdateAssetBundleInfoVersion(new AssetBundleVersionInfo("monster_101", 5, "monster", "monster/"));
        // A second entry for ui_common replaces the first, so two entries remain.
        VersionDataMgr.UpdateAssetBundleInfoVersion(new AssetBundleVersionInfo("ui_common", 4, "common", "ui/") { UseHash = "a001" });

        // Clears memory again, so LoadAssetBundle can only read from the files.
        VersionDataMgr.ResetAll();
        Assert.True(VersionDataMgr.LoadAssetBundle());

        Assert.Equal(12, VersionDataMgr.AssetBundleVersion);
        Assert.Equal(2, VersionDataMgr.DictAssetBundleInfo.Count);
        AssetBundleVersionInfo ui = VersionDataMgr.DictAssetBundleInfo["ui_common"];
        Assert.Equal((4, "common", "ui/", "a001"), (ui.VersionNo, ui.SaveType, ui.SaveDirectory, ui.UseHash));
        // The same version and hash is not an update.
        Assert.False(VersionDataMgr.CheckAssetBundleVersionInfoUpdated(new AssetBundleVersionInfo("ui_common", 4, "common", "ui/") { UseHash = "a001" }));
        // A changed hash counts as an update even at the same version.
        Assert.True(VersionDataMgr.CheckAssetBundleVersionInfoUpdated(new AssetBundleVersionInfo("ui_common", 4, "common", "ui/") { UseHash = "b777" }));
        Assert.True(VersionDataMgr.CheckAssetBundleVersionInfoUpdated(new AssetBundleVersionInfo("monster_101", 6, "monster", "monster/")));
        // A bundle missing from the list counts as updated.
        Assert.True(VersionDataMgr.CheckAssetBundleVersionInfoUpdated(new AssetBundleVersionInfo("monster_102", 1, "monster", "monster/")));
        VersionDataMgr.ResetAll();
    }
}
