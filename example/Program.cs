using System;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: the project context, then the first scene. It answers the consent
/// question as a player would and runs the engine loop until the main menu shows the tablet.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Engine.Reset();
        Host.CreateProjectContext();
        Host.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(LevelId.Logo.ToString());

        Engine.RunUntil(() => StandInSystemDialogService.Current != null, 5f);
        Console.WriteLine("Player: answers the consent question with its first button");
        StandInSystemDialogService.PressButton(0);

        Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuController>() != null, 10f);
        Engine.Run(1f);
        Console.WriteLine("Player: taps the play button");
        Host.Tap(Array.Find(UnityEngine.Object.FindObjectsOfType<PopupShowButton>(), b => b.name == "PlayButton"));
        var shown = Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<PopupTablet>() != null, 5f);
        Engine.Run(3f);
        Console.WriteLine(shown ? "The main menu shows the tablet." : "The tablet did not open.");
        return shown ? 0 : 1;
    }
}
