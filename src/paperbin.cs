/*
 * Keeps the bin drawn on top every frame and shows _sprites[1] while any other collider overlaps
 * it, otherwise _sprites[0].
 */
using UnityEngine;
using UnityEngine.UI;

public class paperbin : MonoBehaviour 
{	
	public Sprite[] _sprites;

	void Update () 
	{
		this.gameObject.transform.SetAsLastSibling();
		DeteckOverlap();

	}

	// cambia el estado del sprite de la papelera
	public void DeteckOverlap()
	{
		BoxCollider2D boxCollider = this.gameObject.GetComponent<BoxCollider2D> ();
		
		Collider2D[] col = Physics2D.OverlapAreaAll(boxCollider.bounds.min, boxCollider.bounds.max);

		// The bin's own collider always counts as one hit.
		if (col.Length > 1) 
		{
			this.GetComponent<Image>().sprite = _sprites[1];
		}
		else
		{
			this.GetComponent<Image>().sprite = _sprites[0];
		}
	}  
}
