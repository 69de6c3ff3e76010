// Stand-in for the Unity engine (not the engine): objects, components and the scene hierarchy,
// kept in memory with no renderer. Only the members that the game calls are here.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>A copy of a GameObject with its components and children, at the scene's root.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and any other Object throws on the cast; Unity
			// also instantiates components and assets.
			GameObject copy = ((GameObject)original).Copy();
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction is immediate here and a component passed in is ignored; Unity delays
			// destruction until after the current frame's updates.
			if (obj is GameObject && !obj.destroyed)
			{
				((GameObject)obj).DestroyTree();
			}
		}

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject(string name, params System.Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (System.Type type in types.Where(t => t != typeof(RectTransform)))
			{
				Attach((Component)System.Activator.CreateInstance(type));
			}
			all.Add(this);
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>The first active object of that name, active in the whole hierarchy.</summary>
		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name);
			copy.components.Clear();
			copy.active = active;
			foreach (Component component in components)
			{
				// MemberwiseClone leaves fields that point at other objects aimed at the
				// originals; Unity remaps references inside the copied hierarchy to the copies.
				Component clone = component.Clone();
				copy.Attach(clone);
				if (clone is MonoBehaviour)
				{
					((MonoBehaviour)clone).awoken = ((MonoBehaviour)clone).started = false;
				}
				if (clone is Transform)
				{
					copy.transform = (Transform)clone;
					copy.transform.Detach();
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Copy().transform.SetParent(copy.transform);
			}
			return copy;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.DestroyTree();
			}
			transform.SetParent(null);
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			all.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Clone()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine)
		{
			EngineHost.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineHost.StopCoroutine(routine);
		}
	}

	/// <summary>
	/// Holds world values; moving or turning a transform carries its children along by the same amount.
	/// </summary>
	public class Transform : Component
	{
		Vector3 worldPosition;
		Quaternion worldRotation = Quaternion.identity;
		Transform up;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return worldPosition; }
			set
			{
				Vector3 delta = value - worldPosition;
				worldPosition = value;
				children.ForEach(c => c.position = c.worldPosition + delta);
			}
		}

		public Quaternion rotation
		{
			get { return worldRotation; }
			set
			{
				Vector3 delta = value.eulerAngles - worldRotation.eulerAngles;
				worldRotation = value;
				// Children only get their angles shifted; their positions are not swung around the
				// parent as Unity does.
				children.ForEach(c => c.rotation = Quaternion.Euler(c.worldRotation.eulerAngles + delta));
			}
		}

		public Transform parent
		{
			get { return up; }
			set { SetParent(value); }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform newParent)
		{
			if (up != null)
			{
				up.children.Remove(this);
			}
			up = newParent;
			if (up != null)
			{
				up.children.Add(this);
			}
		}

		internal void Detach()
		{
			up = null;
			children = new List<Transform>();
		}

		public int GetSiblingIndex()
		{
			return up == null ? 0 : up.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (up != null)
			{
				up.children.Remove(this);
				up.children.Insert(System.Math.Min(index, up.children.Count), this);
			}
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}
	}

	/// <summary>The transform of a UI object: a box of sizeDelta around its anchored position.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		public Rect rect
		{
			// Assumes a centred pivot and ignores anchors; Unity derives rect from anchors, pivot
			// and the parent's size.
			get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
		}
	}
}
