// The host's part: one game session. Registers the scene builders, loads the first scene, runs frames
// and turns typed commands into touches and keys.
using System;
using System.IO;
using UnityEngine;

public class Session
{
	private TextWriter m_output;

	public Session(TextWriter output, string prefsFile)
	{
		m_output = output;
		Host.Reset();
		Host.Output = output;
		if (prefsFile != null)
		{
			PlayerPrefs.Load(prefsFile);
		}
		Scenes.register();
		Host.LoadScene("MenuMain");
		frames(2);
	}

	public bool run(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return true;
		}

		switch (words[0])
		{
			case "tap":
				tap(new Vector2(number(words[1]), number(words[2])));
				break;
			case "drag":
				drag(new Vector2(number(words[1]), number(words[2])), new Vector2(number(words[3]), number(words[4])));
				break;
			case "click":
				click(words[1]);
				break;
			case "key":
				Host.SetKeyUp(KeyCode.Escape);
				frames(3);
				break;
			case "wait":
				frames((int)Math.Round(number(words[1]) / Host.FrameTime));
				break;
			case "show":
				show();
				break;
			case "prefs":
				foreach (string entry in PlayerPrefs.Entries)
				{
					m_output.WriteLine("  " + entry);
				}
				break;
			case "quit":
				return false;
			default:
				m_output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return !Host.Quitted;
	}

	public void end()
	{
		PlayerPrefs.Save();
	}

	private static float number(string word)
	{
		return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture);
	}

	private void frames(int count)
	{
		for (int i = 0; i < count && !Host.Quitted; i++)
		{
			Host.Frame();
		}
	}

	private void touch(Vector2 position, TouchPhase phase)
	{
		Host.SetTouches(new Touch(position, phase));
		Host.Frame();
	}

	private void tap(Vector2 position)
	{
		touch(position, TouchPhase.Began);
		touch(position, TouchPhase.Ended);
		frames(2);
	}

	private void drag(Vector2 from, Vector2 to)
	{
		touch(from, TouchPhase.Began);
		for (int i = 1; i <= 20; i++)
		{
			touch(Vector2.Lerp(from, to, i / 20f), TouchPhase.Moved);
		}
		for (int i = 0; i < 3; i++)
		{
			touch(to, TouchPhase.Stationary);
		}
		touch(to, TouchPhase.Ended);
		frames(2);
	}

	private void click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target != null)
		{
			foreach (Camera camera in Camera.allCameras)
			{
				Vector3 screen = camera.WorldToScreenPoint(target.transform.position);
				if (screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height)
				{
					tap(screen);
					return;
				}
			}
		}
		m_output.WriteLine("no " + name + " on screen");
	}

	private void show()
	{
		m_output.WriteLine("scene " + Application.loadedLevelName + ", time scale " + Time.timeScale + ", audio paused " + AudioListener.pause);
		foreach (GameObject go in Host.SceneObjects)
		{
			if (go.activeInHierarchy)
			{
				Vector3 p = go.transform.position;
				string text = go.GetComponent<TextMesh>() != null ? " \"" + go.GetComponent<TextMesh>().text + "\"" :
					go.GetComponent<GUIText>() != null ? " \"" + go.GetComponent<GUIText>().text + "\"" : "";
				m_output.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  {0} ({1:0.##}, {2:0.##}){3}", go.name, p.x, p.y, text));
			}
		}
	}
}
