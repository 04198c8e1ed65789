using UnityEngine;

/// <summary>
/// Back button of TodosArtistas; scene loading is left to AppManager.
/// </summary>
public class ButtonPressed : MonoBehaviour 
{
	[Header("Escena artista")]
	public string nameSceneArtista;

	// regresa a la escena del artista
	public void BackSceneTodosArtistas()
	{
		AppManager.Manager.ChangeScene(nameSceneArtista);
	}
}
