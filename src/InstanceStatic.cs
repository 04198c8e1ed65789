using UnityEngine;
using System.Collections;

/// <summary>
/// Spawner for one sticker type. ObjectController finds its spawner by _id, so ids must differ
/// between spawners.
/// </summary>
public class InstanceStatic : MonoBehaviour {

	public int _id;
	public Object _objeto;
	public RectTransform _hook;
	[HideInInspector]
	public int _count;
	public GameObject _root;
	public GameObject _instanceRoot;
	public CanvasManager _cManager;

	public int _max = 20;
	public int _spacing = 10;
	
	public void Start()
	{		
		if (_hook == null)
		{
			_hook = transform.FindChild("hook").GetComponent<RectTransform>();
		}

		_cManager =  FindObjectOfType<CanvasManager>();
		_root = GameObject.Find("Canvas");
	}

	//Instancia en el mismo canvas hay que tener en cuenta los ordenes
	public void Instanciar() // método click
	{
		// _count goes up only in InstanciarNoCanvas and down when a copy is binned; at _max the
		// click does nothing.
		if (_count < _max)
		{
			StartCoroutine("AudioPlay");
		}
	}

	public IEnumerator AudioPlay()
	{		
		if (GetComponent<AudioSource>() != null)
		{
			GetComponent<AudioSource>().Play();
		}
		
		// Waits 1.2 s after starting the sound before handing _id to the CanvasManager and
		// switching its mode.
		yield return new WaitForSeconds(1.2f);
		_cManager._id = _id;
		_cManager.ChangueMode();
	}

	public void InstanciarNoCanvas()
	{
		// Each copy is shifted right and down by _spacing per existing copy. With _count 2 and
		// spacing 10, the offset is +20, -20 from the hook.
		Vector3 position = new Vector3 (this._hook.transform.localPosition.x + (this._count * _spacing), this._hook.transform.localPosition.y - (this._count * _spacing), 0);
		//el parent que hemos elegido en la asignacion debe tener el mismo valor que los hijos que instanciamos
		GameObject copy = Instantiate(_objeto, position, Quaternion.identity) as GameObject;
		copy.name = _objeto.name;
		// false treats the position as local to _instanceRoot.
		copy.transform.SetParent(_instanceRoot.transform, false);
		copy.GetComponent<ObjectController>()._idInstance = _id;

		this._count ++;
	}	
}
