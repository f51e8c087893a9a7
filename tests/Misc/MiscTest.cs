/*
 * Registers a small "Misc" scene that is built in code and gives its subclasses helpers to load
 * it, start the ingredients game from the main menu, show a popup by id, find objects by name,
 * press Escape, read the current system dialog message and read reported analytics events as flat
 * strings. The constructor registers Build, so the scene is rebuilt from scratch on every load.
 * Every helper that changes UI also runs Engine for a fixed number of simulated seconds, which
 * gives popups and animations time to settle before the caller asserts.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using UnityEngine;

/// <summary>A small scene: back and close-app buttons, an analytics button, a feedback button, a review prompt, a label.</summary>
public abstract class MiscTest : GameTest
{
    protected const string Scene = "Misc";

    protected MiscTest() => Engine.RegisterScene(Scene, Build);

    private static void Build()
    {
        // Host.Set writes private fields by name, so these strings must match the component's
        // field names exactly; the back button opens the Settings popup.
        var back = Host.Set(Host.Button<PopupShowButton>("BackButton", null, -6, 3), "_popupId", PopupId.Settings);
        var closeApp = Host.Button<CloseAppButton>("CloseAppButton", null, 6, 3);
        var keys = Host.Obj("BackButtonInstaller").AddComponent<BackButtonInstaller>();
        // The installer takes the tk2dUIItem components of both buttons; Escape further down goes
        // through this installer.
        Host.Set(Host.Set(keys, "_backButton", back.GetComponent<tk2dUIItem>()), "_closeAppButton", closeApp.GetComponent<tk2dUIItem>());
        Host.Set(Host.SceneContext(keys), "_mainCamera", Host.Camera());
        var analytics = Host.Button<AnalyticsButton>("AnalyticsButton", null, -3, -3);
        // The analytics button is given its UI item, the "UI" category and a three-step path.
        Host.Set(Host.Set(Host.Set(analytics, "uiItem", analytics.GetComponent<tk2dUIItem>()), "category", "UI"), "steps", new List<string> { "menu", "parents", "open" });
        Host.Set(Host.Button<CustomPopupFeedbackButton>("FeedbackButton", null, 3, -3), "_customLostInternetPopupId", PopupId.LostInternet);
        Host.Obj("Review").AddComponent<RateBoxTest>();
        // The title label is keyed to an attention string; CheatTests expects it to render as
        // "Attention".
        Host.Set(Host.Add<TMPro.TextMeshPro>("Title").gameObject.AddComponent<LocalizationLabel>(), "_key", "Common.Allert.Attention");
    }

    protected static void LoadScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(Scene);
        // Half a second lets the new scene run its first frames before the test looks at it.
        Engine.Run(0.5f);
    }

    /// <summary>The main menu's ingredients game, started by the free patient on the tablet.</summary>
    protected static Common.CollectProduct.CollectProductController StartCollect()
    {
        // StartCollect waits 1 s for the menu, taps PlayButton, waits 2 s for the tablet and then
        // taps the tablet button of the current cycle's Free patient; First throws if no button
        // shows that character.
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Host.Tap(Named<PopupShowButton>("PlayButton"));
        Engine.Run(2f);
        var free = Resolve<Common.Cycle.GameplayCycleHolder>().CurrentCycle.DiseaseConfigs.Find(c => c.ContentType == ContentType.Free).Character;
        Host.Tap(Object.FindObjectsOfType<PopupTabletCharacterButton>().First(b => b.Character == free));
        return Find<Common.CollectProduct.CollectProductController>();
    }

    protected static PopupManager Popups => Resolve<PopupManager>();

    protected static T Show<T>(PopupId id, params object[] args) where T : PopupScreen
    {
        Popups.ShowPopup(id, null, args);
        Engine.Run(1f);
        return Find<T>();
    }

    protected static T Named<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == name);

    protected static void Escape()
    {
        Input.SetKeyUp(KeyCode.Escape);
        Engine.Run(1f);
    }

    protected static string Dialog => StandInSystemDialogService.Current?.Message;

    /// <summary>
    /// Keeps only the AppMetrica events with the given name, in report order, each flattened by
    /// Json.
    /// </summary>
    protected List<string> Events(string name) => AppMetrica.ReportedEvents.Where(e => e.Name == name).Select(e => Json(e.Parameters)).ToList();

    /// <summary>
    /// Pairs are joined with commas, and nested dictionaries are wrapped in braces with no colon,
    /// so {a:1, b:{c:2}} becomes "a:1,b{c:2}"; null parameters give an empty string.
    /// </summary>
    private static string Json(IDictionary<string, object> p) =>
        p == null ? "" : string.Join(",", p.Select(kv => kv.Key + (kv.Value is IDictionary<string, object> d ? "{" + Json(d) + "}" : ":" + kv.Value)));
}
