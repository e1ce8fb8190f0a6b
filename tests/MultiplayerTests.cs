/*
 * Tests the multiplayer menus and chat: a join that fails, a favourite edited and read back after
 * a restart, port zero, chat markup and its log file, chat focus after a message, and a world
 * request naming another player.
 */
using System.IO;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests : PlayerTest
{
    [Fact]
    public void JoinFailsAndTheEditedFavouriteComesBackAfterARestart()
    {
        Run("call GUIMenu GUIMenu.OpenMenu BookmarksScreen", "type IPBox 192.0.2.10", "type PortBox 25560", "type WorldNameBox Friends",
            "call Bookmarks Bookmarks.Join", "frames 1");
        Text connecting = Scene.Get<GameManager>().ConnectingText;
        Assert.Equal("Connecting...", connecting.text);
        // Twelve more frames are enough for the failed connection to replace the Connecting text.
        Run("frames 12");
        Assert.Equal("ConnectionFailed", connecting.text);

        Run("call Bookmarks Bookmarks.AddToFavourites", "frames 1", "call \"ServerPrefab(Clone)\" FavoriteServerIcon.Click",
            "call Bookmarks Bookmarks.EditServerInfo", "type WorldNameText Renamed", "call Bookmarks Bookmarks.SaveServerInfo", "call Bookmarks Bookmarks.Save");
        // The reset and rebuild stand for a restart, so the asserts below can only pass on what
        // Bookmarks.Save stored.
        EngineHost.Reset();
        Scene.Build();
        Run("frames 1");
        // The single stored server keeps the address, the port, an empty third field and the
        // edited name.
        Assert.Equal(new object[] { "192.0.2.10", "25560", "", "Renamed" }, Scene.Get<Bookmarks>().Servers.Single());
        Assert.Equal("Renamed", Commands.Find("ServerPrefab(Clone)").GetComponent<FavoriteServerIcon>().IconName.text);
    }

    [Fact]
    public void PortZeroDisablesJoin()
    {
        Run("call GUIMenu GUIMenu.OpenMenu BookmarksScreen", "type IPBox 192.0.2.10", "type PortBox 0", "frames 1");
        Assert.False(Scene.Get<Bookmarks>().JoinButton.interactable);
    }

    [Fact]
    public void ChatStripsMarkupAndLogsTheLine()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer false", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld",
            "key Return", "type ChatInputField <b>hi</b> 1 / 2", "key Return");
        string line = Scene.Get<Chat>().ChatLogLabel.text;
        // The tag text comes out as plain letters while the slash in 1 / 2 stays; the log file
        // must hold exactly the label's text.
        Assert.EndsWith("Player </color></b>bhib 1 / 2", line);
        Assert.Equal(line, File.ReadAllText("Saves/ChatLog.txt"));
    }

    // The chat's field stayed focused beside its hidden input label, so the keys stayed blocked after a message.
    [Fact]
    public void AfterAChatMessageTheNextIsSentAndTheKeysWorkAgain()
    {
        NewWorldWith("Builder");
        // Each message opens chat with Return, types, then sends with Return; B afterwards must
        // reach the game and open the spawn window.
        Run("key Return", "type ChatInputField one", "key Return", "key Return", "type ChatInputField two", "key Return", "key B");
        string log = Scene.Get<Chat>().ChatLogLabel.text;
        Assert.Contains("</b>one\n", log);
        Assert.EndsWith("</b>two", log);
        Assert.True(SpawnWindow.Global.RootGUI.activeInHierarchy);
    }

    // The server took the player handle of a world request as given and registered another player under it.
    [Fact]
    public void AWorldRequestNamingAnotherPlayerIsRefused()
    {
        NetworkPlayer other = Network.player;
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer false", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5");
        Assert.NotEqual(Network.player, other);
        Scene.Get<GameManager>().GetComponent<NetworkView>().RPC("RequestForWorld", RPCMode.Server, other, "Guest", "76561197960265730");
        // One player in both lists shows that the forged request was not registered.
        Assert.Single(NetworkPlayerList.Global.Players);
        Assert.Single(PlayersDatabase.Global.Players);
    }
}
