/// <summary>
/// Part of the profile that keeps its own values in the preference stores.
/// </summary>
public interface IProfiledata
{
    void Load();
    void Save();
}
