/*
 * Checks the analytics events read per channel through Events: a button's UI event, session and
 * lifetime timers, and first-time reports.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests : MiscTest
{
    [Fact]
    public void AnalyticsButtonSendsItsCategoryWithNestedStepsOnEveryTap()
    {
        LoadScene();
        var button = Find<AnalyticsButton>();
        Host.Tap(button);
        Host.Tap(button);
        // Each tap reports again, not only the first one.
        Assert.Equal(new[] { "menu{parents:open}", "menu{parents:open}" }, Events("UI"));
    }

    [Fact]
    public void SessionTimeIsReportedWhenInterruptedAndAddsUpOverLaunches()
    {
        LoadScene();
        // 100 s of play is reported on pause as the 1–3 minute bucket, and the running total is
        // stored in PlayerPrefs.
        Engine.Run(100f);
        Engine.SendApplicationPause(true);
        Engine.SendApplicationPause(false);
        Assert.Equal(new[] { "Session_length_(min):1-3" }, Events("BASE"));
        var total = PlayerPrefs.GetFloat("Common.TotalSessionTimer");
        Assert.InRange(total, 100f, 101f);

        // Resetting and restoring the stored total makes a relaunch. The new context reports that
        // lifetime at once.
        Engine.Reset();
        PlayerPrefs.SetFloat("Common.TotalSessionTimer", total);
        Host.CreateProjectContext();
        Assert.Equal(new[] { "Live_time_(min):1-3" }, Events("BASE"));
        Engine.Run(200f);
        Assert.InRange(Resolve<AppTimeCounterService>().TotalSessionTimer, 300f, 302f);
        // After 200 s more the total reaches about 300 s. Quitting reports the 3–10 minute session
        // and stores the new total.
        Application.Quit();
        Assert.Equal(new[] { "Live_time_(min):1-3", "Session_length_(min):3-10" }, Events("BASE"));
        Assert.InRange(PlayerPrefs.GetFloat("Common.TotalSessionTimer"), 300f, 302f);
    }

    [Fact]
    public void FirstTimeReportsAreSentOnceWhileCountersKeepCounting()
    {
        LoadScene();
        for (var ad = 0; ad < 2; ad++)
        {
            Host.Tap(Show<PopupFullVersion>(PopupId.FullVersion, PopupFullVersionType.WithAds).GetComponentInChildren<PopupFullVersionRewardButton>());
            RunUntil(() => Find<PopupFullVersion>() == null, 3f);
        }
        for (var shown = 0; shown < 2; shown++)
        {
            Host.Tap(Show<PopupFullVersion>(PopupId.FullVersion).CloseButton);
            Engine.Run(1f);
        }
        // From here purchases go through, so each buy tap completes.
        StandInBillingStore.ApprovePurchasesForTest();
        for (var bought = 0; bought < 2; bought++)
        {
            Host.Tap(Show<PopupFullVersion>(PopupId.FullVersion).GetComponentInChildren<Store.InAppPurchaseProductButton>());
            Engine.Run(1f);
        }
        // Each first-time event is sent once despite two of each action. The fifth popup shown,
        // the first bought from (2 ad + 2 plain + 1), lands in the 3–5 bucket.
        Assert.Equal(new[] { "Show_1st_FV_popup_(min):0-1", "Time_to_1st_fullscreen_ads_(min):0-1", "Time_to_buy_FV_(min){0-1:com.example.kidsdoctor.fullversion}", "Number_FV_popup_to_buy_(N):3-5" },
            Events("BASE"));
    }
}
