/*
 * Covers buying the full version from the offer that opens when the in-app patient Sazhik is
 * tapped in cycle 1. A purchase is declined until StandInBillingStore.ApprovePurchasesForTest is
 * called. After approval, one step makes the content service paid, disables ads, relabels the buy
 * button and frees every patient. The second test checks the buy button's price before and after
 * the store connects, a per-day subscription label, and that restoring an owned product marks it
 * bought and saves the flag in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Store;
using UnityEngine;
using Xunit;

public class FullVersionTests : TabletTest
{
    [Fact]
    public void DeclinedPurchaseUnlocksNothingApprovedOneUnlocksAllAndDisablesAds()
    {
        OpenTablet(1);
        Host.Tap(Patient(CharacterID.Sazhik));
        Engine.Run(1f);
        // This first tap happens before approval, so the purchase is declined and Sazhik keeps the
        // in-app icon.
        var buy = Tap<InAppPurchaseProductButton>();
        Engine.Run(1f);
        var content = Resolve<IContentService>();
        Assert.False(content.IsPaidVersion || content.IsUnlockAll);
        Assert.True(Shown(Patient(CharacterID.Sazhik), "_iconInApp"));
        Assert.NotNull(Find<PopupFullVersion>());

        StandInBillingStore.ApprovePurchasesForTest();
        Host.Tap(buy);
        Engine.Step();
        Assert.True(content.IsPaidVersion);
        Assert.True(Resolve<AdvertismentController>().AdsDisabled);
        Assert.Equal("Bought", buy.GetComponent<TMPro.TextMeshPro>().text);
        // After purchase, every patient button shows only the free icon.
        Assert.All(Object.FindObjectsOfType<PopupTabletCharacterButton>(), b => Assert.True(Shown(b, "_iconFree") && !Shown(b, "_iconInApp") && !Shown(b, "_iconAds")));
        Assert.Contains(Log, l => l.Contains("Time_to_buy_FV"));
        AssertStarted(CharacterID.Sazhik);
    }

    [Fact]
    public void PricesFollowTheStoreListAndARestoredFullVersionShowsBought()
    {
        // The offer is taken from PopupManager's popup list before it opens. A three-month
        // subscribe button is then added under its full-version-only objects, so the popup shows
        // it when opened.
        var offer = ((List<PopupScreen>)Host.Get(Resolve<PopupManager>(), "_popups")).OfType<PopupFullVersion>().First();
        var perDay = Host.Set(Host.Button<InAppPurchaseSubscribeButton>("Subscribe", (Transform)Host.Get(offer, "_fullVersionOnlyObjects"), 1, -2, -0.1f), "_monthCount", 3);
        OpenTablet(1);
        Host.Tap(Patient(CharacterID.Sazhik));
        Engine.Run(1f);
        var buy = Object.FindObjectsOfType<InAppPurchaseProductButton>().First(b => b.name == "BuyButton").GetComponent<TMPro.TextMeshPro>();
        // Before the store connects, the buy button shows "1". After Connection and one step, it
        // shows ListedPrice formatted in the current culture.
        Assert.Equal("1", buy.text);
        Resolve<IInAppManager>().Connection();
        Engine.Step();
        Assert.Equal(StandInBillingStore.ListedPrice.ToString(CultureInfo.CurrentCulture), buy.text);
        Assert.Equal("Only $0.02 a day", ((tk2dTextMesh)Host.Get(Find<InAppPurchaseSubscribeButton>(), "_pricePerDayLabel")).text);

        var id = Resolve<InAppDictionary>().GetObject(InAppProduct.FullVersion).InAppId;
        // Marks the product as owned and restores purchases. The button must then read "Bought",
        // lose its collider, and the PlayerPrefs key "InApp.<id>.IsPurchased" must hold 1.
        StandInBillingStore.OwnForTest(id);
        Resolve<InAppController>().RestorePurchases();
        Engine.Step();
        Assert.Equal("Bought", buy.text);
        Assert.False(buy.GetComponent<Collider>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("InApp." + id + ".IsPurchased"));
        AssertStarted(CharacterID.Sazhik);
    }
}
