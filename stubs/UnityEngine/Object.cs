// A plain stand-in for the Unity engine: objects, components and transforms, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Copies the object with its children and components. Public fields are copied, pointing at
		/// the copies where they pointed inside the hierarchy; private fields keep their initialisers.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			// Only a GameObject can be passed here, because the cast throws for a component; Unity
			// also accepts components.
			var copy = ((GameObject)original).Copy(null, map);
			foreach (var pair in map)
				foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = field.GetValue(pair.Key), mapped;
					field.SetValue(pair.Value, value != null && map.TryGetValue(value, out mapped) ? mapped : value);
				}
			// The copy is always made active here. Unity keeps the active state of the original,
			// so an inactive prefab gives an inactive clone there.
			copy.activeSelf = true;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// The object leaves the scene with its children at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			((GameObject)obj).dying = true;
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static T[] FindObjectsOfType<T>()
		{
			return PlayerLoop.Live<T>().ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, dying;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			PlayerLoop.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		internal bool active { get { return activeSelf && (transform.up == null || transform.up.gameObject.active); } }
		internal bool gone { get { return dying || transform.up != null && transform.up.gameObject.gone; } }

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add(new T());
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		Component Add(Component component)
		{
			component.owner = this;
			components.Add(component);
			return component;
		}

		internal GameObject Copy(Transform parent, Dictionary<object, object> map)
		{
			// The copy keeps the original's name exactly. Unity appends "(Clone)" to the name of
			// an instantiated root.
			var copy = new GameObject(name) { activeSelf = activeSelf };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.parent = parent;
			map[this] = copy;
			foreach (var component in components.Skip(1))
				map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
			foreach (Transform child in transform)
				child.gameObject.Copy(copy.transform, map);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	/// <summary>
	/// Positions are in world space; moving an object moves its children by the same amount.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform up;
		internal Quaternion rotation = Quaternion.identity;
		Vector3 place;

		public Vector3 position
		{
			get { return place; }
			set
			{
				var shift = value - place;
				place = value;
				foreach (var child in children)
					child.position += shift;
			}
		}

		public Transform parent
		{
			// Only a setter exists here, and setting a new parent leaves this transform in the old
			// parent's children list. Unity has a getter and moves the transform out of the old
			// parent's list.
			set
			{
				up = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(child => child.gameObject.name == name);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			var turn = new Quaternion();
			turn.eulerAngles = eulerAngles;
			rotation = rotation * turn;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w) * vector;
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}
}
