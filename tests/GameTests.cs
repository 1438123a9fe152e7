/*
 * Plays the whole game through SceneTest's typed commands, such as keys held for a time, taps at a
 * rectangle's centre and waits. Each test checks what the last frame drew: GUI labels, textures
 * found by name, the field read as text rows, and the console lines that start with "sound:" or
 * "ad banner". Every test starts on a deleted PlayerPrefs file, so records are only those saved
 * within the test. Two tests quit the scene and rebuild it to read those records back.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each thing the game does, through the scene that the start builds
public class GameTests : SceneTest
{
	[Fact]
	public void StartScreenShowsTheEmptyFieldTitleInfoAndControls()
	{
		// All records are 0 because SceneTest deletes PlayerPrefs.txt before the scene is built.
		Assert.Equal(new[] { "Score\n0", "Speed\n0", "Hi-score\n0", "Hi-speed\n0", "Bricks\nAvalanche", "Tap to start" }, Labels);
		// Every cell of the field is drawn with the gray brick on the start screen.
		Assert.Equal(FieldController.ColumnsCount * FieldController.RowsCount, GUI.textures.Count(drawn => drawn.texture == Game.Field.GrayBrick));
		Assert.All(Field, line => Assert.Equal("..........", line));
		Assert.All(new[] { "MoveTexture", "FireTexture", "MusicOnTexture" }, name => Assert.True(IsDrawn(name)));
	}

	[Fact]
	public void ATapStartsTheBeginAnimationThenPlay()
	{
		Tap(new Rect(100, 100, 1, 1));
		Assert.Equal("sound: BeginSound", LastLine("sound"));
		// After one second the begin animation shows a full row, but play has not started yet.
		Run("wait 1");
		Assert.Contains("##########", Field);
		Assert.False(Game.IsGameInProgress);

		WaitUntil(() => Game.IsGameInProgress);
		Run("wait 0.02");
		Assert.Equal(5, PlayerColumn);
		Assert.DoesNotContain("Tap to start", Labels);
	}

	[Fact]
	public void RowsWithGapsComeEveryDelayAndTheSpeedRises()
	{
		StartPlay();
		// A new row holds 3 to 8 of the 10 bricks, so it always has at least two gaps.
		Assert.InRange(Field[0].Count(cell => cell == '#'), 3, 8);
		Assert.Equal("..........", Field[1]);
		Assert.Contains("Speed\n1", Labels);

		Run("wait 10.1");
		// Five more rows arrive in 10.1 seconds, and by then the speed has risen to 2.
		Assert.Equal(6, Field.Count(line => line.Contains('#')));
		Assert.Contains("Speed\n2", Labels);
	}

	[Fact]
	public void ArrowKeysMoveOneStepAPressRepeatWhileHeldAndStopAtTheEdges()
	{
		StartPlay();
		Run("hold left 0.02");
		Assert.Equal(4, PlayerColumn);
		Assert.Equal("sound: MoveSound", LastLine("sound"));
		// A 0.1-second hold still gives a single step: repeating only starts on a longer hold. One
		// second of holding is enough to reach column 0, where the player stops.
		Run("hold left 0.1");
		Assert.Equal(3, PlayerColumn);
		Run("hold left 1");
		Assert.Equal(0, PlayerColumn);
		Run("hold right 2");
		Assert.Equal(FieldController.ColumnsCount - 1, PlayerColumn);
	}

	[Fact]
	public void TouchArrowsAndFireButtonMoveAndFire()
	{
		StartPlay();
		var bricks = Field.Count(line => line[5] == '#');
		Tap(Drawn("FireTexture"));
		Assert.Equal(bricks + 1, Field.Count(line => line[5] == '#'));

		// The test expects the first drawn arrow to move the player left and the last one to move
		// right.
		var arrows = GUI.textures.Where(drawn => drawn.texture.name == "MoveTexture").Select(drawn => drawn.rect).ToList();
		Tap(arrows.First());
		Assert.Equal(4, PlayerColumn);
		Tap(arrows.Last(), 0.1f);
		Assert.Equal(5, PlayerColumn);
		Tap(arrows.Last(), 1);
		Assert.Equal(FieldController.ColumnsCount - 1, PlayerColumn);
	}

	[Fact]
	public void FireSticksUnderTheLowestBrickAndAFullRowScores()
	{
		StartPlay();
		var column = Field[0].IndexOf('#');
		MoveTo(column);
		Run("hold up 0.02");
		Assert.Equal('#', Field[1][column]);
		Assert.Equal("sound: FireSound", LastLine("sound"));

		// The full top row vanishes. The brick fired under it now shows alone in row 0, and the
		// score is 1.
		CompleteTopRow();
		Assert.Equal(new string('.', column) + "#" + new string('.', FieldController.ColumnsCount - 1 - column), Field[0]);
		Assert.Contains("Score\n1", Labels);
		Assert.Contains("sound: RowDestroyedSound", Output.ToString());
	}

	[Fact]
	public void BricksReachingThePlayerEndTheGameAndSaveTheRecords()
	{
		StartPlay();
		WaitUntil(() => Labels.Contains("Game\nOver"));
		Assert.Contains("Tap to start", Labels);
		Assert.True(IsDrawn("Google"));
		Assert.True(IsDrawn("Facebook"));
		// The speed record is written to the PlayerPrefs file as a HiSpeed=value line.
		Assert.Contains("HiSpeed=" + Game.Speed, File.ReadAllLines("PlayerPrefs.txt"));
	}

	[Fact]
	public void SpaceOnTheResultScreenStartsANewGameFromAnEmptyField()
	{
		StartPlay();
		CompleteTopRow();
		LoseByFiring();
		Assert.Contains("Score\n1", Labels);

		StartPlay();
		Assert.Contains("Score\n0", Labels);
		// Rows 1 to RowsCount - 2 must be empty. Row 0 is the new game's first row, and the last
		// row holds the player.
		Assert.All(Field.Skip(1).Take(FieldController.RowsCount - 2), line => Assert.Equal("..........", line));
	}

	[Fact]
	public void EscapeLeavesAGameThenQuits()
	{
		StartPlay();
		Run("key escape");
		Assert.False(Game.IsGameInProgress);
		Assert.Contains("Bricks\nAvalanche", Labels);

		// The second Escape quits: EngineLoop.Quit empties the behaviour list, so IsRunning turns
		// false.
		Run("key escape");
		Assert.False(EngineLoop.IsRunning);
	}

	[Fact]
	public void SoundButtonSilencesEverySoundAndIsKeptAcrossRuns()
	{
		Tap(Drawn("MusicOnTexture"));
		Assert.True(IsDrawn("MusicOffTexture"));
		WaitUntil(() => Game.IsGameInProgress);
		Run("hold left 0.02");
		Run("hold up 0.02");
		// No line starting with "sound:" is printed at all, not even the begin sound.
		Assert.DoesNotContain("sound:", Output.ToString());

		EngineLoop.Quit();
		// The rebuilt scene reads the saved PlayerPrefs file, which the restart does not delete.
		StartScene();
		Assert.True(IsDrawn("MusicOffTexture"));
		Tap(Drawn("MusicOffTexture"));
		Assert.True(IsDrawn("MusicOnTexture"));
		Assert.Equal("sound: BeginSound", LastLine("sound"));
	}

	[Fact]
	public void FacebookButtonOpensTheFeedDialogWithScoreAndSpeed()
	{
		StartPlay();
		LoseByFiring();
		Tap(Drawn("Facebook"));
		Assert.StartsWith("https://www.facebook.com/dialog/feed?app_id=", Application.lastOpenedURL);
		Assert.Contains("&description=" + WWW.EscapeURL("Score: 0 Speed: " + Game.Speed + " "), Application.lastOpenedURL);
		// Tapping a link button leaves the result screen in place.
		Assert.Contains("Game\nOver", Labels);
	}

	[Fact]
	public void StoreButtonOpensTheMarketAddress()
	{
		StartPlay();
		LoseByFiring();
		Tap(Drawn("Google"));
		Assert.Equal("market://details?id=com.velrevik.bricksavalanche", Application.lastOpenedURL);
		Assert.Contains("Game\nOver", Labels);
	}

	[Fact]
	public void AdBannerShowsOutsidePlayOnly()
	{
		// The banner is shown on the start and result screens and hidden during play.
		Assert.EndsWith("shown", LastLine("ad banner"));
		StartPlay();
		Assert.EndsWith("hidden", LastLine("ad banner"));
		LoseByFiring();
		Assert.EndsWith("shown", LastLine("ad banner"));
	}

	[Fact]
	public void RecordsAreReadBackAtTheNextStartAndOnlyRise()
	{
		StartPlay();
		CompleteTopRow();
		Run("wait 10.1");
		LoseByFiring();
		StartPlay();
		LoseByFiring();
		// The second game scores 0 at a lower speed, yet after the restart the records still hold
		// the first game's score of 1 and speed of 2.
		Assert.Contains("Score\n0", Labels);

		EngineLoop.Quit();
		StartScene();
		Assert.Contains("Hi-score\n1", Labels);
		Assert.Contains("Hi-speed\n2", Labels);
	}
}
