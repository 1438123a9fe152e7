/*
 * Keeps the 10 by 20 brick grid and draws the whole screen with Unity's immediate-mode GUI. The
 * owner calls Initialize once, then DoGuiUpdate on each OnGUI pass. That pass recomputes the
 * layout from the screen size, draws the frame, the empty grid and the info column, then adds
 * whatever the current State needs. Game logic changes the shared matrix through AddRow, which
 * pushes a row in at the top, and Fire, which adds a brick under the player's column and clears
 * full rows, raising RowDestroyed. The begin and end animations reuse the same matrix and one
 * timer to fill and then empty rows one per tick.
 */
using UnityEngine;
using System;
using Assets.Scripts.Extensions;
using Helpers;

public class FieldController : MonoBehaviour
{
	/// <summary>
	/// Read for the four info labels on every GUI pass, so it must be assigned before the first
	/// OnGUI.
	/// </summary>
	public GameController GameController;
	/// <summary>
	/// Selects what DoGuiUpdate draws over the common frame and which branch the animation update
	/// methods take.
	/// </summary>
	public enum State
	{
		StartScreen,
		BeginAnimation,
		EndAnimationGoesDown,
		EndAnimationGoesUp,
		Game,
		BeginAnimationGoesDown,
		BeginAnimationGoesUp,
		Result,
	}
	
	/// <summary>
	/// Pixel geometry of the frame: it sits BorderMargin inside the field edge and is
	/// BorderTickness wide, and both are subtracted twice from the field size before the grid is
	/// split into blocks.
	/// </summary>
	public float BorderTickness = 2;
	public float BorderMargin = 2;
	public Color BackgroundColor = new Color32(171, 188, 171, 255);
	public Color HighScoreColor;
	public Color FontColor;
	public Color BorderColor = Color.black;
	
	/// <summary>
	/// The matrix is indexed [column, row], with row 0 at the top of the field and row RowsCount -
	/// 1 the player's row.
	/// </summary>
	public const int ColumnsCount = 10;
	public const int RowsCount = 20;

	// current fonts
	public Font MainFont;
	
	// current sizes
	public int LogoSize;
	/// <summary>
	/// These top margins are fractions of a height: each label is placed at that fraction of the
	/// field or info height.
	/// </summary>
	public float LogoTopMargin;
	public int LogoMarginHorizontal;
	
	public int TapSize;
	public float TapTopMargin;
	public int TapMarginHorizontal;
	
	public int ScoreSize;
	public float ScoreTopMargin;
	public int ScoreMarginHorizontal;
	
	public float HiScoreTopMargin;
	
	public float ScoreInfoTopMargin;
	public float SpeedInfoTopMargin;
	public float HiScoreInfoTopMargin;
	public float HiSpeedInfoTopMargin;
	public int ScoreInfoMarginHorizontal;
	
	/// <summary>
	/// Seconds per animation step; each added or removed row restarts endAnimationTimer with this
	/// value, so one fill-and-clear cycle takes 2 × RowsCount = 40 steps.
	/// </summary>
	public float EndAnimationSpeed = 0.1f;
	
	// current images
	public Texture2D GrayBrick;
	public Texture2D BlackBrick;
	public Texture2D PlayerTexture;
	
	// current styles
	private GUIStyle speedInfoStyle;
	private GUIStyle scoreInfoStyle;
	private GUIStyle hispeedInfoStyle;
	private GUIStyle hiscoreInfoStyle;
	private GUIStyle scoreStyle;
	private GUIStyle hiScoreStyle;
	private GUIStyle logoStyle;
	private GUIStyle tapStyle;
	
	/// <summary>
	/// Created in InitializeTextures and filled with a solid colour in UpdateSettings; null until
	/// Initialize runs.
	/// </summary>
	private Texture2D borderTexture;
	private Texture2D backgroundTexture;
	
	/// <summary>
	/// Shared by the begin and end animations, as is endAnimationFilledRows, so the two animations
	/// must not overlap.
	/// </summary>
	private readonly Timer endAnimationTimer = new Timer();
	
