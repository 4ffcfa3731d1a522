using System.Linq;
using UnityEngine;
using Xunit;

public class GachaMerchantTests
{
    const string Shop = "{\"status\":1,\"type\":2,\"shopInfo\":{\"1\":{\"itemId\":11,\"themeId\":5,\"itemCost\":30,\"description\":\"ten\"},"
        + "\"2\":{\"itemId\":12,\"themeId\":6,\"itemCost\":50,\"description\":\"rare\"}}}";

    // The secret gacha merchant with two items, as the tutorial overlay asks for it for the quest confirm's hint
    // (090701): its line-up shows both; the second's buy opens it as the one-item merchant (PopupMerchant), and
    // closing that without a play brings the whole line-up back to choose again.
    [Fact]
    public void TheLineUpOpensTheChosenItemAsTheOneItemMerchantAndComesBackAfterACancel()
    {
        using LocalServer server = new LocalServer(call => call.Path == "/app/LaunchController"
            ? (200, "{\"userId\":42}", 0) : (200, "{\"venus_status\":1,\"resData\":{\"090701\":" + Shop + "}}", 0));
        try
        {
            TestScene.Load();
            Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 42 && !APIAgent.Instance.IsActive()));
            TutorialOverlayManager tom = UIManager.ShowOverlay("TutorialOverlay", null, null).GetComponent<TutorialOverlayManager>();
            APIAgent.Instance.Access(APIAccessId.ID.WORLD_GET_GACHA_MERCHANT_INFO, tom, "GachaMerchantSuccess", "GachaMerchantFail",
                new APIAccessParameter { m_nWorldDungeonId = 1 }, false);
            Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is PopupGachaMerchant));

            PopupGachaMerchant lineUp = (PopupGachaMerchant)UIManager.GetTopModal();
            Assert.Equal(new[] { "ten", "rare" }, lineUp.GetComponentsInChildren<UILabel>().Where(l => l.name == "T_Desc").Select(l => l.text));
            EventDelegate.Execute(lineUp.transform.Find("Items/Item1/Buy").GetComponent<UIButton>().onClick);
            Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is PopupMerchant));
            Assert.Equal(new[] { 12 }, masterDataManager.Instance.secretGachaMerchantInfo.ItemList.Select(i => i.ItemId));

            ((PopupMerchant)UIManager.GetTopModal()).OnClick_Close();
            Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() == lineUp
                && masterDataManager.Instance.secretGachaMerchantInfo?.ItemList.Count == 2));
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
        }
    }
}
