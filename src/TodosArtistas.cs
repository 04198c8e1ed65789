using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists every artist as a row; touching a row makes that artist the session and goes back.
/// </summary>
public class TodosArtistas : MonoBehaviour 
{
	// CAMARA SELECCIONAR ARTISTA
	[Header("Base de datos")]
	public DBConnection database;
	public string table;
	/// <summary>
	/// Indices used: 0 ID, 1 name, 2 music, 3 nav, 4 image name, 5 image path.
	/// </summary>
	public string[] attributes;
	private string[] values;

	[Header("Imagen usuario")]
	public CameraImagePicker cameraPicker;
	public GameObject prefabArtist;
	public GameObject panelContainer;
	private int numArtists;

	[Header("Escena back")]
	public ButtonPressed buttonBack;

	[Header("Filas de artistas")]
	public List<FilaArtista> rowsArtists = new List<FilaArtista>(); // Referencia a las filas de artistas
	
	// detección de eventos en los paneles de artistas UI
	void OnEnable()
	{
		// Rows are created in Awake, which runs before OnEnable, so the created rows get
		// subscribed too.
		for (int i = 0; i < rowsArtists.Count; i++)
		{
			rowsArtists[i].OnPickArtist += HandleOnPickArtist;
		}
	}

	void OnDisable()
	{
		for (int i = 0; i < rowsArtists.Count; i++)
		{
			rowsArtists[i].OnPickArtist -= HandleOnPickArtist;
		}
	}

	void HandleOnPickArtist (int idRow)
	{
		StartCoroutine(InitSessionByID( idRow ));
	}

	// INIT
	void Awake ()
	{
		// obtenemos los datos de los Artistas
		LoadAllArtists();
	}

	// carga todos los Artistas
	void LoadAllArtists()
	{		
		// comprobar si la tabla esta vacia
		// si existen datos guardados en la db se instancian filas, si no existen datos en db se usara el artista por defecto
		database.OpenDB();
		if ( !database.TableEmpty(table) ) // si la tabla no esta vacia
		{
			// se instancian las posibles filas de artistas
			numArtists = database.TableNumRows(table);
			// Data row i is written to rowsArtists[i], so the list must start empty.
			for (int i = 0; i < numArtists; i++)
			{
				// instanciamos los paneles con los datos segun el numero de artista segun la db 
				GameObject currentRow = Instantiate(prefabArtist, new Vector3(0,0,0), Quaternion.identity);
				currentRow.name = "Fila Artista " + (i+1);
				// le damos un padre esto es importante en instantiate si queremos la posicion en world(si no todo en 0,0,0)
				currentRow.transform.SetParent(panelContainer.transform, false ); 

				// agregamos la fila a la lista inspector para detección de eventos click
				if (currentRow.GetComponent<FilaArtista>() != null)
				{
					rowsArtists.Add(currentRow.GetComponent<FilaArtista>());
				}
			}

			// recogemos el id, el nombre y la ruta de la imagen de usuario de la tabla artista
			string collection = attributes[0] + ", " + attributes[1] + ", " + attributes[5];
			ArrayList dataRow = database.SingleSelect(table, collection);
			
			if (dataRow.Count > 0) 
			{
				// variables para aceder a los datos en los indices correspondientes
				int idxType = 0;
				int idxRow = 0;
				// Must equal the number of columns selected. With 3 columns and 6 values, idxType
				// runs 0,1,2,0,1,2 and idxRow runs 0,0,0,1,1,1.
				int idxIter = 3; // indice de iteración del for

				foreach (ArrayList row in dataRow)
				{
					foreach (object item in row)
					{
						// Each value gets its own coroutine, and they are not awaited; only the
						// image case yields.
						StartCoroutine (InitRowsArtists (item.ToString(), idxType, idxRow));

						idxType ++;
						if (idxType >= idxIter)
						{
							idxType = 0; 
							idxRow ++;
						}
					}
				}
			}
		}
		database.CloseDB();
	}

	// inicializa las filas
	IEnumerator InitRowsArtists(string data, int typeData, int row)
	{
		switch (typeData)
		{
		case 0: // Almacenamos el id para localizar el artista
			// Throws if the ID column is not numeric.
			rowsArtists[row].id = System.Convert.ToInt32(data);
			break;
		case 1: // Almacenamos el texto en la variable de toma datos del nombre de usuario en el .cs de la fila
			rowsArtists[row].nameText.text = data;
			break;
		case 2: // cargamos la imagen de usuario asignandoselo a la textura del .cs de la fila
			yield return StartCoroutine(cameraPicker.LoadImageArtist(data));
			
			// seteamos la imagen en la fila
			rowsArtists[row].SetImage(cameraPicker.textureStorage);		
			break;
		}
	}

	// al tocar una fila se establecen los valores como sesion desde la Db
	IEnumerator InitSessionByID(int idArtist)
	{
		database.OpenDB();
		string nameArtist = GetData(idArtist.ToString(), attributes[1]);
		// protección Sqlite3 almacena '0' y '1' en lugar de 0=false, 1=true
		bool music;
		try
		{
			// The stored "1"/"0" is read as a number, then as a boolean.
			music = System.Convert.ToBoolean(System.Convert.ToInt32(GetData(idArtist.ToString(), attributes[2])));
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
			music = true;
		}
		bool nav;
		try
		{
			nav = System.Convert.ToBoolean(System.Convert.ToInt32(GetData(idArtist.ToString(), attributes[3])));
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
			nav = false;
		}
		string nameImage = GetData(idArtist.ToString(), attributes[4]);
		string pathImage = GetData(idArtist.ToString(), attributes[5]);

		// cargamos la imagen 
		yield return StartCoroutine(cameraPicker.LoadImage(pathImage));

		// seteamos la sesion de Artista y le pasamos la imagen guardada en CameraPicker
		Artista.Manager.SetSession(idArtist, nameArtist, music, nav, nameImage, cameraPicker.textureStorage, pathImage);

		database.CloseDB();

		// regresamos a la escena del panel del artista sin cerrar sesion
		buttonBack.BackSceneTodosArtistas();
	}

	/// <summary>
	/// First column of the first matching row, or empty string; opens and closes the connection
	/// itself.
	/// </summary>
	string GetData(string id, string itemSelect)
	{
		database.OpenDB();
		string data = string.Empty;
		ArrayList dataRow = database.SingleSelectWhere(table, itemSelect, "ID", "=", id);
		database.CloseDB();

		if (dataRow.Count > 0)
		{
			foreach (ArrayList row in dataRow)
			{ 
				foreach (object item in row)
				{
					data = item.ToString();
					return data;
				}		
			}

			return data;
		}

		return data;
	}
}
