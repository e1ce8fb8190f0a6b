// The multi-player screens: the host form that GUIMenu switches, with the host's password, the connecting window
// (one of GUIMenu's menus), the favourite-server icon; in the game's HUD the Tab player list, the chat's field in
// its input label and its log in its window, and the ship-name window, closed until opened (while open, Return
// renames the ship instead of sending the chat).
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupMultiplayer()
        {
            GameManager gm = Get<GameManager>();
            Bookmarks bm = Get<Bookmarks>();
            GUIMenu menu = Get<GUIMenu>();
            CreateWorldGUI form = Get<CreateWorldGUI>();
            Object.DestroyImmediate(menu.PublicServerToggle.gameObject);
            Object.DestroyImmediate(menu.MaxPlayersInputField.gameObject);
            menu.PublicServerToggle = form.PublicServer;
            menu.MaxPlayersInputField = form.MaxPlayers;
            gm.PasswordBox.transform.SetParent(form.MaxPlayers.transform.parent, false);
            gm.ConnectingWindow.transform.SetParent(Get<MainMenu>().RootMainMenu.transform, false);
            gm.ConnectingWindow.SetActive(false);
            gm.ConnectingText.transform.SetParent(gm.ConnectingWindow.transform, false);
            menu.Menu.Add(gm.ConnectingWindow);
            Get<ShipNameChanger>().transform.SetParent(gm.CanvasGameUI.transform, false);
            Chat chat = Get<Chat>();
            chat.ChatInputField.transform.SetParent(chat.InputLabel.transform, false);
            chat.ChatLogLabel.transform.SetParent(chat.ChatWindow.transform, false);
            Prefab(bm.ServerPrefab, typeof(Toggle), typeof(FavoriteServerIcon));
            GameObject panel = UiObject("PlayersListPanel", gm.CanvasGameUI.transform, true);
            PlayersListPanel list = panel.AddComponent<PlayersListPanel>();
            Fill(list, panel.transform, panel.transform, 1);
            list.ContentGroup.SetParent(list.Root.transform, false);
        }
    }
}
