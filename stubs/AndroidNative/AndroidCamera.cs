// Stand-in for the Android native plugin: camera and gallery. Not the plug-in's code; written from what src/ calls.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The device's gallery is the folder Pictures in external storage. Answers arrive through the
/// events inside the call; with nothing to give, a failed result.
/// </summary>
public class AndroidCamera : SA_Singleton<AndroidCamera>
{
    private const string Letters = "abcdefghijklmnopqrstuvwxyz0123456789";
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// Stand-in only: the image file the camera gives on the next GetImageFromCamera, set by the
    /// host; used once, then cleared.
    /// </summary>
    public static string NextCameraShot;

    public event Action<AndroidImagePickResult> OnImagePicked;
    public event Action<GallerySaveResult> OnImageSaved;

    // The gallery folder, created on use.
    private static string GalleryPath
    {
        get
        {
            string path = Path.Combine(AndroidNativeUtility.ExternalPath, "Pictures");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static string GetRandomString()
    {
        char[] chars = new char[6];
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = Letters[random.Next(Letters.Length)];
        }
        return new string(chars);
    }

    public void SaveImageToGallery(Texture2D image, string name)
    {
        RaiseSaved(WriteToGallery(image, name));
    }

    public void SaveScreenshotToGallery(string name)
    {
        // Nothing renders here, so the screenshot is a blank (black) screen-sized image.
        int width = Mathf.Max(1, Screen.width);
        int height = Mathf.Max(1, Screen.height);
        Texture2D shot = new Texture2D(width, height);
        Color[] pixels = new Color[width * height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Color.black;
        }
        shot.SetPixels(pixels);
        shot.Apply();
        RaiseSaved(WriteToGallery(shot, name));
    }

    public void GetImageFromGallery()
    {
        // The newest image file of the gallery, by write time.
        string newest = null;
        DateTime newestTime = DateTime.MinValue;
        foreach (string file in Directory.GetFiles(GalleryPath))
        {
            if (!IsImageFile(file)) continue;
            DateTime time = File.GetLastWriteTimeUtc(file);
            if (newest == null || time > newestTime)
            {
                newest = file;
                newestTime = time;
            }
        }
        RaisePicked(Decode(newest));
    }

    public void GetImageFromCamera()
    {
        string shot = NextCameraShot;
        NextCameraShot = null;
        RaisePicked(Decode(shot));
    }

    // Writes the texture as a PNG named after name; answers its path, or null on failure.
    private static string WriteToGallery(Texture2D image, string name)
    {
        if (image == null || string.IsNullOrEmpty(name)) return null;
        try
        {
            string path = Path.Combine(GalleryPath, name + ".png");
            File.WriteAllBytes(path, image.EncodeToPNG());
            return path;
        }
        catch (Exception)
        {
            return null;
        }
    }

    // The decoded image of the file, or null if there is no file or it does not decode.
    private static Texture2D Decode(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            Texture2D texture = new Texture2D(2, 2);
            return texture.LoadImage(bytes) ? texture : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static bool IsImageFile(string path)
    {
        string ext = Path.GetExtension(path).ToLowerInvariant();
        return ext == ".png" || ext == ".jpg" || ext == ".jpeg";
    }

    private void RaisePicked(Texture2D image)
    {
        Action<AndroidImagePickResult> handler = OnImagePicked;
        if (handler != null) handler(new AndroidImagePickResult(image));
    }

    private void RaiseSaved(string path)
    {
        Action<GallerySaveResult> handler = OnImageSaved;
        if (handler != null) handler(new GallerySaveResult(path));
    }
}
