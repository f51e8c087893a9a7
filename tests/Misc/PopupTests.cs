/*
 * Exercises popups in the Misc scene and the main menu: the Settings show and hide animation, the
 * rate popup's store and feedback branches depending on internet reachability, the push request,
 * the win and unlock popups with their close actions or level loads, and the feedback buttons.
 * Tests toggle Application.internetReachability between taps, answer system dialogs through
 * StandInSystemDialogService, and check the log, reported events and the popups still present.
 * Popups are opened with Show, which waits one second for them to appear.
 */
using System.Collections.Generic;
using System.Linq;
using Feedback;
using UnityEngine;
using Xunit;

public class PopupTests : MiscTest
{
    private static void Smile(PopupRate rate, int rating)
    {
        // Ratings are 1-based, so rating 5 taps _smiles[4]; the one-second run lets the popup
        // react.
        Host.Tap(((List<PopupRateSmile>)Host.Get(rate, "_smiles"))[rating - 1]);
        Engine.Run(1f);
    }

    [Fact]
    public void SettingsShowsBackgroundThenButtonsThenTextsAndHidesInReverse()
    {
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Host.Tap(Named<PopupShowButton>("SettingsButton"));
        var settings = Find<PopupSettings>();
        var button = ((List<Transform>)Host.Get(settings, "_buttons"))[0];
        var text = ((List<TMPro.TextMeshPro>)Host.Get(settings, "_texts"))[0];
        // The timeline is 0.2 s with the buttons still at zero scale, 0.45 s with the buttons past
        // half size while the texts are still transparent, and 0.95 s with everything fully shown,
        // so the background comes first, then the buttons, then the texts.
        Engine.Run(0.2f);
        Assert.Equal(Vector3.zero, button.localScale);
        Engine.Run(0.25f);
        Assert.True(button.localScale.x > 0.5f && text.color.a == 0);
        Engine.Run(0.5f);
        Assert.Equal(Vector3.one, button.localScale);
        Assert.Equal(1, text.color.a);

        Host.Tap(settings.CloseButton);
        // Closing runs in reverse: at 0.3 s the texts have faded while the buttons are still over
        // half size.
        Engine.Run(0.3f);
        Assert.True(text.color.a == 0 && button.localScale.x > 0.5f);
        Engine.Run(1f);
        Assert.Null(Find<PopupSettings>());
    }

