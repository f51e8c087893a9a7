/*
 * Checks three behaviours in the Misc scene: cheat buttons that skip a cycle or finish the
 * ingredients game, the clearing of declined patients across scene loads, and a localized label
 * that rewrites its text when the language changes. Each test builds its state with the MiscTest
 * helpers and advances Engine by fixed simulated seconds before asserting.
 */
using System.Linq;
using Common.Cycle;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class CheatTests : MiscTest
{
    [Fact]
    public void CheatPanelHidesItselfItsCheatsCompleteTheCycleAndEndTheRunningGame()
    {
        var game = StartCollect();
        // The panel is assembled under Host.Prefabs and then instantiated through the active
        // scene's Zenject container, so its injected members are filled; the assertion after it
        // expects that instance to come out inactive.
        var panel = Host.Obj("Cheats", Host.Prefabs, 0, 0, 5).AddComponent<CheatButton>();
        Host.Button<CheatCompleteCycleButton>("CompleteCycle", panel.transform, -4);
        Host.Button<CheatFastCompleteButton>("FastComplete", panel.transform, 4);
        var cheats = Resolve<SceneContextRegistry>().GetContainerForScene(SceneManager.GetActiveScene()).InstantiatePrefab(panel, Camera.main.transform);
        Assert.False(cheats.activeSelf);
        cheats.SetActive(true);
        Engine.Run(1f);

        var holder = Resolve<GameplayCycleHolder>();
        var cycle = holder.CurrentCycle;
        // A single tap is expected to move GameData.CycleNumber to 1 and to make the holder build
        // a new cycle object, not update the old one, which is why the reference captured above is
        // compared with NotSame.
        Host.Tap(cheats.GetComponentInChildren<CheatCompleteCycleButton>());
        Assert.Equal(1, Resolve<GameData>().CycleNumber);
        Assert.NotSame(cycle, holder.CurrentCycle);
        Assert.Equal(1, holder.CurrentCycle.CycleNumber);

        // Ninety simulated seconds pass first and the game must still be in progress, so the
        // Finishing state asserted after the tap comes from the button and not from the clock.
        Engine.Run(90f);
        Assert.Equal(GameState.InProgress, game.GameState);
        Host.Tap(cheats.GetComponentInChildren<CheatFastCompleteButton>());
        Assert.Equal(GameState.Finishing, game.GameState);
        // Events flattens the parameters of every GAME event, so the finish report must match this
        // exact key:value text.
        Assert.Contains("Time_to_finish_L_2:1-3", Events("GAME"));
        RunUntil(() => Find<PopupWin>() != null, 3f);
    }

    [Fact]
    public void DeclinedPatientsAreClearedOnLaterLoadsUnlessOnlyDeclinedInAppOnesAreLeft()
    {
        // Cycle 2 is set before regenerating because the assertion below expects its four configs
        // in the order Free, Ads, Ads, InApp; configs[1] is therefore the first Ads patient.
        Resolve<GameData>().CycleNumber = 2;
        Resolve<GameplayCycleHolder>().RegenerateNewCycle();
        var configs = Resolve<GameplayCycleHolder>().CurrentCycle.DiseaseConfigs;
        Assert.Equal(new[] { ContentType.Free, ContentType.Ads, ContentType.Ads, ContentType.InApp }, configs.Select(c => c.ContentType));
        configs[1].DeclineHealing = configs[1].DeclineHealingStateShowed = true;
        // The first load keeps the Ads decline, and only the second clears both flags, so the
        // declines survive exactly one later load.
        LoadScene();
        Assert.True(configs[1].DeclineHealing);
        LoadScene();
        Assert.False(configs[1].DeclineHealing || configs[1].DeclineHealingStateShowed);

        // Healing the first three leaves the InApp decline as the only one, and a load then keeps
        // it; marking configs[2] unhealed again lets the next load clear it.
        configs.Take(3).ToList().ForEach(c => c.Healed = true);
        configs[3].DeclineHealing = true;
        LoadScene();
        Assert.True(configs[3].DeclineHealing);
        configs[2].Healed = false;
        LoadScene();
        Assert.False(configs[3].DeclineHealing);
    }

    [Fact]
    public void LabelShowsItsKeysTextAndRefreshesOnALanguageChange()
    {
        LoadScene();
        var label = Find<TMPro.TextMeshPro>();
        Assert.Equal("Attention", label.text);
        // Emptying the text first proves that the language change itself writes "Attention" back.
        label.text = "";
        LanguageManager.Instance.ChangeLanguage("en");
        Assert.Equal("Attention", label.text);
    }
}