	/// <summary>
	/// Column index used by Fire and DrawPlayer; it is not range-checked here, so a value outside
	/// 0..ColumnsCount - 1 makes Fire index outside matrix.
	/// </summary>
	private int currentPlayerPosition = 0;
	/// <summary>
	/// Rows currently filled by an animation, from 0 to RowsCount; both Is...Finished checks test
	/// for 0.
	/// </summary>
	private int endAnimationFilledRows = 0;
	private readonly bool[,] matrix = new bool[ColumnsCount, RowsCount];
	
	/// <summary>
	/// Fractions of the screen kept for the control strip below and the info column to the right;
	/// CalcCurrentSize gives the field the rest, keeping its aspect.
	/// </summary>
	public float MinControlHeight = 0.2f;
	public float MinInfoWidth = 0.2f;
	
	/// <summary>
	/// Raised once for each full row CheckRow finds, just before that row is overwritten.
	/// </summary>
	public event Action RowDestroyed;
	
	public State CurrentState { get; private set; }
	
	/// <summary>
	/// Set when Fire finds the cell above the player occupied, or when ShiftMatrixDown pushes a
	/// brick into the player's row; only Reset clears it.
	/// </summary>
	public bool IsGameOver { get; private set; }
	
	public void UpdatePlayerPosition(int newPosition)
	{
		currentPlayerPosition = newPosition;
	}
	
	public void ShowStartScreen()
	{
		CurrentState = State.StartScreen;
	}
	
	public void ShowGameScreen()
	{
		CurrentState = State.Game;
	}
	
	/// <summary>
	/// Order matters: UpdateSettings writes colours into the textures, so InitializeTextures must
	/// run first.
	/// </summary>
	public void Initialize()
	{
		InitializeGameMatrix();
		InitializeTextures();
		UpdateSettings();
	}
	
