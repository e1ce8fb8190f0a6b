/*
 * Checks that a freshly built scene opens on the main menu with its version label, and that the
 * in-game canvas is hidden.
 */
using HeadlessPlayer;
using Xunit;

public class StartTests : PlayerTest
{
    [Fact]
    public void StartsAtTheMainMenuWithTheVersionLabel()
    {
        GameManager gm = Scene.Get<GameManager>();
        Assert.Equal("v 0.8 Alpha", gm.VersionLabel.text);
        Assert.True(gm.CanvasMenu.activeSelf);
        Assert.False(gm.CanvasGameUI.activeSelf);
    }
}
