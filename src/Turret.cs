/*
 * Picks a random color at Start. Each frame it eases the cannon toward a random target angle and
 * fires bullets of that color, faster as the scroll amount grows.
 */
using UnityEngine;

public class Turret : MonoBehaviour {

	public GameObject bullet;
	public float minAngle;
	public float maxAngle;
	public GameObject cannon;
	private float targetRotation;
	private float cannonRotation;
	private bool stillHaveToShoot;
	private PlayerColor color;
	private float timeSinceLastBullet = 0;
	private float timeUntilAim = 0;

	// Use this for initialization
	void Start () {
		if(Random.Range(0,2) == 1) {
			color = PlayerColor.BLUE;
		} else {
			color = PlayerColor.RED;
		}

		// The value can exceed 80 only once scrollAmount is above 80, and purple grows likelier as
		// scrolling continues.
		if(Random.Range(0f, ScrollManager.scrollAmount) > 80f) {
			color = PlayerColor.PURPLE;
		}

	}
	
	// Update is called once per frame
	void Update () {
		timeUntilAim -= Time.deltaTime;

		if(timeUntilAim < 0) {
			this.targetRotation = Random.Range(minAngle, maxAngle);
			// No new target until a shot resets the wait to 0.2 seconds.
			timeUntilAim = 1000;
		}

		float diff = this.targetRotation - this.cannonRotation;
		if(Mathf.Abs(diff) >= 180) {
			diff -= 360;
		}

		// Each frame covers 40% of the remaining gap; e.g. 100 degrees left moves 40.
		float movement = diff / 2.5f;
		this.cannonRotation = this.cannonRotation + movement;
		cannon.transform.Rotate(0,0,movement);

		// Example: scrollAmount 0 gives 1 second, 40 gives 0.625, and 80 or more reaches the 0.25
		// floor.
		float timeBetweenBullets = 1-(ScrollManager.scrollAmount/80) * 0.75f;
		if(timeBetweenBullets < 0.25f) timeBetweenBullets = 0.25f;
		this.timeSinceLastBullet += Time.deltaTime;
		if(timeSinceLastBullet > timeBetweenBullets) {
			this.timeSinceLastBullet = 0;
			this.timeUntilAim = 0.2f;
			this.shoot ();
		}

	}

	void shoot() {
		float x = Mathf.Cos(-this.cannonRotation * Mathf.PI / 180) * 0.6f;
		float y = Mathf.Sin(-this.cannonRotation * Mathf.PI / 180) * 0.6f;
		GameObject go = Instantiate(bullet, gameObject.transform.position + new Vector3(x,0.666f,y), Quaternion.identity) as GameObject;
		
		Bullet b = go.GetComponent<Bullet>();
		// Same negated angle as the spawn offset, so the bullet moves outward from its muzzle
		// point.
		b.fire(-(this.cannonRotation), color);

	}
}
