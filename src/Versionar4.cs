/*
 * Shows the camera or gallery texture stored on AppManager as the background Image, once at start
 * and only when an Image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Versionar4 : MonoBehaviour 
{
	// DATOS IMAGEN ARTISTA
	public Image background;
	private Texture2D texture;

	// INIT
	void Start() 
	{
		LoadBackground();
	}

	void LoadBackground()
	{
		if (background != null) 
		{
			texture = AppManager.Manager.textureCameraGallery;
			
			background.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2( 0.5f, 0.5f ));	
		}
	}
}
