/*
 * Tests that master tables load and become the masters the game reads. Each test resets the
 * engine, loads one or more tables through DataAssetManager, and adds its own rows with AddData.
 * It then calls a MasterDataAssets loader or lookup and checks the result, and resets again at the
 * end so no loaded table reaches the next test. xUnit makes a new instance for each test, so each
 * test gets its own GAME_DATA_DIR folder, and Dispose puts the old setting back. The last test
 * makes the same lookups from a Lua script.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using Xunit;

// The master data: DataAssetManager loads each table, MasterDataAssets turns the rows into the masters
// that the screens read from masterDataManager.
public class MasterDataTests : System.IDisposable
{
    // A data folder of the tests' own: a start against the stand-in server leaves its downloaded tables in the
    // default one.
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "MasterDataTests-" + System.Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read by the field initializer, before the constructor changes the variable, so Dispose can
    /// restore the earlier value, including null when it was unset.
    /// </summary>
    readonly string oldDataDir = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");

    public MasterDataTests()
    {
        System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
    }

    public void Dispose()
    {
        System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        // The folder exists only if something was written to it; without the check,
        // Directory.Delete would throw DirectoryNotFoundException for the tests that never write
        // there.
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }

    [Fact]
    public void EveryListedTableLoads()
    {
        EngineHost.Reset();

        DataAssetManager.Instance.LoadAllTables_Sync();

        Assert.True(DataAssetManager.Instance.AreTablesLoaded());
        foreach (string table in DataAssetManager.TableList)
        {
            // Assert.IsType wants the exact type, so a subclass of the table's listed type would
            // fail here.
            Assert.IsType(DataAssetManager.GetTableType(table), DataAssetManager.Instance.GetTable(table));
        }
        EngineHost.Reset();
    }

    // ScreenSplash loads the MessageTable as a coroutine; the message lookup keeps the first row of a key.
    [Fact]
    public void TheMessageLookupIsBuiltWhenTheMessageTableLoads()
    {
        EngineHost.Reset();
        DataAssetManager manager = DataAssetManager.Instance;
        // The coroutine gets five frames of 1/30 s to load the table before the test adds rows to
        // it.
        manager.StartCoroutine(manager.LoadTable_Async("MessageTable"));
        EngineHost.Run(5, 1f / 30f);
        MessageTable table = (MessageTable)manager.GetTable("message_m");
        table.AddData(new MessageTable.MessageData { search_key_ = "COMMON_OK", message_text_ = "OK" });
        table.AddData(new MessageTable.MessageData { search_key_ = "COMMON_OK", message_text_ = "second" });
        table.AddData(new MessageTable.MessageData { search_key_ = "", message_text_ = "no key" });
        table.AddData(new MessageTable.MessageData { search_key_ = "COMMON_CANCEL", message_text_ = "Cancel" });

        // Loading again rebuilds the lookup from the table's rows, added ones included: the two
        // COMMON_OK rows keep "OK" (the first), and the row with an empty key gets no entry.
        manager.LoadTable("MessageTable");
        EngineHost.Run(5, 1f / 30f);

        var lookup = manager.GetMessageLookup();
        // Only the COMMON_ keys are compared, since the lookup may also hold keys from the table's
        // own file.
        Assert.Equal(new[] { "COMMON_CANCEL", "COMMON_OK" }, lookup.Keys.Where(k => k.StartsWith("COMMON_")).OrderBy(k => k).ToArray());
        Assert.DoesNotContain("", lookup.Keys);
        Assert.Equal("OK", lookup["COMMON_OK"].MessageText);
        EngineHost.Reset();
    }

    // Rows come in any order; each monster's next evolution is the next step of its category, whether
    // the fast load (grouped by category) is on or off.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MonsterRowsBecomeMastersLinkedByEvolution(bool optimizedLoad)
    {
        EngineHost.Reset();
        masterDataManager master = new GameObject("masterDataManager").AddComponent<masterDataManager>();
        // Sets only the bit at OPTIMIZE_LOAD_MONSTER_DATA's position for the fast load; 0 clears
        // every flag.
        master.fastConfFlexibleBf = optimizedLoad ? 1 << (int)masterDataManager.FC_FLEXIBLE_BF.OPTIMIZE_LOAD_MONSTER_DATA : 0;
        DataAssetManager.Instance.LoadTableSync("MonsterTable");
        MonsterTable table = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
        // The rows come out of order. Step 3 comes first and category 8 sits between category 7's
        // steps, so the linking cannot depend on the order rows were added.
        table.AddData(new MonsterTable.MonsterData { monster_id_ = 103, monster_category_id_ = 7, evolution_step_ = 3, monster_description_ = "三行\\n目" });
        table.AddData(new MonsterTable.MonsterData { monster_id_ = 101, monster_category_id_ = 7, evolution_step_ = 1 });
        table.AddData(new MonsterTable.MonsterData { monster_id_ = 900, monster_category_id_ = 8, evolution_step_ = 1 });
        table.AddData(new MonsterTable.MonsterData { monster_id_ = 102, monster_category_id_ = 7, evolution_step_ = 2 });

        MasterDataAssets.LoadMonsterData();

        Assert.Equal(4, master.monsterMasterDataList.Count);
        Assert.Equal(102, master.getMonsterMasterData(101).NextEvolveMonster.MonsterId);
        Assert.Equal(103, master.getMonsterMasterData(102).NextEvolveMonster.MonsterId);
        Assert.Null(master.getMonsterMasterData(103).NextEvolveMonster);
        Assert.Null(master.getMonsterMasterData(900).NextEvolveMonster);
        // The last evolution follows the chain 101 → 102 → 103.
        Assert.Equal(103, master.getMonsterMasterData(101).LastEvolutionMonsterId);
        // The row holds a backslash and an n (C# "\\n"), and the master's Explanation must hold a
        // real newline.
        Assert.Equal("三行\n目", master.getMonsterMasterData(103).Explanation);
        EngineHost.Reset();
    }

    // A power-up that grants the ex ability previews the monster with its master's ex ability, also for one that
    // has none yet.
    [Fact]
    public void APowerUpsExUnlockPreviewsTheMastersExAbility()
    {
        EngineHost.Reset();
        masterDataManager master = new GameObject("masterDataManager").AddComponent<masterDataManager>();
        DataAssetManager.Instance.LoadTableSync("MonsterTable");
        ((MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable")).AddData(new MonsterTable.MonsterData { monster_id_ = 101, monster_category_id_ = 7, evolution_step_ = 1, max_level_ = 50, ex_ability_id_ = 801 });
        MasterDataAssets.LoadMonsterData();
        // The dictionary is keyed by category; entry 7 matches monster 101's category.
        MonsterPowerUp powerUp = MonsterPowerUp.CreateDict(new JSONObject("{\"7\":[1,0,0,0,1]}"))[7];

        // The user's monster sets no ex ability of its own, so the 801 must come from its master
        // row.
        userMonsterData preview = new userMonsterData { UserMonsterId = 5001, MonsterId = 101, Level = 1 }.GetPowerUpData(powerUp);

        Assert.True(preview.ExUnlock);
        Assert.Equal(801, preview.ExAbilityId);
        EngineHost.Reset();
    }

    // Action skill rows become masters with their grid laid out, also a skill that changes no pieces (no width, no
    // puzzle param): its grid is empty.
    [Fact]
    public void ActionSkillRowsBecomeMastersWithTheirGrid()
    {
        EngineHost.Reset();
        masterDataManager master = new GameObject("masterDataManager").AddComponent<masterDataManager>();
        DataAssetManager.Instance.LoadTableSync("MonsterActionSkillTable");
        MonsterActionSkillTable table = (MonsterActionSkillTable)DataAssetManager.Instance.GetTable("MonsterActionSkillTable");
        table.AddData(new MonsterActionSkillTable.MonsterActionSkillData { monster_action_skill_id_ = 31 });
        // With width 3 and height 2, the six values are read three to a row and indexed
        // [column][row]. The third value, 2, lands at [2][0], and the fifth value, 3, lands at
        // [1][1].
        table.AddData(new MonsterActionSkillTable.MonsterActionSkillData { monster_action_skill_id_ = 32, width_ = 3, height_ = 2, puzzle_param_ = "1_0_2_0_3_0" });

        MasterDataAssets.LoadMonsterActionData();

        // Skill 31 has no width, height or param; its grid must be empty, not null.
        Assert.Empty(master.getActionSkillMasterData(31).Puzzle_param_Array_Two_Dimension);
        Assert.Equal(2, master.getActionSkillMasterData(32).Puzzle_param_Array_Two_Dimension[2][0]);
        Assert.Equal(3, master.getActionSkillMasterData(32).Puzzle_param_Array_Two_Dimension[1][1]);
        EngineHost.Reset();
    }

    // A monster's soul ability is the one of the highest growth tier that its souls have reached.
    [Theory]
    [InlineData(7, 0, 501)]
    [InlineData(7, 15, 502)]
    [InlineData(7, 30, 503)]
    [InlineData(7, 999, 503)]
    [InlineData(9, 2, 0)]
    public void TheSoulAbilityIsTheHighestTierReached(int group, int souls, int abilityId)
    {
        EngineHost.Reset();
        DataAssetManager manager = DataAssetManager.Instance;
        manager.LoadTableSync("AbilityTable");
        manager.LoadTableSync("AbilityGrowthTable");
        AbilityGrowthTable growth = (AbilityGrowthTable)manager.GetTable("AbilityGrowthTable");
        // Growth rows for group 7 are given out of order: thresholds 10, 0 and then 30. For 15
        // souls the tiers reached are 0 and 10, and the highest is 10, giving 502. For 999 souls
        // it gives 503. Group 9's only tier needs 5 souls, so 2 souls reach none.
        foreach (int[] row in new[] { new[] { 7, 10, 502 }, new[] { 7, 0, 501 }, new[] { 9, 5, 900 }, new[] { 7, 30, 503 } })
        {
            // Each growth row also gets an AbilityTable row with the same id, so the lookup finds
            // a record to return.
            growth.AddData(new AbilityGrowthTable.AbilityGrowthData { ability_group_id_ = row[0], growth_point_ = row[1], ability_id_ = row[2] });
            ((AbilityTable)manager.GetTable("AbilityTable")).AddData(new AbilityTable.AbilityData { ability_id_ = row[2] });
        }

        AbilityTable.AbilityData ability = MasterDataAssets.GetSoulAbilityRecord(group, souls);

        // A null record (no tier reached) counts as 0, which is the case [InlineData(9, 2, 0)].
        Assert.Equal(abilityId, ability?.AbilityId ?? 0);
        EngineHost.Reset();
    }

    /// <summary>
    /// Serves the test's Lua source to CpLuaFileUtility.
    /// </summary>
    private class ScriptLoader : ICpLuaFileLoader
    {
        /// <summary>
        /// The file name is ignored: every open returns FrameScript.
        /// </summary>
        public Stream OpenFile(string file_name) { return new MemoryStream(Encoding.UTF8.GetBytes(FrameScript)); }
        /// <summary>
        /// Claims only the one script name the test asks DoFile for.
        /// </summary>
        public bool Readable(string file_name) { return file_name == "MasterDataTestsFrame"; }
    }

    /// <summary>
    /// Lua arrays start at 1, so conditions[2] is the second condition of the frame. For frame 5
    /// those are condition 1 (value 10) and condition 3 (value 30), so # gives 2 and the value is
    /// 30.
    /// </summary>
    private const string FrameScript =
        "function Describe(frameId)\n" +
        "  local frame = MasterDataAssets.GetFrameById(frameId)\n" +
        "  local conditions = MasterDataAssets.GetAllFrameConditionByFrame(frameId)\n" +
        "  local ok = MasterDataAssets.GetMessageRecord('COMMON_OK')\n" +
        "  return frame:Get_FrameName(), #conditions, conditions[2]:Get_ConditionValue(), ok:Get_MessageText()\n" +
        "end\n";

    // A Lua script reads the master tables through the MasterDataAssets module.
    [Fact]
    public void AScriptReadsTheMasterTablesThroughItsModule()
    {
        EngineHost.Reset();
        _ = LuaScriptManager.Instance;
        // The loader must be in place before DoFile asks for MasterDataTestsFrame.
        CpLuaFileUtility.AddLoader(new ScriptLoader());
        DataAssetManager manager = DataAssetManager.Instance;
        manager.LoadTableSync("FrameTable");
        manager.LoadTableSync("FrameConditionTable");
        ((FrameTable)manager.GetTable("FrameTable")).AddData(new FrameTable.FrameData { frame_id_ = 4, frame_name_ = "銅" });
        ((FrameTable)manager.GetTable("FrameTable")).AddData(new FrameTable.FrameData { frame_id_ = 5, frame_name_ = "銀" });
        FrameConditionTable conditions = (FrameConditionTable)manager.GetTable("FrameConditionTable");
        conditions.AddData(new FrameConditionTable.FrameConditionData { frame_condition_id_ = 1, frame_id_ = 5, condition_value_ = 10 });
        conditions.AddData(new FrameConditionTable.FrameConditionData { frame_condition_id_ = 2, frame_id_ = 4, condition_value_ = 20 });
        conditions.AddData(new FrameConditionTable.FrameConditionData { frame_condition_id_ = 3, frame_id_ = 5, condition_value_ = 30 });
        manager.LoadTableSync("MessageTable");
        ((MessageTable)manager.GetTable("MessageTable")).AddData(new MessageTable.MessageData { search_key_ = "COMMON_OK", message_text_ = "はい" });
        // Loaded again for the same reason as in the message lookup test: the second load rebuilds
        // the lookup with the added COMMON_OK row.
        manager.LoadTableSync("MessageTable");

        // Each sandbox comes from a CpScriptEngine component on a new GameObject; the script runs
        // in this sandbox.
        CpLuaSandbox sandbox = new GameObject("MasterDataTests").AddComponent<CpScriptEngine>().GetNewSandbox();
        Assert.True(sandbox.DoFile("MasterDataTestsFrame"), sandbox.LastErrorMessage);
        List<object> results = new List<object>();
        // The frame id 5 is passed to Describe, and its four return values are added to results in
        // order.
        Assert.True(sandbox.CallLuaFunction("Describe", results, 5), sandbox.LastErrorMessage);

        // Lua numbers come back as doubles, so the count and the value are compared as 2.0 and
        // 30.0. The first value is frame 5's name, not frame 4's.
        Assert.Equal(new object[] { "銀", 2.0, 30.0, "はい" }, results);
        // The sandbox is deleted before the engine reset, which ends the test.
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }
}
