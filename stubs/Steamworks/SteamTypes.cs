// Stand-in for the Steam client API as Steamworks.NET wraps it (namespace Steamworks): the id and handle
// types, enums and callback structs that the game uses.
using System;

namespace Steamworks
{
    [Serializable]
    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();
        public ulong m_SteamID;
        public CSteamID(ulong ulSteamID) { m_SteamID = ulSteamID; }
        /// <summary>
        /// Any non-zero id counts as valid here, whereas Steamworks.NET also checks the account
        /// type, universe and instance packed into the id.
        /// </summary>
        public bool IsValid() { return m_SteamID != 0; }
        public override string ToString() { return m_SteamID.ToString(); }
        public override bool Equals(object other) { return other is CSteamID && this == (CSteamID)other; }
        public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
        public static bool operator !=(CSteamID x, CSteamID y) { return !(x == y); }
        public static explicit operator CSteamID(ulong value) { return new CSteamID(value); }
        public static explicit operator ulong(CSteamID that) { return that.m_SteamID; }
    }

    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override string ToString() { return m_AppId.ToString(); }
        public override bool Equals(object other) { return other is AppId_t && this == (AppId_t)other; }
        public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public static bool operator ==(AppId_t x, AppId_t y) { return x.m_AppId == y.m_AppId; }
        public static bool operator !=(AppId_t x, AppId_t y) { return !(x == y); }
        public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
        public static explicit operator uint(AppId_t that) { return that.m_AppId; }
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(ulong GameID) { m_GameID = GameID; }
        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
        public AppId_t AppID() { return new AppId_t((uint)(m_GameID & 0xFFFFFF)); }
        public override string ToString() { return m_GameID.ToString(); }
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public override string ToString() { return m_SteamAPICall.ToString(); }
        public override bool Equals(object other) { return other is SteamAPICall_t && this == (SteamAPICall_t)other; }
        public bool Equals(SteamAPICall_t other) { return m_SteamAPICall == other.m_SteamAPICall; }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall == y.m_SteamAPICall; }
        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) { return !(x == y); }
    }

    /// <summary>
    /// Unlike Steamworks.NET, PublishedFileId_t and UGCHandle_t have no == operator or typed
    /// Equals. Using == on them does not compile, and Equals falls back to field-by-field struct
    /// comparison.
    /// </summary>
    public struct PublishedFileId_t
    {
        public static readonly PublishedFileId_t Invalid = new PublishedFileId_t(0);
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
        public override string ToString() { return m_PublishedFileId.ToString(); }
    }

    public struct UGCHandle_t
    {
        public static readonly UGCHandle_t Invalid = new UGCHandle_t(ulong.MaxValue);
        public ulong m_UGCHandle;
        public UGCHandle_t(ulong value) { m_UGCHandle = value; }
        public override string ToString() { return m_UGCHandle.ToString(); }
    }

    public struct HServerListRequest
    {
        public static readonly HServerListRequest Invalid = new HServerListRequest(IntPtr.Zero);
        public IntPtr m_HServerListRequest;
        public HServerListRequest(IntPtr value) { m_HServerListRequest = value; }
        public override bool Equals(object other) { return other is HServerListRequest && this == (HServerListRequest)other; }
        public override int GetHashCode() { return m_HServerListRequest.GetHashCode(); }
        public static bool operator ==(HServerListRequest x, HServerListRequest y) { return x.m_HServerListRequest == y.m_HServerListRequest; }
        public static bool operator !=(HServerListRequest x, HServerListRequest y) { return !(x == y); }
    }

    /// <summary>
    /// Only a few of Steam's EResult codes are named here; any other code still casts to this enum
    /// but prints as a bare number.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1, k_EResultFail = 2, k_EResultNoConnection = 3, k_EResultInvalidParam = 8,
        k_EResultFileNotFound = 9, k_EResultAccessDenied = 15, k_EResultTimeout = 16,
        k_EResultServiceUnavailable = 20, k_EResultNotLoggedOn = 21
    }
    public enum EFriendFlags { k_EFriendFlagNone = 0, k_EFriendFlagImmediate = 0x04, k_EFriendFlagAll = 0xFFFF }
    public enum EPersonaState
    {
        k_EPersonaStateOffline, k_EPersonaStateOnline, k_EPersonaStateBusy, k_EPersonaStateAway,
        k_EPersonaStateSnooze, k_EPersonaStateLookingToTrade, k_EPersonaStateLookingToPlay, k_EPersonaStateMax
    }
    public enum ERemoteStoragePublishedFileVisibility
    {
        k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1,
        k_ERemoteStoragePublishedFileVisibilityPrivate = 2
    }
    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0, k_EWorkshopFileTypeMicrotransaction = 1, k_EWorkshopFileTypeCollection = 2 }
    public enum EUGCReadAction { k_EUGCRead_ContinueReadingUntilFinished, k_EUGCRead_ContinueReading, k_EUGCRead_Close }
    public enum EServerMode { eServerModeInvalid, eServerModeNoAuthentication, eServerModeAuthentication, eServerModeAuthenticationAndSecure }
    public enum EMatchMakingServerResponse { eServerResponded, eServerFailedToRespond, eNoServersListedOnMasterServer }

    public struct GameOverlayActivated_t { public byte m_bActive; }
    public struct NumberOfCurrentPlayers_t { public byte m_bSuccess; public int m_cPlayers; }
    public struct FriendGameInfo_t
    {
        public CGameID m_gameID;
        public uint m_unGameIP;
        public ushort m_usGamePort;
        public ushort m_usQueryPort;
        public CSteamID m_steamIDLobby;
    }
    public struct RemoteStorageFileShareResult_t { public EResult m_eResult; public UGCHandle_t m_hFile; public string m_rgchFilename; }
    public struct RemoteStoragePublishFileResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
        public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
    }
    public struct RemoteStorageEnumerateUserSubscribedFilesResult_t
    {
        public EResult m_eResult;
        public int m_nResultsReturned;
        public int m_nTotalResultCount;
        public PublishedFileId_t[] m_rgPublishedFileId;
        public uint[] m_rgRTimeSubscribed;
    }
    public struct RemoteStorageGetPublishedFileDetailsResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
        public AppId_t m_nCreatorAppID;
        public AppId_t m_nConsumerAppID;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public UGCHandle_t m_hFile;
        public UGCHandle_t m_hPreviewFile;
        public ulong m_ulSteamIDOwner;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public string m_rgchTags;
        public string m_pchFileName;
        public int m_nFileSize;
        public int m_nPreviewFileSize;
        public EWorkshopFileType m_eFileType;
    }
    public struct RemoteStorageDownloadUGCResult_t
    {
        public EResult m_eResult;
        public UGCHandle_t m_hFile;
        public AppId_t m_nAppID;
        public int m_nSizeInBytes;
        public string m_pchFileName;
        public ulong m_ulSteamIDOwner;
    }
}
