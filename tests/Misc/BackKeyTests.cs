/*
 * Checks the Escape key: it closes the top popup, otherwise acts as the scene's back button, and
 * in the main menu it asks once before quitting.
 */
using UnityEngine;
using Xunit;

public class BackKeyTests : MiscTest
{
    [Fact]
    public void BackKeyClosesTheTopPopupElseClicksTheScenesBackButton()
    {
        LoadScene();
        Show<PopupPushRequest>(PopupId.Push);
        Escape();
        // With no popup left, the next Escape opens settings through the back button, with no
        // dialog.
        Assert.False(Popups.IsAnyPopupsOpened);
        Escape();
        Assert.NotNull(Find<PopupSettings>());
        Assert.Null(Dialog);
        Escape();
        Assert.False(Popups.IsAnyPopupsOpened);
    }

    [Fact]
    public void CloseAppAsksOnceAtATimeAgainAfterNoAndQuitsOnYes()
    {
        Load(LevelId.MainMenu);
        Engine.Run(1f);
        Escape();
        Assert.Equal("Do you want to leave the game?", Dialog);
        // A second Escape while the dialog is up opens no second one; after No, the button asks
        // again.
        Escape();
        Assert.Single(Log, l => l.StartsWith("System dialog:"));
        StandInSystemDialogService.PressButton("No");
        Assert.False(Application.QuitRequested);
        Host.Tap(Find<CloseAppButton>());
        Assert.NotNull(Dialog);
        StandInSystemDialogService.PressButton("Yes");
        Assert.True(Application.QuitRequested);
    }
}
