using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example's console, as a player would; fails on any script exception.
public abstract class Play : IDisposable
{
	/// <summary>
	/// Keeps only lines mentioning an exception; other error output is dropped.
	/// </summary>
	class ExceptionLog : TextWriter
	{
		public string seen = "";
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void WriteLine(string line) { if (line != null && line.Contains("Exception")) seen += line + "\n"; }
	}

	readonly ExceptionLog log = new ExceptionLog();
	readonly string prefsFile = Path.GetTempFileName();
	protected string output = "";

	protected Play(string prefs = "")
	{
		// "level=6;unlock=5" becomes "level\ti\t6\nunlock\ti\t5": one key, type i and value per
		// line.
		File.WriteAllText(prefsFile, prefs.Replace("=", "\ti\t").Replace(";", "\n"));
		// Errors are caught before Restart, so exceptions during startup fail the test too.
		Console.SetError(log);
		Restart();
	}

	protected void Restart(float wait = 3)
	{
		Host.Start(prefsFile);
		Do("wait " + wait);
	}

	public void Dispose()
	{
		File.Delete(prefsFile);
		// Any exception seen during the test fails it here.
		Assert.Equal("", log.seen);
	}

	protected string Do(params string[] commands)
	{
		string said = string.Concat(commands.Select(Host.Do));
		output += said;
		return said;
	}

	protected string Screen { get { return Host.Do("screen"); } }

	// Clicks the nth thing on the screen whose line holds these words, at that fraction of its width.
	protected void Click(string what, float wait = 1, int nth = 0, float across = 0.5f)
	{
		// Throws when fewer than nth + 1 lines match.
		string line = Screen.Split('\n').Where(l => l.Contains(what)).ElementAt(nth);
		Match m = Regex.Match(line, @" at (-?\d+),(-?\d+)(?: (\d+)x(\d+))?");
		float x = int.Parse(m.Groups[1].Value), y = int.Parse(m.Groups[2].Value);
		// With a size, the click lands across the width and at mid-height: "at 100,50 200x40" at
		// 0.25 gives 150,70. Without one it lands on the given point.
		if (m.Groups[3].Success)
		{
			x += int.Parse(m.Groups[3].Value) * across;
			y += int.Parse(m.Groups[4].Value) / 2;
		}
		Do("click " + (int)x + " " + (int)y, "wait " + wait);
	}

	protected static Castle CastleById(int id)
	{
		return Castle.allCastles.Cast<Castle>().First(c => c.castleID == id);
	}

	// Clicks where the castle stands on the screen.
	protected void ClickCastle(int id, float wait = 1)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(CastleById(id).transform.position);
		// Screen points count up from the bottom and clicks count from the top, so y is flipped.
		Do("click " + (int)p.x + " " + (int)(UnityEngine.Screen.height - p.y), "wait " + wait);
	}

	// Plays on until the condition holds, for at most that long.
	protected static bool PlayUntil(Func<bool> done, float seconds)
	{
		// Stops as soon as the condition holds and checks it once more after the last frame.
		for (float t = 0; t < seconds; t += Engine.step)
		{
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	protected void ToLevelSelect() { Click("playCampain", 3); }

	// From the title through the level select's Resume to the saved game's day screen.
	protected void ToSavedGame()
	{
		ToLevelSelect();
		Click("resumeButton");
		Click("continueSavedButton", 3);
	}

	// From the level select through the intro comic to the start of the first day.
	protected void IntoLevel()
	{
		Click("playButton", 2);
		Click("nextButton", 3);
		Click("startButton", 1);
	}
}
