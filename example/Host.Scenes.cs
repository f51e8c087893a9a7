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

    /// <summary>A player's tap: the touch begins over the object's centre and ends a frame later.</summary>
    public static void Tap(Component target)
    {
        var screen = (Vector2)UnityEngine.Camera.main.WorldToScreenPoint(target.transform.position);
        Input.SetTouches(new Touch(0, screen, TouchPhase.Began));
        Engine.Step();
        Input.SetTouches(new Touch(0, screen, TouchPhase.Ended));
        Engine.Step();
    }

    static partial void BuildCollectProduct(SceneInstaller scene, MainMenuUIController ui);
}
