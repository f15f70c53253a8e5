using UnityEngine;

public class GlassParticle : MonoBehaviour {

	/// <summary>
	/// Lifetime is a whole number of seconds, 5 to 7.
	/// </summary>
	private float timeLeft = Random.Range(5,8);
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		timeLeft-= Time.deltaTime;
		if(timeLeft < 0)
			Destroy(gameObject);
	}
}
