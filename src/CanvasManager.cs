/*
 * Sets up a colouring scene. When the "Versionar2" scene loads, it finds that scene's objects by
 * name and flags a deferred setup, after which Seteo gives the CPKPicture the texture and material
 * chosen by _id. ChangueMode swaps which of two scenario objects is drawn on top, toggles the
 * toolbar images, the camera colour and the "UI2" layer, then reapplies the picture. InstanceMini
 * places a copy of the matching InstanceStatic's prefab showing the CPKPicture's stored texture.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasManager : MonoBehaviour {

	public int _id;

	[Header("Listas")]
	[Tooltip("Han de tener la misma capacidad")]
	public List<Texture2D> _textureList;	
	public List<Material> _materialList;

	[Header("Toggle Painter")]
	public GameObject _escenario1;
	public GameObject _escenario2;
	public Image _toToggle1;
	public Image _toToggle2;
	public GameObject _toToggle3;
	public Image _toToggle4;
	public Transform _ObjPool;

	[Header("Textura guardada")]
	public Image _sprite;

	CPKPicture _cpk;
	bool _canSearch;

	public InstanceStatic[] instanceObjectList;

	[Header("Colores")]
	public Color c1;
	public Color c2;

	[Header("test Instances")]
	Vector3 position;

	GameObject canvas;
	GameObject go;

	/// <summary>
	/// Seteo runs on the first Update after the scene loads and clears the flag, so it happens once
	/// per load.
	/// </summary>
	void Update() {
		if (_canSearch) {
			Seteo();
		}
	}

	void OnLevelWasLoaded(int level) {
		if (SceneManager.GetSceneByName("Versionar2") == SceneManager.GetActiveScene()) {
			_cpk = GameObject.Find("ColouringPicture").GetComponent<CPKPicture>();
			_escenario1 = GameObject.Find("Escenario1");
			_escenario2 = GameObject.Find("Escenario2");
			_toToggle1 = GameObject.Find("BG1").GetComponent<Image>();
			_toToggle2 = GameObject.Find("BG2").GetComponent<Image>();
			_toToggle3 = GameObject.Find("ToolbarVersionar");
			_toToggle4 = GameObject.Find("Papelera").GetComponent<Image>();
			_ObjPool = GameObject.Find("RootObjs").transform;
			_sprite = GameObject.Find("Auxiliar").GetComponent<Image>();
			_canSearch = true;
			instanceObjectList = FindObjectsOfType<InstanceStatic>();
		}
	}

	/// <summary>
	/// _id indexes both lists, which is why they must have the same length; assigning mainTexture
	/// on sharedMaterial changes it for every renderer sharing that material.
	/// </summary>
	public void Seteo() {
		_cpk._matRell = _materialList[_id];
		_cpk.LoadPicture(_textureList[_id]);
		GameObject.Find("CapaRelleno").GetComponent<Renderer>().sharedMaterial.mainTexture = _materialList[_id].mainTexture;
		_cpk.Clear();
		_canSearch = false;
	}

	public void ChangueMode() {
		// Index 1 is read as scenario 1 being on top, so this branch brings scenario 2 forward and
		// hides the toolbar images; the else branch restores them.
		if (_escenario1.transform.GetSiblingIndex() == 1) {
			_escenario2.transform.SetAsLastSibling();
			_toToggle1.enabled = false;
			_toToggle2.enabled = false;
			_toToggle3.SetActive(false);
			_toToggle4.enabled = false;
			SetColorCam(c2);
		} else {
			_escenario1.transform.SetAsLastSibling();
			_toToggle1.enabled = true;
			_toToggle2.enabled = true;
			_toToggle3.SetActive(true);
			_toToggle4.enabled = true;
			SetColorCam(c1);
		}
		// XOR flips the UI2 bit, so each call alternates that layer between shown and hidden.
		Camera.main.cullingMask ^= 1 << LayerMask.NameToLayer("UI2");
		Seteo();
	}

	public void InstanceMini() {
		for (int i = 0; i < instanceObjectList.Length; i++) {
			if (instanceObjectList[i]._id == _id) {
				// Each copy is offset diagonally by its count: hook at (100, 200), count 2 and
				// spacing 10 give (120, 180, 0).
				position = new Vector3(instanceObjectList[i]._hook.transform.localPosition.x + instanceObjectList[i]._count * instanceObjectList[i]._spacing,
				instanceObjectList[i]._hook.transform.localPosition.y - instanceObjectList[i]._count * instanceObjectList[i]._spacing, 0);
				canvas = FindObjectOfType<Canvas>().gameObject;
				go = Instantiate(instanceObjectList[i]._objeto, position, Quaternion.identity) as GameObject;
				// Pivot Vector2.zero puts the sprite's origin at its bottom-left corner.
				go.GetComponent<Image>().sprite = Sprite.Create(_cpk._cip.textureStorage, new Rect(0f, 0f, _cpk._cip.textureStorage.width, _cpk._cip.textureStorage.height), Vector2.zero);
				go.transform.SetParent(_ObjPool, false);
				go.name = instanceObjectList[i]._objeto.name;
				go.GetComponent<ObjectController>()._idInstance = _id;
				// Only the first InstanceStatic whose _id matches is used; its count grows so the
				// next copy steps further along the diagonal.
				instanceObjectList[i]._count++;
				break;
			}
		}
	}

	void SetColorCam(Color c) {
		Camera.main.backgroundColor = c;
	}
}
