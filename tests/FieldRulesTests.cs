/*
 * Tests the field's rules by calling the field controller of the scene SceneTest builds directly,
 * with no typed input. Each test changes the field, lets a 0.02-second frame run, then reads the
 * drawn rows as text, where '#' is a brick and '.' is an empty cell. The constructor first
 * switches the controller to the game screen. The last test covers Timer and DelayExecutor on
 * their own.
 */
using System;
using System.Linq;
using Helpers;
using UnityEngine;
using Xunit;

public class FieldRulesTests : SceneTest
{
	/// <summary>
	/// One character per column, so it only matches a drawn row when ColumnsCount is 10.
	/// </summary>
	private const string EmptyRow = "..........";

	public FieldRulesTests()
	{
		Game.Field.ShowGameScreen();
	}

	[Fact]
	public void AddRowPushesRowsDownAndEndsTheGameAtThePlayersRow()
	{
		var row = new bool[FieldController.ColumnsCount];
		row[3] = true;
		Game.Field.AddRow(row);
		// Each added row pushes the earlier ones down a line. After RowsCount - 2 more rows, the
		// brick in column 3 sits at RowsCount - 2, the row just above the player's row.
		for (var i = 0; i < FieldController.RowsCount - 2; i++)
		{
			Game.Field.AddRow(new bool[FieldController.ColumnsCount]);
		}
		Run("wait 0.02");

		Assert.Equal("...#......", Field[FieldController.RowsCount - 2]);
		// The rows above the brick row are empty, RowsCount - 2 of them, and the player's row
		// holds 'A', so none of the RowsCount rows is uncounted.
		Assert.Equal(FieldController.RowsCount - 2, Field.Count(line => line == EmptyRow));
		Assert.False(Game.Field.IsGameOver);

		// One more row pushes the brick into the player's row, and the game is expected to end at
		// once, without a frame.
		Game.Field.AddRow(new bool[FieldController.ColumnsCount]);
		Assert.True(Game.Field.IsGameOver);
	}

	[Fact]
	public void FireStacksDownTheColumnAndEndsTheGameWhenItIsFullToThePlayer()
	{
		// Shots stack in column 5, the player's column at the start. RowsCount - 1 shots fill
		// every row above the player's row, and the next shot reaches the player.
		for (var i = 0; i < FieldController.RowsCount - 1; i++)
		{
			Game.Field.Fire();
		}
		Run("wait 0.02");

		Assert.All(Field.Take(FieldController.RowsCount - 1), line => Assert.Equal(".....#....", line));
		Assert.False(Game.Field.IsGameOver);

		Game.Field.Fire();
		Assert.True(Game.Field.IsGameOver);
	}

	[Fact]
	public void AnimationsFillTheFieldAndLeaveItEmpty()
	{
		Game.Field.AddRow(Enumerable.Repeat(true, FieldController.ColumnsCount - 1).Append(false).ToArray());
		Game.Field.StartEndAnimation();
		// The loop makes RowsCount - 1 steps at EndAnimationSpeed, which is expected to cover
		// every row, the player's row included, whatever the first row held.
		for (var i = 1; i < FieldController.RowsCount; i++)
		{
			Game.Field.UpdateEndAnimation(Game.Field.EndAnimationSpeed);
		}
		Run("wait 0.02");
		Assert.All(Field, line => Assert.Equal("##########", line));

		while (!Game.Field.IsEndAnimationFinished())
		{
			Game.Field.UpdateEndAnimation(Game.Field.EndAnimationSpeed);
		}
		Game.Field.StartBeginAnimation();
		while (!Game.Field.IsBeginAnimationFinished())
		{
			// The begin animation is stepped at EndAnimationSpeed too. It is expected to leave
			// every row above the player's row empty.
			Game.Field.UpdateBeginAnimation(Game.Field.EndAnimationSpeed);
		}
		Game.Field.ShowGameScreen();
		Run("wait 0.02");
		Assert.All(Field.Take(FieldController.RowsCount - 1), line => Assert.Equal(EmptyRow, line));
	}

	[Fact]
	public void LayoutFitsTheFieldToAWideAndATallScreen()
	{
		// On 800x480 the field keeps a 1:2 shape at 192x384, and the info panel takes the rest of
		// the width: 800 - 192 = 608.
		Screen.SetResolution(800, 480, false);
		Run("wait 0.02");
		Assert.Equal(192, Game.Field.CurrentGameFieldWidth, 3);
		Assert.Equal(384, Game.Field.CurrentGameFieldHeight, 3);
		Assert.Equal(608, Game.Field.CurrentInfoWidth, 3);

		// On 300x800 the field is 240x480, and the controls take the rest of the height: 800 - 480
		// = 320. Ten blocks share the width less 8: 232 / 10 = 23.2.
		Screen.SetResolution(300, 800, false);
		Run("wait 0.02");
		Assert.Equal(240, Game.Field.CurrentGameFieldWidth, 3);
		Assert.Equal(480, Game.Field.CurrentGameFieldHeight, 3);
		Assert.Equal(320, Game.Field.CurrentControlHeight, 3);
		Assert.Equal((240 - 8) / 10f, Game.Field.CurrentBlockWidth, 3);
	}

	[Fact]
	public void TimerAndDelayExecutorCountDownTheirTime()
	{
		var timer = new Timer();
		Assert.True(timer.IsFinished());
		timer.Start(1);
		timer.Update(0.25f);
		Assert.False(timer.IsFinished());
		// Normalized means the time left over the started time: 0.75 / 1.
		Assert.Equal(0.75f, timer.LeftTimeNormalized(), 3);
		timer.Update(1);
		Assert.True(timer.IsFinished());
		// The update overshoots by 0.25, yet the time left is expected to stop at 0 rather than go
		// negative.
		Assert.Equal(0, timer.LeftTime());
		timer.Start(1);
		timer.Stop();
		Assert.True(timer.IsFinished());

		var count = 0;
		Action action = () => count++;
		// Called once per 0.02-second step with a 0.07 delay, the action is expected to run on the
		// first call, skip the next four calls and run again on the sixth.
		DelayExecutor.Execute(action, 0.07f, 0.02f);
		Assert.Equal(1, count);
		for (var i = 0; i < 4; i++)
		{
			DelayExecutor.Execute(action, 0.07f, 0.02f);
		}
		Assert.Equal(1, count);
		DelayExecutor.Execute(action, 0.07f, 0.02f);
		Assert.Equal(2, count);
	}
}
