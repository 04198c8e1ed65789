// Stand-in for the Android native plugin: device utilities (storage paths). Not the plug-in's code; written from what src/ calls.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Answers the storage paths through the static events, inside the call (there is no device thread).
/// Internal storage is Application.persistentDataPath; external storage a folder beside it.
/// </summary>
public class AndroidNativeUtility : SA_Singleton<AndroidNativeUtility>
{
    public static event Action<string> InternalStoragePathLoaded;
    public static event Action<string> ExternalStoragePathLoaded;

    public void GetInternalStoragePath()
    {
        string path = InternalPath;
        Action<string> handler = InternalStoragePathLoaded;
        if (handler != null) handler(path);
    }

    public void GetExternalStoragePath()
    {
        string path = ExternalPath;
        Action<string> handler = ExternalStoragePathLoaded;
        if (handler != null) handler(path);
    }

    // The internal storage folder, created if missing.
    internal static string InternalPath
    {
        get
        {
            string path = Application.persistentDataPath;
            Directory.CreateDirectory(path);
            return path;
        }
    }

    // The external storage folder ("external" beside persistentDataPath), created if missing.
    internal static string ExternalPath
    {
        get
        {
            // Trailing separators trimmed, so the folder is beside persistentDataPath, not inside it.
            string data = Application.persistentDataPath.TrimEnd('/', '\\');
            string path = Path.Combine(Path.GetDirectoryName(data), "external");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
