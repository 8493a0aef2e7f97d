/*
 * Fallback CloudSave that supports neither cloud saving nor a save UI: Save and Load answer their
 * callback at once with a "Platform not supported." failure, and the other operations do nothing.
 */
using Prime31;
using System;
using UnityEngine;

public class EditorCloudSave : CloudSave
{
    #region Implemented methods

    public override bool IsSaveUiSupported()
    {
        return false;
    }

    public override void ShowSaveUi()
    {
        
    }

    public override void Save(string id, CloudSaveData data, Action<CloudSave.SaveResult> result)
    {
        if (result != null)
            result(new CloudSave.SaveResult(false, "Platform not supported."));
    }

    public override void Load(string id, Action<CloudSave.LoadResult> result)
    {
        if (result != null)
            result(new CloudSave.LoadResult(null, "Platform not supported."));
    }

    public override void Reset(string id)
    {
        
    }

    #endregion

    public override bool IsCloudSaveSupported()
    {
        return false;
    }
}
