/*
 * A projectile that must be launched with fire(). fire() sets its color and matching material,
 * then pushes it along an angle. It destroys itself after three seconds or on touching any
 * trigger.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	private PlayerColor color;
	private float timeLeft = 3f;
	
	void Start() {

	}
	
	void Update() {
		timeLeft-= Time.deltaTime;
		if(timeLeft < 0)
			Destroy(gameObject);
	}
	
	public void fire(float angle, PlayerColor color) {
		this.color = color;
		if(color == PlayerColor.BLUE)
		{
			Material blueBullet = (Material)Resources.Load("BlueBullet", typeof(Material));
			renderer.sharedMaterial = blueBullet;
		}
		else if(color == PlayerColor.RED)
		{
			Material redBullet = (Material)Resources.Load("RedBullet", typeof(Material));
			renderer.sharedMaterial = redBullet;
		}
		else if(color == PlayerColor.PURPLE)
		{
			Material purpleBullet = (Material)Resources.Load("PurpleBullet", typeof(Material));
			renderer.sharedMaterial = purpleBullet;
		}

		Rigidbody rb = GetComponent<Rigidbody>();
		// Degrees become radians; the sine feeds z, so angle 0 heads along +x and 90 along +z.
		float x = Mathf.Cos(angle * Mathf.PI/180);
		float y = Mathf.Sin(angle * Mathf.PI/180);
		Vector3 dir = new Vector3(x,0,y)*30;
		rb.AddForce(dir);
	}

	public PlayerColor playerColor{
		get {
			return color;
		}
	}


	void OnTriggerEnter (Collider other) {
		Destroy(gameObject);
	}

}
