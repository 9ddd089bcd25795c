// Stand-in for the game engine's API: components, behaviours, scripts and transforms.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public Rigidbody2D rigidbody2D { get { return m_go.rigidbody2D; } }
		public Collider2D collider2D { get { return m_go.collider2D; } }
		public AudioSource audio { get { return m_go.audio; } }
		public GUIText guiText { get { return m_go.guiText; } }

		public override string name
		{
			get { return m_go.name; }
			set { m_go.name = value; }
		}

		/// <summary>
		/// Only a setter here; Unity's Component.tag can also be read.
		/// </summary>
		public string tag
		{
			set { m_go.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_go.tag == tag;
		}

		public T GetComponent<T>()
		{
			return m_go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_go.GetComponentInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			m_go.SendMessage(methodName);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool m_awoken, m_begun;

		internal virtual void Begin()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Host._timers.Add(new Timer(this, null, methodName, time));
		}

		/// <summary>
		/// Returns nothing here; Unity's StartCoroutine returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Host.Step(this, routine);
		}

		internal override void Begin()
		{
			Host.Send(this, "Start");
		}
	}

	public class Transform : Component, IEnumerable
	{
		[SerializeField]
		private Vector3 m_position;
		[SerializeField]
		private Quaternion m_rotation = Quaternion.identity;
		[SerializeField]
		private Vector3 m_scale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		/// <summary>
		/// Only a setter here; Unity's localPosition can also be read.
		/// </summary>
		public Vector3 localPosition
		{
			set { m_position = value; }
		}

		public Vector3 localScale
		{
			get { return m_scale; }
			set { m_scale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_position : m_parent.TransformPoint(m_position); }
			set { m_position = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_rotation : m_parent.rotation * m_rotation; }
			set
			{
				float n = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				value = n < 1e-6f ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
				m_rotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
				m_scale = Divide(s, value == null ? Vector3.one : value.lossyScale);
				if (value != null && value.gameObject.m_asset)
				{
					Host.MakeAsset(gameObject);
				}
			}
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); }
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}

		public Vector3 TransformDirection(float x, float y, float z)
		{
			return rotation * new Vector3(x, y, z);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_rotation * Vector3.Scale(m_scale, point) + m_position;
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (m_parent != null)
			{
				point = m_parent.InverseTransformPoint(point);
			}
			return Divide(Quaternion.Inverse(m_rotation) * (point - m_position), m_scale);
		}

		internal void SetParent(Transform p)
		{
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
