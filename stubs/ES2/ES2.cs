// Stand-in for Easy Save 2's ES2: saves, loads and checks files under Application.persistentDataPath (strings as plain text, other values as JSON).
using System.IO;
using UnityEngine;

public static class ES2
{
    static string FilePath(string identifier) { return Path.Combine(Application.persistentDataPath, identifier); }

    public static void Save<T>(T data, string identifier)
    {
        string path = FilePath(identifier);
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllText(path, data is string s ? s : JsonUtility.ToJson(data));
    }

    public static T Load<T>(string identifier)
    {
        string text = File.ReadAllText(FilePath(identifier));
        return typeof(T) == typeof(string) ? (T)(object)text : JsonUtility.FromJson<T>(text);
    }

    public static bool Exists(string identifier) { return File.Exists(FilePath(identifier)); }
}
