// The host's part: starts the game at its first scene and reads commands, one a line, from standard
// input or from the file named as argument. Option --prefs FILE keeps PlayerPrefs in that file.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefsFile = null;
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length)
			{
				prefsFile = args[++i];
			}
			else
			{
				input = new StreamReader(args[i]);
			}
		}

		Session session = new Session(Console.Out, prefsFile);
		string line;
		while ((line = input.ReadLine()) != null && session.run(line))
		{
		}
		session.end();
		return 0;
	}
}
