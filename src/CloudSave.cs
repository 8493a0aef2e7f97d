/*
 * Base class for platform cloud save back ends: subclasses implement save, load, reset and UI
 * support. Results come back through callbacks as SaveResult or LoadResult, and changes to State
 * are broadcast through onChangedState.
 */
using System;

public abstract class CloudSave
{
    CloudSaveState state;

    public class SaveResult
    {
        public bool success;
        public string error;
        public SaveResult(bool success, string error = "")
        {
            this.success = success;
            this.error = error;
        }
    }

    public class LoadResult
    {
        public CloudSaveData data;
        public string error;
        /// <summary>
        /// Success depends only on data being non-null; error is not consulted.
        /// </summary>
        public bool Success { get { return data != null; } }
        public LoadResult(CloudSaveData data, string error = "")
        {
            this.data = data;
            this.error = error;
        }
    }
    public virtual void Initialize() { }

    public abstract bool IsSaveUiSupported();
    public abstract void ShowSaveUi();

    public abstract bool IsCloudSaveSupported();

    public abstract void Save(string id, CloudSaveData data, Action<SaveResult> result);
    public abstract void Load(string id, Action<LoadResult> result);
    public abstract void Reset(string id);

    /// <summary>
    /// The default no-op delegate lets the setter invoke it without a null check.
    /// </summary>
    public Action<CloudSaveState> onChangedState = (a) => { };
    public CloudSaveState State
    {
        get { return state; }
        set
        {
            // Listeners are notified on every assignment, even when the value doesn't change.
            state = value;
            onChangedState(state);
        }
    }
}
