using System.IO;

/// <summary>
/// Reads and writes the level files (dir + name + ".json"); paths are relative to the current
/// directory, as in the Unity editor.
/// </summary>
public class ResourceManager
{
    private const string EXTENSION = ".json";

    /// <summary>
    /// The text of the file, or string.Empty when there is none.
    /// </summary>
    public static string LoadFile(string dir, string name)
    {
        string path = dir + name + EXTENSION;
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        return File.ReadAllText(path);
    }

    /// <summary>
    /// Writes text to the file, creating the folder when needed.
    /// </summary>
    public static void CreateFile(string dir, string name, string text)
    {
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(dir + name + EXTENSION, text);
    }
}
