using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour, MouseListener {

	/// <summary>
	/// Players merge within 2 units but split only beyond 2.5; between the two, the current state
	/// is kept, so the pair does not flicker at the edge.
	/// </summary>
	private const float MERGE_DISTANCE = 2f;
	private const float SPLIT_DISTANCE = 2.5f;

	public static PlayerManager instance;
	public GameObject playerPrefab;
	public GameObject mergedPlayerPrefab;

	private GameObject player1;
	private GameObject player2;
	private GameObject mergedPlayer;
	public ScrollManager scrollManager;

	public ArrayList players;
	public Slider mergePowerSlider;
	public bool gameHasStarted = false;

	private System.DateTime player1LastUpdate = System.DateTime.Now;
	private System.DateTime player2LastUpdate = System.DateTime.Now;

	void Start () {

		this.player1LastUpdate = System.DateTime.Now;
		this.player2LastUpdate = System.DateTime.Now;

		// Player 3 is added after merge, at the beginning there's none
		this.mergedPlayer = null;

		// Hasn't started, waiting for first player
		this.gameHasStarted = false;

		players = new ArrayList();
		
		// Registreer onzelf voor muisgebeurtenissen
		instance = this;
		// Needs InputManager.Start to have run first, because that is where instance gets set.
		InputManager.instance.addMouseHandler (this);
	}

	/// <summary>
	/// The loop runs before the Add, so the player is never paired with itself. Each new player
	/// ignores collisions with every player already listed.
	/// </summary>
	void addPlayer(GameObject player) {
		
		// Scripts uit
		CharacterController cc1 =  player.GetComponent<CharacterController>();
		Collider[] allColliders1 = cc1.GetComponents<Collider>();
		for(var b = 0; b < players.Count; b++) {
			CharacterController cc2 = (players[b] as GameObject).GetComponent<CharacterController>();
			Collider[] allColliders2 = cc2.GetComponents<Collider>();
			foreach (Collider c1 in allColliders1) {
				foreach(Collider c2 in allColliders2) {
					// Disable collision between the players
					Physics.IgnoreCollision(c1, c2);
				}
			}
		}


		
		player.GetComponent<PlayerBehaviour>().scrollManager = scrollManager;
		players.Add(player);

		AudioSource audio = GetComponent<AudioSource>();
		audio.Play();
	}

	// Wordt aangeroepen when the cleaner is touching the player
	public void removePlayer(GameObject player) {
		// Removing a player that is not in the list does nothing; the object is destroyed anyway.
		players.Remove(player);
		Byebye (player);
	}

	// Update is called once per frame
	void Update () {

		// Bij start van het spel NOG GEEN SPELERS
		if(player1 == null && player2 == null) {
			
			// Both slots empty means game over; player1 is filled by the first local input event.
			Application.LoadLevel("game_over");
			
		}
		

		// Merges run before dead players are removed, so a player below 0 health still counts in
		// this frame.
		handleMerges();

		// Kijk eerst naar speler 1
		player1 = handlePlayerUpdate(player1);		
		
		// Kijk naar speler 2
		player2 = handlePlayerUpdate(player2);

		// A missing player counts as -1, so this check needs both players gone or below 0.
		int health1 = getPlayerHealth(player1);
		int health2 = getPlayerHealth(player2);
		if(health1 < 0 && health2 < 0) {
			Application.LoadLevel("game_over");
		}
	}

	int getPlayerHealth(GameObject player) {

		int health = -1;
		if(player != null) {
			PlayerBehaviour p = player.GetComponent<PlayerBehaviour>();
			health = p.health;
		}

		return health;
	}

	// Returns the new player, this might be null
	GameObject handlePlayerUpdate(GameObject player) {

		
		if(player != null) {
			PlayerBehaviour pb = player.GetComponent<PlayerBehaviour>();
			// Destroy takes effect at the end of the frame, so pb can still be read below.
			if(pb.health < 0){
				removePlayer (player);
				player = null;
			}
			
			int mp = pb.mergePower;
			// The slider only moves down: it shows the lowest merge power seen so far.
			if(mp < mergePowerSlider.value) {
				mergePowerSlider.value = mp;
			}
		} 
		return player;
	}

	
	void handleMerges() {

		// Merge en slip code

		// player1 & player2 voor afstand

		if(player1 == null || player2 == null) {
			return;
		}
		Vector3 pos1 = player1.transform.position;
		Vector3 pos2 = player2.transform.position;
		float dist = Vector3.Distance(pos1, pos2);
		if(dist <= MERGE_DISTANCE) {
			PlayerBehaviour pb1 = player1.GetComponent<PlayerBehaviour>();
			PlayerBehaviour pb2 = player2.GetComponent<PlayerBehaviour>();
			// The smaller of the two merge powers decides; both must be above 0 to merge.
			int mp = pb1.mergePower;
			if(pb2.mergePower < mp) {
				mp = pb2.mergePower;
			}

			if(mp > 0) {
				Vector3 dest;
				dest.x = (pos1.x + pos2.x)*0.5f;
				// The merged form sits at the midpoint at a fixed height of 0.8: players at x 0
				// and x 2 give x 1.
				dest.y = 0.8f;
				dest.z = (pos1.z + pos2.z)*0.5f;
				if(mergedPlayer == null) {
					// Spawn player 3 in between player 1 & 2
					mergedPlayer = Instantiate(mergedPlayerPrefab, dest, Quaternion.identity) as GameObject;
					addPlayer(mergedPlayer);
					// Spelers veranderen van kleur 
					pb1.color = PlayerColor.PURPLE;
					pb2.color = PlayerColor.PURPLE;
				} else {
					// Already merged
					mergedPlayer.transform.position = dest;
				}
				
				// PLAAT MERGE POWER TUSSEN PLAYER1 en PLAYER2
				// Decrease mergePower

				pb1.mergePower = pb1.mergePower -1;
				// Each merged frame costs both players 1 merge power, so one matching field (+10)
				// pays for 10 frames.
				pb2.mergePower = pb2.mergePower -1;

			} else if(mergedPlayer != null) {
				// Kill player3
				removePlayer(mergedPlayer);
				Byebye(mergedPlayer);
				mergedPlayer = null;
				
				pb1 = player1.GetComponent<PlayerBehaviour>();
				pb2 = player2.GetComponent<PlayerBehaviour>();
				
				// After a split, player1 always becomes red and player2 always becomes blue.
				pb1.color = PlayerColor.RED;
				pb2.color = PlayerColor.BLUE;
			}
		} else if(dist > SPLIT_DISTANCE && mergedPlayer != null) {
			// Kill player3
			removePlayer(mergedPlayer);
			Byebye(mergedPlayer);
			mergedPlayer = null;

			PlayerBehaviour pb1 = player1.GetComponent<PlayerBehaviour>();
			PlayerBehaviour pb2 = player2.GetComponent<PlayerBehaviour>();
			pb1.color = PlayerColor.RED;
			pb2.color = PlayerColor.BLUE;

			} 
		
	}

	/// <summary>
	/// The children are destroyed first, then the object itself.
	/// </summary>
	public void Byebye(GameObject moeder) {
		foreach (Transform child in moeder.transform) {
			GameObject.Destroy(child.gameObject);
		}
		
		Destroy(moeder);
	}

	public void handleEvent (MouseEvent e) {

		if(e.id == MouseEvent.LOCAL_PLAYER_ID) {

			// LOCAL_PLAYER_ID doet het spel starten!!! player1
			if(player1 == null) {
				// ROOD is de speler met de verbinding naar de SERVER
				// SPAWNEN
				player1 = Instantiate(playerPrefab, new Vector3(0, 0.8f, 0), Quaternion.identity) as GameObject;
				// The first local event spawns player1 at the origin.
				PlayerBehaviour p = player1.GetComponent<PlayerBehaviour>();
				// Alhoewel geforceerd gezet verander de kleur door merge situaties van colorvorm
				p.color = PlayerColor.RED;
				addPlayer(player1);
			}

			// The axis values become targetVector directly on x and z; PlayerBehaviour caps the
			// length.
			Vector3 dir = new Vector3(0,0,0);
			dir.x = e.horizontal_delta;
			dir.z = e.vertical_delta;

			player1LastUpdate = System.DateTime.Now;
			PlayerBehaviour pb = player1.GetComponent<PlayerBehaviour>();
			pb.targetVector = dir;

		} else if (e.id == MouseEvent.REMOTE_PLAYER_ID) {
			
			// speler2
			if(player2 == null) {
				// Requires player1: the remote player spawns at player1's x and z, at height 2.
				player2 = Instantiate(playerPrefab, new Vector3(player1.transform.position.x, 2, player1.transform.position.z), Quaternion.identity) as GameObject;
				PlayerBehaviour p = player2.GetComponent<PlayerBehaviour>();
				// Alhoewel geforceerd gezet verander de kleur door merge situaties van colorvorm
				p.color = PlayerColor.BLUE;
				addPlayer(player2);
				// The second player's arrival is what lets force fields roll a random colour.
				this.gameHasStarted = true;
			}

			Vector3 dir = new Vector3(0,0,0);
			dir.x = e.horizontal_delta;
			dir.z = e.vertical_delta;


			player2LastUpdate = System.DateTime.Now;
			PlayerBehaviour pb = player2.GetComponent<PlayerBehaviour>();
			pb.targetVector = dir;

		}
	}
}
