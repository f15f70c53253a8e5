using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, then the rules they rest on: each builds its scene with the start's scene
/// function and steps the stand-in's loop, with input as the keyboard or the UDP port gives it.
/// </summary>
public class GameTests : IDisposable
{
	// Quitting closes the network input, so that port 3333 is free for the next test.
	public void Dispose()
	{
		PlayerLoop.Quit();
	}

	/// <summary>
	/// A deltaTime of 0 runs Start, Update and triggers but moves nothing: both the Rigidbody step
	/// and SimpleMove multiply by it.
	/// </summary>
	static void Frame(float deltaTime = 0)
	{
		PlayerLoop.Step(deltaTime);
	}

	static T[] All<T>()
	{
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// The tolerance is a straight-line distance of 0.001. The failure message prints where the
		// object actually is.
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, "at " + actual.x + ", " + actual.y + ", " + actual.z);
	}

	// Loads main and runs two frames: the keyboard's input spawns player 1, which then starts.
	static PlayerBehaviour StartMain()
	{
		PlayerLoop.Load(Scenes.Build, "main");
		Frame();
		// Step gathers its behaviours before calling any of them, so a player created during the
		// first frame's Update gets Start only in this second frame. Single then fails unless
		// exactly one player is live.
		Frame();
		return All<PlayerBehaviour>().Single();
	}

	// What the console shows while run runs.
	static string Logged(Action run)
	{
		var console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try
		{
			run();
		}
		finally
		{
			// Restoring the console in finally means a failed assertion inside run still leaves
			// later output going to the real console.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static void Send(string message)
	{
		// The length in characters serves as the byte count, which holds because ASCII gives one
		// byte per character.
		using (var client = new UdpClient())
			client.Send(Encoding.ASCII.GetBytes(message), message.Length, new IPEndPoint(IPAddress.Loopback, 3333));
	}

	// Sends a message as the remote player and steps until player 2 is there and has started.
	static PlayerBehaviour Remote(string message)
	{
		Send(message);
		// This waits up to 300 rounds of 10 ms, about three seconds, for the receiving side to add
		// player 2. Each round steps a frame so the scene can act on the datagram.
		for (int i = 0; i < 300 && All<PlayerBehaviour>().Length < 2; i++)
		{
			Thread.Sleep(10);
			Frame();
		}
		// The extra frame lets player 2 run Start, for the same reason as in StartMain. Index 1
		// relies on live objects keeping creation order, so player 2 comes after player 1.
		Frame();
		return All<PlayerBehaviour>()[1];
	}

	static GameObject Copy(int tile, float z)
	{
		// Instantiate returns an active copy with its public references remapped into the new
		// hierarchy.
		var prefab = All<TileFactory>().Single().tiles[tile];
		return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, z), Quaternion.identity);
	}

	// A copy of the start's force field tile at z, far from the track, whose field stayed after its Start.
	static Forcefield NewField(float z)
	{
		// Every try leaves its copy in the scene. The helper returns only a field that is still
		// among the live Forcefields after two frames; a destroyed or inactive field is not found,
		// and after 50 such tries the helper throws.
		for (int tries = 0; tries < 50; tries++)
		{
			var field = Copy(1, z).transform.GetChild(0).GetComponent<Forcefield>();
			Frame();
			Frame();
			if (All<Forcefield>().Contains(field))
				return field;
		}
		throw new Exception("no force field stayed");
	}

	static string Look(Forcefield field)
	{
		// Reading sharedMaterial makes no per-renderer copy, and only the material's name is
		// compared.
		return field.transform.GetChild(0).renderer.sharedMaterial.name;
	}

	static void Touch(PlayerBehaviour player, Forcefield field)
	{
		// Moving the player onto the field's position puts both bounds on the same centre, so
		// Overlap is true for any positive sizes. OnTriggerEnter fires only if the two were not
		// already touching in the previous frame.
		player.transform.position = field.transform.position;
		Frame();
	}

	[Fact]
	public void AClickAdvancesTheScene()
	{
		PlayerLoop.Load(Scenes.Build, "menu");
		// With no key pressed, this frame must leave the menu in place.
		Frame();
		Assert.Equal("menu", Application.loadedLevelName);
		foreach (var next in new[] { "credits", "main" })
		{
			// A click lasts one frame, because Step clears input at its end. LoadLevel takes
			// effect at the end of the same Step, so loadedLevelName has already changed when the
			// assertion runs.
			Input.Key(ConsoleKey.Enter);
			Frame();
			Assert.Equal(next, Application.loadedLevelName);
		}
		// Loading game_over directly skips any frames spent there; a single Spacebar click is
		// expected to return to the menu.
		PlayerLoop.Load(Scenes.Build, "game_over");
		Input.Key(ConsoleKey.Spacebar);
		Frame();
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void MainHidesTheCursor()
	{
		// showCursor is a static field that outlives each test, so it is set back to true before
		// main can hide it.
		Screen.showCursor = true;
		StartMain();
		Assert.False(Screen.showCursor);
	}

	[Fact]
	public void TheKeyboardSpawnsAndSteersTheRedPlayer()
	{
		var player = StartMain();
		Assert.Equal(PlayerColor.RED, player.color);
		Near(new Vector3(0, 0.8f, 0), player.transform.position);
		Input.Key(ConsoleKey.RightArrow);
		Frame(0.5f);
		// With RightArrow held for half a second, x grows by 0.5. z grows by 1.52, which is 3.04
		// per second without any up or down key.
		Near(new Vector3(0.5f, 0.8f, 1.52f), player.transform.position);
	}

	[Fact]
	public void AUdpMessageSpawnsAndSteersTheBluePlayerWithItsInputCapped()
	{
		StartMain();
		Input.Key(ConsoleKey.RightArrow);
		Frame(1);
		// Neither "1.5:2" nor "3" may add a player or start the game. The 100 ms sleep gives the
		// receiver time to take each datagram in before the frame.
		foreach (var ignored in new[] { "1.5:2", "3" })
		{
			Send(ignored);
			Thread.Sleep(100);
			Frame();
		}
		Assert.Single(All<PlayerBehaviour>());
		Assert.False(PlayerManager.instance.gameHasStarted);

		var remote = Remote("30:40");
		Assert.Equal(PlayerColor.BLUE, remote.color);
		Assert.Equal(Color.blue, remote.transform.FindChild("ParticlesOutside").GetComponent<ParticleSystem>().startColor);
		Assert.True(PlayerManager.instance.gameHasStarted);
		// From this starting point, two half-second frames should add 15 to x and 20 plus 3.04 to
		// z.
		Near(new Vector3(1, 2, 3.04f), remote.transform.position);
		Frame(0.5f);
		Frame(0.5f);
		Near(new Vector3(1 + 15, 2, 3.04f + 20 + 3.04f), remote.transform.position);
	}

	[Fact]
	public void QuittingClosesTheNetworkInput()
	{
		// After Quit, binding port 3333 with exclusive use throws SocketException if anything
		// still holds the port, which fails the test. In the game_over round, Load clears main's
		// objects without sending any message, so Quit reaches only the behaviours that game_over
		// builds.
		foreach (var scene in new[] { "main", "game_over" })
		{
			StartMain();
			if (scene != "main")
				PlayerLoop.Load(Scenes.Build, scene);
			PlayerLoop.Quit();
			using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { ExclusiveAddressUse = true })
				socket.Bind(new IPEndPoint(IPAddress.Any, 3333));
		}

		// With the port taken, the bind error is printed, the keyboard player plays on and quitting
		// throws nothing. The test host outlives a crashed thread, which the game does not: so no
		// receive thread may have ended.
		string log;
		// The port is held for the whole block, so the scene's own bind must fail while StartMain
		// runs.
		using (var taken = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { ExclusiveAddressUse = true })
		{
			taken.Bind(new IPEndPoint(IPAddress.Any, 3333));
			log = Logged(() =>
			{
				StartMain();
				Thread.Sleep(200);
				// Reflection reads the private thread field of InputManager.instance. A null
				// thread passes, but a thread that exists must still be alive after the 200 ms
				// wait.
				var receiver = (Thread)typeof(InputManager).GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InputManager.instance);
				Assert.True(receiver == null || receiver.IsAlive);
				PlayerLoop.Quit();
			});
		}
		Assert.Contains("SocketException", log);
		// Send in the loop prints exceptions thrown by scripts instead of rethrowing them, so only
		// the captured log can show a NullReferenceException from Update or OnApplicationQuit.
		Assert.DoesNotContain("NullReferenceException", log);
	}

	[Fact]
	public void TheCameraScrollsWithTheSpeedRamp()
	{
		StartMain();
		// Counting from 2 to 199 adds 198 frames to StartMain's two, for 200 in all. Every one has
		// a deltaTime of 0, so Time.deltaTime adds nothing to the scroll.
		for (int i = 2; i < 200; i++)
			Frame();
		Assert.InRange(ScrollManager.scrollAmount, 7.47f, 7.48f);
		Near(new Vector3(0, 10, -6 + ScrollManager.scrollAmount), All<Camera>().Single().transform.position);
	}

	[Fact]
	public void TilesChainAndGoOneAFrameOnceTheScrollPassesThem()
	{
		StartMain();
		Assert.Equal(new float[] { 0, 10, 20, 30 }, Track());
		// A scroll of 25 lies past both 0 and 10, yet only the tile at 0 goes on the first frame
		// and the tile at 10 on the next. The third frame changes nothing.
		ScrollManager.scrollAmount = 25;
		Frame();
		Assert.Equal(new float[] { 10, 20, 30, 40 }, Track());
		Frame();
		Frame();
		Assert.Equal(new float[] { 20, 30, 40, 50 }, Track());
	}

	static float[] Track()
	{
		// All returns tiles in creation order, so each tile's exit is checked against the next
		// tile's entry.
		var tiles = All<Tile>();
		for (int i = 1; i < tiles.Length; i++)
			Assert.Equal(tiles[i - 1].exitConnection, tiles[i].entryConnection);
		return tiles.Select(tile => tile.transform.position.z).ToArray();
	}

	[Fact]
	public void ForceFieldsAreRedUntilTheSecondPlayerJoinsThenRandomAndFarAlongPurple()
	{
		StartMain();
		var fields = new List<Forcefield>();
		for (int i = 0; i < 5; i++)
			fields.Add(NewField(1000 + 10 * i));
		// The fields sit at z of 1000 and beyond, far from the players, so no touch changes them.
		Assert.All(fields, field => Assert.Equal(PlayerColor.RED, field.color));

		Remote("0:0");
		for (int i = 0; i < 20; i++)
			fields.Add(NewField(2000 + 10 * i));
		Assert.Contains(fields, field => field.color == PlayerColor.BLUE);
		Assert.DoesNotContain(fields, field => field.color == PlayerColor.PURPLE);

		ScrollManager.scrollAmount = 1e6f;
		fields.Add(NewField(3000));
		Assert.Equal(PlayerColor.PURPLE, fields.Last().color);
		// The material name is the colour name in lower case followed by "force", so RED gives
		// "redforce".
		Assert.All(fields, field => Assert.Equal(field.color.ToString().ToLower() + "force", Look(field)));
	}

	[Fact]
	public void OwnColourShattersAFieldAnotherCostsHealthAndPurpleShattersAny()
	{
		var player = StartMain();
		var red = NewField(1000);
		// For a red player on a red field, the test expects merge power 10, no lost health, the
		// field gone, 40 glass particles and a sound playing.
		Touch(player, red);
		Assert.Equal(10, player.mergePower);
		Assert.Equal(100, player.health);
		Assert.DoesNotContain(red, All<Forcefield>());
		Assert.Equal(40, All<GlassParticle>().Length);
		Assert.True(player.GetComponent<AudioSource>().isPlaying);

		var blue = NewField(1100);
		blue.color = PlayerColor.BLUE;
		// A field of another colour costs 25 health (100 to 75). It stays in place, and the
		// particle count and merge power do not change.
		Touch(player, blue);
		Assert.Equal(75, player.health);
		Assert.Equal(10, player.mergePower);
		Assert.Contains(blue, All<Forcefield>());
		Assert.Equal(40, All<GlassParticle>().Length);

		player.color = PlayerColor.PURPLE;
		var other = NewField(1200);
		other.color = PlayerColor.BLUE;
		Touch(player, other);
		Assert.DoesNotContain(other, All<Forcefield>());
		Assert.Equal(80, All<GlassParticle>().Length);

		// The particles outlive 4.9 seconds but are all gone by 7.1 seconds, after the next
		// 2.2-second frame.
		Frame(4.9f);
		Assert.Equal(80, All<GlassParticle>().Length);
		Frame(2.2f);
		Assert.Empty(All<GlassParticle>());
	}

	[Fact]
	public void TurretsAimBetweenTheirAnglesAndFireTheirColourFasterAsTheScrollGrows()
	{
		StartMain();
		Copy(2, 1000);
		var counts = new List<int>();
		var bullets = new HashSet<Bullet>();
		// Each scroll value gets 180 frames of 1/60 s, three seconds of game time. The set counts
		// every bullet seen beyond z 500 once, even if it is gone by the end.
		foreach (var scroll in new[] { 0f, 80f })
		{
			ScrollManager.scrollAmount = scroll;
			int before = bullets.Count;
			for (int i = 0; i < 180; i++)
			{
				Frame(1 / 60f);
				bullets.UnionWith(All<Bullet>().Where(bullet => bullet.transform.position.z > 500));
			}
			counts.Add(bullets.Count - before);
		}
		Assert.True(counts[0] > 0 && counts[1] > 2 * counts[0], string.Join(", ", counts));
		Assert.Single(bullets.Select(bullet => bullet.playerColor).Distinct());
		foreach (var bullet in bullets)
		{
			var colour = bullet.playerColor.ToString();
			// The name is the colour with only its first letter capitalised plus "Bullet", so RED
			// gives "RedBullet".
			Assert.Equal(colour[0] + colour.Substring(1).ToLower() + "Bullet", bullet.renderer.sharedMaterial.name);
			var flight = bullet.GetComponent<Rigidbody>().velocity;
			// The heading in the x–z plane is measured in degrees and moved into 0–360. A velocity
			// of (-1, 0, 0) gives 180, and the range allows 30 degrees to either side.
			var angle = Math.Atan2(flight.z, flight.x) * 180 / Math.PI;
			Assert.InRange(angle < 0 ? angle + 360 : angle, 149.9, 210.1);
		}
	}

	[Fact]
	public void BulletsFlyForThreeSecondsEndOnContactAndHurtOnlyOtherColours()
	{
		var player = StartMain();
		var prefab = Copy(2, 1000).transform.GetChild(0).GetComponent<Turret>().bullet;
		Func<PlayerColor, Vector3, Bullet> fire = (colour, at) =>
		{
			var bullet = ((GameObject)UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<Bullet>();
			bullet.fire(0, colour);
			return bullet;
		};
		// At z 3000 no player can be hit. The bullet must still be live at 2.9 seconds but gone by
		// 3.1.
		var free = fire(PlayerColor.RED, new Vector3(0, 0, 3000));
		Frame(2.9f);
		Assert.Contains(free, All<Bullet>());
		Assert.True(free.transform.position.x > 10);
		Frame(0.2f);
		Assert.DoesNotContain(free, All<Bullet>());

		player.transform.position = new Vector3(0, 0.8f, 2000);
		// Health stays at 96 across all three rounds. Only the blue bullet on the red player
		// hurts, costing 4; the red bullet on the red player and the blue bullet on the now purple
		// player end without damage.
		foreach (var hit in new[] { PlayerColor.BLUE, PlayerColor.RED, PlayerColor.PURPLE })
		{
			if (hit == PlayerColor.PURPLE)
				player.color = PlayerColor.PURPLE;
			var bullet = fire(hit == PlayerColor.RED ? PlayerColor.RED : PlayerColor.BLUE, player.transform.position);
			Frame();
			Assert.DoesNotContain(bullet, All<Bullet>());
			Assert.Equal(96, player.health);
		}
	}

	[Fact]
	public void PlayersWithin2AndMergePowerMergeUntilItRunsOutOrTheyPartBeyond2Point5()
	{
		var first = StartMain();
		var second = Remote("0:0");
		first.mergePower = second.mergePower = 3;
		// One frame at merge power 3 adds a third PlayerBehaviour at the origin. Two more frames
		// leave both powers at 0 with the merge still present, and the fourth frame removes it.
		Frame();
		Assert.Equal(3, All<PlayerBehaviour>().Length);
		Near(new Vector3(0, 0.8f, 0), All<PlayerBehaviour>()[2].transform.position);
		Assert.Equal(PlayerColor.PURPLE, first.color);
		Assert.Equal(PlayerColor.PURPLE, second.color);
		Assert.Equal(Color.red, second.transform.FindChild("ParticlesOutside").GetComponent<ParticleSystem>().startColor);
		Frame();
		Frame();
		Assert.Equal(new[] { 0, 0, 3 }, new[] { first.mergePower, second.mergePower, All<PlayerBehaviour>().Length });
		Frame();
		Assert.Equal(2, All<PlayerBehaviour>().Length);
		Assert.Equal(PlayerColor.RED, first.color);
		Assert.Equal(PlayerColor.BLUE, second.color);

		first.mergePower = second.mergePower = 100;
		// If player 1 is still at (0, 0.8, 0), the distances are about 2.16, 1.92, 2.16 and 2.77.
		// A merge therefore starts only below 2, survives at 2.16 and ends above 2.5.
		foreach (var step in new[] { new { x = 1.8f, players = 2 }, new { x = 1.5f, players = 3 }, new { x = 1.8f, players = 3 }, new { x = 2.5f, players = 2 } })
		{
			second.transform.position = new Vector3(step.x, 2, 0);
			Frame();
			Assert.Equal(step.players, All<PlayerBehaviour>().Length);
		}
		Assert.Equal(PlayerColor.BLUE, second.color);
	}

	[Fact]
	public void PlayersBelowZeroHealthGoAndWithNoneLeftTheGameIsOver()
	{
		var first = StartMain();
		var slider = PlayerManager.instance.mergePowerSlider;
		slider.value = 50;
		foreach (var power in new[] { 10, 20 })
		{
			first.mergePower = power;
			Frame();
			// The test expects 10 after both frames, so a merge power of 20 does not raise the
			// slider above 10.
			Assert.Equal(10, slider.value);
		}

		var second = Remote("0:0");
		second.health = -1;
		first.health = 0;
		// Health of -1 removes player 2, but health of 0 keeps player 1, and main stays loaded.
		Frame();
		Assert.Equal(new[] { first }, All<PlayerBehaviour>());
		Assert.Equal(new object[] { first.gameObject }, PlayerManager.instance.players.ToArray());
		Assert.Equal("main", Application.loadedLevelName);
		// The remote input, repeated each frame, brings player 2 back, so both go at once.
		Frame();
		Frame();
		foreach (var player in All<PlayerBehaviour>())
			player.health = -1;
		Frame();
		Assert.Equal("game_over", Application.loadedLevelName);
	}

	[Fact]
	public void TheCleanerLogsWhatItTouches()
	{
		var player = StartMain();
		// The console is captured only across the frame in which the player is placed on the
		// cleaner.
		Assert.Contains("QQQQQ", Logged(() =>
		{
			player.transform.position = All<MrClean>().Single().transform.position;
			Frame();
		}));
	}
}
