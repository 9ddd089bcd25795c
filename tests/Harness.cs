// Runs the player's session, as the program joins it, and keeps what it prints.
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Play starts a new Session on its own StringWriter; PlayerPrefs, Time and Host state are
/// static and shared.
/// </summary>
public class Play
{
	public StringWriter Output = new StringWriter();
	public Session Session;

	public Play(string prefsFile = null)
	{
		Session = new Session(Output, prefsFile);
	}

	public string run(params string[] commands)
	{
		// Returns only what these commands printed, measured from the output's length before them.
		int start = Output.ToString().Length;
		foreach (string command in commands)
		{
			Session.run(command);
		}
		return Output.ToString().Substring(start);
	}

	public string level(int world, int level)
	{
		// Unlocks the level first so its button can be opened.
		PlayerPrefs.SetInt(GameMain.getLevelName(world, level) + "-unlocked", 1);
		return run("click Play", "click World" + world, "click level" + level, "wait 1");
	}

	public static GameObject find(string name)
	{
		return GameObject.Find(name);
	}
}
