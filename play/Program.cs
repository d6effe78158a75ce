using System;

/// <summary>
/// The start: dotnet run --project play -- [scene] [--prefs FILE] &lt; commands.txt
/// Loads the scene (Splashscreen by default) and runs the commands read from standard input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string scene = "Splashscreen", prefs = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[++i];
			else scene = args[i];
		}
		Commands.Boot(scene, prefs);
		Commands.Run(Console.In);
	}
}
