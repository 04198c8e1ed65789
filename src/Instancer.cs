/*
 * Spawns copies of _objeto under the scene's Canvas, at most _max of them, and tags each copy's
 * ObjectController with this _id.
 */
using UnityEngine;

public class Instancer : MonoBehaviour {

	public int _id;
	public Object _objeto;
	public RectTransform _hook;
	[HideInInspector]
	public int _count;

	public int _max = 20;
	public int _spacing = 10;

	public void Instanciar()
	{		
		if (_count < _max)
		{
			// The world offset grows with _count: with spacing 10, the third copy (_count 2) sits
			// 20 right of and 20 below the hook.
			Vector3 position = new Vector3 (this._hook.transform.position.x + (this._count * _spacing), this._hook.transform.position.y - (this._count * _spacing), 0);
			GameObject foundObject = FindObjectOfType<Canvas>().gameObject;
			
			GameObject copy = Instantiate(_objeto, position, Quaternion.identity) as GameObject;
			copy.transform.SetParent(foundObject.transform, true);
			copy.GetComponent<ObjectController>()._idInstance = _id;
			this._count ++;
		}
	}
}
