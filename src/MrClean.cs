using UnityEngine;

public class MrClean : MonoBehaviour {
	public PlayerManager playerManager;
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Trigger contact is only logged here.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		Debug.Log("QQQQQ");
	}


	
	// Update is called once per frame
	void Update () {
	
	}
}
