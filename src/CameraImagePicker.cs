/*
 * Wraps Android native plugin calls for picking images from the camera or gallery, saving to the
 * gallery, and reading or writing image files under the internal storage path. Storage paths and
 * pick or save results arrive through one-shot event handlers. Each handler subscribes just before
 * its native request, stores the result in a field and unsubscribes when the result comes in. The
 * file coroutines encode or decode textures and leave the written path in imageStoragePath or the
 * loaded texture in textureStorage for callers to read afterward. The save methods build their
 * paths from internalStoragePath, which Awake requests at startup.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CameraImagePicker : MonoBehaviour {

    /// <summary>
    /// Set only by InternalStoragePathLoaded; every file-writing coroutine builds its path from it.
    /// </summary>
    private string internalStoragePath;
    private string externalStoragePath;

    [HideInInspector]
    public Texture2D textureCameraGallery;

    [HideInInspector]
    public bool imgChanged;


    private string galleryPath;
    [HideInInspector]
    public string imageStoragePath;
    [HideInInspector]
    public Texture2D textureStorage;

    // Use this for initialization
    void Awake() {
        LoadExternalStoragePath();
        GetInternalStoragePath();
    }

    /// <summary>
    /// Subscribes before issuing the native request so the callback is not missed, then returns
    /// whatever the field holds at that moment, which is the last path the callback delivered.
    /// </summary>
    public string GetInternalStoragePath() {
        AndroidNativeUtility.InternalStoragePathLoaded += InternalStoragePathLoaded;
        SA_Singleton<AndroidNativeUtility>.instance.GetInternalStoragePath();     
        return internalStoragePath;
    }

    private void InternalStoragePathLoaded(string path) {
        this.internalStoragePath = path;
		AndroidNativeUtility.InternalStoragePathLoaded -= InternalStoragePathLoaded;
    }

    public void LoadExternalStoragePath() {
        AndroidNativeUtility.ExternalStoragePathLoaded += ExternalStoragePathLoaded;
        SA_Singleton<AndroidNativeUtility>.instance.GetExternalStoragePath();
    }



    private void ExternalStoragePathLoaded(string path) {
        this.externalStoragePath = path;      
        AndroidNativeUtility.ExternalStoragePathLoaded -= ExternalStoragePathLoaded;
    }



    public void GetImageFromCamera() {
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        SA_Singleton<AndroidCamera>.Instance.GetImageFromCamera();
    }

    public void GetImageFromGallery() {
        SA_Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        SA_Singleton<AndroidCamera>.Instance.GetImageFromGallery();
    }

    /// <summary>
    /// On failure the previous texture and imgChanged are left as they were; either way the handler
    /// detaches, so the next pick request starts with a single subscription.
    /// </summary>
    private void OnImagePicked(AndroidImagePickResult result) {
        if (result.IsSucceeded) {
            textureCameraGallery = result.Image;
            imgChanged = true;
        } else {
            Debug.LogError("Image Pick Result failed");
        }

        SA_Singleton<AndroidCamera>.instance.OnImagePicked -= OnImagePicked;
    }

    /// <summary>
    /// A random suffix is appended to the name, so repeated saves with the same name do not share a
    /// file name; the returned galleryPath is whatever OnImageSaved last stored when the call
    /// returns.
    /// </summary>
    public string SaveToGallery(Texture2D texture, string nameTexture) {
        SA_Singleton<AndroidCamera>.instance.OnImageSaved += OnImageSaved;
        SA_Singleton<AndroidCamera>.instance.SaveImageToGallery(texture, nameTexture + AndroidCamera.GetRandomString());
        return galleryPath;
    }

    public string SaveScreenshot(string nameTexture) {
        SA_Singleton<AndroidCamera>.instance.OnImageSaved += OnImageSaved;
        SA_Singleton<AndroidCamera>.instance.SaveScreenshotToGallery(nameTexture + AndroidCamera.GetRandomString());
        return galleryPath;
    }


    void OnImageSaved(GallerySaveResult result) {
        SA_Singleton<AndroidCamera>.instance.OnImageSaved -= OnImageSaved;
        if (result.IsSucceeded) {
            galleryPath = result.imagePath;
        } else {
            Debug.LogError("Image save to gallery failed");
        }
    }

    public IEnumerator SaveImage(Texture2D texture, string fileName) {
        // Defers encoding until the end of the current frame.
        yield return new WaitForEndOfFrame();
        byte[] bytes = texture.EncodeToJPG();

        try {
            // Example: with internal path "root" and fileName "pic" the file is root/pic.jpg; an
            // existing file there is overwritten.
            imageStoragePath = internalStoragePath + "/" + fileName + ".jpg";
            File.WriteAllBytes(imageStoragePath, bytes);
        } catch (System.Exception e) {
            Debug.LogError(e);
        }
    }

    public IEnumerator SaveImageNewDirectory(Texture2D texture, string fileName, string newDirectory) {
        yield return new WaitForEndOfFrame();
        byte[] bytes = texture.EncodeToJPG();
        
        try {
            // CreateDirectory does nothing when the folder already exists, so repeated saves into
            // the same directory succeed.
            Directory.CreateDirectory(internalStoragePath + "/" + newDirectory);
            var folder = Path.Combine(this.internalStoragePath, newDirectory);
            imageStoragePath = folder + "/" + fileName + ".jpg";
            File.WriteAllBytes(imageStoragePath, bytes);
        } catch (System.Exception e) {
            Debug.LogError(e);
        }
    }

    public IEnumerator SaveImagePNG(Texture2D texture, string fileName) {
        yield return new WaitForEndOfFrame();
        byte[] bytes = texture.EncodeToPNG();

        try {
            imageStoragePath = internalStoragePath + "/" + fileName + ".png";
            File.WriteAllBytes(imageStoragePath, bytes);
        } catch (System.Exception e) {
            Debug.LogError(e);
        }
    }

    public IEnumerator SaveImageNewDirectoryPNG(Texture2D texture, string fileName, string newDirectory) {
        yield return new WaitForEndOfFrame();
        byte[] bytes = texture.EncodeToPNG();

        try {
            Directory.CreateDirectory(internalStoragePath + "/" + newDirectory);
            var folder = Path.Combine(this.internalStoragePath, newDirectory);
            imageStoragePath = folder + "/" + fileName + ".png";
            File.WriteAllBytes(imageStoragePath, bytes);
        } catch (System.Exception e) {
            Debug.LogError(e);
        }
    }

    public IEnumerator LoadImage(string imagePath) {
        try {
            byte[] binaryImageData = File.ReadAllBytes(imagePath);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image's
            // dimensions.
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(binaryImageData);
            textureStorage = tex;
        } catch (System.Exception ex) {
            Debug.LogError(ex);
        }
        // textureStorage is set before this yield, so it is ready when the coroutine finishes; on
        // a read or decode error it keeps its previous value.
        yield return new WaitForEndOfFrame();        
    }

    public IEnumerator LoadImageArtist(string imagePath) {

        // There is no try block here, so a missing file throws out of the coroutine and
        // textureStorage is not changed.
        byte[] binaryImageData = File.ReadAllBytes(imagePath);
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(binaryImageData);
        yield return new WaitForEndOfFrame();
        textureStorage = tex;
    }

    public Sprite LoadImageToSprite(string imagePath) {
        try {
            byte[] binaryImageData = File.ReadAllBytes(imagePath);
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(binaryImageData);
            // Pivot (0.5, 0.5) centres the sprite, and the rect covers the whole decoded texture;
            // if reading fails the error is logged and null is returned.
            return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        } catch (System.Exception e) {
            Debug.LogError(e);
			return null;
        }
    }

    public IEnumerator DeleteImage(string pathImage) {
        yield return new WaitForEndOfFrame();
        try {
            // File.Delete does not throw when the file is absent, so the catch covers errors such
            // as an invalid path or denied access.
            File.Delete(pathImage);
        } catch (System.Exception e) {
            Debug.LogError(e);
        }
    }


}
