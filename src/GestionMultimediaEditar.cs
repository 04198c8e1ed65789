/*
 * Prepares the capture viewer scene from state that ElementoMultimedia.SceneView left in
 * AppManager.Manager. The edit button and placard appear only when sceneEdit is true, the placard
 * gets the session name appended, and the background is loaded from pathImaElem. LoadSceneEdit
 * then flags loadFromEdit and opens the scene named by nameSceneEdit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GestionMultimediaEditar : MonoBehaviour
{
    [Header("UI")]
    public Image background;
    public GameObject buttonEdit;
    public GameObject placard;
    public Text textPlacard;

    [Header("CameraPicker")]
    public CameraImagePicker cameraPicker;

    void Start()
    {
        InitScene();
    }

    private void InitScene()
    {
        if (AppManager.Manager.sceneEdit)
        {
            buttonEdit.SetActive(true);
            placard.SetActive(true);
            textPlacard.text += Artista.Manager.nameSession;
        }
        else
        {
            buttonEdit.SetActive(false);
            placard.SetActive(false);
        }

        StartCoroutine(LoadBackgroundElement());
    }

    IEnumerator LoadBackgroundElement()
    {
        // Waits for LoadImage to finish before reading textureStorage, then builds a sprite over
        // the whole texture with a centred pivot.
        yield return StartCoroutine(cameraPicker.LoadImage(AppManager.Manager.pathImaElem));
        background.sprite = Sprite.Create(cameraPicker.textureStorage,
                                            new Rect(0, 0, cameraPicker.textureStorage.width, cameraPicker.textureStorage.height),
                                            new Vector2(0.5f, 0.5f));
    }

    public void LoadSceneEdit()
    {
        AppManager.Manager.loadFromEdit = true;
        // nameSceneEdit is the IconoEscena name, for example "Versionar2", so a scene with that
        // exact name must be in the build.
        SceneManager.LoadScene(AppManager.Manager.nameSceneEdit);
    }
}
