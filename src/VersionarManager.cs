/*
 * Clears loadFromEdit on start and passes scene names on to AppManager.
 */
using UnityEngine;

public class VersionarManager : MonoBehaviour 
{
	// INIT
	void Start () 
	{
		AppManager.Manager.loadFromEdit = false;
	}

    public void SceneChangue(string scenename)
	{		
		AppManager.Manager.ChangeScene(scenename);
	}	
}
