/*
 * A palette button handler sets the CPKPicture brush colour to _color; buttons other than "Eraser"
 * also show the shared "Brush" marker and move it under their first child, while the eraser hides
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorManagement : MonoBehaviour {

	public Color _color;

	public void SetColor() {
		GameObject go = GameObject.Find("Brush");
		if (!gameObject.name.Equals("Eraser")) {
			if (!go.GetComponent<Image>().enabled) {
				go.GetComponent<Image>().enabled = true;
			}
			go.transform.SetParent(gameObject.transform.GetChild(0).transform, false);
			CPKPicture cpk = FindObjectOfType<CPKPicture>();
			cpk.brushColor = _color;
		} else {
			go.GetComponent<Image>().enabled = false;
			CPKPicture cpk = FindObjectOfType<CPKPicture>();
			cpk.brushColor = _color;
		}
	}
}
