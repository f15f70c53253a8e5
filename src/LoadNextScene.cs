/*
 * Cycles scenes on each left mouse release: menu goes to credits, credits to main, and any other
 * scene back to menu.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonUp(0)) {
			string nextScene = getNextScene();
			Debug.Log("Next scene: " +nextScene);
			Application.LoadLevel(nextScene);

		}
	}

	string getNextScene() {
		string currentScene = Application.loadedLevelName;
		if(currentScene.Equals("menu"))
		{
			return "credits";
		}
		else if(currentScene.Equals("credits"))
		{
			return "main";
		} 
		else {
			// So main and game_over both lead to menu.
			return "menu";
		}
	}
}
