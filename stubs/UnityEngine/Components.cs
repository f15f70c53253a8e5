// A plain stand-in for the Unity engine: the components the game uses, with no rendering, sound or
// real physics; each holds its values and does the little that the scripts need of it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Material source)
		{
			name = source.name;
		}

		internal Material(string name)
		{
			this.name = name;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool own;

		/// <summary>
		/// The renderer's own copy of sharedMaterial, made on first use.
		/// </summary>
		public Material material
		{
			get
			{
				if (!own)
					sharedMaterial = new Material(sharedMaterial);
				own = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				own = true;
			}
		}
	}

	public class Collider : Component
	{
		/// <summary>
		/// The size of the box centred on the object; the start sets it.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);

		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class CharacterController : Collider
	{
		public void SimpleMove(Vector3 speed)
		{
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;

		/// <summary>
		/// One physics step of 0.02 seconds.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			velocity += force * (0.02f / mass);
		}
	}

	public static class Physics
	{
		internal static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			ignored.Add(Tuple.Create(collider1, collider2));
			ignored.Add(Tuple.Create(collider2, collider1));
		}
	}

	public class Camera : Component
	{
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// The level replaces the scene at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			PlayerLoop.next = name;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Screen
	{
		public static bool showCursor = true;
	}

	public static class Resources
	{
		/// <summary>
		/// A material named after a file name.* in the folder Resources beside the program, else null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
			return Directory.Exists(folder) && Directory.GetFiles(folder, path + ".*").Length > 0 ? new Material(path) : null;
		}
	}

	/// <summary>
	/// Input from the console keyboard: a key gives its axis or click for the frame it arrives in.
	/// </summary>
	public static class Input
	{
		static float horizontal, vertical;
		static bool click;

		public static float GetAxis(string axisName)
		{
			return axisName == "Horizontal" ? horizontal : vertical;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && click;
		}

		public static void Key(ConsoleKey key)
		{
			if (key == ConsoleKey.LeftArrow || key == ConsoleKey.A) horizontal = -1;
			if (key == ConsoleKey.RightArrow || key == ConsoleKey.D) horizontal = 1;
			if (key == ConsoleKey.UpArrow || key == ConsoleKey.W) vertical = 1;
			if (key == ConsoleKey.DownArrow || key == ConsoleKey.S) vertical = -1;
			if (key == ConsoleKey.Enter || key == ConsoleKey.Spacebar) click = true;
		}

		internal static void Clear()
		{
			horizontal = vertical = 0;
			click = false;
		}
	}
}

namespace UnityEngine.UI
{
	public class Slider : MonoBehaviour
	{
		public float value;
	}
}
