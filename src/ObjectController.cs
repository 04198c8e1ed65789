/*
 * Handles a spawned item. It looks up the InstanceStatic whose _id equals _idInstance. While being
 * dragged it moves to the top of its siblings, unless recording is on. When it is dropped onto an
 * overlapping collider named Papelera, it destroys itself and hands a slot back to that spawner.
 * The remaining getters expose its name, local position, Z rotation, X scale and Image to callers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ObjectController : MonoBehaviour {

	public int _idInstance;
	public InstanceStatic _instancer; // obtiene todas las referencias de instnacias
	private List<InstanceStatic>  _instList;
	
	void Awake () 
	{
		InstanceStatic [] instances = FindObjectsOfType<InstanceStatic>();
		_instList = new List<InstanceStatic>(instances);

		// Find returns null when no spawner's _id matches _idInstance.
		_instancer = _instList.Find(instance => instance._id == _idInstance);	 
	}

	void OnEnable()
	{
		_instancer = _instList.Find(instance => instance._id == _idInstance);	
	}

	public void CheckRef()
	{
        InstanceStatic[] instances = FindObjectsOfType<InstanceStatic>();
        _instList = new List<InstanceStatic>(instances);

		_instancer = _instList.Find(instance => instance._id == _idInstance);
	}

	public void Drag()
	{
		if (!AppManager.Manager.isRecording)
		{
			this.transform.SetAsLastSibling();
		}
	}

	//Destruye el objeto y baja en uno el contador
	public void DeleteCheck()
	{
		BoxCollider2D boxCollider = this.gameObject.GetComponent<BoxCollider2D> ();
		
		Collider2D[] col = Physics2D.OverlapAreaAll(boxCollider.bounds.min, boxCollider.bounds.max);

		// The query over its own bounds also finds this object's collider, so a single hit means
		// nothing else overlaps.
		if (col.Length > 1) {
						
			for (int i = 0; i < col.Length; i++) {
				if (col [i].name.Equals ("Papelera")) {
					// Lowering _count lets the spawner's _max check admit another copy.
					_instancer._count--;
					DestroyImmediate (this.gameObject);
					break;
				}
			}
			
		}
	}

	public string GetNameObject()
	{
		return this.gameObject.name;
	}

	public Vector3 GetPositionObject ()
	{
		return this.gameObject.transform.localPosition;
	}

	public float GetPositionObjectX ()
	{
		return this.gameObject.transform.localPosition.x;
	}

	public float GetPositionObjectY ()
	{
		return this.gameObject.transform.localPosition.y;
	}

	public float GetRotationZObject ()
	{
		return this.gameObject.transform.rotation.eulerAngles.z;
	}

	public float GetScaleObject ()
	{
		return this.gameObject.transform.localScale.x;
	}

	public Image GetImagePaintedObject ()
	{
		return this.gameObject.GetComponent<Image>();
	}
}
