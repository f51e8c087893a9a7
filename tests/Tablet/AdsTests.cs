/*
 * Exercises the advertising path from the tablet: tapping Gonya opens the full-version offer in
 * its ads variant, which has a reward button. The first test checks that a rewarded show mutes
 * AudioListener until StandInAdNetwork.ShowSeconds have passed and then starts Gonya's game. The
 * second checks that ads initialize only after the network becomes reachable. The third checks
 * that the advertising controller refuses normal shows when ads are disabled. Engine time is
 * advanced by the network's ShowSeconds and RetrySeconds.
 */
using Advertisment;
using UnityEngine;
using Xunit;

public class AdsTests : TabletTest
{
    private PopupFullVersionRewardButton OpenAdsOffer()
    {
        OpenTablet();
        Host.Tap(Patient(CharacterID.Gonya));
        Engine.Run(1f);
        Assert.Contains("Sound: v_d_buyFullVersion1", Log);
        // With the full-version-only objects hidden, the offer is in its ads variant.
        Assert.False(Shown(Find<PopupFullVersion>(), "_fullVersionOnlyObjects"));
        return Find<PopupFullVersionRewardButton>();
    }

    [Fact]
    public void RewardedAdSelectsTheAdsPatientWithGameSoundOffWhileItShows()
    {
        var watch = OpenAdsOffer();
        Assert.Contains("AdNetwork: show Banner", Log);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(Shown(watch, "_adsEnabledGraphics"));
        Assert.DoesNotContain(Log, l => l.Contains("Time_to_1st_fullscreen_ads"));
        Host.Tap(watch);
        // A single step is enough for the show to begin: volume goes to 0, the ads graphics hide,
        // and the first-fullscreen timing event is logged.
        Engine.Step();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Shown(watch, "_adsEnabledGraphics"));
        Assert.Contains(Log, l => l.Contains("Time_to_1st_fullscreen_ads"));
        Engine.Run(StandInAdNetwork.ShowSeconds);
        Assert.Equal(1f, AudioListener.volume);
        AssertStarted(CharacterID.Gonya);
    }

    [Fact]
    public void AdsStartOnlyOnceOnlineRetryingEveryFiveSeconds()
    {
        // Resets the engine and rebuilds the project context while offline, so the advertising
        // controller starts without a connection. Log is cleared so lines from before the reset
        // cannot satisfy later asserts.
        Engine.Reset();
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.CreateProjectContext();
        Host.RegisterScenes();
        Log.Clear();
        var watch = OpenAdsOffer();
        Assert.False(Resolve<AdvertismentController>().IsInitialized);
        Assert.False(Shown(watch, "_adsEnabledGraphics"));
        Host.Tap(watch);
        // A tap while ads are uninitialized opens a system dialog that mentions watching a video.
        Assert.Contains("watch a video", StandInSystemDialogService.Current.Message);
        // One retry period offline leaves the controller uninitialized. The next period after
        // reachability returns initializes it and shows the banner.
        Engine.Run(StandInAdNetwork.RetrySeconds);
        Assert.False(Resolve<AdvertismentController>().IsInitialized);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.Run(StandInAdNetwork.RetrySeconds);
        Assert.Contains("AdNetwork: show Banner", Log);
        Assert.True(Shown(watch, "_adsEnabledGraphics"));
    }

    [Fact]
    public void DisabledAdsRefuseShowsAndAnotherTagsRewardLeavesTheOfferOpen()
    {
        OpenAdsOffer();
        var ads = Resolve<AdvertismentController>();
        ads.AdsDisabled = true;
        // With AdsDisabled set, Show and ShowBanner return false, but ShowForced still shows.
        Assert.False(ads.Show(AdType.Rewarded, PopupFullVersion.REWARD_TAG));
        Assert.False(ads.ShowBanner(AdType.Banner_top));
        Assert.True(ads.ShowForced(AdType.Rewarded, "Other"));
        Engine.Run(StandInAdNetwork.ShowSeconds + 1f);
        Assert.Contains("[DEBUG_ADS] On reward: Other", Log);
        // A reward under a tag other than REWARD_TAG leaves the offer open and does not make Gonya
        // the current character.
        Assert.NotNull(Find<PopupFullVersion>());
        Assert.NotEqual(CharacterID.Gonya, Cycle.CurrentCharacter);
    }
}
