// Stand-in for the Android native plugin: the share intent. Not the plug-in's code; written from what src/ calls.
using System.IO;
using UnityEngine;

/// <summary>
/// The share sheet: writes what would be shared into the outbox folder of persistent storage
/// (share.png and share.txt, overwritten each time) and logs the target package.
/// </summary>
public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
    {
        string outbox = Path.Combine(Application.persistentDataPath, "outbox");
        Directory.CreateDirectory(outbox);

        string imagePath = Path.Combine(outbox, "share.png");
        if (texture != null)
        {
            File.WriteAllBytes(imagePath, texture.EncodeToPNG());
        }
        else if (File.Exists(imagePath))
        {
            // Nothing to share as image: drop the previous one.
            File.Delete(imagePath);
        }

        File.WriteAllLines(Path.Combine(outbox, "share.txt"), new[] { caption, message, packageNamePattern });
        Debug.Log("AndroidSocialGate: share intent to " + packageNamePattern);
    }
}
