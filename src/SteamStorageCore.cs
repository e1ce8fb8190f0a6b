/*
 * Wraps Steam remote storage calls for ship files. Start, when Steam is initialized, lists the
 * user's subscribed Workshop items. Each item's details request then starts two downloads, the
 * ship file and its preview image, and their bytes go to ShipSaver. Every asynchronous call goes
 * through Call, which keeps its CallResult in Calls so the callback stays registered until
 * OnDestroy disposes it. Global is set in Awake, so other code can reach it from Start onward.
 */
using UnityEngine;
using Steamworks;
using System.Collections.Generic;

// Steam Cloud files and the Workshop: writes and publishes ship files, and downloads the
// subscribed ones into Saves/Ships through ShipSaver.
public class SteamStorageCore : MonoBehaviour
{
	public static SteamStorageCore Global;

	List<System.IDisposable> Calls = new List<System.IDisposable>();

	void Awake()
	{
		Global = this;
	}

	void Start()
	{
		if (SteamManager.Initialized)
		{
			Call<RemoteStorageEnumerateUserSubscribedFilesResult_t>(SteamRemoteStorage.EnumerateUserSubscribedFiles(0), OnSubscribedFiles);
		}
	}

	/// <summary>
	/// Shares the file only after a successful write, and the return value reports the write alone,
	/// not the share.
	/// </summary>
	public bool WriteFile(string Name, byte[] Data, bool Share)
	{
		bool Written = SteamRemoteStorage.FileWrite(Name, Data, Data.Length);
		if (Written && Share)
		{
			SteamRemoteStorage.FileShare(Name);
		}
		return Written;
	}

	public void PublishWorkshopFile(string File, string Preview, string Title, string Description, ERemoteStoragePublishedFileVisibility Visibility, string[] Tags)
	{
		// The result arrives later in OnPublished, which shows success or the EResult code as an
		// on-screen notification.
		Call<RemoteStoragePublishFileResult_t>(SteamRemoteStorage.PublishWorkshopFile(File, Preview, SteamUtils.GetAppID(), Title, Description, Visibility, Tags, EWorkshopFileType.k_EWorkshopFileTypeCommunity), OnPublished);
	}

	void OnPublished(RemoteStoragePublishFileResult_t Result, bool IOFailure)
	{
		if (IOFailure || Result.m_eResult != EResult.k_EResultOK)
		{
			NotificationManager.Global.color = GameGUI.Global.ColorRed;
			NotificationManager.Global.MakeNotification("Workshop", "Publishing failed: " + Result.m_eResult, 8f);
		}
		else
		{
			NotificationManager.Global.MakeNotification("Workshop", "Ship published", 8f);
		}
	}

	void OnSubscribedFiles(RemoteStorageEnumerateUserSubscribedFilesResult_t Result, bool IOFailure)
	{
		if (IOFailure || Result.m_eResult != EResult.k_EResultOK)
		{
			Debug.LogWarning("Workshop: subscribed files not available: " + Result.m_eResult);
			return;
		}
		// Each returned id gets its own details request, so a failure affects only that item.
		for (int i = 0; i < Result.m_nResultsReturned; i++)
		{
			Call<RemoteStorageGetPublishedFileDetailsResult_t>(SteamRemoteStorage.GetPublishedFileDetails(Result.m_rgPublishedFileId[i], 0), OnFileDetails);
		}
	}

	void OnFileDetails(RemoteStorageGetPublishedFileDetailsResult_t Details, bool IOFailure)
	{
		if (IOFailure || Details.m_eResult != EResult.k_EResultOK)
		{
			return;
		}
		Download(Details.m_hFile, (Data, Name) => ShipSaver.Global.LoadFromWorkshop(Data, Name, Details.m_rgchTitle, Details.m_rgchDescription, Details.m_rgchTags));
		Download(Details.m_hPreviewFile, (Data, Name) => ShipSaver.Global.LoadImageFromWorkshop(Data, Name));
	}

	void Download(UGCHandle_t File, System.Action<byte[], string> Done)
	{
		Call<RemoteStorageDownloadUGCResult_t>(SteamRemoteStorage.UGCDownload(File, 0), (Result, IOFailure) =>
		{
			if (IOFailure || Result.m_eResult != EResult.k_EResultOK)
			{
				return;
			}
			// The buffer is sized from the reported download size and read from offset zero in one
			// call, and the Close action closes the file after this read.
			byte[] Data = new byte[Result.m_nSizeInBytes];
			SteamRemoteStorage.UGCRead(Result.m_hFile, Data, Data.Length, 0, EUGCReadAction.k_EUGCRead_Close);
			Done(Data, Result.m_pchFileName);
		});
	}

	void Call<T>(SteamAPICall_t Handle, CallResult<T>.APIDispatchDelegate OnResult) where T : struct
	{
		CallResult<T> Result = CallResult<T>.Create(OnResult);
		Result.Set(Handle);
		Calls.Add(Result);
	}

	void OnDestroy()
	{
		foreach (System.IDisposable c in Calls)
		{
			c.Dispose();
		}
	}
}
