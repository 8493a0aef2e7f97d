/*
 * Implements CloudSave over Play Games snapshots. Save and Load store the caller's callback under
 * the snapshot id, set State to Progress and start the plugin call. The GPGManager events
 * subscribed in Initialize later set State and answer those callbacks, so Initialize must run
 * before any save or load or no result arrives. A load success is matched to its caller by
 * snapshot name, while every other event answers all pending callbacks of its kind.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayCloudSave : CloudSave
{
    #region Fields

    /// <summary>
    /// Pending callbacks keyed by snapshot id, dropped once answered. A second call with the same
    /// id replaces the earlier callback, so only the latest caller for that id is notified.
    /// </summary>
    private Dictionary<string, Action<CloudSave.SaveResult>> saveResults = new Dictionary<string, Action<CloudSave.SaveResult>>();
    private Dictionary<string, Action<CloudSave.LoadResult>> loadResults = new Dictionary<string, Action<CloudSave.LoadResult>>();

    #endregion

    #region Implemented methods

    public override void Initialize()
    {
        base.Initialize();

        GPGManager.saveSnapshotSucceededEvent += OnSaveSnapshotSucceeded;
        GPGManager.saveSnapshotFailedEvent += OnSaveSnapshotFailed;
        GPGManager.loadSnapshotSucceededEvent += OnLoadSnapshotSucceeded;
        GPGManager.loadSnapshotFailedEvent += OnLoadSnapshotFailed;
    }

    public override bool IsSaveUiSupported()
    {
        return true;
    }

    public override void ShowSaveUi()
    {
        if (PlayGameServices.isSignedIn())
        {
            PlayGameServices.showSnapshotList(1, "Snapshots", true, true);
        }
    }

    public override void Save(string id, CloudSaveData data, Action<CloudSave.SaveResult> result)
    {
        // Without sign-in the callback is answered synchronously and State is left unchanged.
        if (!PlayGameServices.isSignedIn())
        {
            if (result != null)
                result(new CloudSave.SaveResult(false, "Not signed in"));
            return;
        }

        State = CloudSaveState.Progress;

        saveResults[id] = result;

        PlayGameServices.saveSnapshot(id, true, data.data, data.description, GPGSnapshotConflictPolicy.MANUAL);
    }

    private void OnSaveSnapshotSucceeded()
    {
        State = CloudSaveState.Success;

        // Callback all pending save calls since there's no way to determine which file was saved
        Dictionary<string, Action<CloudSave.SaveResult>> callbacks = saveResults;
        // The map is swapped before the callbacks run, so a callback that starts another save
        // lands in the new map instead of being answered by this event or disturbing the loop.
        saveResults = new Dictionary<string, Action<CloudSave.SaveResult>>();
        foreach (Action<CloudSave.SaveResult> callback in callbacks.Values)
            if (callback != null)
                callback(new CloudSave.SaveResult(true, ""));
    }

    private void OnSaveSnapshotFailed(string error)
    {
        State = CloudSaveState.Error;

        // Callback all pending save calls since there's no way to determine which file was saved
        Dictionary<string, Action<CloudSave.SaveResult>> callbacks = saveResults;
        saveResults = new Dictionary<string, Action<CloudSave.SaveResult>>();
        foreach (Action<CloudSave.SaveResult> callback in callbacks.Values)
            if (callback != null)
                callback(new CloudSave.SaveResult(false, error));
    }

    public override void Load(string id, Action<CloudSave.LoadResult> result)
    {
        if (!PlayGameServices.isSignedIn())
        {
            if (result != null)
                result(new CloudSave.LoadResult(null, "Not signed in"));
            return;
        }

        State = CloudSaveState.Progress;

        // A second load for the same id made before the answer arrives replaces the earlier
        // callback, which is then never called.
        loadResults[id] = result;
        PlayGameServices.loadSnapshot(id);
    }

    public override void Reset(string id)
    {
        // Deletes the snapshot without touching State or any pending callback.
        PlayGameServices.deleteSnapshot(id);
    }

    private void OnLoadSnapshotSucceeded(GPGSnapshot snapshot)
    {
        State = CloudSaveState.Success;

        string id = snapshot.metadata.name;
        Action<CloudSave.LoadResult> callback = null;

        // A snapshot whose name has no pending load is ignored. The entry is removed before the
        // callback runs, so each load is answered only once.
        if (loadResults.Remove(id, out callback) && callback != null)
        {
            CloudSaveData data = new CloudSaveData();
            data.id = id;
            data.name = string.Empty;
            data.description = snapshot.metadata.description;
            data.data = snapshot.snapshotData;
            data.lastModifiedTimestamp = snapshot.metadata.lastModifiedTimestamp;
            callback(new CloudSave.LoadResult(data, ""));
        }
    }

    private void OnLoadSnapshotFailed(string error)
    {
        State = CloudSaveState.Error;

        // Callback all pending load calls since there's no way to determine which file was loaded
        Dictionary<string, Action<CloudSave.LoadResult>> callbacks = loadResults;
        // A failure event carries only an error string and no snapshot name, so it fails every
        // pending load, including loads for other ids.
        loadResults = new Dictionary<string, Action<CloudSave.LoadResult>>();
        foreach (Action<CloudSave.LoadResult> callback in callbacks.Values)
            if (callback != null)
                callback(new CloudSave.LoadResult(null, error));
    }

    #endregion

    #region Test purpose

    public void DeleteSnapshot()
    {
        // Deletes the profile snapshot by its fixed id, without touching State or any pending
        // callback.
        PlayGameServices.deleteSnapshot("GIU_DASH_ProfileData");
    }

    #endregion

    public override bool IsCloudSaveSupported()
    {
        // Depends only on the social login, not on PlayGameServices.isSignedIn, which Save and
        // Load check.
        return PluginManager.social.IsLoggedIn();
    }
}
