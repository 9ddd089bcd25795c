// Stand-in for the game engine's API: touches, keys, yield instructions, attributes and saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;

		public Touch(Vector2 position, TouchPhase phase, int fingerId = 0)
		{
			this.position = position;
			this.phase = phase;
			this.fingerId = fingerId;
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_type;

		public RequireComponent(Type type)
		{
			m_type = type;
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, int> _values = new Dictionary<string, int>();
		private static string _path;

		public static IEnumerable<string> Entries
		{
			get { return _values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + " = " + p.Value).ToArray(); }
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return _values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			_values[key] = value;
		}

		public static void Save()
		{
			// Nothing is written until Load has named a file, while Unity always saves to its own
			// storage.
			if (_path != null)
			{
				File.WriteAllLines(_path, _values.Select(p => p.Key + "\t" + p.Value));
			}
		}

		public static void Load(string path)
		{
			_path = path;
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					string[] part = line.Split('\t');
					_values[part[0]] = int.Parse(part[1], CultureInfo.InvariantCulture);
				}
			}
		}

		internal static void Reset()
		{
			_values.Clear();
			_path = null;
		}
	}
}
