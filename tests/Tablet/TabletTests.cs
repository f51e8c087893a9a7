/*
 * Checks what tapping a patient on the tablet popup does in each state. A free patient starts the
 * collect-product game. An in-app patient opens the full-version offer, and closing it unpaid
 * marks the patient as declining healing. Outside the main menu, a patient tap loads the Runner
 * level in Demo mode, or in Rewind mode once the cycle has no patients left. Rooms are registered
 * as bare scenes that hold only a camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TabletTests : TabletTest
{
    [Fact]
    public void FreePatientStartsTheIngredientsGame()
    {
        OpenTablet();
        Assert.True(Shown(Patient(CharacterID.Shurup), "_iconFree"));
        Assert.True(Shown(Patient(CharacterID.Gonya), "_iconAds"));
        Host.Tap(Patient(CharacterID.Shurup));
        AssertStarted(CharacterID.Shurup);
        Assert.Null(Find<PopupTablet>());
    }

    [Fact]
    public void InAppPatientWhosePurchaseIsDeclinedStaysLockedAndShowsDeclined()
    {
        OpenTablet(1);
        var sazhik = Patient(CharacterID.Sazhik);
        Host.Tap(sazhik);
        Engine.Run(1f);
        Assert.Contains("Sound: v_d_buyFullVersion2", Log);
        var offer = Find<PopupFullVersion>();
        Assert.True(Shown(offer, "_fullVersionOnlyObjects"));
        Assert.False(Shown(offer, "_withAdsVersionObjects"));
        // Without approved purchases the buy tap is declined, so the offer stays open.
        Tap<Store.InAppPurchaseProductButton>();
        Engine.Run(1f);
        Assert.NotNull(Find<PopupFullVersion>());
        Host.Tap(offer.CloseButton);
        Engine.Run(3f);
        Assert.Null(Find<PopupFullVersion>());
        // After closing, the patient is marked DeclineHealing and shows white noise over a hidden
        // character, while the game stays unpaid and in the menu. Tapping the patient again
        // reopens the offer.
        Assert.True(Config(CharacterID.Sazhik).DeclineHealing);
        Assert.True(Shown(sazhik, "_whiteNoise") && Shown(sazhik, "_iconInApp"));
        Assert.False(Shown(sazhik, "_char"));
        Assert.Contains("Sound: tablet_charCancel", Log);
        Assert.False(Resolve<IContentService>().IsPaidVersion);
        Assert.Equal(LevelId.MainMenu.ToString(), SceneManager.GetActiveScene().name);
        Host.Tap(sazhik);
        Engine.Run(1f);
        Assert.NotNull(Find<PopupFullVersion>());
    }

    private void OpenTabletInRoom()
    {
        // A room scene with only a scene context and camera is enough to open the tablet there. In
        // a room, the tablet shows the exit-cycle button instead of a close button.
        Engine.RegisterScene(LevelId.ShurupRoom.ToString(), () => Host.Set(Host.SceneContext(), "_mainCamera", Host.Camera()));
        Load(LevelId.ShurupRoom);
        Engine.Step();
        Resolve<PopupManager>().ShowPopup(PopupId.Tablet);
        Engine.Run(1f);
        var tablet = Find<PopupTablet>();
        Assert.True(Shown(tablet, "_exitCycleButton"));
        Assert.False(Shown(tablet, "_popupCloseButton"));
    }

    [Fact]
    public void OutsideTheMenuAPatientLoadsTheDemoRunner()
    {
        // Gonya is healed, so tapping it opens no offer. Tapping Shurup then loads the Runner in
        // Demo mode.
        Heal(CharacterID.Gonya);
        OpenTabletInRoom();
        Host.Tap(Patient(CharacterID.Gonya));
        Engine.Run(1f);
        Assert.Null(Find<PopupFullVersion>());
        Host.Tap(Patient(CharacterID.Shurup));
        RunUntil(() => SceneManager.GetActiveScene().name == LevelId.Runner.ToString());
        Assert.Equal(GoToPatientRunnerType.Demo, Resolve<GameData>().RunnerType);
    }

    [Fact]
    public void DecliningTheLastPatientFinishesTheCycle()
    {
        // Cycle 1 with Shurup and Noodik already healed, so declining Sazhik leaves no patient and
        // the Rewind runner loads.
        OpenTablet(1, CharacterID.Shurup, CharacterID.Noodik);
        Host.Tap(Patient(CharacterID.Sazhik));
        Engine.Run(1f);
        Host.Tap(Find<PopupFullVersion>().CloseButton);
        RunUntil(() => SceneManager.GetActiveScene().name == LevelId.Runner.ToString());
        Assert.Contains("Sound: tablet_charCancel", Log);
        Assert.Equal(GoToPatientRunnerType.Rewind, Resolve<GameData>().RunnerType);
    }

    [Fact]
    public void JustHealedPatientAnimatesAndAFinishedCycleLoadsTheRewindRunner()
    {
        Heal(CharacterID.Gonya);
        // Shurup gets only Healed, leaving JustHealed untouched, so the tablet plays its
        // completion animation. Input is disabled during the animation, the background shrinks to
        // zero, and input is re-enabled once the Rewind runner has loaded.
        Config(CharacterID.Shurup).Healed = true;
        OpenTabletInRoom();
        Assert.Contains("Sound: v_disease_end2 [Gui.PopupTablet.Audio]", Log);
        Assert.False(tk2dUIManager.Instance.InputEnabled);
        var shurup = Patient(CharacterID.Shurup);
        Assert.True(Shown(shurup, "_iconComplete"));
        Engine.Run(2f);
        Assert.Contains("Sound: tap_good", Log);
        Assert.Equal(Vector3.zero, ((Transform)Host.Get(shurup, "_bg")).localScale);
        RunUntil(() => SceneManager.GetActiveScene().name == LevelId.Runner.ToString());
        Assert.Equal(GoToPatientRunnerType.Rewind, Resolve<GameData>().RunnerType);
        Assert.True(tk2dUIManager.Instance.InputEnabled);
    }
}
