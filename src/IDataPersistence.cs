/// <summary>
/// Lets components read their state from GameData and write it back by reference.
/// </summary>
public interface IDataPersistence
{
    void LoadData(GameData data);
    void SaveData(ref GameData data);
}