    [Fact]
    public void RatingFourOrFiveOpensTheStorePageOnceOnlineAndStopsAsking()
    {
        LoadScene();
        var rate = Show<PopupRate>(PopupId.Rate);
        // Offline, a top rating only shows the "No internet" dialog; after it is dismissed the
        // popup stays open and no URL has been opened.
        Application.internetReachability = NetworkReachability.NotReachable;
        Smile(rate, 5);
        Assert.StartsWith("No internet", Dialog);
        StandInSystemDialogService.PressButton(0);
        Assert.NotNull(Find<PopupRate>());
        Assert.DoesNotContain(Log, l => l.StartsWith("Application.OpenURL"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Online, a 4 already opens the store page and closes the popup, so 4 and 5 behave alike.
        Smile(rate, 4);
        Assert.Contains("Application.OpenURL: " + ServicesIds.VotingURL, Log);
        Assert.Null(Find<PopupRate>());
        Assert.Null(Dialog);
        // Both taps are reported, the offline 5 and the online 4, each carrying its rating.
        Assert.Equal(new[] { "Time_to_tap_vote_(min){0-1:5}", "Time_to_tap_vote_(min){0-1:4}" }, Events("BASE").Where(e => e.Contains("tap")));
        // The checker must answer false twice in a row, so after a store visit the game stops
        // asking.
        Assert.False(Resolve<IFeedbackRequestChecker>().CheckFeedbackRequest() || Resolve<IFeedbackRequestChecker>().CheckFeedbackRequest());
    }

    [Fact]
    public void LowRatingAsksForFeedbackMailAndClosingWithoutItAsksFirst()
    {
        LoadScene();
        var rate = Show<PopupRate>(PopupId.Rate);
        // A 3 replaces the first page with the second, whose first child holds the send-mail
        // button used below.
        Smile(rate, 3);
        Assert.False(((List<Transform>)Host.Get(rate, "_page1"))[0].gameObject.activeSelf);
        var send = ((List<Transform>)Host.Get(rate, "_page2"))[0];
        Assert.True(send.gameObject.activeSelf);

        // Closing without sending asks for confirmation; "No" keeps the popup, and Escape raises
        // the same dialog again.
        Host.Tap(rate.CloseButton);
        Engine.Run(1f);
        Assert.Equal("Are you sure you do not want to rate the game?", Dialog);
        StandInSystemDialogService.PressButton("No");
        Engine.Run(1f);
        Assert.NotNull(Find<PopupRate>());
        Escape();
        StandInSystemDialogService.PressButton("No");

        Application.internetReachability = NetworkReachability.NotReachable;
        var mail = send.GetComponentInChildren<tk2dUIItem>();
        // The first mail tap is offline and gets only the "No internet" dialog, answered with its
        // first button.
        Host.Tap(mail);
        StandInSystemDialogService.PressButton(0);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        rate.GetComponentInChildren<TextMeshProInput>().Text = "More cats";
        Host.Tap(mail);
        Engine.Run(1f);
        // The typed text is URL-encoded into the mail body ("More cats" becomes More%20cats), and
        // Single requires exactly one mail to have been opened.
        Assert.Single(Log, l => l.StartsWith("Application.OpenURL: mailto:support@mail.example?subject=How%20can%20we%20make%20the%20game%20better%3F&body=More%20cats"));
        Assert.Null(Find<PopupRate>());
        Assert.Null(Dialog);
        // After the feedback is sent the voting flag is off.
        Assert.False(Resolve<RateController>().IsVotingAvailibale.Value);

        var closed = 0;
        // The popup is shown again with a close action; answering "Yes" to the confirmation closes
        // it and runs the action exactly once.
        Host.Tap(Show<PopupRate>(PopupId.Rate, new System.Action(() => closed++)).CloseButton);
        StandInSystemDialogService.PressButton("Yes");
        Engine.Run(1f);
        Assert.Null(Find<PopupRate>());
        Assert.Equal(1, closed);
        // Splitting at ':' and trimming '}' leaves the show counter, which must read 1 and then 2
        // for the two shows.
        Assert.Equal(new[] { "1", "2" }, Events("BASE").Where(e => e.Contains("show_vote")).Select(e => e.Split(':')[1].TrimEnd('}')));
    }

    [Fact]
    public void PushYesRegistersAndEveryAnswerIsReported()
    {
        LoadScene();
        Host.Tap(Show<PopupPushRequest>(PopupId.Push).GetComponentInChildren<PopupPushRequestYesButton>());
        Engine.Run(1f);
        // The Yes button registers push with ServicesIds.OneSignalKey and closes the popup.
        Assert.Equal(ServicesIds.OneSignalKey, StandInPushService.RegisteredAppId);
        Assert.Null(Find<PopupPushRequest>());
        Host.Tap(Show<PopupPushRequest>(PopupId.Push).CloseButton);
        Engine.Run(1f);
        Assert.Null(Find<PopupPushRequest>());
        // Both answers are reported in order, the Yes first and the close as "no".
        Assert.Equal(new[] { "Time_to_show_Push_(min){0-1:yes}", "Time_to_show_Push_(min){0-1:no}" }, Events("BASE"));
    }

    [Fact]
    public void WinAndUnlockLoadTheGivenLevelOrRunTheCloseAction()
    {
        LoadScene();
        // An Action passed as a popup argument becomes the close action; here it opens the tablet.
        var toTablet = new System.Action(() => Popups.ShowPopup(PopupId.Tablet));
        var win = Show<PopupWin>(PopupId.Win, toTablet);
        Assert.Contains("Sound: miumiumiu", Log);
        Host.Tap(win.CloseButton);
        Engine.Run(1f);
        Assert.Null(Find<PopupWin>());
        Assert.NotNull(Find<PopupTablet>());

        LoadScene();
        // With the cycle set to 2, the instrument unlock shows a single tool pack for cycle 2 and
        // its voice line v_tools_2.
        Resolve<GameData>().CycleNumber = 2;
        var unlock = Show<PopupUnlock>(PopupId.NewItem, PopupUnlockType.Instrument);
        Assert.Equal(new[] { 2 }, unlock.GetComponentsInChildren<PopupUnlockToolPack>().Select(p => p.UnlockCycle));
        Engine.Run(2f);
        Assert.Contains("Sound: v_tools_2", Log);
        Host.Tap(unlock.CloseButton);
        Engine.Run(1f);
        Assert.Null(Find<PopupUnlock>());

        unlock = Show<PopupUnlock>(PopupId.NewItem, PopupUnlockType.Product, ProductID.Kiwi, toTablet);
        Assert.Equal(ProductID.Kiwi, unlock.GetComponentInChildren<ProductRequest>().ProductId);
        Assert.Empty(unlock.GetComponentsInChildren<PopupUnlockToolPack>());
        Engine.Run(2f);
        // Substring(7) strips "Sound: "; lines with a '[' tag are skipped, and every line that
        // begins with v_get is collapsed to "v_get", so both unlocks play a get line before their
        // own.
        Assert.Equal(new[] { "v_get", "v_tools_2", "v_get", "v_i_Kiwi" }, Log.Where(l => l.StartsWith("Sound: v_") && !l.Contains("[")).Select(l => l.Substring(7).StartsWith("v_get") ? "v_get" : l.Substring(7)));
        Host.Tap(unlock.CloseButton);
        Engine.Run(1f);
        Assert.NotNull(Find<PopupTablet>());

        LoadScene();
        var levelChanger = Resolve<LevelChanger>();
        var loads = 0;
        levelChanger.OnLoadScreenShow += () => loads++;
        // When a LevelId is passed instead of an action, closing the win popup loads that level
        // through LevelChanger, which must show its load screen exactly once.
        Host.Tap(Show<PopupWin>(PopupId.Win, LevelId.MainMenu).CloseButton);
        RunUntil(() => Find<MainMenuController>() != null, 2f);
        Assert.Equal(1, loads);
    }

    [Fact]
    public void FeedbackButtonsMailOnlineAndOfflineTellThePlayerOrShowTheirPopup()
    {
        LoadScene();
        var mail = Show<PopupSettings>(PopupId.Settings).GetComponentInChildren<BaseFeedbackButon>();
        Application.internetReachability = NetworkReachability.NotReachable;
        // The Settings popup's feedback button, tapped offline, shows only the "No internet"
        // dialog.
        Host.Tap(mail);
        Assert.StartsWith("No internet", Dialog);
        StandInSystemDialogService.PressButton(0);
        Escape();
        var custom = Find<CustomPopupFeedbackButton>();
        // Offline, the custom feedback button opens the LostInternet popup set in Build and shows
        // no dialog.
        Host.Tap(custom);
        Assert.Null(Dialog);
        Assert.Equal(PopupId.LostInternet, Find<PopupScreen>().Id);
        Escape();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Host.Tap(custom);
        // Online, the same button opens a single feedback mail with an empty body.
        Assert.Single(Log, l => l.StartsWith("Application.OpenURL: mailto:support@mail.example?subject=Feedback%20about%20the%20game&body="));

        Assert.Equal(0, StandInReviewPrompt.RequestCount);
        // No review request is made on the earlier loads; one made on IPhonePlayer makes exactly
        // one.
        Application.platform = RuntimePlatform.IPhonePlayer;
        LoadScene();
        Assert.Equal(1, StandInReviewPrompt.RequestCount);
    }
}
