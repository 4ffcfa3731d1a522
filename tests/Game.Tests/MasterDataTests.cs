using System.Linq;
using UnityEngine;
using Xunit;

// The master data: DataAssetManager loads each table, MasterDataAssets turns the rows into the masters
// that the screens read from masterDataManager.
public class MasterDataTests
{
    [Fact]
    public void EveryListedTableLoads()
    {
        EngineHost.Reset();

        DataAssetManager.Instance.LoadAllTables_Sync();

        Assert.True(DataAssetManager.Instance.AreTablesLoaded());
        foreach (string table in DataAssetManager.TableList)
        {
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
        manager.StartCoroutine(manager.LoadTable_Async("MessageTable"));
        EngineHost.Run(5, 1f / 30f);
        MessageTable table = (MessageTable)manager.GetTable("message_m");
        table.AddData(new MessageTable.MessageData { search_key_ = "COMMON_OK", message_text_ = "OK" });
        table.AddData(new MessageTable.MessageData { search_key_ = "COMMON_OK", message_text_ = "second" });
        table.AddData(new MessageTable.MessageData { search_key_ = "", message_text_ = "no key" });
        table.AddData(new MessageTable.MessageData { search_key_ = "COMMON_CANCEL", message_text_ = "Cancel" });

        manager.LoadTable("MessageTable");
        EngineHost.Run(5, 1f / 30f);

        var lookup = manager.GetMessageLookup();
        Assert.Equal(new[] { "COMMON_CANCEL", "COMMON_OK" }, lookup.Keys.OrderBy(k => k).ToArray());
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
        master.fastConfFlexibleBf = optimizedLoad ? 1 << (int)masterDataManager.FC_FLEXIBLE_BF.OPTIMIZE_LOAD_MONSTER_DATA : 0;
        DataAssetManager.Instance.LoadTableSync("MonsterTable");
        MonsterTable table = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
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
        Assert.Equal(103, master.getMonsterMasterData(101).LastEvolutionMonsterId);
        Assert.Equal("三行\n目", master.getMonsterMasterData(103).Explanation);
        EngineHost.Reset();
    }
}
