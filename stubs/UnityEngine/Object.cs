// Stand-in for the game engine's API: objects and game objects, cloning, destruction and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private string m_name;
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_destroyed, bn = (object)b == null || b.m_destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object o)
		{
			return (o == null || o is Object) && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Host._destroy.Add(obj);
			}
		}

		/// <summary>
		/// Marks whichever GameObject holds the target, even a child, while Unity keeps only root
		/// GameObjects and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((target as GameObject) ?? ((Component)target).gameObject).m_keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.Components<T>();
		}

		private static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			// Anything that is neither a GameObject nor a Component fails this cast, unlike Unity,
			// whose Instantiate also copies other Object types.
			GameObject source = (original as GameObject) ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObject(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			if (place)
			{
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			root.Wake(true);
			return map[original];
		}

		private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name) { tag = source.tag, layer = source.layer, m_active = source.m_active };
			clone.transform.SetParent(parent);
			map[source] = clone;
			foreach (Component c in source.m_components)
			{
				map[c] = c is Transform ? clone.transform : clone.Attach(c.GetType());
			}
			foreach (Transform child in source.transform.m_children)
			{
				CloneObject(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields marked NonSerialized are copied too, and dictionaries end up
					// shared by reference, whereas Unity skips NonSerialized fields and does not
					// copy dictionaries into the clone.
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
					{
						f.SetValue(to, Copy(f.GetValue(from), map));
					}
				}
			}
		}

		private static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object clone) ? clone : o;
			}
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(Copy(a.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Copy(item, map));
				}
				return copy;
			}
			Type type = value?.GetType();
			if (type != null && type.IsClass && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_asset, m_keep;
		private Transform m_transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			m_transform = (Transform)Attach(typeof(Transform));
			Host._objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_active; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeInHierarchy
		{
			get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name)
		{
			return Host.Live().FirstOrDefault(g => g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.Live().Where(g => g.tag == tag).ToArray();
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			m_active = value;
			if (value)
			{
				Wake(true);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Add(typeof(T));
		}

		internal Component Add(Type type)
		{
			if (type.IsAbstract)
			{
				// An abstract type is swapped for CircleCollider2D, so AddComponent<Collider2D>()
				// gives a circle; Unity refuses to add an abstract type.
				type = typeof(CircleCollider2D);
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!m_components.Any(r.m_type.IsInstanceOfType))
				{
					Add(r.m_type);
				}
			}
			Component c = Attach(type);
			if (CanWake)
			{
				Host.Wake(c);
			}
			return c;
		}

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			return c;
		}

		private bool CanWake { get { return !Host._building && !m_asset && activeInHierarchy; } }

		internal void Wake(bool deep)
		{
			if (!CanWake)
			{
				return;
			}
			foreach (Component c in m_components.ToArray())
			{
				Host.Wake(c);
			}
			if (deep)
			{
				foreach (Transform child in m_transform.m_children.ToArray())
				{
					child.gameObject.Wake(true);
				}
			}
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return m_components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
			{
				return default;
			}
			T found = GetComponent<T>();
			foreach (Transform child in m_transform.m_children)
			{
				if (found == null)
				{
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
			{
				Host.Send(m, methodName, value);
			}
		}
	}
}
