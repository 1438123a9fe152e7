/*
 * Runs the game as a five-state machine advanced in Update: start screen, start animation,
 * playing, end animation and result screen. OnGUI hands drawing to FieldController, the touch
 * controls and the tap layer. Handlers on InputController and the touch controls are attached in
 * Start and removed in OnDestroy, and move and fire act only while Playing. During play one timer
 * pushes a random row every Delay seconds and another shortens Delay every SpeedChangeDelay
 * seconds. Score grows through the field's RowDestroyed event, and the best score and speed are
 * kept in PlayerPrefs.
 */
using UnityEngine;
using Helpers;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// The sound key stores 0 for sound on, so a missing key, read as 0, means sound is on.
	/// </summary>
	private const string HiScoreKey = "HiScore";
	private const string HiSpeedKey = "HiSpeed";
	private const string SoundKey = "IsSoundOff";
	
	public InputController InputController;
	public FieldController Field;
	public PlayerController Player;
	public TouchControls Controls;
	public GlobalTapController GlobalTap;
	public AdMobBanner AdMob;
	public ShareButtonsContainer ShareContainer;
	
	public TouchButton Google;
	public TouchButton Facebook;
	public TouchButton WindowsStore;
	
	public string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
	
	/// <summary>
	/// Lowered by SpeedChangeValue every SpeedChangeDelay seconds of play; Reset restores it from
	/// initDelay.
	/// </summary>
	public float Delay = 2f;
	/// <summary>
	/// Centre of the range of empty cells per generated row (see GenerateRow).
	/// </summary>
	public int Difficulty = 5;
	public float SpeedChangeDelay = 10f;
	public float SpeedChangeValue = 0.1f;
	
	public AudioSource MoveSound;
	public AudioSource RowDestroyedSound;
	public AudioSource FireSound;
	public AudioSource BeginSound;
	
	private readonly Timer nextRowTimer = new Timer();
	private readonly Timer nextSpeedChangeTimer = new Timer();
	
	private GameState currentState;
	
	/// <summary>
	/// Loaded from PlayerPrefs on the first read and cached; the setter updates the cache and
	/// PlayerPrefs together.
	/// </summary>
	private bool? isSoundOn = null;
	
	public bool IsSoundOn
	{
		get
		{
			if (isSoundOn == null)
			{
				isSoundOn = PlayerPrefs.GetInt(SoundKey) == 0;
				return isSoundOn.Value;
			}
			
			return isSoundOn.Value;
		}
		set
		{
			isSoundOn = value;
			PlayerPrefs.SetInt(SoundKey, value ? 0 : 1);
		}
	}
	
	private int hiScore = 0;
	private int hiSpeed = 0;
	private float initDelay;
	
	
	public bool IsGameInProgress
	{
		get { return currentState == GameState.Playing; }
	}
	
	public int Score { get; private set; }
	/// <summary>
	/// Counts the SpeedChangeValue steps that Delay has dropped below its start. Example: a start
	/// of 2 lowered twice to 1.8 gives (1.8 - 2) × 10 = -2 before truncation toward zero, negated
	/// to 2.
	/// </summary>
	public int Speed
	{
		get { return (int)((Delay - initDelay) * (1f / SpeedChangeValue)) * -1; }
	}
	
	/// <summary>
	/// Only rises: the setter ignores lower values (HiSpeed also ignores equal ones), so loading
	/// and saving can assign unconditionally.
	/// </summary>
	public int HiScore
	{
		get
		{
			return hiScore;
		}
		
		private set
		{
			if (value >= hiScore) hiScore = value;
		}
	}
	
	public int HiSpeed
	{
		get
		{
			return hiSpeed;
		}
		
		private set
		{
			if (value > hiSpeed) hiSpeed = value;
		}
	}
	
	/// <summary>
	/// initDelay is captured before anything changes Delay. Field and Player are initialised before
	/// GoToStartScreen, which resets both.
	/// </summary>
	private void Start()
	{
		initDelay = Delay;
		InitializeInputController();
		InitializeTouchInputController();
		InitializeShareButtons();
		
		LoadHiScoreAndSpeed();
		
		Field.Initialize();
		Field.RowDestroyed += FieldOnRowDestroyed;
		
		Player.Initialize();
		
		GoToStartScreen();
	}
	
	
	
	private void OnDestroy()
	{
		DestroyInputController();
		DestroyTouchInputController();
		DestroyShareButtons();
	}
	
	/// <summary>
	/// Player and touch controls update every frame in every state. ShareContainer then receives
	/// sizes from the most recent OnGUI layout pass.
	/// </summary>
	private void Update()
	{
		Player.DoUpdate();
		Controls.DoUpdate();
		
		switch (currentState)
		{
		case GameState.StartScreen:
			
			if (GlobalTap.IsTapped || Input.GetKeyDown(KeyCode.Space))
			{
				PlayBeginSound();
				
				Field.StartBeginAnimation();
				currentState = GameState.StartGameAnimation;
			}
			
			break;
		case GameState.StartGameAnimation:
			
			// The begin animation runs while any animation rows are filled; at zero the field
			// switches to gameplay drawing.
			if (!Field.IsBeginAnimationFinished())
			{
				Field.UpdateBeginAnimation(Time.deltaTime);
			}
			else
			{
				AdMob.HideBanner();
				Field.ShowGameScreen();
				currentState = GameState.Playing;
			}
			
			break;
		case GameState.Playing:
			// Both timers tick only while Playing, so menus and animations never add rows or
			// change speed.
			nextRowTimer.Update(Time.deltaTime);
			nextSpeedChangeTimer.Update(Time.deltaTime);
			
			if (nextRowTimer.IsFinished())
			{
				var newRow = GenerateRow(FieldController.ColumnsCount, Difficulty);
				
				Field.AddRow(newRow);
				
				nextRowTimer.Start(Delay);
			}
			
			if (nextSpeedChangeTimer.IsFinished())
			{
				Delay -= SpeedChangeValue;
				
				nextSpeedChangeTimer.Start(SpeedChangeDelay);
			}
			
			// The best values are saved before the end animation takes over the matrix; the timers
			// stop so no rows arrive meanwhile.
			if (Field.IsGameOver)
			{
				AdMob.ShowBanner();
				nextRowTimer.Stop();
				nextSpeedChangeTimer.Stop();
				SetHiScoreAndSpeed();
				
				Field.StartEndAnimation();
				
				PlayBeginSound();
				currentState = GameState.EndGameAnimation;
				
				
			}
			break;
		case GameState.EndGameAnimation:
			if (!Field.IsEndAnimationFinished())
			{
				Field.UpdateEndAnimation(Time.deltaTime);
			}
			else
			{
				Field.ShowResults();
				GlobalTap.Reset();
				ShareContainer.Show();
				currentState = GameState.ResultScreen;
			}
			break;
		case GameState.ResultScreen:
		{
			if (GlobalTap.IsTapped || Input.GetKeyDown(KeyCode.Space))
			{
				ShareContainer.Hide();
				
				// Reset clears the field grid, so it must run before StartBeginAnimation or it
				// would erase the animation's first row.
				Reset();
				
				Field.StartBeginAnimation();
				
				PlayBeginSound();
				currentState = GameState.StartGameAnimation;
			}
		}
			break;
		default:
			break;
		}
		
		ShareContainer.DoUpdate(Field.CurrentBlockWidth, Field.CurrentInfoWidth);
	}

	

	private void PlayBeginSound()
	{
		if (IsSoundOn && BeginSound != null)
		{
			BeginSound.Play();
		}
	}
	
	
	
	/// <summary>
	/// Both keys are written and saved at every game over, even when the setters kept the old
	/// values.
	/// </summary>
	private void SetHiScoreAndSpeed()
	{
		HiScore = Score;
		PlayerPrefs.SetInt(HiScoreKey, HiScore);
		
		HiSpeed = Speed;
		PlayerPrefs.SetInt(HiSpeedKey, HiSpeed);
		
		PlayerPrefs.Save();
	}
	
	private void LoadHiScoreAndSpeed()
	{
		HiScore = PlayerPrefs.GetInt(HiScoreKey);
		HiSpeed = PlayerPrefs.GetInt(HiSpeedKey);
	}
	
	/// <summary>
	/// Shared by the start screen and restart: clears taps, player column, grid, game-over flag,
	/// score and Delay but keeps the best values.
	/// </summary>
	private void Reset()
	{
		GlobalTap.Reset();
		Player.ResetPosition();
		Field.Reset();
		Score = 0;
		Delay = initDelay;
	}
	
	private void OnGUI()
	{
		// Runs first because it computes the layout sizes passed to the controls next.
		Field.DoGuiUpdate();
		Controls.DoGuiUpdate(Field.CurrentBlockWidth, Field.CurrentControlWidth, Field.CurrentControlHeight, Field.CurrentInfoWidth, Field.CurrentInfoHeight, IsSoundOn);
		GlobalTap.DoGuiUpdate();
	}
	
	private void InitializeInputController()
	{
		if (InputController == null)
			return;
		
		InputController.MoveLeft += InputControllerOnMoveLeft;
		InputController.MoveRight += InputControllerOnMoveRight;
		InputController.Fire += InputControllerOnFire;
		InputController.Exit += InputControllerOnExit;
	}

	private void InitializeTouchInputController()
	{
		if (Controls == null)
			return;
		
		Controls.MoveLeft += InputControllerOnMoveLeft;
		Controls.MoveRight += InputControllerOnMoveRight;
		Controls.Fire += InputControllerOnFire;
		Controls.MusicOnOff += ControlsOnMusicOnOff;
	}
	
	private void InitializeShareButtons()
	{
		Google.Touched += MarketOnTouched;
		Facebook.Touched += FacebookOnTouched;
		WindowsStore.Touched += MarketOnTouched;
	}

	private void FacebookOnTouched()
	{
		// Builds the share address from escaped query values, including the current Score and
		// Speed, and opens it.
		var appIdString = "https://www.facebook.com/dialog/feed?app_id=" + FacebookAppId;
		var displayString = "&display=" + "touch";
		var linkString = "&link=" + WWW.EscapeURL("https://play.google.com/store/apps/details?id=com.velrevik.bricksavalanche");
		var pictureString = "&picture=" + WWW.EscapeURL("http://images.example/icon_512.png");
		var nameString = "&name=" + WWW.EscapeURL("Bricks Avalanche");
		var captionString = "&caption=" + WWW.EscapeURL("New achievement in the game:");
		var descriptionString = "&description=" + WWW.EscapeURL(
			"Score: " + this.Score + " " +
			"Speed: " + this.Speed + " " + 
			"Try to beat me!");
		var redirectUriString = "&redirect_uri=" + WWW.EscapeURL("https://facebook.com");
		
		var resultString = (appIdString
			+ displayString
			+ linkString
			+ pictureString
			+ nameString
			+ captionString
			+ descriptionString
			+ redirectUriString);

		Application.OpenURL(resultString);
	}
	
	private void MarketOnTouched()
	{
		var marketCode = "market://details?id=com.velrevik.bricksavalanche";
		Application.OpenURL(marketCode);
	}
	
	private void DestroyShareButtons()
	{
		Google.Touched -= MarketOnTouched;
		Facebook.Touched -= FacebookOnTouched;
		WindowsStore.Touched -= MarketOnTouched;
	}

	private void ControlsOnMusicOnOff()
	{
		IsSoundOn = !IsSoundOn;
	}
	
	private void DestroyInputController()
	{
		if (InputController == null)
			return;
		
		InputController.MoveLeft -= InputControllerOnMoveLeft;
		InputController.MoveRight -= InputControllerOnMoveRight;
		InputController.Fire -= InputControllerOnFire;
		InputController.Exit -= InputControllerOnExit;
		
		// Dropping the reference makes a second call return early.
		InputController = null;
	}
	
	private void DestroyTouchInputController()
	{
		if (Controls == null)
			return;
		
		Controls.MoveLeft -= InputControllerOnMoveLeft;
		Controls.MoveRight -= InputControllerOnMoveRight;
		Controls.Fire -= InputControllerOnFire;
		Controls.MusicOnOff -= ControlsOnMusicOnOff;
		
		Controls = null;
	}
	
	/// <summary>
	/// Returns a full row with a random number of gaps. For difficulty 5, minEmpty is 2 and
	/// maxEmpty is 8; the integer Random.Range excludes its upper bound, so 2 to 7 cells are
	/// cleared. Each gap is found by retrying random columns until a still-filled one comes up.
	/// </summary>
	private bool[] GenerateRow(int length, int difficulty)
	{
		var minEmpty = difficulty - 3;
		minEmpty = Mathf.Clamp(minEmpty, 0, minEmpty);
		var maxEmpty = difficulty + 3;
		maxEmpty = Mathf.Clamp(maxEmpty, maxEmpty, FieldController.ColumnsCount);
		
		var emptyCount = Random.Range(minEmpty, maxEmpty);
		var row = new bool[length];
		
		for (var i = 0; i < length; i++)
		{
			row[i] = true;
		}
		
		while (emptyCount != 0)
		{
			var randomIndex = Random.Range(0, FieldController.ColumnsCount);
			if (row[randomIndex])
			{
				row[randomIndex] = false;
				emptyCount--;
			}
		}
		
		return row;
	}
	
	/// <summary>
	/// Quits from the start and result screens, abandons a running game to the start screen, and is
	/// ignored during animations.
	/// </summary>
	private void InputControllerOnExit()
	{
		if (currentState == GameState.StartScreen || currentState == GameState.ResultScreen)
		{
			Application.Quit();
		}
		else if (currentState == GameState.Playing)
		{
			GoToStartScreen();
		}
	}

	private void GoToStartScreen()
	{
		// Resets all game state before the field switches to the start screen.
		AdMob.ShowBanner();
		ShareContainer.Hide();
		Reset();
		Field.ShowStartScreen();
		currentState = GameState.StartScreen;
	}
	
	private void InputControllerOnFire()
	{
		// Fire and moves act only while Playing; each sound plays only when sound is on and the
		// source is assigned.
		if (currentState == GameState.Playing)
		{
			if (IsSoundOn && FireSound != null)
			{
				FireSound.Play();
			}
			
			Field.Fire();
		}
	}
	
	private void InputControllerOnMoveLeft()
	{
			if (currentState == GameState.Playing)
			{
				if (IsSoundOn && MoveSound != null)
				{
					MoveSound.Play();
				}
				
				Player.MoveLeft();
			}
	}
	
	private void InputControllerOnMoveRight()
	{
			if (currentState == GameState.Playing)
			{
				if (IsSoundOn && MoveSound != null)
				{
					MoveSound.Play();
				}
				
				Player.MoveRight();
			}
	}
	
	private void FieldOnRowDestroyed()
	{
		if (IsSoundOn && RowDestroyedSound != null)
		{
			RowDestroyedSound.Play();
		}
		
		// Each destroyed row adds one point.
		Score++;
	}
	
	private enum GameState
	{
		StartScreen,
		StartGameAnimation,
		Playing,
		EndGameAnimation,
		ResultScreen,
	}
}
