/*
 * Holds a singleton Steam server browser. Refresh destroys the current rows and requests the
 * internet server list, and AddServerInList builds one row per server entry it receives. Clicking
 * a row stores its address in the Selected fields and shows JoinButton, which JoinSelectedServer
 * then uses to connect. The sort methods reorder InstantiatedItems and then RearrangeList makes
 * the on-screen order match.
 */
using System.Collections.Generic;
using UnityEngine;

using Steamworks;

public class ServerListGUI : MonoBehaviour
{
    public static ServerListGUI Global;

    public Transform Holder;
    public ServerListItemGUI ItemPrefab;
    public List<ServerListItemGUI> InstantiatedItems;
    public UnityEngine.UI.Text ServerCountLabel;
    public GameObject JoinButton;

    public string SelectedServerName;
    public string SelectedIP;
    public int SelectedPort;

	void Awake ()
    {
        Global = this;
	}

    // Use this for initialization
    void Start ()
    {
        Refresh();

        // Join stays hidden until a row is clicked.
        JoinButton.SetActive(false);
    }

    public void JoinSelectedServer()
    {
        Debug.Log("Join button pressed in server list");
        GameManager.Global.ConnectToIPCoroutine(SelectedIP, SelectedPort, string.Empty);
    }

    public void Refresh()
    {
        Clear();
        Generate();
    }

    public void Clear()
    {
        foreach (ServerListItemGUI singleItem in InstantiatedItems)
        {
            Destroy(singleItem.gameObject);
        }
        InstantiatedItems.Clear();

        // The label is reset to its yellow waiting text. It stays that way when Generate returns
        // early because Steam is offline, or when no server is added.
        ServerCountLabel.color = GameGUI.Global.ColorYellow;
        ServerCountLabel.text = LocalizationCore.GetTextByID(438);
    }

    public void Generate()
    {
        if (!SteamUser.BLoggedOn())
        {
            Debug.LogWarning("Steam in offline mode - can't get server list");
            return;
        }
        SteamMatchmakingServersCore.Global.RequestInternetServerList();
    }

    public void AddServerInList(gameserveritem_t NewlyAddedServer)
    {
        ServerListItemGUI Item = Instantiate(ItemPrefab);

        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        Item.transform.SetParent(Holder, false);
        InstantiatedItems.Add(Item);

        string FullName = NewlyAddedServer.GetServerName();
        // The server name carries the player count after '#'. "Alpha#5" gives name "Alpha" and 5
        // players. Without exactly one '#' followed by a number, CurrentPlayers keeps the prefab
        // value and the name is the text before the first '#'.
        string[] SplittedString = FullName.Split(new char[] { '#' });
        int Players;
        if (SplittedString.Length == 2 && int.TryParse(SplittedString[1], out Players))
        {
            Item.CurrentPlayers = Players;
        }
        Item.Name = SplittedString[0];
        Item.MaxPlayers = NewlyAddedServer.m_nMaxPlayers;
        Item.Ping = NewlyAddedServer.m_nPing;
        // The numeric IP from Steam is converted to text for the connect call.
        Item.IP = Utility.IPToAddr(NewlyAddedServer.m_NetAdr.GetIP());
        Item.Port = NewlyAddedServer.m_NetAdr.GetConnectionPort();
        Item.UpdateTextLabels();

        ServerCountLabel.color = Color.white;
        ServerCountLabel.text = LocalizationCore.GetTextByID(439)+": " + InstantiatedItems.Count;
    }

    void FillWithTestItems()
    {
        for (int i = 0; i < 20; i++)
        {
            ServerListItemGUI Item = Instantiate(ItemPrefab);

            Item.transform.SetParent(Holder, false);
            InstantiatedItems.Add(Item);

            // Fake rows such as "Test server 3#7" are created without an IP or port, so they only
            // serve layout testing.
            string FullName = "Test server " + Random.Range(0, 10) + "#" + Random.Range(0, 10);
            string[] SplittedString = FullName.Split(new char[] { '#' });

            if (SplittedString.Length == 2)
            {
                Item.CurrentPlayers = int.Parse(SplittedString[1]);
            }
            Item.Name = SplittedString[0];
            Item.MaxPlayers = 64;
            Item.Ping = Random.Range(20, 800);
            Item.UpdateTextLabels();

            ServerCountLabel.color = Color.white;
            ServerCountLabel.text = LocalizationCore.GetTextByID(439) + ": " + InstantiatedItems.Count;
        }
    }

    public void SortByName()
    {
        InstantiatedItems.Sort((A, B) => A.Name.CompareTo(B.Name));
        RearrangeList();
    }
    public void SortByUsersCount()
    {
        // B is compared with A here, so the fullest servers come first.
        InstantiatedItems.Sort((A, B) => B.CurrentPlayers.CompareTo(A.CurrentPlayers));
        RearrangeList();
    }
    public void SortByPing()
    {
        InstantiatedItems.Sort((A, B) => A.Ping.CompareTo(B.Ping));
        RearrangeList();
    }

    public void RearrangeList()
    {
        // Moving each item to the end in list order leaves the siblings under Holder in list
        // order. For [C, A, B], the last step is B, giving C, A, B.
        for (int i = 0; i < InstantiatedItems.Count; i++)
        {
            InstantiatedItems[i].transform.SetAsLastSibling();
        }
    }
}
