using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Profile screen for the session artist: shows name, photo and the music and navigation switches,
/// and deletes the artist.
/// </summary>
public class PerfilArtista : MonoBehaviour 
{
	// PERFIL ARTISTA
	[Header("Base de datos")]
	public DBConnection database;
	public string table;
	/// <summary>
	/// Read by index in DeleteArtist: 0 name, 1 music, 2 nav, 3 image name, 4 image path. The order
	/// must match these columns.
	/// </summary>
	public string[] attributes;
	private string[] values;
	
	[Header("CameraPicker")]
    public CameraImagePicker cameraPicker; // referencia al CameraPicker.cs;
	
	[Header("Datos artista")]
	public InputField inputName;
	public Image planeImage;
	public Slider sliderMusic;
	public Slider sliderNav;
	private float on = 1f;
	private float off = 0f;

	private int id;

	// BORRAR ARTISTA
	[Header("Borrar artista")]
	public GameObject panelBorrar;

	// INIT
	void Awake()
	{
		LoadArtist();

		ShowPanelDelete(false);
	}

	void LoadArtist()
	{
		id = Artista.Manager.idSession;

		inputName.text = Artista.Manager.nameSession;
		// imageSession must be set. The sprite covers the whole texture with a centred pivot.
		planeImage.sprite = Sprite.Create(Artista.Manager.imageSession, new Rect(0, 0, Artista.Manager.imageSession.width, Artista.Manager.imageSession.height), new Vector2( 0.5f, 0.5f ));

		if(Artista.Manager.musicSession) sliderMusic.value = on;
		else sliderMusic.value = off;
		// si se usa el script del slider
		if (sliderMusic.GetComponent<SliderController>() != null)
		{
			// Runs after the value is set, so the slider script picks up the session value.
			sliderMusic.GetComponent<SliderController>().UpdatePositionSliderDB();
		}

		if(Artista.Manager.navSession) sliderNav.value = on;
		else sliderNav.value = off;
		// si se usa el script del slider
		if (sliderNav.GetComponent<SliderController>() != null)
		{
			sliderNav.GetComponent<SliderController>().UpdatePositionSliderDB();
		}
	}

	// BORRAR ARTISTA
	public void ShowPanelDelete(bool visible)
	{
		if (panelBorrar != null)
		{
			panelBorrar.SetActive(visible);
		}
	}
	public void CallDeleteArtist()
	{
		StartCoroutine(DeleteArtist());
	}
    public IEnumerator DeleteArtist()
	{
		// eliminamos el artista desde la db y la imagen de CameraPicker
		database.OpenDB();
		// A zero session id skips the delete. Otherwise the row removed is the one in PlayerPrefs
		// "IDSession" if present, else the last ID in the table.
		if (id != 0) 
		{			
			if(PlayerPrefs.HasKey("IDSession")) id = PlayerPrefs.GetInt("IDSession");
			else id = database.SelectLastID(table); // seleccionar el ultimo ID en la tabla

			// Eliminamos la imagen
			yield return StartCoroutine( cameraPicker.DeleteImage(Artista.Manager.pathImageSession));
				
			// Eliminamos el Artista
			database.DeleteSingle(table, "ID", id.ToString());
		}

		// En caso de que no haya Artistas guardamos al Artista por defecto
		if ( !database.TableEmpty(table) ) // si la tabla no esta vacia buscar nuevo artista predeterminado
		{
			// The first remaining row becomes the new session artist.
			id = database.SelectFirstID(table);					// seleccionar el primer ID en la tabla

			// recogemos sus valores desde la db
			string nameArtist = GetData(id.ToString(), attributes[0]);
			// protección Sqlite3 almacena '0' y '1' en lugar de 0=false, 1=true
			bool music;
			// The stored "1"/"0" is read as a number, then as a boolean. Only an unreadable value
			// falls back to true for music and false for nav.
			try
			{
				music = System.Convert.ToBoolean(System.Convert.ToInt32(GetData(id.ToString(), attributes[1])));
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
				music = true;
			}
			bool nav;
			try
			{
				nav = System.Convert.ToBoolean(System.Convert.ToInt32(GetData(id.ToString(), attributes[2])));
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
				nav = false;
			}
			string nameImage = GetData(id.ToString(), attributes[3]);	// valor incluido el id de la tabla
			string pathImage = GetData(id.ToString(), attributes[4]);

			// Cargamos y almacenamos la imagen del Artista
			yield return StartCoroutine(cameraPicker.LoadImage(pathImage));

			// seteamos la sesion de Artista y le pasamos la imagen guardada en CameraPicker
			Artista.Manager.SetSession(id, nameArtist, music, nav, nameImage, cameraPicker.textureStorage, pathImage);
		}
		else	// En caso DB db vacia usamos el Artista por Defecto. Aunque no almacenamos en la db, necesitamos guardarlos en la base de datos en casos que se pida actualizar un atributo, evitar usar if dentro de los botones
		{
			// Empty table: the default image is saved first, because its path is only known from
			// imageStoragePath once the save has finished.
			yield return StartCoroutine(cameraPicker.SaveImagePNG(Artista.Manager.imageDefault, Artista.Manager.nameImageDefault));
            Artista.Manager.pathImageDefault = cameraPicker.imageStoragePath;

			// Insertar los valores or defecto en la tabla, al insertar los valores se usará ese ID para asignarlo a nameImage y hacerlo unico.
			int lastID = database.SelectLastID(table);									// Insert en la tabla con el primer id

			values = new string[attributes.Length];
			values[0] = Artista.Manager.nameDefault;
			// Booleans are stored as "1"/"0".
			values[1] = System.Convert.ToInt32(Artista.Manager.musicDefault).ToString();
			values[2] = System.Convert.ToInt32(Artista.Manager.navDefault).ToString();
			// If SelectLastID returns 4, the image name is nameImageDefault + "5".
			values[3] = Artista.Manager.nameImageDefault + (lastID + 1).ToString();		// unico por lastID
			values[4] = Artista.Manager.pathImageDefault;
			database.InsertInto(table, attributes, values);

			// Actualizar el id y el nameimage en Sesion
			id = database.SelectLastID(table); 				// Aceder a la db ID del artista por defecto
			Artista.Manager.SetSessionDefault(id, Artista.Manager.nameImageDefault + (lastID + 1).ToString(), Artista.Manager.pathImageDefault);
		}

		// Both branches end here, so the screen always shows whichever artist is now the session
		// artist.
		LoadArtist();
		ShowPanelDelete(false);
		database.CloseDB();
	}

	/// <summary>
	/// Returns the first column of the first matching row, or an empty string when none match. It
	/// opens and closes the connection itself.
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
					Debug.Log(item.ToString());
					data = item.ToString();
					return data;
				}		
			}

			return data;
		}

		return data;
	}
}
