// UnityEngine (the Unity engine), plain stand-in: objects, components and transforms. A destroyed
// object compares equal to null, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => ReferenceEquals(this, other);

		public override int GetHashCode() => base.GetHashCode();

		// a deep copy of a game object, with its components and children, as a root of the scene
		public static Object Instantiate(Object original)
		{
			// The cast makes a component throw InvalidCastException here. Unity accepts any Object
			// and, for a component, copies its game object and returns the copied component.
			GameObject source = (GameObject)original;
			GameObject copy = source.Copy();
			copy.transform.localPosition = source.transform.position;
			copy.transform.localAngle = source.transform.worldAngle;
			copy.transform.localScale = source.transform.lossyScale;
			return copy;
		}

		/// <summary>
		/// Only game objects are accepted here; Unity also takes a component and keeps its game
		/// object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keptOnLoad = true;

		public static void DestroyImmediate(Object target) => Engine.DestroyObject((GameObject)target, true);
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		private bool active = true;

		public string tag = "Untagged";

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;

		internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active && !value)
			{
				Physics2D.Deactivated(this);
			}
			active = value;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		// active objects only
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, unlike Unity, which throws.
			return Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localAngle = transform.localAngle;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components)
			{
				if (!(component is Transform))
				{
					component.CopyTo(copy);
				}
			}
			foreach (Transform child in transform.children)
			{
				GameObject childCopy = child.gameObject.Copy();
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public Renderer renderer => gameObject.GetComponent<Renderer>();

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		internal virtual void CopyTo(GameObject target)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = target;
			target.components.Add(copy);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal override void CopyTo(GameObject target)
		{
			base.CopyTo(target);
			((MonoBehaviour)target.components[target.components.Count - 1]).started = false;
		}
	}

	/// <summary>
	/// 2D transform: position, a turn about z and a scale, each relative to the parent. Children move,
	/// turn and scale with their parent.
	/// </summary>
	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal float localAngle;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		internal float worldAngle => parentTransform is null ? localAngle : parentTransform.worldAngle + localAngle;

		internal Vector3 lossyScale
		{
			get
			{
				if (parentTransform is null)
				{
					return localScale;
				}
				Vector3 parentScale = parentTransform.lossyScale;
				return new Vector3(parentScale.x * localScale.x, parentScale.y * localScale.y, parentScale.z * localScale.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform is null)
				{
					return localPosition;
				}
				Vector3 origin = parentTransform.position;
				Vector3 scale = parentTransform.lossyScale;
				double angle = parentTransform.worldAngle * Math.PI / 180;
				float x = localPosition.x * scale.x;
				float y = localPosition.y * scale.y;
				return new Vector3(origin.x + (float)(x * Math.Cos(angle) - y * Math.Sin(angle)),
					origin.y + (float)(x * Math.Sin(angle) + y * Math.Cos(angle)), origin.z + localPosition.z);
			}
			set
			{
				if (parentTransform is null)
				{
					localPosition = value;
					return;
				}
				Vector3 origin = parentTransform.position;
				Vector3 scale = parentTransform.lossyScale;
				double angle = -parentTransform.worldAngle * Math.PI / 180;
				float dx = value.x - origin.x;
				float dy = value.y - origin.y;
				float x = (float)(dx * Math.Cos(angle) - dy * Math.Sin(angle));
				float y = (float)(dx * Math.Sin(angle) + dy * Math.Cos(angle));
				localPosition = new Vector3(scale.x == 0 ? 0 : x / scale.x, scale.y == 0 ? 0 : y / scale.y, value.z - origin.z);
			}
		}

		public Quaternion localRotation
		{
			get
			{
				double half = localAngle * Math.PI / 360;
				return new Quaternion(0, 0, (float)Math.Sin(half), (float)Math.Cos(half));
			}
			set => localAngle = (float)(Math.Atan2(value.z, value.w) * 360 / Math.PI);
		}

		// setting the parent keeps the world position, turn and scale
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 worldPosition = position;
				float angle = worldAngle;
				Vector3 scale = lossyScale;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				Vector3 parentScale = value is null ? new Vector3(1, 1, 1) : value.lossyScale;
				localAngle = angle - (value is null ? 0 : value.worldAngle);
				localScale = new Vector3(parentScale.x == 0 ? 0 : scale.x / parentScale.x, parentScale.y == 0 ? 0 : scale.y / parentScale.y,
					parentScale.z == 0 ? 0 : scale.z / parentScale.z);
				position = worldPosition;
			}
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// Only a direct child with exactly that name is found. Unity also follows a path with
		/// slashes down to grandchildren.
		/// </summary>
		public Transform Find(string name) => children.Find(child => child.gameObject.name == name);

		/// <summary>
		/// Only the z angle is used and x and y are ignored, unlike Unity, which turns about all
		/// three axes.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => localAngle += zAngle;
	}
}
