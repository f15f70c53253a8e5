/*
 * When quitting outside the main scene, has the shared InputManager close its connection.
 */
using UnityEngine;

public class CloseInputManager : MonoBehaviour {

	void OnApplicationQuit() {
		string level = Application.loadedLevelName;
		if(!level.Equals("main"))
		{
			InputManager im = InputManager.instance;
			im.OnApplicationQuit();
		}
	}

}
