using UnityEngine;

public class PlayerBehaviour : MonoBehaviour {

	/// <summary>
	/// Starts at 100. A field of another colour costs 25, so the fifth such hit (down to -25) gets
	/// the player removed, since removal needs a value below 0.
	/// </summary>
	private volatile int healthHolder = 100;
	public Vector3 targetVector;

	// variable voor heen en weer schuiven
	private volatile int mergePowerHolder;

	/// <summary>
	/// Caps the length of the steering input; the forward drift of 3.04 is added after the cap.
	/// </summary>
	public float max_speed = 25f;
	public GameObject pyramidPrefab;
	public ScrollManager scrollManager;
	private PlayerColor playerColor;

	void Start() {
		health = 100;
	}

	public int health {
		get {
			return healthHolder;
		}
		set {
			healthHolder = value;
		}
	}

	// variable voor heen en weer schuiven
	public int mergePower {
		get {
			return mergePowerHolder;
		}
		set {
			mergePowerHolder = value;
		}
	}

	public PlayerColor color {
		get {
			return playerColor;
		}
		set {
			playerColor = value;
			// A child named "ParticlesOutside" with a ParticleSystem is required.
			GameObject particles = transform.FindChild("ParticlesOutside").gameObject;
			ParticleSystem ps = particles.GetComponent<ParticleSystem>();
			// Only blue shows blue particles; red and purple both show red.
			if(playerColor == PlayerColor.BLUE) {
				ps.startColor = Color.blue;
			} else {
				ps.startColor = Color.red;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		CharacterController controller = GetComponent<CharacterController>();
		Vector3 forward = new Vector3(0,0,3.04f);

		// Shortens the input to max_speed and keeps its direction: (30,0,40) has length 50 and
		// becomes (15,0,20).
		if(targetVector.magnitude > max_speed) {
			targetVector = targetVector*(max_speed/targetVector.magnitude);
		} 

		forward = forward + targetVector;
		// SimpleMove takes a speed in units per second and applies gravity.
		controller.SimpleMove(forward);
		

	}
	
	void OnTriggerEnter (Collider other) {
		// Check of het object een obstakel is
		Forcefield forcefield = other.gameObject.GetComponent<Forcefield>();
		if(forcefield != null) {

			// A purple player differs from every red or blue field, so it loses 25 health here
			// even though it still breaks the field.
			if(forcefield.color != playerColor) {
				// Verlaag de HP
				health = health - 25;
			} else {
				// Verhoog de mergepower
				mergePower = mergePower + 10;
			}

			// Verwerk de botsing
			handleForceFieldCollision(other, forcefield);
		}


		// Check of het object een bullet is
		Bullet bullet = other.gameObject.GetComponent<Bullet>();
		if(bullet != null) {
			// Check of het een vreemde bullet is
			if(bullet.playerColor != playerColor && playerColor != PlayerColor.PURPLE) {
				// Verlaag de HP
				health = health - 4;
			}
		}

	}

	void handleForceFieldCollision(Collider other, Forcefield f) {
		// Only a matching or purple player shatters the field; other colours pass through after
		// taking the damage.
		if(f.color == playerColor || playerColor == PlayerColor.PURPLE) {
			// Build blocks
			Vector3 center = other.bounds.center;
			float width = other.bounds.size.x;
			float height = other.bounds.size.y;	
			float depth = other.bounds.size.z;

			// Reading .material gives the field's own material instance, and all fragments take
			// its look.
			Material mat = f.transform.GetChild(0).renderer.material;

			// Build n by m blocks ;)
			int n = 10;
			int m = 4;
			for(int i = 0; i < n; i++) {
				for(int j = 0; j < m; j++) {
					// A 10 by 4 grid across the field's x and y extent at its centre depth; a
					// width of 5 gives x offsets -2.5, -2.0, and so on up to 2.0.
					GameObject go = Instantiate(pyramidPrefab, new Vector3(center.x + (-width/2 + width * i/n), center.y + (-height/2 + height * j/m), center.z), Quaternion.identity) as GameObject;

					go.renderer.material = mat;

					go.transform.Rotate(new Vector3(Random.Range(0,360), Random.Range(0,360), Random.Range(0,360)));
					
					CharacterController controller = GetComponent<CharacterController>();
					// Fragments must not block the player that broke the field.
					Physics.IgnoreCollision(go.collider, controller.collider);
					
					Rigidbody rb = go.GetComponent<Rigidbody>();
					rb.AddForce(new Vector3(Random.Range(-5f, 5f), Random.Range(-10f, 35f), Random.Range(-10f, 20f)));
				}
			}	

			// Get rid of the forcefield
			f.Byebye();

			// This object needs an AudioSource for the shatter sound.
			AudioSource audio = GetComponent<AudioSource>();
			audio.Play();
		}


	}
}
