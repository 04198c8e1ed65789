/*
 * Passes a scene name from a UI event on to AppManager's scene change.
 */
using UnityEngine;

public class ToolBarFeatures : MonoBehaviour {

	// Taller Scene
	public void SceneChangue(string scenename)
	{		
		AppManager.Manager.ChangeScene(scenename);
	}
}
