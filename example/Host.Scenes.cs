using System.Collections.Generic;
using UnityEngine;

public static partial class Host
{
    /// <summary>Registers the builders of the scenes this host plays.</summary>
    public static void RegisterScenes()
    {
        Engine.RegisterScene(LevelId.Logo.ToString(), BuildLogo);
        Engine.RegisterScene(LevelId.MainMenu.ToString(), BuildMainMenu);
    }

    private static void BuildLogo()
    {
        Set(SceneContext(), "_mainCamera", Camera());
        Add<LogoLoadMainMenu>("Logo");
    }

    private static void BuildMainMenu()
    {
        var closeApp = Button<CloseAppButton>("CloseAppButton", null, 6, 3);
        var backButton = Set(Obj("BackButtonInstaller").AddComponent<BackButtonInstaller>(), "_closeAppButton", closeApp.GetComponent<tk2dUIItem>());
        var scene = Set(SceneContext(backButton), "_mainCamera", Camera());
        Set(Add<BgMusicController>("BgMusic"), "_musicKey", "music_menu");
        var ui = Add<MainMenuUIController>("UI");
        var play = Set(Button<PopupShowButton>("PlayButton", ui.transform, 0, -3), "_popupId", PopupId.Tablet);
        var settings = Set(Button<PopupShowButton>("SettingsButton", ui.transform, -6, 3), "_popupId", PopupId.Settings);
        Set(ui, "_mainMenuUIObjList", new List<Transform> { closeApp.transform, play.transform, settings.transform });
        Set(ui, "_collectIngredientsUIObjList", new List<Transform> { Obj("IngredientsUI", ui.transform).transform });
        Set(Add<MainMenuController>("MainMenu"), "_uiController", ui);
        BuildCollectProduct(scene, ui);
    }

    public static Vector2 ScreenPoint(Vector3 world) => UnityEngine.Camera.main.WorldToScreenPoint(world);

    /// <summary>A player's tap: the touch begins over the object's centre and ends a frame later.</summary>
    public static void Tap(Component target)
    {
        var screen = ScreenPoint(target.transform.position);
        Touch(screen, TouchPhase.Began);
        Touch(screen, TouchPhase.Ended);
    }

    /// <summary>A player's drag: pressed over the item, moved over some frames, released over the point.</summary>
    public static void Drag(Component item, Vector3 to, int frames = 10)
    {
        Vector2 from = ScreenPoint(item.transform.position), end = ScreenPoint(to);
        Touch(from, TouchPhase.Began);
        for (var i = 1; i <= frames; i++)
            Touch(Vector2.Lerp(from, end, (float)i / frames), TouchPhase.Moved);
        Touch(end, TouchPhase.Ended);
    }

    private static void Touch(Vector2 screen, TouchPhase phase)
    {
        Input.SetTouches(new Touch(0, screen, phase));
        Engine.Step();
    }

    static partial void BuildCollectProduct(SceneInstaller scene, MainMenuUIController ui);
}
