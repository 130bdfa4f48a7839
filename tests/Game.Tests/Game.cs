// Drives the game as play/ does: the same scene, the same typed commands, a fresh save folder per game.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game
{
	public readonly Host host;
	public readonly string saveDir;

	public Game(string saveDir = null, string rewards = null, UnityEngine.RuntimePlatform? platform = null)
	{
		this.saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "horse-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(this.saveDir);
		host = new Host(this.saveDir, rewards ?? "http://127.0.0.1:9/", 1, platform);
	}

	/// <summary>Runs the commands, one a line; fails on a host error or an exception the game threw.</summary>
	public string Run(params string[] lines)
	{
		string all = "";
		foreach (string line in lines)
		{
			string o = host.Run(line);
			Assert.False(o.Contains("error: ") || o.Contains("exception: "), line + " -> " + o);
			all += o;
		}
		return all;
	}

	public string Screen() => host.Screen();

	/// <summary>Runs the commands and returns what the game printed meanwhile (Application.OpenURL prints the address).</summary>
	public string Printed(params string[] lines)
	{
		StringWriter o = new StringWriter();
		TextWriter was = Console.Out;
		Console.SetOut(o);
		try { Run(lines); }
		finally { Console.SetOut(was); }
		return o.ToString();
	}

	public string SaveFile => Path.Combine(saveDir, "kdperySaveFile.kdd");

	/// <summary>Presses the main menu's button and goes on through the first-time pages.</summary>
	public void PastFirstTime(string button)
	{
		Run("press " + button, "wait 0.5");
		while (Screen().Contains("menu FirstTimeMenu"))
			Run("press NEXT", "wait 0.3");
	}

	/// <summary>Main menu PLAY through the first-time pages to the single picker, then PLAY: a run starts.</summary>
	public void StartSingleRace()
	{
		PastFirstTime("PLAY");
		Run("wait 0.5", "press PLAY", "wait 0.5");
	}

	/// <summary>Gallops past the start, lets the creeper catch the horse, skips a death tip; the results stripes are revealed.</summary>
	public void RunToResults()
	{
		Gallop(2);
		for (int i = 0; i < 20 && !Screen().Contains("menu DeathTipsMenu") && !Screen().Contains("menu SingleEndMenu"); i++) Run("wait 2");
		if (Screen().Contains("menu DeathTipsMenu")) Run("press BACK_MENU");
		Run("wait 2");
	}

	/// <summary>Taps the hooves in turn for the given seconds of play.</summary>
	public void Gallop(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.2f)
			Run("key Z 0.05", "wait 0.05", "key X 0.05", "wait 0.05");
	}
}
