/*
 * Publishes a new Steam Workshop item and finds installed subscribed items through the
 * Steamworks.NET UGC API. Publishing is a chain. The public coroutine stores the item details and
 * asks Steam to create an item. The creation callback applies the stored details to an update
 * handle and submits it. The submit callback sets a shared success flag, which the coroutine polls
 * before it invokes the caller's callback. The static helpers list subscribed items, keep those
 * marked installed, resolve their folders and pass each path to a caller-supplied loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GaldeRex.Generic;
using GaldeRex.Maybe;

using UnityEngine;

using Steamworks;

public class SteamWorkshopHandler {
    /// <summary>
    /// Created without a handler; each request supplies its handler through Set.
    /// </summary>
    private CallResult<CreateItemResult_t> create_item_call =
        new CallResult<CreateItemResult_t>(null);
    private CallResult<SubmitItemUpdateResult_t> update_item_call =
        new CallResult<SubmitItemUpdateResult_t>(null);

    /// <summary>
    /// Holds the details between the create request and its callback, and is cleared once they are
    /// applied to an update handle.
    /// </summary>
    private Maybe<WorkshopItemInfo> item_info = new Maybe<WorkshopItemInfo>();
    /// <summary>
    /// Empty until a callback reports an outcome. waitForUploadState polls it and resets it to
    /// empty after reading.
    /// </summary>
    private Maybe<bool> upload_success = new Maybe<bool>();
    /// <summary>
    /// Outcome of the last finished upload, copied from upload_success by waitForUploadState.
    /// </summary>
    private bool previous_upload_state;
    private string error_msg = "";

    public bool getPreviousUploadState() { return previous_upload_state; }

    public string getErrorMsg() { return error_msg; }

    /* CO-ROUTINES */
    private IEnumerator waitForUploadState() {
        // Checks once per frame until one of the callbacks sets the flag.
        while (!upload_success.is_some) {
            yield return null;
        }

        previous_upload_state = upload_success.value;
        // Reset so the next upload waits for its own result rather than reusing this one.
        upload_success = new Maybe<bool>();
    }

    /* PUBLIC INTERFACE */
    /// <summary>
    /// Create a new workshop item.
    /// Callback for all adding of a new item succeded
    /// </summary>
    public IEnumerator createNewWorkshopItem(Action<bool> _callback,
                                             string _title,
                                             string _description,
                                             string _content_path,
                                             string _preview_path,
                                             ERemoteStoragePublishedFileVisibility _visible,
                                             params string[] _tags) {
        // Only starts the request. Its result arrives later through the Steam call results.
        createNewWorkshopItem(_title, _description,
                              _content_path, _preview_path,
                              _visible, _tags);

        yield return waitForUploadState();
        // Receives false if creation, the details check or submission failed, and true once
        // submission succeeded.
        _callback(previous_upload_state);
    }

    /// <summary>
    /// Create a new workshop item.
    /// </summary>
    private void createNewWorkshopItem(string _title,
                                       string _description,
                                       string _content_path,
                                       string _preview_path,
                                       ERemoteStoragePublishedFileVisibility _visible,
                                       params string[] _tags) {
        // Stored here because CreateItem takes only the app id and file type. The details are
        // applied in updateItem once the new file id exists.
        item_info = (new WorkshopItemInfo(_title, _description,
                                          _content_path, _preview_path,
                                          _tags, _visible)).maybe(); 
        
        SteamAPICall_t handle = 
            SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
        // Routes Steam's response for this call to onItemCreated.
        create_item_call.Set(handle, onItemCreated);
    }

    private void onItemCreated(CreateItemResult_t _result, bool _fail) {
        if (_fail || _result.m_eResult != EResult.k_EResultOK) {
            // The flag is set before the throw so the waiting coroutine still finishes and reports
            // false.
            upload_success = false.maybe();
            error_msg = $"Failed to create Item: {_result.m_eResult}";
            throw new ArgumentException($"Failed to create Item: {_result.m_eResult}");
        }

        // Creation still proceeds; the pending agreement is only logged.
        if (_result.m_bUserNeedsToAcceptWorkshopLegalAgreement) {
            Debug.Log("User must agree to terms and services!");
        }

        PublishedFileId_t file_id = _result.m_nPublishedFileId;
        updateItem(file_id);
    }

    // Update existing item
    private void updateItem(PublishedFileId_t _file_id, string _chane_notes = "Initial item set up.") {
        // Like the other failure paths, sets the flag before throwing so the waiting coroutine
        // ends.
        if (!item_info.is_some) {
            upload_success = false.maybe();
            error_msg = "Item info is not some!";
            throw new ArgumentException("Item info is not some!");
        }

        UGCUpdateHandle_t update_handle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), _file_id);
        
        SteamUGC.SetItemTitle(update_handle, item_info.value.title);
        SteamUGC.SetItemDescription(update_handle, item_info.value.description);
        SteamUGC.SetItemTags(update_handle, item_info.value.tags);
        SteamUGC.SetItemContent(update_handle, item_info.value.content_path);
        SteamUGC.SetItemVisibility(update_handle, item_info.value.visibility);
        SteamUGC.SetItemPreview(update_handle, item_info.value.preview_path);

        // Cleared after the setters so a later creation cannot reuse these details.
        item_info = new Maybe<WorkshopItemInfo>();

        SteamAPICall_t handle = SteamUGC.SubmitItemUpdate(update_handle, _chane_notes);
        // Submission is also asynchronous; onSubmittedUpdateItem receives its result.
        update_item_call.Set(handle, onSubmittedUpdateItem);
    }

    private void onSubmittedUpdateItem(SubmitItemUpdateResult_t _result, bool _fail) {
        if (_fail || _result.m_eResult != EResult.k_EResultOK) {
            upload_success = false.maybe();
            
            error_msg = $"Failed submitting item to workshop! {_result.m_eResult}";
            throw new ArgumentException(error_msg);
        }

        // Clears any message left over from an earlier failed upload.
        error_msg = "";
        upload_success = true.maybe();

        Debug.Log("Upload Successfull!");

        // Open up the workshop item
        SteamFriends.ActivateGameOverlayToWebPage($"steam://url/CommunityFilePage/{_result.m_nPublishedFileId}");
    }

    /// <summary>
    /// Attempt to load an item from the installed workshop items.
    /// </summary>
    public static Maybe<T> tryLoadItem<T>(Func<string, Maybe<T>> _load_function) {
        // Paths are tried in order, and the first loader result with a value is returned. An empty
        // Maybe means no path matched.
        List<string> paths = loadAllInstalledItemPaths();

        foreach (string path in paths) {
            Maybe<T> attempt = _load_function(path);
            if (attempt.is_some) {
                return attempt;
            }
        }

        return new Maybe<T>();
    }

    /// <summary>
    /// Load all installed items.
    /// Typically for maps this is necessary unless it's an updated map item.
    /// </summary>
    public static List<T> loadAllInstalledItems<T>(Func<string, T> _load_function) {
        // The loader runs for every installed item, so it must accept any item's folder.
        return loadAllInstalledItemPaths().Select(_path => _load_function(_path)).ToList();
    }

    /// <summary>
    /// Load all installed items of a certain type.
    /// </summary>
    public static List<T> loadAllInstalledItemsOfType<T>(Func<string, Maybe<T>> _load_function) {
        // Items whose loader returns an empty Maybe are dropped.
        List<T> result = new List<T>();
        loadAllInstalledItemPaths().ForEach(_path => {
            Maybe<T> load = _load_function(_path);
            if (load.is_some) {
                result.Add(load.value);
            }
        });

        return result;
    }

    /// <summary>
    /// Loads all installed items of a certain type, without user being
    /// subscribed to non-installed parts of the mod.
    /// </summary>
    public static List<T> loadAllInstalledItemsOfType<T>(Func<string, bool> _filter, Func<string, T> _load_function) {
        // The filter runs on paths first, so the loader is called only for accepted folders.
        return loadAllInstalledItemPaths().Where(_path => _filter(_path)).Select(_path => _load_function(_path)).ToList();
    }

    public static List<string> loadAllInstalledItemPaths() {
        // Subscribed items without the installed bit are skipped here, so the installed check in
        // loadWorkshopItemPath does not throw for them.
        return getAllSubscribedItems().Where(_id => (SteamUGC.GetItemState(_id) & (uint)EItemState.k_EItemStateInstalled) != 0)
                                      .Select(_id => loadWorkshopItemPath(_id))
                                      .ToList();
    }

    public static PublishedFileId_t[] getAllSubscribedItems() {
        uint count = SteamUGC.GetNumSubscribedItems();
        PublishedFileId_t[] file_ids = new PublishedFileId_t[count];
        // Fills the array sized from the count in place.
        SteamUGC.GetSubscribedItems(file_ids, count);

        return file_ids;
    }

    public static string loadWorkshopItemPath(PublishedFileId_t _id) {
        uint state = SteamUGC.GetItemState(_id);
        // Tests only the installed bit; other state bits may be set alongside it.
        if ((state & (uint)EItemState.k_EItemStateInstalled) == 0)
            throw new ArgumentException($"Item {_id} is not installed! (Item state: {state})");

        ulong size_on_disk = 0;
        string folder = "";
        uint timestamp = 0;

        // 1024 is the folder buffer size passed to Steam. Size and timestamp are read but not
        // used.
        if (!SteamUGC.GetItemInstallInfo(_id, out size_on_disk, out folder, 1024, out timestamp))
            throw new ArgumentException($"Failed to load workshop item path for file: {_id}!");

        return folder;
    }

    public static uint getNumSubscribedItems() {
        return SteamUGC.GetNumSubscribedItems();
    }

    /// <summary>
    /// Plain holder for the details between creation and update.
    /// </summary>
    private struct WorkshopItemInfo {
        public string title;
        public string description;
        public string[] tags;
        public string content_path;
        public string preview_path;
        public ERemoteStoragePublishedFileVisibility visibility;

       public WorkshopItemInfo(string _title, string _description, string _content_path,
                                string _preview_path, string[] _tags, ERemoteStoragePublishedFileVisibility _vis) {
            title = _title;
            description = _description;
            content_path = _content_path;
            preview_path = _preview_path;
            tags = _tags;
            visibility = _vis;
        }
    }
}
