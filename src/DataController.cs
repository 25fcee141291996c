using System.IO;
using UnityEngine;

/// <summary>
/// Turns save objects into JSON and keeps them as files under Application.persistentDataPath.
/// </summary>
public static class DataController
{
    public static string SaveToString(object data)
    {
        return JsonUtility.ToJson(data);
    }

    public static void SaveGameData(string data, string filename)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, filename), data);
    }

    /// <summary>
    /// Returns the file's text, or an empty string when nothing has been saved under that name.
    /// </summary>
    public static string LoadGameData(string filename)
    {
        string path = Path.Combine(Application.persistentDataPath, filename);

        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }
}
