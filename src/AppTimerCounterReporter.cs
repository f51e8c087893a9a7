/*
 * Reports time-to-event analytics under the BASE category: session and total play time, time to
 * the first purchase, the first full-screen ad and the first full-version popup, plus rate and
 * push prompts. The time counter service supplies and formats the time values. Stored boolean
 * flags guard the one-time reports, so each one fires once for as long as its flag stays set, not
 * once per launch. Initialize wires the timer, purchase and ad events and Dispose removes them;
 * other code calls the public Report methods directly when popups are shown or rated.
 */
using System;
using System.Collections.Generic;
using Advertisment;
using Analytics;
using Store;
using Zenject;


public class AppTimerCounterReporter : IInitializable, IDisposable
{
    [Inject] protected readonly InAppDictionary _inAppDictionary;
    [Inject] protected readonly InAppController _inAppController;
    [Inject] protected readonly IContentService _contentService;
    [Inject] protected readonly AppTimeCounterService _timeCounterService;
    [Inject] protected readonly IAnalyticsService _analyticsService;
    [Inject] protected readonly AdvertismentController _advertismentController;

    /// <summary>
    /// Each flag starts false and is set before its event is logged, so a report fires only while
    /// its flag is still false.
    /// </summary>
    private readonly SerializedPrefsBool _inAppFirstInApp = new SerializedPrefsBool("Common.InApp.FirstInApp", false);
    private readonly SerializedPrefsBool _fullScreenAdFirstShowed = new SerializedPrefsBool("Common.FullScreenAd.FirstShowed", false);

    private readonly SerializedPrefsBool _fullVersionPopupFirstShowed =
        new SerializedPrefsBool("Common.FullVersionPopup.FirstShowed", false);

    private readonly SerializedPrefsInt _fullVersionPopupShowedCounter =
        new SerializedPrefsInt("Common.FullVersionPopup.ShowedCounter", 0);

    private readonly SerializedPrefsInt _rateShowedCounter =
        new SerializedPrefsInt("Common.Rate.ShowedCounter", 0);

    private readonly SerializedPrefsBool _uselessPlayer =
        new SerializedPrefsBool("Common.UselessPlayer", false);

    /// <summary>
    /// Virtual: an override that skips the base call loses the subscriptions and the total-time
    /// report.
    /// </summary>
    public virtual void Initialize()
    {
        _timeCounterService.OnSessionInterrupt += ReportSessionTimer;
        _inAppController.OnPurchaseSuccesses += ReportFirstInAppTime;
        _advertismentController.OnShowed += ReportFirstFullScreenAd;

        // Total time is reported only when it exceeds 1 in the service's units, so a start with no
        // accumulated time sends nothing.
        if (_timeCounterService.TotalSessionTimer > 1)
        {
            ReportTotalTimer(_timeCounterService.TotalSessionTimer);
        }
    }

    public virtual void Dispose()
    {
        _timeCounterService.OnSessionInterrupt -= ReportSessionTimer;
        _inAppController.OnPurchaseSuccesses -= ReportFirstInAppTime;
        _advertismentController.OnShowed -= ReportFirstFullScreenAd;
    }

    private void ReportTotalTimer(float totalTime)
    {
        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Live_time_(min)",
            _timeCounterService.GetTimeStringForAnalytics(totalTime)
        });
    }

    private void ReportSessionTimer(float sessionTime)
    {
        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Session_length_(min)",
            _timeCounterService.GetTimeStringForAnalytics(sessionTime)
        });
    }

    private void ReportFirstInAppTime(InAppProduct product)
    {
        // Only the first successful purchase is reported; later purchases return here.
        if (_inAppFirstInApp.Value) return;
        _inAppFirstInApp.Value = true;

        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Time_to_buy_FV_(min)",
            _timeCounterService.GetTimeStringForAnalytics(_timeCounterService.TotalSessionTimer),
            _inAppDictionary.GetObject(product).InAppId
        });

        // Buckets how many full-version popups were shown before the purchase: 0 or 1 gives "1", 2
        // gives "2", 4 gives "3-5", 7 gives "6-10", 25 gives "11-30" and 40 gives "31+".
        var popupCounter = _fullVersionPopupShowedCounter.Value;
        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Number_FV_popup_to_buy_(N)",
            popupCounter <= 1
                ? "1"
                : (popupCounter <= 2 ? "2" : (popupCounter <= 5 ? "3-5" : (popupCounter <= 10 ? "6-10" : (popupCounter <= 30 ? "11-30" : "31+"))))
        });
    }

    private void ReportFirstFullScreenAd(AdType adType)
    {
        // Banners do not count as the first full-screen ad, so a banner show leaves the flag
        // unset.
        if (_fullScreenAdFirstShowed.Value || adType == AdType.Banner_top || adType == AdType.Banner) return;
        _fullScreenAdFirstShowed.Value = true;

        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Time_to_1st_fullscreen_ads_(min)",
            _timeCounterService.GetTimeStringForAnalytics(_timeCounterService.TotalSessionTimer)
        });
    }

    public void ReportFullVersionPopupShowed()
    {
        // The counter grows on every call, even after the one-time first-popup report, and it
        // feeds the bucket used at purchase time.
        _fullVersionPopupShowedCounter.Value++;

        if (_fullVersionPopupFirstShowed.Value) return;

        _fullVersionPopupFirstShowed.Value = true;
        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Show_1st_FV_popup_(min)",
            _timeCounterService.GetTimeStringForAnalytics(_timeCounterService.TotalSessionTimer)
        });
    }

    public void ReportRatePopupShowed()
    {
        // Incremented before logging, so the first prompt reports a count of 1.
        _rateShowedCounter.Value++;

        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Time_to_show_vote_(min)",
            _timeCounterService.GetTimeStringForAnalytics(_timeCounterService.TotalSessionTimer),
            _rateShowedCounter.Value.ToString()
        });
    }

    public void ReportRatePopupRated(int rate)
    {
        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Time_to_tap_vote_(min)",
            _timeCounterService.GetTimeStringForAnalytics(_timeCounterService.TotalSessionTimer),
            rate.ToString()
        });
    }

    public void ReportRatePush(bool state)
    {
        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Time_to_show_Push_(min)",
            _timeCounterService.GetTimeStringForAnalytics(_timeCounterService.TotalSessionTimer),
            state ? "yes" : "no"
        });
    }

    public void ReportUselessPlayer()
    {
        if (_uselessPlayer.Value) return;
        _uselessPlayer.Value = true;

        _analyticsService.LogEvent("BASE", new List<string>()
        {
            "Useless player"
        });
    }
}
