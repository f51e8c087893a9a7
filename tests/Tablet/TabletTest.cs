/*
 * Base for the tablet tests. It provides helpers that reach the current gameplay cycle and its
 * per-character disease configs, find a patient's button on the tablet popup, and read whether a
 * named child object is active. Other helpers mark patients healed, open the tablet from the main
 * menu, and assert that a chosen patient's collect-product game has started.
 */
using System.Collections.Generic;
using System.Linq;
using Common.CollectProduct;
using Common.Cycle;
using Store;
using UnityEngine;
using Xunit;

public abstract class TabletTest : GameTest
{
    protected static GameplayCycle Cycle => Resolve<GameplayCycleHolder>().CurrentCycle;

    protected static GameplayCycleConfig Config(CharacterID id) => Cycle.DiseaseConfigs.Find(c => c.Character == id);

    protected static PopupTabletCharacterButton Patient(CharacterID id) => Object.FindObjectsOfType<PopupTabletCharacterButton>().First(b => b.Character == id);

    /// <summary>
    /// The field must hold a Transform; the result is its GameObject's own active flag.
    /// </summary>
    protected static bool Shown(Component c, string field) => ((Transform)Host.Get(c, field)).gameObject.activeSelf;

    protected static T Tap<T>() where T : Component
    {
        var target = Find<T>();
        Host.Tap(target);
        return target;
    }

    /// <summary>
    /// Clearing JustHealed makes the patient count as already healed. One TabletTests case sets
    /// Healed alone to get the just-healed animation instead.
    /// </summary>
    protected static void Heal(params CharacterID[] ids)
    {
        foreach (var id in ids)
        {
            Config(id).Healed = true;
            Config(id).JustHealed = false;
        }
    }

    /// <summary>
    /// Heal runs after RegenerateNewCycle, so it edits the configs of the new current cycle. After
    /// loading, the menu's Play button opens the tablet and two seconds let it appear.
    /// </summary>
    protected static void OpenTablet(int cycle = 0, params CharacterID[] healed)
    {
        Resolve<GameData>().CycleNumber = cycle;
        Resolve<GameplayCycleHolder>().RegenerateNewCycle();
        Heal(healed);
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Host.Tap(Object.FindObjectsOfType<PopupShowButton>().First(b => b.name == "PlayButton"));
        Engine.Run(2f);
    }

    protected static void AssertStarted(CharacterID id)
    {
        // Waits until no popup is open before checking the character and the game state.
        RunUntil(() => !Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.Equal(id, Cycle.CurrentCharacter);
        Assert.Equal(GameState.InProgress, Find<CollectProductController>().GameState);
    }
}