	/// <summary>
	/// The layout is recomputed on every GUI pass so it follows resizes and rotation; every later
	/// draw reads the Current* values set here.
	/// </summary>
	public void DoGuiUpdate()
	{
		CalcCurrentSize();
		
		DrawBackground();
		
		// The frame and gray grid are drawn first so that black bricks and the player appear on
		// top; they are drawn in every state, including start and result screens.
		DrawGameFieldBorder(CurrentGameFieldWidth, CurrentGameFieldHeight);
		DrawEmptyGameMatrix(CurrentBlockWidth, CurrentBlockHeight);
		
		DrawScore();
		DrawSpeed();
		DrawHiScoreInInfo();
		DrawHiSpeedInInfo();
		
		switch (CurrentState)
		{
		case State.Game:
			DrawGameField();
			DrawPlayer();
			break;
		case State.EndAnimationGoesDown:
		case State.EndAnimationGoesUp:
		case State.BeginAnimationGoesDown:
		case State.BeginAnimationGoesUp:
			DrawGameField();
			break;
		case State.StartScreen:
			DrawStartScreen();
			break;
		case State.Result:
			DrawResult();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// The label sits in the info column right of the field and is centred vertically on
	/// ScoreInfoTopMargin of the info height, using the height measured after CalcFontSize has been
	/// given the available width.
	/// </summary>
	private void DrawScore()
	{
		var scoreString = "Score\n" + GameController.Score;
		scoreString.CalcFontSize(scoreInfoStyle, CurrentInfoWidth - ScoreInfoMarginHorizontal);
		
		var size = scoreInfoStyle.CalcSize(new GUIContent(scoreString));
		
		var topMargin = CurrentInfoHeight * ScoreInfoTopMargin - size.y / 2;
		GUI.Label(new Rect(CurrentGameFieldWidth, topMargin, CurrentInfoWidth, size.y),  scoreString, scoreInfoStyle);
	}
	
	private void DrawHiScoreInInfo()
	{
		var hiScoreString = "Hi-score\n" + GameController.HiScore;
		hiScoreString.CalcFontSize(hiscoreInfoStyle, CurrentInfoWidth - ScoreInfoMarginHorizontal);
		
		var size = hiscoreInfoStyle.CalcSize(new GUIContent(hiScoreString));
		
		var topMargin = CurrentInfoHeight * HiScoreInfoTopMargin - size.y / 2;
		GUI.Label(new Rect(CurrentGameFieldWidth, topMargin, CurrentInfoWidth, size.y),  hiScoreString, hiscoreInfoStyle);
	}
	
	/// <summary>
	/// Unlike the score labels, the speed labels treat the fraction as the top edge rather than the
	/// centre and use a fixed rect height of 100.
	/// </summary>
	private void DrawSpeed()
	{
		var speedString = "Speed\n" + GameController.Speed;
		speedString.CalcFontSize(speedInfoStyle, CurrentInfoWidth - ScoreInfoMarginHorizontal);
		
		var topMargin = CurrentInfoHeight * SpeedInfoTopMargin;
		GUI.Label(new Rect(CurrentGameFieldWidth, topMargin, CurrentInfoWidth, 100), speedString, speedInfoStyle);
	}	
	
	private void DrawHiSpeedInInfo()
	{
		var hispeedString = "Hi-speed\n" + GameController.HiSpeed;
		hispeedString.CalcFontSize(hispeedInfoStyle, CurrentInfoWidth - ScoreInfoMarginHorizontal);
		
		var topMargin = CurrentInfoHeight * HiSpeedInfoTopMargin;
		GUI.Label(new Rect(CurrentGameFieldWidth, topMargin, CurrentInfoWidth, 100), hispeedString, hispeedInfoStyle);
	}
	
	/// <summary>
	/// Drawn over the field in State.Result. The text is centred on ScoreTopMargin of the field
	/// height, followed by the same tap prompt as the start screen.
	/// </summary>
	private void DrawResult()
	{
		var gameOverString = "Game" + "\n" + "Over";
		gameOverString.CalcFontSize(scoreStyle, CurrentGameFieldWidth - ScoreMarginHorizontal);
		
		var gameOverSize = scoreStyle.CalcSize(new GUIContent(gameOverString));
		
		var topMargin = CurrentGameFieldHeight * ScoreTopMargin - gameOverSize.y / 2;
		GUI.Label(new Rect(0, topMargin, CurrentGameFieldWidth, gameOverSize.y),  gameOverString, scoreStyle);
		
		DrawTapInstruction();
	}
	
	private void DrawHiScore()
	{
		var resultString = "Hi-Score:" + "\n" + GameController.HiScore 
				+ "\n\n" + "Hi-Speed:" + "\n" + GameController.HiSpeed;
		resultString.CalcFontSize(hiScoreStyle, CurrentGameFieldWidth - ScoreMarginHorizontal);
		
		var gameOverSize = hiScoreStyle.CalcSize(new GUIContent(resultString));
		
		var topMargin = CurrentGameFieldHeight * HiScoreTopMargin - gameOverSize.y / 2;
		GUI.Label(new Rect(0, topMargin, CurrentGameFieldWidth, gameOverSize.y),  resultString, hiScoreStyle);
	}
	
	/// <summary>
	/// The title is centred on LogoTopMargin of the field height, with the tap prompt drawn by
	/// DrawTapInstruction.
	/// </summary>
	private void DrawStartScreen()
	{
		var logoString = "Bricks" + "\n" + "Avalanche";
		logoString.CalcFontSize(logoStyle, CurrentGameFieldWidth - LogoMarginHorizontal);
		
		var logoSize = logoStyle.CalcSize(new GUIContent(logoString));
		
		var logoTopMargin = CurrentGameFieldHeight * LogoTopMargin - logoSize.y / 2;
		GUI.Label(new Rect(0, logoTopMargin, CurrentGameFieldWidth, logoSize.y),  logoString, logoStyle);
		
		
		DrawTapInstruction();
	}

	private void DrawTapInstruction()
	{
		var tapString = "Tap to start";
		var tapSize = tapStyle.CalcSize(new GUIContent(tapString));
		
		tapString.CalcFontSize(tapStyle, CurrentGameFieldWidth - TapMarginHorizontal);
		
		var tapTopMargin = CurrentGameFieldHeight * TapTopMargin - tapSize.y / 2;
		GUI.Label(new Rect(0, tapTopMargin, CurrentGameFieldWidth, tapSize.y),  tapString, tapStyle);
	}
	
	private void InitializeGameMatrix()
	{
		for (var i = 0; i < ColumnsCount; i++)
		{
			for (var j = 0; j < RowsCount; j++)
			{
				matrix[i, j] = false;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds all eight label styles from the public font, sizes and colours; the high-score and
	/// high-speed labels use HighScoreColor and the rest use FontColor.
	/// </summary>
	private void UpdateSettings()
	{
		borderTexture.ForceSetPixels(BorderColor);
		backgroundTexture.ForceSetPixels(BackgroundColor);
		
		logoStyle = new GUIStyle
		{
			normal = { textColor = FontColor},
			font = MainFont,
			fontSize = LogoSize,
			alignment = TextAnchor.MiddleCenter,
			wordWrap = true,
		};
		
		tapStyle = new GUIStyle
		{
			normal = { textColor = FontColor},
			font = MainFont,
			fontSize = TapSize,
			alignment = TextAnchor.MiddleCenter
		};
		
		scoreStyle = new GUIStyle
		{
			normal = { textColor = FontColor},
			font = MainFont,
			fontSize = ScoreSize,
			alignment = TextAnchor.MiddleCenter
		};
		
		hiScoreStyle = new GUIStyle
		{
			normal = { textColor = HighScoreColor},
			font = MainFont,
			fontSize = 30,
			alignment = TextAnchor.MiddleCenter
		};
		
		scoreInfoStyle = new GUIStyle
		{
			normal = { textColor = FontColor},
			font = MainFont,
			fontSize = 30,
			alignment = TextAnchor.MiddleCenter
		};
		
		hiscoreInfoStyle = new GUIStyle
		{
			normal = { textColor = HighScoreColor},
			font = MainFont,
			fontSize = 20,
			alignment = TextAnchor.MiddleCenter
		};
		
		speedInfoStyle = new GUIStyle
		{
			normal = { textColor = FontColor},
			font = MainFont,
			fontSize = 30,
			alignment = TextAnchor.MiddleCenter
		};
		
		hispeedInfoStyle = new GUIStyle
		{
			normal = { textColor = HighScoreColor},
			font = MainFont,
			fontSize = 20,
			alignment = TextAnchor.MiddleCenter
		};
	}
	
	/// <summary>
	/// Small ARGB textures without mipmaps; GUI.DrawTexture stretches them over any rect, so a
	/// solid colour looks the same at any size.
	/// </summary>
	private void InitializeTextures()
	{
		backgroundTexture = new Texture2D(32, 32, TextureFormat.ARGB32, false);
		borderTexture = new Texture2D(32, 32, TextureFormat.ARGB32, false);
	}
	
	private void DrawBackground()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backgroundTexture);
	}
	
	private void DrawGameField()
	{		
		DrawGameMatrix(CurrentBlockWidth, CurrentBlockHeight);
	}
	
	public float CurrentInfoWidth { get; private set; }
	/// <summary>
	/// Equals CurrentGameFieldHeight as long as the screen has not changed since the last
	/// CalcCurrentSize, because CurrentControlHeight is the screen height minus the field height.
	/// </summary>
	public float CurrentInfoHeight
	{ 
		get
		{
			return Screen.height - CurrentControlHeight;
		}
	}
	
	public float CurrentControlHeight { get; private set; }
	public float CurrentControlWidth
	{ 
		get
		{
			return Screen.width;
		}
	}
	
	public float CurrentBlockWidth { get; private set; }
	public float CurrentBlockHeight { get; private set; }
	
	public float CurrentGameFieldWidth { get; private set; }
	public float CurrentGameFieldHeight { get; private set; }
	
	/// <summary>
	/// Fits the 1:2 grid into the area left after reserving MinInfoWidth and MinControlHeight,
	/// keeping its aspect. Example with both at 0.2 on an 800×1280 screen: the area is 640×1024
	/// with ratio 0.625, so height binds and the field is 512×1024. The info width is 288 and the
	/// control height 256, and with margin and thickness of 2 a block is (512 - 8) / 10 = 50.4 by
	/// (1024 - 8) / 20 = 50.8.
	/// </summary>
	private void CalcCurrentSize()
	{
		var infoSpaceWidth = Screen.width *  (1 - MinInfoWidth);
		var controlSpaceHeight = Screen.height * (1 - MinControlHeight);
		
		var gameFieldProportionXY = (float)ColumnsCount / RowsCount;
		
		var infoSpaceProportionXY = infoSpaceWidth / controlSpaceHeight;
		
		// Width binds only when the area is narrower than 1:2. For example, 400×1280 leaves
		// 320×1024 (ratio 0.3125), giving a 320×640 field.
		if (gameFieldProportionXY > infoSpaceProportionXY)
		{
			CurrentGameFieldWidth = infoSpaceWidth;
			CurrentGameFieldHeight = infoSpaceWidth * (1 / gameFieldProportionXY);
		}
		else
		{
			CurrentGameFieldHeight = controlSpaceHeight;
			CurrentGameFieldWidth = controlSpaceHeight * gameFieldProportionXY;
		}
		
		CurrentInfoWidth = Screen.width - CurrentGameFieldWidth;
		CurrentControlHeight = Screen.height - CurrentGameFieldHeight;
		
		CurrentBlockWidth = (CurrentGameFieldWidth - (BorderMargin * 2 + BorderTickness * 2)) / ColumnsCount;
		CurrentBlockHeight = (CurrentGameFieldHeight - (BorderMargin * 2 + BorderTickness * 2)) / RowsCount;
	}
	
	/// <summary>
	/// Draws only occupied cells; cell (i, j) is column i and row j counted from the top, offset by
	/// margin plus thickness so it lands inside the frame.
	/// </summary>
	private void DrawGameMatrix(float blockWidth, float blockHeight)
	{
		for (var i = 0; i < ColumnsCount; i++)
		{
			for (var j = 0; j < RowsCount; j++)
			{
				var blockX = i * blockWidth + BorderMargin + BorderTickness;
					var blockY = j * blockHeight + BorderMargin + BorderTickness;
				if (matrix[i, j])
				{
					GUI.DrawTexture(new Rect(blockX, blockY, blockWidth, blockHeight), BlackBrick, ScaleMode.ScaleAndCrop);
				}
			}
		}
	}
	
	/// <summary>
	/// The player is not stored in matrix; it is drawn over the bottom row at column
	/// currentPlayerPosition.
	/// </summary>
	private void DrawPlayer()
	{
		var playerX = currentPlayerPosition * CurrentBlockWidth + BorderMargin + BorderTickness;
		var playerY = (RowsCount - 1) * CurrentBlockHeight + BorderMargin + BorderTickness;
		
		GUI.DrawTexture(new Rect(playerX, playerY, CurrentBlockWidth, CurrentBlockHeight), PlayerTexture, ScaleMode.ScaleAndCrop);
	}
	
	private void DrawEmptyGameMatrix(float blockWidth, float blockHeight)
	{
		for (var i = 0; i < ColumnsCount; i++)
		{
			for (var j = 0; j < RowsCount; j++)
			{
				var blockX = i * blockWidth + BorderMargin + BorderTickness;
					var blockY = j * blockHeight + BorderMargin + BorderTickness ;
				GUI.DrawTexture(new Rect(blockX, blockY, blockWidth, blockHeight), GrayBrick, ScaleMode.ScaleAndCrop);
			}
		}
	}
	
	/// <summary>
	/// Inside a group clipped to the field, a border-coloured rect inset by BorderMargin is covered
	/// by background inset a further BorderTickness, leaving a frame BorderTickness pixels wide.
	/// </summary>
	private void DrawGameFieldBorder(float gameFieldWidth, float gameFieldHeight)
	{
		GUI.BeginGroup(new Rect (0, 0, gameFieldWidth, gameFieldHeight));

		GUI.DrawTexture(new Rect(BorderMargin, BorderMargin, gameFieldWidth - 2 * BorderMargin, gameFieldHeight - 2 * BorderMargin), borderTexture);
		
		GUI.DrawTexture(new Rect(BorderTickness + BorderMargin, BorderTickness + BorderMargin, 
								gameFieldWidth - 2 * BorderTickness - 2 * BorderMargin, gameFieldHeight - 2 * BorderTickness - 2 * BorderMargin), backgroundTexture);
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Shifts every row down one, then writes newRow into row 0, so bricks arrive from the top;
	/// newRow needs at least ColumnsCount entries. The game-over flag is set inside the shift.
	/// </summary>
	internal void AddRow(bool[] newRow)
	{
		ShiftMatrixDown();
		for (int i = 0; i < ColumnsCount; i++)
		{
			matrix[i, 0] = newRow[i];
		}
	}
	
	/// <summary>
	/// Places one brick directly under the lowest brick in the player's column, or in row 0 if the
	/// column is empty, then clears full rows. Example: with bricks in rows 0 to 4, the scan from
	/// row 18 upward first meets row 4, so row 5 is filled.
	/// </summary>
	public void Fire()
	{
		bool hasBrick = false;
		// A brick in row RowsCount - 2, just above the player, leaves no free cell, so firing ends
		// the game instead.
		if (HasBlockBeforePlayer())
		{
			IsGameOver = true;
			return;
		}
		
		for (var i = RowsCount - 2; i >= 0; i--)
		{
			if (matrix[currentPlayerPosition, i])
			{
				matrix[currentPlayerPosition, i + 1] = true;
				hasBrick = true;
				break;
			}
		}
		if (!hasBrick)
		{
			matrix[currentPlayerPosition, 0] = true;
		}
		
		CheckRow();
	}

	private bool HasBlockBeforePlayer()
	{
		return matrix[currentPlayerPosition, RowsCount - 2];
	}
	
	/// <summary>
	/// Scans rows from top to bottom. Each row with all ColumnsCount cells set raises RowDestroyed,
	/// and the rows beneath it are moved up over it.
	/// </summary>
	private void CheckRow()
	{
		for (int i = 0; i < RowsCount; i++)
		{
			var isCountinues = true;
			for (int j = 0; j < ColumnsCount; j++)
			{
				if (!matrix[j, i])
				{
					isCountinues = false;
					break;
				}
			}
			
			if (isCountinues)
			{
				RaiseEvent(RowDestroyed);
				ShiftMatrixUpFromRow(i);
			}	
		}
	}
	
	/// <summary>
	/// Copies each row from rowToDelete + 1 through the last row one place up, overwriting
	/// rowToDelete.
	/// </summary>
	private void ShiftMatrixUpFromRow(int rowToDelete)
	{
		for (int i = rowToDelete + 1; i < RowsCount; i++)
		{
			for (int j = 0; j < ColumnsCount; j++)
			{
				matrix[j, i - 1] = matrix[j, i];
			}
		}
	}
	
	/// <summary>
	/// Works upward from the second-to-last row so each source row is copied before it is
	/// overwritten, and the last row's old contents are dropped. Any brick moved into the last row,
	/// the player's row, sets IsGameOver. Row 0 keeps its values for AddRow to overwrite.
	/// </summary>
	private void ShiftMatrixDown()
	{
		for (int i = RowsCount - 2; i >= 0; i--)
		{
			for (int j = 0; j < ColumnsCount; j++)
			{
				matrix[j, i + 1] = matrix[j, i];
				if (matrix[j, i] && i + 1 == RowsCount - 1)
				{
					IsGameOver = true;
				}
			}
		}
	}
	
	/// <summary>
	/// The first row is added at once so the counter is 1; otherwise IsEndAnimationFinished would
	/// report done before the animation began.
	/// </summary>
	internal void StartEndAnimation()
	{
		CurrentState = State.EndAnimationGoesUp;
		AddEndAnimationRow();
	}
	
	/// <summary>
	/// Each time the timer runs out, one row is added or removed and the timer restarts. Rows fill
	/// from row 19 up to row 0. On the tick that fills the last row the state flips to clearing,
	/// which also starts at row 19. The animation ends with the counter at 0 and the matrix empty.
	/// </summary>
	internal void UpdateEndAnimation(float deltaTime)
	{
		endAnimationTimer.Update(deltaTime);
		if (endAnimationTimer.IsFinished())
		{
			if (CurrentState == State.EndAnimationGoesUp)
			{
				AddEndAnimationRow();
			}
			else if (CurrentState == State.EndAnimationGoesDown)
			{
				RemoveEndAnimationRow();
			}
			
			if (endAnimationFilledRows == FieldController.RowsCount)
			{
				CurrentState = State.EndAnimationGoesDown;
			}
		}
	}
	
	internal bool IsEndAnimationFinished()
	{
		return endAnimationFilledRows == 0;
	}
	
	/// <summary>
	/// Uses the same mechanics with the Begin states; it overwrites whatever the matrix held and
	/// leaves it empty when done.
	/// </summary>
	internal void StartBeginAnimation()
	{
		CurrentState = State.BeginAnimationGoesDown;
		AddEndAnimationRow();
	}
	
	internal bool IsBeginAnimationFinished()
	{
		return endAnimationFilledRows == 0;
	}
	
	internal void UpdateBeginAnimation(float deltaTime)
	{
		endAnimationTimer.Update(deltaTime);
		if (endAnimationTimer.IsFinished())
		{
			if (CurrentState == State.BeginAnimationGoesDown)
			{
				AddEndAnimationRow();
			}
			else if (CurrentState == State.BeginAnimationGoesUp)
			{
				RemoveEndAnimationRow();
			}
			
			if (endAnimationFilledRows == FieldController.RowsCount)
			{
				CurrentState = State.BeginAnimationGoesUp;
			}
		}
	}

	/// <summary>
	/// Fills row RowsCount - count - 1, so count 0 fills row 19 and count 19 fills row 0. The
	/// update methods switch to clearing at count RowsCount so no further row is added.
	/// </summary>
	private void AddEndAnimationRow()
	{
		for (int i = 0; i < ColumnsCount; i++)
		{
			matrix[i, RowsCount - endAnimationFilledRows - 1] = true;
		}
		endAnimationTimer.Start(EndAnimationSpeed);
		endAnimationFilledRows++;
	}
	
	/// <summary>
	/// Clears row count - 1, so count 20 clears row 19 and count 1 clears row 0.
	/// </summary>
	private void RemoveEndAnimationRow()
	{
		for (int i = 0; i < ColumnsCount; i++)
		{
			matrix[i, endAnimationFilledRows - 1] = false;
		}
		endAnimationTimer.Start(EndAnimationSpeed);
		endAnimationFilledRows--;
	}
	
	/// <summary>
	/// Clears only the game-over flag and the grid; State, the animation counter and the player
	/// column are left as they are.
	/// </summary>
	internal void Reset()
	{
		IsGameOver = false;
		ResetMatrix();
	}

	private void ResetMatrix()
	{
		for (int y = 0; y < RowsCount; y++)
		{
			for (int x = 0; x < ColumnsCount; x++)
			{
				matrix[x, y] = false;	
			}
		}
	}

	public void ShowResults()
	{
		CurrentState = State.Result;
	}
	
	/// <summary>
	/// An event with no subscribers is null, so invoking it without this check would throw.
	/// </summary>
	private void RaiseEvent(Action @event)
	{
		if (@event != null)
		{
			@event();
		}
	}
}
