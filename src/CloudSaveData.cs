/// <summary>
/// Holds one cloud save slot's bytes and metadata; IsEmpty means data is null.
/// </summary>
public class CloudSaveData
{
    public byte[] data;
    public string id;
    public string name;
    public string description;
    public double lastModifiedTimestamp;
    public bool IsEmpty { get { return data == null; } }
}
