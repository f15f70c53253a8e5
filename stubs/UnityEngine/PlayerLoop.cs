// A plain stand-in for the Unity engine: the player loop that runs the scene's scripts frame by frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static string next;
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static Action<string> buildScene;

		/// <summary>
		/// Replaces the scene with the one that buildScene makes by name.
		/// </summary>
		public static void Load(Action<string> buildScene, string scene)
		{
			PlayerLoop.buildScene = buildScene;
			next = scene;
			Change();
		}

		/// <summary>
		/// Runs 60 frames a second with the console keyboard as input, until Escape or Ctrl+C.
		/// </summary>
		public static void Run(Action<string> buildScene, string scene)
		{
			Load(buildScene, scene);
			bool quit = false;
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit = true; };
			var clock = Stopwatch.StartNew();
			for (float deltaTime = 1 / 60f; !quit; deltaTime = (float)clock.Elapsed.TotalSeconds, clock.Restart())
			{
				while (Console.KeyAvailable)
				{
					var key = Console.ReadKey(true).Key;
					quit |= key == ConsoleKey.Escape;
					Input.Key(key);
				}
				Step(deltaTime);
				Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, 1 / 60.0 - clock.Elapsed.TotalSeconds)));
			}
			Quit();
		}

		/// <summary>
		/// One frame: Start, Update, movement, triggers, then what was destroyed leaves and a level
		/// asked for replaces the scene.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			var behaviours = Live<MonoBehaviour>();
			foreach (var behaviour in behaviours.Where(behaviour => !behaviour.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (var behaviour in behaviours)
				Send(behaviour, "Update");
			foreach (var body in Live<Rigidbody>())
				body.transform.position += body.velocity * deltaTime;
			Trigger();
			foreach (var gone in objects.Where(o => o.gone).ToList())
			{
				objects.Remove(gone);
				if (gone.transform.up != null)
					gone.transform.up.children.Remove(gone.transform);
			}
			Input.Clear();
			if (next != null)
				Change();
		}

		/// <summary>
		/// Sends OnApplicationQuit to every live behaviour.
		/// </summary>
		public static void Quit()
		{
			foreach (var behaviour in Live<MonoBehaviour>())
				Send(behaviour, "OnApplicationQuit");
		}

		internal static List<T> Live<T>()
		{
			return objects.Where(o => o.active).SelectMany(o => o.components).OfType<T>().ToList();
		}

		static void Change()
		{
			objects.Clear();
			touching.Clear();
			Physics.ignored.Clear();
			Application.loadedLevelName = next;
			next = null;
			buildScene(Application.loadedLevelName);
		}

		static void Trigger()
		{
			var colliders = Live<Collider>();
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var pair = Tuple.Create(colliders[i], colliders[j]);
					if (pair.Item1.gameObject == pair.Item2.gameObject || Physics.ignored.Contains(pair) || !Overlap(pair.Item1.bounds, pair.Item2.bounds))
						continue;
					now.Add(pair);
					if (touching.Contains(pair))
						continue;
					foreach (var behaviour in pair.Item1.GetComponents<MonoBehaviour>())
						Send(behaviour, "OnTriggerEnter", pair.Item2);
					foreach (var behaviour in pair.Item2.GetComponents<MonoBehaviour>())
						Send(behaviour, "OnTriggerEnter", pair.Item1);
				}
			touching = now;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) * 2 < a.size.x + b.size.x
				&& Math.Abs(a.center.y - b.center.y) * 2 < a.size.y + b.size.y
				&& Math.Abs(a.center.z - b.center.z) * 2 < a.size.z + b.size.z;
		}

		/// <summary>
		/// Calls the message by name, private or public; an exception is printed and the frame goes on.
		/// </summary>
		static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				if (method != null)
					method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}
	}
}
