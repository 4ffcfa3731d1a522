/*
 * Feeds JSON replies through APIRequestResult and the APIAccessFor* handlers, then checks what
 * they left on masterDataManager. Read resets the host, creates the APIAgent and masterDataManager
 * objects that the handlers write into, and parses the reply. Each test resets the host again at
 * its end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The server's reply read into the game's data: APIRequestResult.SetData splits the reply by request id,
// and the request's APIAccessFor* handler parses its part.
public class ResponseTests
{
    /// <summary>
    /// Call this before any handler, because the handlers write into the masterDataManager created
    /// here.
    /// </summary>
    static APIRequestResult Read(string reply)
    {
        EngineHost.Reset();
        new GameObject("APIAgent").AddComponent<APIAgent>();
        new GameObject("masterDataManager").AddComponent<masterDataManager>();
        APIRequestResult result = new APIRequestResult();
        result.SetData(reply);
        return result;
    }

    [Fact]
    public void AMaterialSearchReplyFillsTheDropInfo()
    {
        // resData and reqData share the request id "010701", and the items are filed under
        // reqData's materialId 88.
        APIRequestResult result = Read("{\"venus_status\":1," +
            "\"resData\":{\"010701\":{\"materialPositionList\":[{\"type\":1,\"value\":3004,\"name\":\"交換所\",\"needNum\":5},{\"type\":0,\"value\":12}]}}," +
            "\"reqData\":{\"010701\":{\"materialId\":88}}}");
        Assert.True(result.IsSuccess());

        APIAccessForMonster.updateOnline_SEARCH_MATERIAL(result);

        List<MaterialDropInfoItem> items = masterDataManager.Instance.materialDropInfo.GetDropInfoItemList(88);
        Assert.Equal(2, items.Count);
        // Type 1 becomes IN_TRADE and carries its value, name and needed count. The second item
        // has only a type and a value.
        Assert.Equal((MaterialDropInfo.EWhereCanGet.IN_TRADE, 3004, "交換所", 5), (items[0].WhereCanGet, items[0].PlaceValue, items[0].Name, items[0].NeedNum));
        Assert.Equal(12, items[1].PlaceValue);
        // A material with no search reply gives null, not an empty list.
        Assert.Null(masterDataManager.Instance.materialDropInfo.GetDropInfoItemList(89));
        EngineHost.Reset();
    }

    // A reply without a status, or a success without data, is not taken as a success.
    [Theory]
    [InlineData("{\"venus_status\":1,\"resData\":{}}", APIRequestResult.STATUS.SUCCESS)]
    [InlineData("{\"venus_status\":1}", APIRequestResult.STATUS.UNDEF)]
    [InlineData("{\"resData\":{}}", APIRequestResult.STATUS.UNDEF)]
    [InlineData("{\"venus_status\":2,\"subject\":\"E1001\",\"message\":\"ERROR_TEXT\"}", APIRequestResult.STATUS.ERROR)]
    public void TheReplyStatusDecidesSuccess(string reply, APIRequestResult.STATUS status)
    {
        APIRequestResult result = Read(reply);

        Assert.Equal(status, result.GetState());
        // Anything other than SUCCESS counts as an error, UNDEF included.
        Assert.Equal(status != APIRequestResult.STATUS.SUCCESS, result.IsAnyError());
        if (status == APIRequestResult.STATUS.ERROR)
        {
            // The error code comes from the reply's subject.
            Assert.Equal("E1001", result.GetErrorCode());
        }
        EngineHost.Reset();
    }

    // A success may carry warnings: every message of every request is shown, one after another.
    [Fact]
    public void TheWarningsOfASuccessAreJoined()
    {
        // Two request ids carry warnings: one message under the first and two under the second.
        APIRequestResult result = Read("{\"venus_status\":1,\"resData\":{}," +
            "\"warningData\":{\"000701\":[\"在庫が少なくなっています\"],\"000702\":[\"a\",\"b\"]}}");

        Assert.True(result.IsSuccess());
        Assert.True(result.IsWarning());
        // Every message is followed by a full-width bar, the last one too, in the order the
        // requests appear.
        Assert.Equal("在庫が少なくなっています｜a｜b｜", result.GetWarningMessage());
        EngineHost.Reset();
    }

    [Fact]
    public void AMaintenanceReplyCarriesItsPage()
    {
        APIRequestResult result = Read("{\"venus_status\":3,\"maintenance\":{\"type\":2,\"detailUrl\":\"http://127.0.0.1/maintenance\"}}");

        Assert.True(result.IsMaintenance());
        // Only checks that the returned address contains the word.
        Assert.Contains("maintenance", result.GetMaintenanceUrl());
        EngineHost.Reset();
    }

    [Fact]
    public void TheVersionManagerAsksForNewMasterData()
    {
        // Only key "2" holds a value, 15. The empty string under "1" and the 0 under "3" leave the
        // other two flags false.
        APIRequestResult result = Read("{\"venus_status\":1,\"resData\":{},\"updateVersionManager\":{\"1\":\"\",\"2\":15,\"3\":0}}");

        Assert.True(result.IsMasterDataVersionUpdated());
        Assert.Equal(15, result.GetMasterDataVersion());
        Assert.False(result.IsAssetBundleVersionUpdated());
        Assert.False(result.IsApplicationVersionUpdated());
        EngineHost.Reset();
    }

    // The monster bundles that a reply lists join the bundles to fetch; a later reply's version replaces the older.
    [Fact]
    public void MonsterBundlesOfAReplyJoinTheBundlesToFetch()
    {
        // The reply is unused; the call only sets up the managers.
        Read("{\"venus_status\":1,\"resData\":{}}");
        // The first reply adds m7 at version 3 and m8 at version 1.
        APIAccessForMonster.updateOnline_ASSETBUNDLE(new JSONObject("{\"monsterAssetbundle\":[" +
            "{\"assetbundle\":{\"assetbundlePath\":\"m7\",\"accessPath\":\"http://127.0.0.1/m7\",\"version\":3}}," +
            "{\"assetbundle\":{\"assetbundlePath\":\"m8\",\"accessPath\":\"http://127.0.0.1/m8\",\"version\":1}}]}"));

        // m7 comes again at version 4 with a new path, replacing its entry, so the count stays 2.
        APIAccessForMonster.updateOnline_ASSETBUNDLE(new JSONObject("{\"monsterAssetbundle\":[" +
            "{\"assetbundle\":{\"assetbundlePath\":\"m7\",\"accessPath\":\"http://127.0.0.1/m7v4\",\"version\":4}}]}"));

        Dictionary<string, AssetBundleVersionInfo> bundles = masterDataManager.Instance.userTemporary.m_oDictAssetBundleInfo;
        Assert.Equal(2, bundles.Count);
        Assert.Equal((4, "http://127.0.0.1/m7v4"), (bundles["m7"].VersionNo, bundles["m7"].AccessPath));
        Assert.Equal(1, bundles["m8"].VersionNo);
        EngineHost.Reset();
    }

    // Trophies are keyed by id: a key that isn't a number or an id of 0 is left out, the rest still load.
    [Fact]
    public void ACompletionReplyFillsTheTrophyMaster()
    {
        // Of the keys "12", "x", "0" and "13", "x" is not a number and "0" is id 0, so only 12 and
        // 13 load.
        APIRequestResult result = Read("{\"venus_status\":1,\"resData\":{\"170002\":{\"trophyData\":{" +
            "\"12\":{\"title\":\"全クリア\",\"subTitle\":\"\",\"iconId\":4,\"multiplayType\":2}," +
            "\"x\":{\"title\":\"bad\"},\"0\":{\"title\":\"zero\"}," +
            "\"13\":{\"title\":\"ノーダメージ\",\"subTitle\":\"ボス戦\"}}}}}");

        APIAccessForSystem.updateOnline_GET_USER_COMPLETION_MONSTER(result);

        EventCompletionTrophyMasterData trophies = masterDataManager.Instance.userCompletionData.GetTrophyMasterData();
        Assert.Equal(new[] { 12, 13 }, trophies.TrophyData.Keys.OrderBy(k => k).ToArray());
        // With an empty subTitle, 12's sub description is its title. multiplayType 2 gives
        // MULTI_HOST.
        Assert.Equal(("全クリア", 4, EventCompletionTrophyMasterItem.TrophyType.MULTI_HOST), (trophies.GetTrophySubDescription(12), trophies.GetTrophyIconId(12), trophies.GetTrophyType(12)));
        Assert.Equal("ボス戦", trophies.GetTrophySubDescription(13));
        // An unknown id gets NONE rather than an error.
        Assert.Equal(EventCompletionTrophyMasterItem.TrophyType.NONE, trophies.GetTrophyType(99));
        EngineHost.Reset();
    }

    // The workshop and the exchange keep their lists apart: an empty workshop reply empties the workshop's
    // list and leaves the exchange's as it was.
    [Fact]
    public void AnEmptyWorkshopReplyEmptiesTheWorkshopAndKeepsTheExchange()
    {
        // The exchange part (140001) and the workshop part (140101) each hold one list, under
        // group keys "2" and "1".
        APIRequestResult result = Read("{\"venus_status\":1,\"resData\":{" +
            "\"140001\":{\"2\":[{\"assetExchangeId\":1,\"name\":\"Exchange\",\"rewardList\":[]}]}," +
            "\"140101\":{\"1\":[{\"assetExchangeId\":101,\"name\":\"Workshop\",\"rewardList\":[]}]}}}");
        APIAccessForExchange.updateOnline_EXCHANGE_TOP(result);
        APIAccessForExchange.updateOnline_EXCHANGE_WORKSHOP_TOP(result);
        // Lists are keyed by the group key, so the workshop's key is 1, not assetExchangeId 101.
        Assert.Equal(new[] { 1 }, masterDataManager.Instance.workshopData.exchangeList.Keys.ToArray());

        // Built without Read, so the managers filled above are kept.
        APIRequestResult empty = new APIRequestResult();
        empty.SetData("{\"venus_status\":1,\"resData\":{\"140101\":{}}}");
        APIAccessForExchange.updateOnline_EXCHANGE_WORKSHOP_TOP(empty);

        // The empty workshop part clears the workshop's list, and the exchange still holds its
        // group 2.
        Assert.Empty(masterDataManager.Instance.workshopData.exchangeList);
        Assert.Equal(new[] { 2 }, masterDataManager.Instance.exchangeData.exchangeList.Keys.ToArray());
        EngineHost.Reset();
    }
}
