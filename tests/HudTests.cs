/*
 * Runs the tutorial from the main menu through two of its stages. It checks that Pause then Escape
 * shows the in-game menu and hides the game UI, that Continue resumes play, and that opening the
 * trade panel leaves for the main menu.
 */
using System.IO;
using HeadlessPlayer;
using Xunit;

public class HudTests : PlayerTest
{
    [Fact]
    public void TutorialRunsItsStagesWithTheInGameMenuAndLeavesToTheMainMenu()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "call Tutorial Button.OnSubmit null", "frames 150");
        TutorialManager tutorial = TutorialManager.Global;
        Assert.Equal("Reset the camera view", tutorial.DescriptionText.text);
        Run("key Pause", "key Escape");
        Assert.True(MainMenu.Global.RootIngameMenu.activeInHierarchy);
        Assert.False(GameManager.Global.CanvasGameUI.activeSelf);
        Run("call MainMenu MainMenu.ContinueGame", "frames 1");
        Assert.False(MainMenu.Global.RootIngameMenu.activeInHierarchy);
        Assert.False(PauseController.Global.GamePaused);
        Run("key N", "frames 1");
        Assert.Equal("Open the trade panel", tutorial.DescriptionText.text);
        Run("call TradeGlobal TradeGlobal.OpenForSelectedShip", "frames 2");
        Assert.NotSame(tutorial, TutorialManager.Global);
        Assert.False(GameManager.Global.GameStarted);
        Assert.True(MainMenu.Global.MainScreen.activeInHierarchy);
        // Leaving the tutorial must not write any world file into Saves.
        Assert.Empty(Directory.GetFiles("Saves", "*.world"));
    }
}
