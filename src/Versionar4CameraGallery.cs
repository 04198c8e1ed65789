/*
 * Asks cameraPicker for a picture from the camera or gallery, then checks its imgChanged flag
 * every frame. Once the flag is set, the texture is handed to AppManager and a scene is loaded,
 * chosen by the artist's nav setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Versionar4CameraGallery : MonoBehaviour 
{	
	// CAMARA SELECCIONAR IMAGEN
	[Header("CameraPicker")]
	public CameraImagePicker cameraPicker; // referencia al CameraPicker.cs;

	// DATOS IMAGEN TALLER
	private Texture2D textureCameraGallery;

	[Header("Escena Versionar4")]
	public string nameScene;

	[Header("Escena Versionar4_NavEst")]
	public string nameScene_NavEst;

	// UPDATE
	void Update () 
	{
		CheckLoadImageCameraGallery();
	}

	// cargar imagen de camara o galeria
	void CheckLoadImageCameraGallery()
	{
		if (cameraPicker.imgChanged == true)
		{
			textureCameraGallery = cameraPicker.textureCameraGallery;
			AppManager.Manager.SetImageCameraGallery(textureCameraGallery);
			// Clearing the flag stops the same image from being handled again on later frames.
			cameraPicker.imgChanged = false; 
			
			if(!Artista.Manager.navSession) 
			{
				SceneManager.LoadScene(nameScene);	
			}
			else 
			{
				SceneManager.LoadScene(nameScene_NavEst);	
			}
		}
	}

	// CAMERA PICKER
	public void LoadImageFromCamera()//cam
	{
		cameraPicker.GetImageFromCamera();
	}
	public void LoadImageFromGallery()//gallery
	{
		cameraPicker.GetImageFromGallery();		
	}
}
