// The start's console: options, then one command a line on standard input (see Host.Run and README).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string save = null, rewards = null, os = null;
		int? seed = null;
		RuntimePlatform? platform = null;
		// Options are read as flag and value pairs, so a last flag with no value after it is
		// ignored. Any unknown flag prints the usage line and exits with status 2 before a Host is
		// made.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--save": save = args[i + 1]; break;
				case "--rewards": rewards = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
				case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]); break;
				case "--os": os = args[i + 1]; break;
				default: Console.Error.WriteLine("usage: play [--save DIR] [--rewards URL] [--seed N] [--platform NAME] [--os TEXT]"); return 2;
			}
		}
		Host host = new Host(save, rewards, seed, platform, os);
		string line;
		// Lines are run until the host sets quit or input ends. If input ends first, a final
		// "quit" is run so that its output is still written.
		while (!host.quit && (line = Console.ReadLine()) != null)
			Console.Write(host.Run(line));
		if (!host.quit)
			Console.Write(host.Run("quit"));
		return 0;
	}
}
