using UnityEngine;

public class Main : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// The cursor stays hidden once this scene starts.
		Screen.showCursor = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
