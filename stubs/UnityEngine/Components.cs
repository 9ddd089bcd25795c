// Stand-in for the game engine's API: cameras, audio, animators, sprites and texts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5, depth;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		public static Camera[] allCameras
		{
			get { return Host.Components<Camera>().Where(c => c.enabled).ToArray(); }
		}

		/// <summary>
		/// Treats every camera as orthographic and unrotated; Unity also handles perspective
		/// cameras and the camera's rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x * 2 / Screen.width - 1) * orthographicSize * aspect, c.y + (p.y * 2 / Screen.height - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) * Screen.width / 2, ((p.y - c.y) / orthographicSize + 1) * Screen.height / 2, p.z - c.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}

		/// <summary>
		/// Only the origin is set; Unity's Ray also carries a direction.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray { origin = ScreenToWorldPoint(new Vector3(p.x, p.y, 0)) };
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		/// <summary>
		/// Stays true after Play until Stop is called here; in Unity it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying && !AudioListener.pause)
			{
				Host.Output.WriteLine("sound: " + clip.name + " on " + name + (loop ? " loop" : ""));
			}
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Animator : Behaviour
	{
		[SerializeField]
		internal List<ClipEvent> m_events = new List<ClipEvent>();

		private Dictionary<string, float> m_values = new Dictionary<string, float>();

		public void SetTrigger(string name)
		{
			SetBool(name, true);
		}

		public void SetBool(string name, bool value)
		{
			m_values[name] = value ? 1 : 0;
			if (value)
			{
				Fire(name);
			}
		}

		public void SetFloat(string name, float value)
		{
			m_values[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			m_values[name] = value;
		}

		public float GetFloat(string name)
		{
			return m_values.TryGetValue(name, out float value) ? value : 0;
		}

		public bool GetBool(string name)
		{
			return GetFloat(name) != 0;
		}

		public int GetInteger(string name)
		{
			return (int)GetFloat(name);
		}

		internal override void Begin()
		{
			Fire(null);
		}

		private void Fire(string parameter)
		{
			foreach (ClipEvent e in m_events)
			{
				if (e.m_parameter == parameter)
				{
					Host._timers.Add(new Timer(this, null, e.m_method, e.m_delay));
				}
			}
		}
	}

	[Serializable]
	internal class ClipEvent
	{
		public string m_parameter, m_method;
		public float m_delay;
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color { a = 1 };
	}

	public class Sprite : Object
	{
		public Rect rect = new Rect { width = 100 }, textureRect = new Rect { width = 100 };
		public Bounds bounds = new Bounds { size = Vector3.one };
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = new Color { a = 1 };
	}

	public class GUIText : Behaviour
	{
		public string text;
	}

	public class Font : Object
	{
	}

	public struct Color
	{
		public float a;
	}

	public struct Rect
	{
		public float width;
	}

	public struct Bounds
	{
		public Vector3 size;
	}
}
