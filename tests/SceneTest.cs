using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the start's scene on empty PlayerPrefs, drives it with typed commands and quits it at the test's end
public abstract class SceneTest : IDisposable
{
	protected readonly StringWriter Output = new StringWriter();
	protected GameController Game;

	protected SceneTest()
	{
		// Every test starts with no saved records.
		File.Delete("PlayerPrefs.txt");
		// Sound and ad banner lines are read back from the captured console.
		Console.SetOut(Output);
		StartScene();
	}

	public void Dispose()
	{
		// A test may already have quit the loop, as with escape.
		if (EngineLoop.IsRunning)
		{
			EngineLoop.Quit();
		}
	}

	protected string[] Field
	{
		get { return Program.DrawnField(Game.Field); }
	}

	protected int PlayerColumn
	{
		// 'A' marks the player in the bottom row; -1 if it is not drawn.
		get { return Field[FieldController.RowsCount - 1].IndexOf('A'); }
	}

	protected static string[] Labels
	{
		get { return GUI.labels.Select(label => label.text).ToArray(); }
	}

	protected void StartScene()
	{
		Game = Program.BuildScene();
		// One frame so the label and texture lists are filled.
		Run("wait 0.02");
	}

	protected static void Run(string command)
	{
		Assert.True(Program.Execute(command), command);
	}

	protected static bool IsDrawn(string name)
	{
		return GUI.textures.Any(drawn => drawn.texture.name == name);
	}

	protected static Rect Drawn(string name)
	{
		return GUI.textures.First(drawn => drawn.texture.name == name).rect;
	}

	protected static void Tap(Rect rect, float seconds = 0)
	{
		// Taps the centre; the invariant culture keeps '.' as the decimal point.
		Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1} {2}", rect.x + rect.width / 2, rect.y + rect.height / 2, seconds));
	}

	protected static void WaitUntil(Func<bool> condition)
	{
		// At most 5000 frames of 0.02 s, 100 s of game time, before the assert fails.
		for (var i = 0; i < 5000 && !condition(); i++)
		{
			Run("wait 0.02");
		}
		Assert.True(condition());
	}

	protected string LastLine(string start)
	{
		return Output.ToString().Split('\n').Last(line => line.StartsWith(start)).Trim();
	}

	// from the start or result screen to the first frame that has a row
	protected void StartPlay()
	{
		Run("key space");
		WaitUntil(() => Game.IsGameInProgress);
		Run("wait 0.02");
	}

	protected void MoveTo(int column)
	{
		for (var i = 0; i < FieldController.ColumnsCount && PlayerColumn != column; i++)
		{
			Run(PlayerColumn < column ? "hold right 0.02" : "hold left 0.02");
		}
	}

	// fires into each gap of the top row, while it is the only row
	protected void CompleteTopRow()
	{
		// The gaps are listed before firing, since each shot changes the field.
		foreach (var gap in Enumerable.Range(0, FieldController.ColumnsCount).Where(column => Field[0][column] == '.').ToList())
		{
			MoveTo(gap);
			Run("hold up 0.02");
		}
	}

	// fires up one column until it is full down to the player
	protected void LoseByFiring()
	{
		Run("hold up 3");
		WaitUntil(() => Labels.Contains("Game\nOver"));
	}
}
