using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The one manager of the app, kept across scene loads. It holds what one scene hands to the
/// next and loads the scenes.
/// </summary>
public class AppManager : MonoBehaviour 
{
	// Instancia unica
	public static AppManager Manager;

	// DATOS ENTRE ESCENAS
	[Header("Edicion")]
	public bool loadFromEdit;
	public bool loadFromVideo;
	public int curIdElem;
	public bool sceneEdit;
	public string nameSceneEdit;
	public bool useVideo;
	public string pathImaElem;
	public int pageEditReturn;

	[Header("Grabacion")]
	public bool isRecording;

	// Imagen de camara o galeria para Versionar4
	[HideInInspector]
	public Texture2D textureCameraGallery;

	// INIT
	void Awake()
	{
		// Una segunda copia (al volver a la escena inicial) se destruye
		if (Manager != null && Manager != this)
		{
			Destroy(gameObject);
			return;
		}

		Manager = this;
		DontDestroyOnLoad(gameObject);
	}

	// cambia de escena
	public void ChangeScene(string scenename)
	{
		SceneManager.LoadScene(scenename);
	}

	// guarda la imagen elegida en camara o galeria
	public void SetImageCameraGallery(Texture2D texture)
	{
		textureCameraGallery = texture;
	}
}
