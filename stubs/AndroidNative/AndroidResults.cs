// Stand-in for the Android native plugin: the results of image picks and gallery saves. Not the plug-in's code; written from what src/ calls.
using UnityEngine;

public class AndroidImagePickResult
{
    private readonly Texture2D image;

    // A succeeded result with the image; pass null for a failed one.
    public AndroidImagePickResult(Texture2D image)
    {
        this.image = image;
    }

    public bool IsSucceeded
    {
        get { return image != null; }
    }

    public Texture2D Image
    {
        get { return image; }
    }
}

public class GallerySaveResult
{
    private readonly string path;

    // A succeeded result with the saved file's path; pass null for a failed one.
    public GallerySaveResult(string imagePath)
    {
        path = imagePath;
    }

    public bool IsSucceeded
    {
        get { return path != null; }
    }

    public string imagePath
    {
        get { return path; }
    }
}
