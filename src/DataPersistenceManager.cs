using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Loads the save file into every IDataPersistence in the scene on start, and writes it on SaveGame.
/// </summary>
public class DataPersistenceManager : MonoBehaviour
{
    [SerializeField] private string fileName;
    private GameData gameData;
    private List<IDataPersistence> dataPersistenceObjects;
    public static DataPersistenceManager instance;

    private void Awake()
    {
        instance=this;
        string path=Path.Combine(Application.persistentDataPath,fileName);
        if(File.Exists(path))
        {
            gameData=JsonUtility.FromJson<GameData>(File.ReadAllText(path));
        }
        else
        {
            gameData=new GameData();
        }
        // Inactive ones too: the shop is hidden outside breaks.
        dataPersistenceObjects=FindObjectsOfType<MonoBehaviour>(true).OfType<IDataPersistence>().ToList();
        foreach(IDataPersistence obj in dataPersistenceObjects)
        {
            obj.LoadData(gameData);
        }
    }

    public void SaveGame()
    {
        foreach(IDataPersistence obj in dataPersistenceObjects)
        {
            obj.SaveData(ref gameData);
        }
        File.WriteAllText(Path.Combine(Application.persistentDataPath,fileName),JsonUtility.ToJson(gameData));
    }
}
