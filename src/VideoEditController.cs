/*
 * Appends the session name to the placard on start; LoadSceneEdit sets loadFromEdit and loads the
 * scene named in nameSceneEdit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VideoEditController : MonoBehaviour
{
    [Header("UI")]
    public Text textPlacard;
    public string nameSceneEdit;

	void Start ()
    {
        InitScene();
    }

    private void InitScene()
    {
        textPlacard.text += Artista.Manager.nameSession;
    }

    public void LoadSceneEdit()
    {
        AppManager.Manager.loadFromEdit = true;
        SceneManager.LoadScene(nameSceneEdit);
    }
}
