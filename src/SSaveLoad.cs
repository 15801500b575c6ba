using System.IO;
using UnityEngine;

/// <summary>
/// Writes the shared SGamePackageSaveNew as JSON under persistentDataPath and reads it back.
/// </summary>
public static class SSaveLoad
{
    private static string path
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    /// <summary>
    /// pre_save first flattens the quest counters and achievements into lists, since JsonUtility
    /// drops dictionaries.
    /// </summary>
    public static void save()
    {
        SGamePackageSaveNew current = SGamePackageSaveNew.GetInstance();
        current.pre_save();
        File.WriteAllText(path, JsonUtility.ToJson(current));
    }

    /// <summary>
    /// Without a save file the new save made by GetInstance stays. Otherwise the read save
    /// replaces it, and setSave rebuilds its dictionaries and quest counters from the lists.
    /// </summary>
    public static void load()
    {
        if (File.Exists(path))
        {
            SGamePackageSaveNew loaded = JsonUtility.FromJson<SGamePackageSaveNew>(File.ReadAllText(path));
            SGamePackageSaveNew.GetInstance().setSave(loaded);
        }
    }
}
