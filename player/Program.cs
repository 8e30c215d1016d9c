// The host's part that Unity would do: the player program. It opens the menu, reads one command a line
// from standard input and prints the screen's labels after each; saved data is written at the end.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.PrefsPath = "PlayerPrefs.txt";
		Console.Write(Host.Start());
		string line;
		while (!Host.Done && (line = Console.ReadLine()) != null)
			Console.Write(Host.Run(line));
		PlayerPrefs.Save();
	}
}
