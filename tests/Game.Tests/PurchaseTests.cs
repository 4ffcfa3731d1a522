using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The shop's purchase over the billing stand-in, which refuses every purchase (with code 3): the game must
// end it unpaid, in its own error path.
public class PurchaseTests
{
    // A shop part: the purchase's callbacks by the names it hands over.
    class Buyer : MonoBehaviour
    {
        public List<string> Calls = new List<string>();
        void Bought() { Calls.Add("Bought"); }
        void Failed() { Calls.Add("Failed"); }
        void Cancelled() { Calls.Add("Cancelled"); }
    }

    // The first scene, its sign-in left out, with the API agent as the engine loads it: both components are
    // on the object before it wakes (the agent's purchase access takes the callback checker at Awake).
    static void Scene()
    {
        GameScene.Start();
        GameObject agent = new GameObject("APIAgent");
        agent.SetActive(false);
        agent.AddComponent<APIAgent>();
        agent.AddComponent<APIAccessCallbackChecker>();
        agent.SetActive(true);
        masterDataManager.Instance.IsUserDataValid = true;
        masterDataManager.Instance.userDataInfo = new userData { StarPiece = 50 };
    }

    static string Shown(UIBase modal, string part)
    {
        return modal.transform.Find("wrap/" + part).GetComponent<UILabel>().text;
    }

    [Fact]
    public void ARefusedPurchaseShowsTheBuyErrorWithTheStoresCodeAndEndsInTheErrorCallbackOnceItIsClosed()
    {
        Scene();
        DataAssetManager.Instance.GetMessageLookup()["ERROR_BUY_CRYSTAL"] = new MessageTable.MessageData { search_key_ = "ERROR_BUY_CRYSTAL", message_title_ = "購入エラー", message_text_ = "購入できませんでした({0})" };
        Buyer buyer = new GameObject("Shop").AddComponent<Buyer>();

        Singleton<PurchaseManager>.Instance.Purchase("crystal_60", buyer, "Bought", "Failed", "Cancelled");
        GameScene.Frames(5);

        UIBase modal = UIManager.GetTopModal();
        Assert.Equal(1, UIManager.GetModalCount());
        Assert.Equal("購入エラー", Shown(modal, "Title"));
        Assert.Equal("購入できませんでした(3)", Shown(modal, "Message"));
        Assert.Empty(buyer.Calls);
        ((ModalMessage)modal).NextButton("success");
        GameScene.Frames(3);

        Assert.Equal(new[] { "Failed" }, buyer.Calls);
        Assert.Equal(50, masterDataManager.Instance.userDataInfo.StarPiece);
        Assert.False(APIAgent.Instance.IsBlockUI());
        EngineHost.Reset();
    }

    [Fact]
    public void ASecondPurchaseWhileOneIsPendingEndsInItsErrorCallbackAtOnce()
    {
        Scene();
        Buyer first = new GameObject("Shop").AddComponent<Buyer>();
        Buyer second = new GameObject("Shop2").AddComponent<Buyer>();

        Singleton<PurchaseManager>.Instance.Purchase("crystal_60", first, "Bought", "Failed", "Cancelled");
        Singleton<PurchaseManager>.Instance.Purchase("crystal_120", second, "Bought", "Failed", "Cancelled");

        Assert.Equal(new[] { "Failed" }, second.Calls);
        Assert.Empty(first.Calls);
        EngineHost.Reset();
    }

    [Fact]
    public void TheShopDetailWindowsPurchaseIsRefusedAndReleasesItsLockWithoutCountingTheOffer()
    {
        Scene();
        ShopBothUserData offer = new ShopBothUserData { ShopAssetId = 7, ProductId = "crystal_60", ItemNum = 60 };
        masterDataManager.Instance.shopData.shopDefaultUserDataArray = new[] { offer };
        PopupShopDetail window = new GameObject("PopupShopDetail").AddComponent<PopupShopDetail>();
        window.UpdateData(new Dictionary<string, object> { { "ShopBothUserData", offer } });
        DataAgent.Instance.HaltPurchase = true;

        // The reservation's reply starts the store purchase by this name (OnTapPurchase).
        window.SendMessage("SetAccessPurchase");
        GameScene.Frames(5);
        Assert.True(DataAgent.Instance.HaltPurchase);
        ((ModalMessage)UIManager.GetTopModal()).NextButton("success");
        GameScene.Frames(3);

        Assert.False(DataAgent.Instance.HaltPurchase);
        Assert.Equal(0, offer.PurchseCount);
        Assert.Equal(0, UIManager.GetModalCount());
        Assert.Equal(50, masterDataManager.Instance.userDataInfo.StarPiece);
        EngineHost.Reset();
    }
}
