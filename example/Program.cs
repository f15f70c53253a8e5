// The start: does the host's part that Unity's scenes and prefabs did, building the four scenes in
// code, and runs the game in the stand-in's player loop until Escape or Ctrl+C.
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static void Main()
	{
		// The loop calls Scenes.Build with this name first, then again with each level name that
		// Application.LoadLevel asks for, after it has cleared the old scene's objects.
		PlayerLoop.Run(Scenes.Build, "menu");
	}
}

/// <summary>
/// Builds a scene by name: menu, credits, game_over or main.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// MakeBody, MakePlayer and MakeTile put their objects under this holder, so Build must assign
	/// it before calling them; each new build of main replaces it.
	/// </summary>
	static GameObject prefabs;

	public static void Build(string scene)
	{
		// Any name other than main, such as menu, credits or game_over, gets a single object with
		// only these two scripts.
		if (scene != "main")
		{
			var clicks = Make(scene);
			clicks.AddComponent<LoadNextScene>();
			clicks.AddComponent<CloseInputManager>();
			return;
		}
		var input = Make("input");
		input.AddComponent<InputManager>();
		input.AddComponent<CloseInputManager>();
		Make("main").AddComponent<Main>();
		var camera = Make("camera", null, 0, 10, -6).AddComponent<Camera>();
		camera.transform.Rotate(45, 0, 0);
		// The cleaner is placed below and in front of the camera, and its 20-wide box collider
		// lets the loop's overlap test find players it touches.
		var cleaner = Make("cleaner", camera.transform, 0, 1, -3);
		Box(cleaner, 20, 2, 1);
		var scroll = Make("scroll").AddComponent<ScrollManager>();
		scroll.mainCamera = camera;

		// The prefabs wait under an inactive holder; their copies start active.
		prefabs = Make("prefabs");
		prefabs.SetActive(false);
		var glass = MakeBody("glass");
		glass.AddComponent<GlassParticle>();
		var bullet = MakeBody("bullet");
		bullet.AddComponent<Bullet>();
		// Rigidbody.AddForce adds force * 0.02 / mass, so a mass of 0.1 makes each push ten times
		// stronger: a force of 5 adds 1 to the velocity.
		bullet.GetComponent<Rigidbody>().mass = 0.1f;

		var manager = Make("players");
		manager.AddComponent<AudioSource>();
		var players = manager.AddComponent<PlayerManager>();
		players.playerPrefab = MakePlayer("player", glass);
		players.mergedPlayerPrefab = MakePlayer("merged", glass);
		players.scrollManager = scroll;
		players.mergePowerSlider = Make("slider").AddComponent<Slider>();
		cleaner.AddComponent<MrClean>().playerManager = players;

		// The A-to-B tile carries the force field and the B-to-A tile carries the turret, so
		// either can follow the other and the A-to-A tile can follow either.
		var fieldTile = MakeTile(TileConnection.A, TileConnection.B);
		var field = Make("forcefield", fieldTile.transform, 0, 1, 5);
		field.AddComponent<Forcefield>();
		// A box 0.2 deep at z 5 lies halfway along a tile that is 10 long.
		Box(field, 5, 2, 0.2f);
		Make("look", field.transform, 0, 1, 5).AddComponent<Renderer>();
		var turretTile = MakeTile(TileConnection.B, TileConnection.A);
		var turret = Make("turret", turretTile.transform, 6, 0.7f, 5).AddComponent<Turret>();
		turret.bullet = bullet;
		// The turret may aim only within 30 degrees on either side of 180.
		turret.minAngle = 150;
		turret.maxAngle = 210;
		turret.cannon = Make("cannon", turret.transform, 6, 0.7f, 5);
		var factory = Make("tiles").AddComponent<TileFactory>();
		factory.tiles = new[] { MakeTile(TileConnection.A, TileConnection.A), fieldTile, turretTile };

		var track = Make("track").AddComponent<TileManager>();
		track.tileFactory = factory;
		track.scrollManager = scroll;
		Make("status").AddComponent<Status>();
	}

	/// <summary>
	/// The position is set before the parent, so x, y and z are given in world terms.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var made = new GameObject(name);
		made.transform.position = new Vector3(x, y, z);
		made.transform.parent = parent;
		return made;
	}

	static void Box(GameObject holder, float x, float y, float z)
	{
		// Bounds is this size centred on the holder's position, and the loop's Overlap test
		// compares these boxes on all three axes.
		holder.AddComponent<Collider>().size = new Vector3(x, y, z);
	}

	/// <summary>
	/// A small flying piece: a glass fragment or a bullet.
	/// </summary>
	static GameObject MakeBody(string name)
	{
		var body = Make(name, prefabs.transform);
		body.AddComponent<Renderer>();
		body.AddComponent<Rigidbody>();
		Box(body, 0.2f, 0.2f, 0.2f);
		return body;
	}

	static GameObject MakePlayer(string name, GameObject glass)
	{
		var player = Make(name, prefabs.transform);
		// CharacterController is a Collider, so this 1 by 2 by 1 box also takes part in trigger
		// checks.
		player.AddComponent<CharacterController>().size = new Vector3(1, 2, 1);
		player.AddComponent<PlayerBehaviour>().pyramidPrefab = glass;
		player.AddComponent<AudioSource>();
		Make("ParticlesOutside", player.transform).AddComponent<ParticleSystem>();
		return player;
	}

	/// <summary>
	/// A tile 10 long in z.
	/// </summary>
	static GameObject MakeTile(TileConnection entry, TileConnection exit)
	{
		var tile = Make("tile", prefabs.transform);
		var connections = tile.AddComponent<Tile>();
		connections.entryConnection = entry;
		connections.exitConnection = exit;
		return tile;
	}
}

/// <summary>
/// What the screen would show in main: one line a second of game time.
/// </summary>
public class Status : MonoBehaviour
{
	float sinceLine;

	void Update()
	{
		sinceLine += Time.deltaTime;
		if (sinceLine < 1)
			return;
		// Taking away 1 instead of zeroing keeps the remainder, so 0.6 then 0.5 seconds prints
		// once and carries 0.1 forward.
		sinceLine -= 1;
		var line = "scroll " + ScrollManager.scrollAmount.ToString("F1");
		bool merged = false;
		// The merged player only sets the flag, while each other player adds its own section to
		// the line.
		foreach (var player in FindObjectsOfType<PlayerBehaviour>())
			if (player.gameObject.name == "merged")
				merged = true;
			else
				line += string.Format(" | {0} health {1} merge power {2} at {3}", player.color, player.health, player.mergePower, player.transform.position);
		Debug.Log(line + string.Format(" | merged {0} | slider {1} | force fields {2}, bullets {3}, glass {4}", merged,
			PlayerManager.instance.mergePowerSlider.value, FindObjectsOfType<Forcefield>().Length,
			FindObjectsOfType<Bullet>().Length, FindObjectsOfType<GlassParticle>().Length));
	}
}
