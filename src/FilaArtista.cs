using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of TodosArtistas: the artist's id, name and photo. Touching the row raises OnPickArtist.
/// </summary>
public class FilaArtista : MonoBehaviour 
{
	// Eventos
	public event Action<int> OnPickArtist;

	[Header("Datos artista")]
	public int id;
	public Text nameText;
	public Image imageArtist;

	// Eventos
	private void FireOnPickArtist()
	{
		if (OnPickArtist != null)
			OnPickArtist(id);
	}

	// muestra la imagen del artista en la fila
	public void SetImage(Texture2D texture)
	{
		imageArtist.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2( 0.5f, 0.5f ));
	}

	// click en la fila (boton)
	public void PickArtist()
	{
		FireOnPickArtist();
	}
}
