using Advertisment;
using Common.Cycle;
using PushNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
    /// <summary>
    /// True only when the active scene is MainMenu and a MainMenuController exists.
    /// </summary>
    private static bool InMainMenu => SceneManager.GetActiveScene().name == "MainMenu" && Find<MainMenuController>() != null;

    [Fact]
    public void FirstStartAsksConsentAndTheAnswerLeadsToTheMainMenuBehindTheLoadScreen()
    {
        var levelChanger = Resolve<LevelChanger>();
        var loadScreenShown = 0;
        // Counts load screen shows so the test can check it appears once, and only after consent
        // is given.
        levelChanger.OnLoadScreenShow += () => loadScreenShown++;
        Load(LevelId.Logo);
        Engine.Step();
        Assert.Contains(Log, l => l.StartsWith("BillingStore: connect"));
        Assert.NotNull(StandInSystemDialogService.Current);

        // While the consent dialog waits, the game stays on Logo; pressing button 0 stores
        // consent, then no load screen shows in the next 1.5 seconds and exactly one does before
        // the menu.
        Engine.Run(5f);
        Assert.Equal(LevelId.Logo, levelChanger.CurrentLevel);
        StandInSystemDialogService.PressButton(0);
        Assert.True(Resolve<IAskForConsent>().ConsentExists);
        Engine.Run(1.5f);
        Assert.Equal(0, loadScreenShown);
        RunUntil(() => InMainMenu, 3f);
        Assert.Equal(1, loadScreenShown);
        Assert.Equal(LevelId.MainMenu, levelChanger.CurrentLevel);
    }

    [Fact]
    public void StoredConsentGoesToTheMainMenuWithoutAsking()
    {
        // Consent is asked and answered with button 1 before loading, so the logo shows no dialog,
        // stays up for 1.9 seconds and reaches the menu within 2 more.
        Resolve<IAskForConsent>().Ask();
        StandInSystemDialogService.PressButton(1);
        Load(LevelId.Logo);
        Engine.Step();
        Assert.Null(StandInSystemDialogService.Current);
        Engine.Run(1.9f);
        Assert.Equal(LevelId.Logo, Resolve<LevelChanger>().CurrentLevel);
        RunUntil(() => InMainMenu, 2f);
    }

    [Fact]
    public void LoadScreenShowsAnotherCharacterEachLoadAndTheBackKeyWaitsForIt()
    {
        var levelChanger = Resolve<LevelChanger>();
        var character = ((GameObject)Host.Get(levelChanger, "_loadScreen")).GetComponentInChildren<LoadScreen>(true);
        var sprite = (tk2dSprite)Host.Get(character, "_charSprite");
        // Over two loads, each start picks a different character sprite than the one shown before
        // it, and Escape during a load opens no dialog.
        for (var load = 0; load < 2; load++)
        {
            var shown = sprite.CurrentSprite.name;
            levelChanger.StartLoadLevel(LevelId.MainMenu);
            Engine.Step();
            Assert.NotEqual(shown, sprite.CurrentSprite.name);
            Input.SetKeyUp(KeyCode.Escape);
            Engine.Step();
            Assert.Null(StandInSystemDialogService.Current);
            RunUntil(() => InMainMenu, 2f);
            Engine.Run(1f);
        }

        // Once the menu has settled, Escape does open the system dialog.
        Input.SetKeyUp(KeyCode.Escape);
        Engine.Step();
        Assert.NotNull(StandInSystemDialogService.Current);
    }
}

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Marks every disease config in the current cycle as healed.
    /// </summary>
    private static void FinishCurrentCycle() =>
        Resolve<GameplayCycleHolder>().CurrentCycle.DiseaseConfigs.ForEach(c => c.Healed = true);

    private static void CloseTopPopup(PopupScreen popup)
    {
        Host.Tap(popup.CloseButton);
        Engine.Run(1f);
    }

    [Fact]
    public void FinishedCycleIsCountedThenTheUnlockPopupThenTheTablet()
    {
        Resolve<IPushRequestChecker>().CheckPushRequest();
        FinishCurrentCycle();
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        // A finished cycle 0 becomes cycle 1 on load, and the new cycle is not complete. The
        // unlock popup shows first with its instrument parent active, and the tablet appears only
        // after it is closed.
        Assert.Equal(1, Resolve<GameData>().CycleNumber);
        Assert.False(Resolve<GameplayCycleHolder>().CurrentCycle.CycleComplete);
        var unlock = Find<PopupUnlock>();
        Assert.True(((Transform)Host.Get(unlock, "_unlockInstrumentParent")).gameObject.activeSelf);
        Assert.Null(Find<PopupTablet>());
        Assert.Contains("AdNetwork: show Banner", Log);

        CloseTopPopup(unlock);
        Assert.Null(Find<PopupUnlock>());
        Assert.NotNull(Find<PopupTablet>());
    }

    [Fact]
    public void LaterCyclesShowPushOrRateFirstWhenAskedThenTheTablet()
    {
        var gameData = Resolve<GameData>();
        // Starting from cycle 3, the finished cycle becomes 4, and the push request popup comes
        // before the tablet.
        gameData.CycleNumber = 3;
        FinishCurrentCycle();
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Assert.Equal(4, gameData.CycleNumber);
        Assert.Null(Find<PopupUnlock>());
        CloseTopPopup(Find<PopupPushRequest>());
        Assert.NotNull(Find<PopupTablet>());

        // The next finished cycle goes straight to the tablet, and the one after shows the rate
        // popup instead.
        FinishCurrentCycle();
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Assert.NotNull(Find<PopupTablet>());

        FinishCurrentCycle();
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Assert.Null(Find<PopupTablet>());
        Assert.NotNull(Find<PopupRate>());
    }
}
