using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes files under the app's documents folder (Application.persistentDataPath).
/// </summary>
public class O_FileControl
{
    public string PathForDocuments()
    {
        return Application.persistentDataPath;
    }

    public void CreateDir(string relativePath)
    {
        Directory.CreateDirectory(Path.Combine(PathForDocuments(), relativePath));
    }

    /// <summary>
    /// Creates the folders on the way, then writes the text, replacing any file there.
    /// </summary>
    public void WriteStringToFile(string text, string relativePath)
    {
        string path = Path.Combine(PathForDocuments(), relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }
}
