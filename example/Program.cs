/*
 * Builds the game's behaviours on fresh objects, wires their fields, and drives them through the
 * engine loop from lines read on standard input. Each command sets the Input state, runs a number
 * of frames of FrameTime, then clears that state again. After each accepted command the program
 * prints the labels, the field as a grid from DrawnField, and every other named texture drawn in
 * the last frame. Reading stops at end of input or once a quit has emptied the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Does what the engine's host does: builds the game's scene, runs its frames from typed commands and prints what was drawn
public static class Program
{
	/// <summary>
	/// Every frame gets this as its deltaTime, and Run turns seconds into frames with it: 0.5 s
	/// gives 25 frames.
	/// </summary>
	public const float FrameTime = 0.02f;
	private const string Usage = "commands: key space|escape, hold left|right|up SECONDS, tap X Y [SECONDS], wait SECONDS";

	private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
	{
		{ "space", KeyCode.Space },
		{ "escape", KeyCode.Escape },
	};

	/// <summary>
	/// Maps each arrow word to the axis it sets and the value that axis takes while held.
	/// </summary>
	private static readonly Dictionary<string, KeyValuePair<string, float>> arrows = new Dictionary<string, KeyValuePair<string, float>>
	{
		{ "left", new KeyValuePair<string, float>("Horizontal", -1) },
		{ "right", new KeyValuePair<string, float>("Horizontal", 1) },
		{ "up", new KeyValuePair<string, float>("Vertical", 1) },
	};

	public static void Main()
	{
		var game = BuildScene();
		// One frame runs before the first print, so that Start and OnGUI have run and GUI holds
		// the first screen.
		EngineLoop.RunFrame(FrameTime);
		Print(game.Field);
		string line;
		while (EngineLoop.IsRunning && (line = Console.ReadLine()) != null)
		{
			if (!Execute(line))
			{
				Console.WriteLine(Usage);
			}
			else if (EngineLoop.IsRunning)
			{
				Print(game.Field);
			}
		}
		// If input ran out, Quit still sends OnDestroy and saves PlayerPrefs; when the game quit
		// itself, the loop has already done this.
		if (EngineLoop.IsRunning)
		{
			EngineLoop.Quit();
		}
	}

	/// <summary>
	/// Builds the objects the game's scene holds, on a phone's upright screen, and wires them.
	/// </summary>
	public static GameController BuildScene()
	{
		// The size is set first because AddComponent sends Awake at once. Wiring after each Add
		// still comes before Start, which runs in the first frame.
		Screen.SetResolution(480, 800, false);

		// The order of the Add calls is the order in which Start and Update are sent each frame.
		var game = Add<GameController>("GameController");
		game.InputController = Add<InputController>("InputController");

		var field = game.Field = Add<FieldController>("Field");
		field.GameController = game;
		field.GrayBrick = Texture("GrayBrick");
		field.BlackBrick = Texture("BlackBrick");
		field.PlayerTexture = Texture("PlayerTexture");
		field.LogoSize = 60;
		field.TapSize = 30;
		field.ScoreSize = 60;
		field.LogoTopMargin = 0.3f;
		field.TapTopMargin = 0.7f;
		field.ScoreTopMargin = 0.3f;
		field.HiScoreTopMargin = 0.6f;
		field.ScoreInfoTopMargin = 0.1f;
		field.SpeedInfoTopMargin = 0.25f;
		field.HiScoreInfoTopMargin = 0.5f;
		field.HiSpeedInfoTopMargin = 0.65f;
		field.LogoMarginHorizontal = field.TapMarginHorizontal = field.ScoreMarginHorizontal = field.ScoreInfoMarginHorizontal = 10;

		game.Player = Add<PlayerController>("Player");
		game.Player.Field = field;

		var controls = game.Controls = Add<TouchControls>("TouchControls");
		controls.MoveTexture = Texture("MoveTexture");
		controls.FireTexture = Texture("FireTexture");
		controls.MusicOnTexture = Texture("MusicOnTexture");
		controls.MusicOffTexture = Texture("MusicOffTexture");

		game.GlobalTap = Add<GlobalTapController>("GlobalTap");
		game.GlobalTap.TransparentTexture = Texture("TransparentTexture");
		game.AdMob = Add<AdMobBanner>("AdMob");

		var share = game.ShareContainer = Add<ShareButtonsContainer>("ShareContainer");
		share.Google = game.Google = Button("Google");
		share.Facebook = game.Facebook = Button("Facebook");
		share.WindowsStore = game.WindowsStore = Button("WindowsStore");

		game.MoveSound = Add<AudioSource>("MoveSound");
		game.RowDestroyedSound = Add<AudioSource>("RowDestroyedSound");
		game.FireSound = Add<AudioSource>("FireSound");
		game.BeginSound = Add<AudioSource>("BeginSound");
		return game;
	}

	/// <summary>
	/// Runs one typed command; false, with nothing changed, when it is unknown or a number is bad.
	/// </summary>
	public static bool Execute(string command)
	{
		// Runs of spaces are dropped; an empty line gives no words and falls to the default case.
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Seconds stays 0 when tap has no duration, so no Stationary frames run.
		float seconds = 0, x, y;
		switch (words.Length > 0 ? words[0] : "")
		{
		case "key":
			if (words.Length != 2 || !keys.ContainsKey(words[1]))
				return false;

			// pressed for one frame, then released for one
			Input.keysDown.Add(keys[words[1]]);
			// Two frames: EndFrame clears keysDown after the first, so the second frame sees the
			// key released.
			Run(2 * FrameTime);
			return true;
		case "hold":
			if (words.Length != 3 || !arrows.ContainsKey(words[1]) || !TryParse(words[2], out seconds))
				return false;

			var axis = arrows[words[1]];
			// For example, "hold left 0.3" keeps Horizontal at -1 for 15 frames, then runs one
			// frame at 0 so that the release is seen.
			Input.axes[axis.Key] = axis.Value;
			Run(seconds);
			Input.axes[axis.Key] = 0;
			Run(FrameTime);
			return true;
		case "tap":
			if (words.Length < 3 || words.Length > 4 || !TryParse(words[1], out x) || !TryParse(words[2], out y)
				|| (words.Length == 4 && !TryParse(words[3], out seconds)))
				return false;

			// a touch has its origin bottom-left; the click that a tap makes is in GUI coordinates, top-left
			var position = new Vector2(x, Screen.height - y);
			// EndFrame clears the click after the Began frame, or the first GUI.Button that holds
			// it takes it, so only that frame can click.
			Input.click = new Vector2(x, y);
			Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = position } };
			Run(FrameTime);
			Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = position } };
			Run(seconds);
			Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = position } };
			Run(FrameTime);
			Input.touches = new Touch[0];
			return true;
		case "wait":
			if (words.Length != 2 || !TryParse(words[1], out seconds))
				return false;

			Run(seconds);
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The field as GUI drew it in the last frame: a line a row, '#' a brick, 'A' the player, '.' empty.
	/// </summary>
	public static string[] DrawnField(FieldController field)
	{
		// The grid starts all '.'; gray bricks are left as '.'.
		var rows = Enumerable.Range(0, FieldController.RowsCount).Select(i => new string('.', FieldController.ColumnsCount).ToCharArray()).ToArray();
		foreach (var drawn in GUI.textures)
		{
			if (drawn.texture == field.BlackBrick || drawn.texture == field.PlayerTexture)
			{
				// Undoes the field's placement: the margin and border are subtracted, then the
				// result is divided by the block size and rounded. With margin plus border at 12
				// and a block width of 40, x = 92 gives column 2.
				var column = (int)Math.Round((drawn.rect.x - field.BorderMargin - field.BorderTickness) / field.CurrentBlockWidth);
				var row = (int)Math.Round((drawn.rect.y - field.BorderMargin - field.BorderTickness) / field.CurrentBlockHeight);
				rows[row][column] = drawn.texture == field.BlackBrick ? '#' : 'A';
			}
		}
		return rows.Select(row => new string(row)).ToArray();
	}

	private static void Print(FieldController field)
	{
		Console.WriteLine(string.Join(" | ", GUI.labels.Select(label => label.text.Replace('\n', ' '))));
		foreach (var row in DrawnField(field))
		{
			Console.WriteLine(row);
		}
		foreach (var drawn in GUI.textures)
		{
			// Field textures are already in the grid; unnamed textures are skipped.
			if (!string.IsNullOrEmpty(drawn.texture.name) && drawn.texture != field.GrayBrick && drawn.texture != field.BlackBrick && drawn.texture != field.PlayerTexture)
			{
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0},{2:0} size {3:0}x{4:0}", drawn.texture.name, drawn.rect.x, drawn.rect.y, drawn.rect.width, drawn.rect.height));
			}
		}
	}

	private static void Run(float seconds)
	{
		// The loop stops early once a quit empties the loop. Math.Round rounds halves to even, so
		// "wait 0.01" (0.5 frames) runs no frame.
		for (var i = 0; i < Math.Round(seconds / FrameTime) && EngineLoop.IsRunning; i++)
		{
			EngineLoop.RunFrame(FrameTime);
		}
	}

	private static bool TryParse(string word, out float number)
	{
		// Uses the invariant culture, so the decimal point is always '.'. Negative values and NaN
		// fail, so the command is rejected.
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number >= 0;
	}

	private static T Add<T>(string name) where T : Component, new()
	{
		// AddComponent registers a MonoBehaviour with the loop and sends it Awake before
		// returning.
		return new GameObject(name).AddComponent<T>();
	}

	private static Texture2D Texture(string name)
	{
		// Named 1x1 textures; the name is all that Print shows of them.
		return new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = name };
	}

	private static TouchButton Button(string name)
	{
		var button = Add<TouchButton>(name);
		button.Texture = Texture(name);
		return button;
	}
}
