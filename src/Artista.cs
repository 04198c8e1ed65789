using UnityEngine;

/// <summary>
/// The session artist, kept across scene loads. Until an artist is chosen the session is the
/// default artist set in the scene, with id 0.
/// </summary>
public class Artista : MonoBehaviour 
{
	// Instancia unica
	public static Artista Manager;

	// SESION ARTISTA
	[Header("Sesion")]
	public int idSession;
	public string nameSession;
	public bool musicSession;
	public bool navSession;
	public Texture2D imageSession;
	public string pathImageSession;
	private string nameImageSession;

	// ARTISTA POR DEFECTO
	[Header("Artista por defecto")]
	public string nameDefault;
	public bool musicDefault;
	public bool navDefault;
	public Texture2D imageDefault;
	public string nameImageDefault;
	// Se asigna al guardar la imagen por defecto
	[HideInInspector]
	public string pathImageDefault;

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

		// La sesion empieza con el Artista por defecto, id 0 (no esta en la db)
		idSession = 0;
		nameSession = nameDefault;
		musicSession = musicDefault;
		navSession = navDefault;
		imageSession = imageDefault;
		nameImageSession = nameImageDefault;
	}

	// establece la sesion de un Artista de la db
	public void SetSession(int id, string nameArtist, bool music, bool nav, string nameImage, Texture2D image, string path)
	{
		idSession = id;
		nameSession = nameArtist;
		musicSession = music;
		navSession = nav;
		nameImageSession = nameImage;
		imageSession = image;
		pathImageSession = path;

		// PerfilArtista lee el id de la sesion desde aqui
		PlayerPrefs.SetInt("IDSession", id);
	}

	// establece la sesion del Artista por defecto una vez guardado en la db
	public void SetSessionDefault(int id, string nameImage, string path)
	{
		SetSession(id, nameDefault, musicDefault, navDefault, nameImage, imageDefault, path);
	}
}
