using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Handles the audio recordings of the captures; deleting a capture deletes its recording file.
/// </summary>
public class AudioRecordingController : MonoBehaviour
{
    // Borrar grabacion
    public void CallDeleteAudio(string pathAudio)
    {
        StartCoroutine(DeleteAudio(pathAudio));
    }

    /// <summary>
    /// Like CameraImagePicker.DeleteImage: a file already gone is not an error.
    /// </summary>
    private IEnumerator DeleteAudio(string pathAudio)
    {
        yield return new WaitForEndOfFrame();
        try
        {
            File.Delete(pathAudio);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }
}
