// Stand-in for the Steam client API as Steamworks.NET wraps it (namespace Steamworks): the interfaces the
// game calls. One local user from the environment settings, not logged on, no friends, no avatar, no
// overlay; remote-storage files land in a local folder; the Workshop reports that publishing is unavailable.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return SteamAPI.UserID; }
        public static bool BLoggedOn() { return false; }
        /// <summary>
        /// Always 0 here, where Steam returns the user's real level.
        /// </summary>
        public static int GetPlayerSteamLevel() { return 0; }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return SteamAPI.PersonaName; }
        public static int GetFriendCount(EFriendFlags iFriendFlags) { return 0; }
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) { return CSteamID.Nil; }
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend == SteamAPI.UserID ? SteamAPI.PersonaName : "[unknown]";
        }
        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend) { return EPersonaState.k_EPersonaStateOffline; }
        public static bool GetFriendGamePlayed(CSteamID steamIDFriend, out FriendGameInfo_t pFriendGameInfo)
        {
            pFriendGameInfo = default(FriendGameInfo_t);
            return false;
        }
        public static string GetClanTag(CSteamID steamIDClan) { return string.Empty; }
        // 0: no avatar image.
        public static int GetSmallFriendAvatar(CSteamID steamIDFriend) { return 0; }
        public static int GetMediumFriendAvatar(CSteamID steamIDFriend) { return 0; }
        public static void ActivateGameOverlay(string pchDialog) { }
        public static void ActivateGameOverlayToWebPage(string pchURL) { }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return new AppId_t(SteamAPI.AppID); }
        public static bool IsOverlayEnabled() { return false; }
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = 0; pnHeight = 0;
            return false;
        }
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) { return false; }
    }

    public static class SteamUserStats
    {
        public static SteamAPICall_t GetNumberOfCurrentPlayers()
        {
            // Reports m_bSuccess 0 and m_cPlayers 0, instead of asking Steam for the current
            // player count.
            return SteamAPI.Complete(new NumberOfCurrentPlayers_t { m_bSuccess = 0 }, false);
        }
    }

    public static class SteamRemoteStorage
    {
        static string PathOf(string pchFile) { return Path.Combine(SteamAPI.StorageFolder, pchFile); }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            if (string.IsNullOrEmpty(pchFile) || pvData == null || cubData < 0 || cubData > pvData.Length) return false;
            string path = PathOf(pchFile);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream f = File.Create(path)) f.Write(pvData, 0, cubData);
            return true;
        }
        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            if (!FileExists(pchFile)) return 0;
            byte[] data = File.ReadAllBytes(PathOf(pchFile));
            int n = Math.Min(Math.Min(data.Length, cubDataToRead), pvData.Length);
            Array.Copy(data, pvData, n);
            return n;
        }
        public static bool FileExists(string pchFile) { return !string.IsNullOrEmpty(pchFile) && File.Exists(PathOf(pchFile)); }
        public static int GetFileSize(string pchFile) { return FileExists(pchFile) ? (int)new FileInfo(PathOf(pchFile)).Length : 0; }
        public static bool FileDelete(string pchFile)
        {
            if (!FileExists(pchFile)) return false;
            File.Delete(PathOf(pchFile));
            return true;
        }

        // Sharing, publishing and downloading need the Workshop, which is unavailable.
        public static SteamAPICall_t FileShare(string pchFile)
        {
            return SteamAPI.Complete(new RemoteStorageFileShareResult_t { m_eResult = EResult.k_EResultServiceUnavailable, m_hFile = UGCHandle_t.Invalid, m_rgchFilename = pchFile }, false);
        }
        public static SteamAPICall_t PublishWorkshopFile(string pchFile, string pchPreviewFile, AppId_t nConsumerAppId, string pchTitle,
            string pchDescription, ERemoteStoragePublishedFileVisibility eVisibility, IList<string> pTags, EWorkshopFileType eWorkshopFileType)
        {
            return SteamAPI.Complete(new RemoteStoragePublishFileResult_t { m_eResult = EResult.k_EResultServiceUnavailable }, false);
        }
        public static SteamAPICall_t EnumerateUserSubscribedFiles(uint unStartIndex)
        {
            return SteamAPI.Complete(new RemoteStorageEnumerateUserSubscribedFilesResult_t
            {
                m_eResult = EResult.k_EResultServiceUnavailable,
                m_rgPublishedFileId = new PublishedFileId_t[0],
                m_rgRTimeSubscribed = new uint[0]
            }, false);
        }
        public static SteamAPICall_t GetPublishedFileDetails(PublishedFileId_t unPublishedFileId, uint unMaxSecondsOld)
        {
            return SteamAPI.Complete(new RemoteStorageGetPublishedFileDetailsResult_t
            {
                m_eResult = EResult.k_EResultServiceUnavailable, m_nPublishedFileId = unPublishedFileId,
                m_hFile = UGCHandle_t.Invalid, m_hPreviewFile = UGCHandle_t.Invalid
            }, false);
        }
        public static SteamAPICall_t UGCDownload(UGCHandle_t hContent, uint unPriority)
        {
            return SteamAPI.Complete(new RemoteStorageDownloadUGCResult_t { m_eResult = EResult.k_EResultServiceUnavailable, m_hFile = hContent }, false);
        }
        public static int UGCRead(UGCHandle_t hContent, byte[] pvData, int cubDataToRead, uint cOffset, EUGCReadAction eAction) { return 0; }
    }

    public struct MatchMakingKeyValuePair_t
    {
        public string m_szKey;
        public string m_szValue;
        public MatchMakingKeyValuePair_t(string strKey, string strValue) { m_szKey = strKey; m_szValue = strValue; }
    }

    public class ISteamMatchmakingServerListResponse
    {
        public delegate void ServerResponded(HServerListRequest hRequest, int iServer);
        public delegate void ServerFailedToRespond(HServerListRequest hRequest, int iServer);
        public delegate void RefreshComplete(HServerListRequest hRequest, EMatchMakingServerResponse response);
        internal readonly RefreshComplete m_RefreshComplete;
        /// <summary>
        /// Only the refresh-complete callback is kept. Unlike Steamworks.NET, which stores all
        /// three callbacks, onServerResponded and onServerFailedToRespond are dropped here and so
        /// never run.
        /// </summary>
        public ISteamMatchmakingServerListResponse(ServerResponded onServerResponded, ServerFailedToRespond onServerFailedToRespond, RefreshComplete onRefreshComplete)
        {
            m_RefreshComplete = onRefreshComplete;
        }
    }

    // The server lists are empty: a request completes on the next RunCallbacks with no server.
    public static class SteamMatchmakingServers
    {
        static int s_Next = 1;
        static HServerListRequest Request(ISteamMatchmakingServerListResponse response)
        {
            HServerListRequest h = new HServerListRequest(new IntPtr(s_Next++));
            SteamAPI.Later(() => { if (response.m_RefreshComplete != null) response.m_RefreshComplete(h, EMatchMakingServerResponse.eNoServersListedOnMasterServer); });
            return h;
        }
        public static HServerListRequest RequestInternetServerList(AppId_t iApp, MatchMakingKeyValuePair_t[] ppchFilters, uint nFilters, ISteamMatchmakingServerListResponse pRequestServersResponse)
        {
            return Request(pRequestServersResponse);
        }
        public static HServerListRequest RequestLANServerList(AppId_t iApp, ISteamMatchmakingServerListResponse pRequestServersResponse)
        {
            return Request(pRequestServersResponse);
        }
        public static int GetServerCount(HServerListRequest hRequest) { return 0; }
        public static gameserveritem_t GetServerDetails(HServerListRequest hRequest, int iServer) { return null; }
        public static bool IsRefreshing(HServerListRequest hRequest) { return false; }
        /// <summary>
        /// Refreshing does not queue another completion here, unlike Steam, which runs the query
        /// again and calls the callbacks once more.
        /// </summary>
        public static void RefreshQuery(HServerListRequest hRequest) { }
        public static void CancelQuery(HServerListRequest hRequest) { }
        public static void ReleaseRequest(HServerListRequest hServerListRequest) { }
    }

    public struct servernetadr_t
    {
        ushort m_usConnectionPort;
        ushort m_usQueryPort;
        uint m_unIP;
        public void Init(uint ip, ushort usQueryPort, ushort usConnectionPort) { m_unIP = ip; m_usQueryPort = usQueryPort; m_usConnectionPort = usConnectionPort; }
        public ushort GetQueryPort() { return m_usQueryPort; }
        public void SetQueryPort(ushort usPort) { m_usQueryPort = usPort; }
        public ushort GetConnectionPort() { return m_usConnectionPort; }
        public void SetConnectionPort(ushort usPort) { m_usConnectionPort = usPort; }
        public uint GetIP() { return m_unIP; }
        public void SetIP(uint unIP) { m_unIP = unIP; }
    }

    [Serializable]
    public class gameserveritem_t
    {
        public servernetadr_t m_NetAdr;
        public int m_nPing;
        public bool m_bHadSuccessfulResponse;
        public bool m_bDoNotRefresh;
        public uint m_nAppID;
        public int m_nPlayers;
        public int m_nMaxPlayers;
        public int m_nBotPlayers;
        public bool m_bPassword;
        public bool m_bSecure;
        public uint m_ulTimeLastPlayed;
        public int m_nServerVersion;
        public CSteamID m_steamID;
        string m_szServerName = string.Empty, m_szMap = string.Empty, m_szGameDescription = string.Empty, m_szGameTags = string.Empty, m_szGameDir = string.Empty;
        public string GetServerName() { return m_szServerName; }
        public void SetServerName(string name) { m_szServerName = name; }
        public string GetMap() { return m_szMap; }
        public void SetMap(string map) { m_szMap = map; }
        public string GetGameDescription() { return m_szGameDescription; }
        public void SetGameDescription(string d) { m_szGameDescription = d; }
        public string GetGameTags() { return m_szGameTags; }
        public void SetGameTags(string t) { m_szGameTags = t; }
        public string GetGameDir() { return m_szGameDir; }
        public void SetGameDir(string d) { m_szGameDir = d; }
    }

    // The game-server interface: GameServer.Init fails here, so these hold nothing and list nothing.
    public static class SteamGameServer
    {
        public static void SetServerName(string pszServerName) { }
        public static void SetProduct(string pszProduct) { }
        public static void SetGameDescription(string pszGameDescription) { }
        public static void SetModDir(string pszModDir) { }
        public static void SetDedicatedServer(bool bDedicated) { }
        public static void SetMaxPlayerCount(int cPlayersMax) { }
        public static void SetBotPlayerCount(int cBotplayers) { }
        public static void SetPasswordProtected(bool bPasswordProtected) { }
        public static void SetMapName(string pszMapName) { }
        public static void SetKeyValue(string pKey, string pValue) { }
        public static void SetAdvertiseServerActive(bool bActive) { }
        public static void EnableHeartbeats(bool bActive) { }
        public static void LogOnAnonymous() { }
        public static void LogOff() { }
        public static bool BLoggedOn() { return false; }
        public static bool BSecure() { return false; }
        public static CSteamID GetSteamID() { return CSteamID.Nil; }
    }
}
