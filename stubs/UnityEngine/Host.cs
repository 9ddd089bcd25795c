// Stand-in for the game engine's API: the host's frame loop, scenes and messages, time, input and application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static TextWriter Output = Console.Out;
		public static float FrameTime = 1f / 60f;
		internal static List<GameObject> _objects = new List<GameObject>();
		internal static List<Object> _destroy = new List<Object>();
		internal static List<Timer> _timers = new List<Timer>();
		internal static Dictionary<string, int> _layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
		internal static bool _building;
		internal static double _time;
		internal static int _frame;
		internal static string _load;
		private static double _fixed;
		private static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static Dictionary<int, GameObject> _pressed = new Dictionary<int, GameObject>();
		private static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		private static Touch[] _touches = new Touch[0];
		private static List<KeyCode> _keys = new List<KeyCode>();

		public static IEnumerable<GameObject> SceneObjects { get { return _objects.ToArray(); } }
		public static string LoadedScene { get; private set; } = "";
		public static bool Quitted { get; internal set; }

		public static void RegisterScene(string name, Action builder)
		{
			_scenes[name] = builder;
		}

		public static void SetTouches(params Touch[] touches)
		{
			_touches = touches;
		}

		public static void SetKeyUp(KeyCode key)
		{
			_keys.Add(key);
		}

		public static void NameLayer(int layer, string name)
		{
			_layers[name] = layer;
		}

		public static void AddClipEvent(Animator animator, string parameter, float delay, string method)
		{
			animator.m_events.Add(new ClipEvent { m_parameter = parameter, m_delay = delay, m_method = method });
		}

		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			MakeAsset(go);
			return go;
		}

		public static void Reset()
		{
			foreach (GameObject go in _objects.ToArray())
			{
				Kill(go);
			}
			_destroy.Clear();
			_timers.Clear();
			_pressed.Clear();
			_scenes.Clear();
			Physics2D._ignored.Clear();
			Physics2D._contacts.Clear();
			Time.timeScale = 1;
			AudioListener.pause = false;
			PlayerPrefs.Reset();
			_touches = Input._touches = new Touch[0];
			_keys.Clear();
			Input.mousePosition = Vector3.zero;
			_load = null;
			_fixed = 0;
			Random.seed = 0;
			LoadedScene = "";
			Quitted = false;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in _objects.ToArray())
			{
				if (go.transform.parent == null && !go.m_keep)
				{
					Kill(go);
				}
			}
			Action builder = _scenes[name];
			LoadedScene = name;
			_building = true;
			try
			{
				builder();
			}
			finally
			{
				_building = false;
			}
			Output.WriteLine("scene: " + name);
			foreach (GameObject go in _objects.ToArray())
			{
				go.Wake(false);
			}
		}

		public static void Frame()
		{
			_frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			_time += Time.deltaTime;
			Input._touches = _touches;
			Input._keys = _keys;
			_touches = new Touch[0];
			_keys = new List<KeyCode>();
			foreach (Touch t in Input._touches)
			{
				Input.mousePosition = t.position;
				Mouse(t);
			}
			for (bool again = true; again; )
			{
				again = false;
				foreach (Behaviour b in Components<Behaviour>())
				{
					if (b.m_awoken && !b.m_begun && b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy)
					{
						b.m_begun = again = true;
						b.Begin();
					}
				}
			}
			Call("Update");
			RunTimers();
			// Fixed steps run after Update and the timers here; in Unity a frame's FixedUpdate and
			// physics steps come before its Update.
			for (_fixed += Time.deltaTime; _fixed >= Time.fixedDeltaTime - 1e-5; _fixed -= Time.fixedDeltaTime)
			{
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics2D.Step();
				Time.deltaTime = dt;
			}
			Call("LateUpdate");
			while (_destroy.Count > 0)
			{
				Object o = _destroy[0];
				_destroy.RemoveAt(0);
				Kill(o);
			}
			Input._touches = new Touch[0];
			Input._keys = new List<KeyCode>();
			if (_load != null)
			{
				string scene = _load;
				_load = null;
				LoadScene(scene);
			}
		}

		internal static GameObject[] Live()
		{
			return _objects.Where(g => g.activeInHierarchy).ToArray();
		}

		internal static T[] Components<T>()
		{
			return Live().SelectMany(g => g.m_components).OfType<T>().ToArray();
		}

		internal static void MakeAsset(GameObject go)
		{
			go.m_asset = true;
			_objects.Remove(go);
			foreach (Transform child in go.transform.m_children)
			{
				MakeAsset(child.gameObject);
			}
		}

		internal static void Wake(Component c)
		{
			if (c is Behaviour b && !b.m_awoken && !b.m_destroyed)
			{
				b.m_awoken = true;
				if (b is MonoBehaviour)
				{
					Send(b, "Awake");
				}
			}
		}

		internal static void Send(Object target, string name, object arg = null)
		{
			Type type = target.GetType();
			if (!_methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(i => i.Name == name && i.GetParameters().Length < 2);
				}
				_methods[(type, name)] = m;
			}
			m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
		}

		internal static void Step(Behaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				_timers.Add(new Timer(owner, routine, null, routine.Current is WaitForSeconds w ? w.m_seconds : 0));
			}
		}

		internal static void Kill(Object o)
		{
			if (o.m_destroyed || o is Transform)
			{
				return;
			}
			GameObject go = o as GameObject;
			Component[] components = go != null ? go.m_components.ToArray() : new[] { (Component)o };
			if (go != null)
			{
				foreach (Transform child in go.transform.m_children.ToArray())
				{
					Kill(child.gameObject);
				}
				go.transform.SetParent(null);
				_objects.Remove(go);
			}
			foreach (Component c in components)
			{
				if (c is MonoBehaviour m && m.m_awoken)
				{
					Send(m, "OnDestroy");
				}
			}
			foreach (Component c in components)
			{
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			o.m_destroyed = true;
		}

		private static void Call(string name)
		{
			foreach (MonoBehaviour m in Components<MonoBehaviour>())
			{
				if (m.m_begun && m.enabled && !m.m_destroyed && m.gameObject.activeInHierarchy)
				{
					Send(m, name);
				}
			}
		}

		private static void Mouse(Touch t)
		{
			GameObject go;
			if (t.phase == TouchPhase.Began)
			{
				go = Pick(t.position);
				if (go != null)
				{
					_pressed[t.fingerId] = go;
					go.SendMessage("OnMouseDown");
				}
			}
			else if (_pressed.TryGetValue(t.fingerId, out go))
			{
				if (t.phase >= TouchPhase.Ended)
				{
					_pressed.Remove(t.fingerId);
				}
				if (go)
				{
					go.SendMessage(t.phase >= TouchPhase.Ended ? "OnMouseUp" : "OnMouseDrag");
				}
			}
		}

		private static GameObject Pick(Vector2 screen)
		{
			foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
			{
				Vector2 point = cam.ScreenToWorldPoint(screen);
				Collider2D best = null;
				foreach (Collider2D c in Physics2D.Colliders(~4))
				{
					if (c.Hits(point, 0) && (best == null || c.transform.position.z < best.transform.position.z))
					{
						best = c;
					}
				}
				if (best != null)
				{
					return best.gameObject;
				}
			}
			return null;
		}

		private static void RunTimers()
		{
			foreach (Timer t in _timers.ToArray())
			{
				bool gone = t.m_owner.m_destroyed || t.m_routine != null && !t.m_owner.gameObject.activeInHierarchy;
				if (!gone && (t.m_frame >= _frame || _time + 1e-6 < t.m_due))
				{
					continue;
				}
				_timers.Remove(t);
				if (gone)
				{
					continue;
				}
				if (t.m_routine != null)
				{
					Step(t.m_owner, t.m_routine);
				}
				else if (t.m_owner is MonoBehaviour)
				{
					Send(t.m_owner, t.m_method);
				}
				else
				{
					t.m_owner.SendMessage(t.m_method);
				}
			}
		}
	}

	internal class Timer
	{
		internal Behaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method;
		internal double m_due;
		internal int m_frame;

		internal Timer(Behaviour owner, IEnumerator routine, string method, float delay)
		{
			m_owner = owner;
			m_routine = routine;
			m_method = method;
			m_due = Host._time + delay;
			m_frame = Host._frame;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Plain fields here, and Host.Frame sets deltaTime to FrameTime times timeScale each
		/// frame; Unity measures real elapsed time and deltaTime cannot be assigned.
		/// </summary>
		public static float deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		internal static Touch[] _touches = new Touch[0];
		internal static List<KeyCode> _keys = new List<KeyCode>();
		/// <summary>
		/// A settable field here, moved to each touch's position by Host.Frame; Unity's
		/// Input.mousePosition is read-only and follows the real mouse.
		/// </summary>
		public static Vector3 mousePosition;
		public static Touch[] touches { get { return _touches; } }

		public static bool GetKeyUp(KeyCode key)
		{
			return _keys.Contains(key);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Always 800 by 480 here; Unity reports the actual screen or window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get { return Host.LoadedScene; } }

		public static void LoadLevel(string name)
		{
			Host._load = name;
		}

		/// <summary>
		/// Only prints and sets Host.Quitted here; Unity's Quit shuts down the running player.
		/// </summary>
		public static void Quit()
		{
			Host.Output.WriteLine("quit");
			Host.Quitted = true;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to Host.Output with a "log: " prefix here, rather than to Unity's console.
		/// </summary>
		public static void Log(object message)
		{
			Host.Output.WriteLine("log: " + message);
		}

		/// <summary>
		/// Empty here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}
	}
}
