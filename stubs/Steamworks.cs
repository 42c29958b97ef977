// Stand-in for Steamworks.NET (namespace Steamworks), the Steam client API, which these machines lack.
// Steam is not running here: the app id is 0, the workshop has no subscribed items and its calls give
// invalid handles, and a call result is held but never dispatched, since no answer ever comes.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	#region [API]

	public static class SteamUtils
	{
		public static AppId_t GetAppID() => AppId_t.Invalid;
	}

	public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default = 0 }

	public static class SteamFriends
	{
		/// <summary>No overlay without Steam: nothing opens.</summary>
		public static void ActivateGameOverlayToWebPage(string _url, EActivateGameOverlayToWebPageMode _mode = EActivateGameOverlayToWebPageMode.k_EActivateGameOverlayToWebPageMode_Default) { }
	}

	public static class SteamUGC
	{
		public static SteamAPICall_t CreateItem(AppId_t _consumer_app_id, EWorkshopFileType _file_type) => SteamAPICall_t.Invalid;
		public static UGCUpdateHandle_t StartItemUpdate(AppId_t _consumer_app_id, PublishedFileId_t _file_id) => UGCUpdateHandle_t.Invalid;
		/// <summary>
		/// Each of these setters returns false whatever handle or value it gets, even a handle
		/// built by hand. Steamworks.NET returns true when Steam accepts the change for a valid
		/// update handle.
		/// </summary>
		public static bool SetItemTitle(UGCUpdateHandle_t _handle, string _title) => false;
		public static bool SetItemDescription(UGCUpdateHandle_t _handle, string _description) => false;
		public static bool SetItemTags(UGCUpdateHandle_t _update_handle, IList<string> _tags, bool _allow_admin_tags = false) => false;
		public static bool SetItemContent(UGCUpdateHandle_t _handle, string _content_folder) => false;
		public static bool SetItemVisibility(UGCUpdateHandle_t _handle, ERemoteStoragePublishedFileVisibility _visibility) => false;
		public static bool SetItemPreview(UGCUpdateHandle_t _handle, string _preview_file) => false;
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t _handle, string _change_note) => SteamAPICall_t.Invalid;

		public static uint GetNumSubscribedItems() => 0;
		public static uint GetSubscribedItems(PublishedFileId_t[] _published_file_ids, uint _max_entries) => 0;
		public static uint GetItemState(PublishedFileId_t _published_file_id) => (uint)EItemState.k_EItemStateNone;
		/// <summary>
		/// Steamworks.NET writes the item's folder path, capped at _folder_size characters, and
		/// returns true for an installed item. This stub ignores both the file id and _folder_size
		/// and always returns false with zeroed outputs.
		/// </summary>
		public static bool GetItemInstallInfo(PublishedFileId_t _published_file_id, out ulong _size_on_disk, out string _folder, uint _folder_size, out uint _time_stamp)
		{
			_size_on_disk = 0;
			_folder = "";
			_time_stamp = 0;
			return false;
		}
	}

	/// <summary>Waits for the answer to an asynchronous Steam call; no call is ever answered here,
	/// so the delegate is held and never called.</summary>
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T _param, bool _io_failure);

		APIDispatchDelegate m_func;
		SteamAPICall_t m_call = SteamAPICall_t.Invalid;

		public CallResult(APIDispatchDelegate _func = null) { m_func = _func; }

		public void Set(SteamAPICall_t _api_call, APIDispatchDelegate _func = null)
		{
			if (_func != null) m_func = _func;
			m_call = _api_call;
		}
	}

	#endregion

	#region [Value types]

	public struct AppId_t : IEquatable<AppId_t>
	{
		public static readonly AppId_t Invalid = new AppId_t(0);

		public uint m_AppId;

		public AppId_t(uint _value) { m_AppId = _value; }

		public bool Equals(AppId_t _other) => m_AppId == _other.m_AppId;
		public override bool Equals(object _other) => _other is AppId_t a && Equals(a);
		public override int GetHashCode() => m_AppId.GetHashCode();
		public override string ToString() => m_AppId.ToString();
	}

	public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
	{
		public ulong m_PublishedFileId;

		public bool Equals(PublishedFileId_t _other) => m_PublishedFileId == _other.m_PublishedFileId;
		public override bool Equals(object _other) => _other is PublishedFileId_t p && Equals(p);
		public override int GetHashCode() => m_PublishedFileId.GetHashCode();
		public override string ToString() => m_PublishedFileId.ToString();
	}

	public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong _value) { m_SteamAPICall = _value; }

		public bool Equals(SteamAPICall_t _other) => m_SteamAPICall == _other.m_SteamAPICall;
		public override bool Equals(object _other) => _other is SteamAPICall_t s && Equals(s);
		public override int GetHashCode() => m_SteamAPICall.GetHashCode();
		public override string ToString() => m_SteamAPICall.ToString();
	}

	public struct UGCUpdateHandle_t : IEquatable<UGCUpdateHandle_t>
	{
		public static readonly UGCUpdateHandle_t Invalid = new UGCUpdateHandle_t(0xffffffffffffffff);

		public ulong m_UGCUpdateHandle;

		public UGCUpdateHandle_t(ulong _value) { m_UGCUpdateHandle = _value; }

		public bool Equals(UGCUpdateHandle_t _other) => m_UGCUpdateHandle == _other.m_UGCUpdateHandle;
		public override bool Equals(object _other) => _other is UGCUpdateHandle_t u && Equals(u);
		public override int GetHashCode() => m_UGCUpdateHandle.GetHashCode();
		public override string ToString() => m_UGCUpdateHandle.ToString();
	}

	public struct CreateItemResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
		public bool m_bUserNeedsToAcceptWorkshopLegalAgreement;
	}

	public struct SubmitItemUpdateResult_t
	{
		public EResult m_eResult;
		public PublishedFileId_t m_nPublishedFileId;
	}

	#endregion

	#region [Enums]

	public enum EResult
	{
		k_EResultNone = 0,
		k_EResultOK = 1,
	}

	public enum EWorkshopFileType
	{
		k_EWorkshopFileTypeFirst = 0,
		k_EWorkshopFileTypeCommunity = 0,
	}

	public enum ERemoteStoragePublishedFileVisibility
	{
		k_ERemoteStoragePublishedFileVisibilityPublic = 0,
	}

	[Flags]
	public enum EItemState
	{
		k_EItemStateNone = 0,
		k_EItemStateInstalled = 4,
	}

	#endregion
}
