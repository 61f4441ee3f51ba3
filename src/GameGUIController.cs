/*
 * Runs the in-game HUD. It shows score popups drawn from a pool of clones built in Awake, a score
 * bar fed by an accumulated score, the power bar and its preview marker, time-left bars, pause and
 * hint windows, a text banner and a full-screen colour fade. The banner and the fade run on real
 * or unscaled time, so they keep animating while the game's time scale is slowed or at zero. Other
 * scripts reach the controller through the static instance, which Awake sets and OnDestroy clears.
 * The pool exists only after Awake, so the popup methods need Awake to have run first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class GameGUIController : GUIController
{
	/// <summary>
	/// The most recent Awake sets this. It is cleared only by that same object's OnDestroy.
	/// </summary>
	public static GameGUIController instance;



	public Text mainDisplay;
	public EasyTween mainDisplayTween;
	public Transform mainDisplayStartPosition;
	public Transform mainDisplayEndPos;

	public GuiScoreDynamic centralScoreDisplay;
	public EasyTween centralScoreDisp_tween;
	public Text scoreDisplayBar;

	/// <summary>
	/// Holds clones of centralScoreDisplay. The template itself is hidden and is never handed out.
	/// </summary>
	GuiScoreDynamic[] centralScoreDisplayPool;
	/// <summary>
	/// This is read once, in Awake. With a value of zero, every popup request logs an error and
	/// shows nothing.
	/// </summary>
	public int centralScoreDisplayPoolSize = 5;

	public Canvas thisCanvas;
	public LevelEndPanel levelEndPanel;


	public Material powerBarMaterial;
	public Image powerBar;
	public Transform powerBarTr;
	public Camera guiCamera;
	public float powerBarMaxHeight = 458.44f;
	public GameObject launchPanel;
	public GameObject skipButton;

	public Image timeIndicatorGreen;
	public Image timeIndicatorRed;


	public BubbleGUI				bubbleGUI;

	public GuiScoreDynamic chainScoreDisplay;

	public Image fadeImage;

	public RectTransform prevLaunchBar;
	Vector3 prevLBStartPos;


	public KnightLivesDisplay	livesDisplay;

	public EasyTween			launchPanelTween;

	public EasyTween			gameGuiTween;
	public HintWindow			hintWindow;
	public BirdEyeGUI			birdEyeGUI;

	public MainGameGUIPanel		mainGameGUIPanel;
	public FUGUIBasePanel		pausePanel;

	// Darts Game GUI
	public FUGUIBasePanel 		dartsGameGUIPanel;
	public DartsEndPanel		dartsGameEndPanel;
	public GolfCourseEndPanel	golfCourseEndPanel;
	public LevelFailPanel		golfLevelFailPanel;
	
	void Awake()
	{
		instance = this;


		if (thisCanvas == null)	{
			thisCanvas = gameObject.GetComponent<Canvas>();
		}

		centralScoreDisplayPool = new GuiScoreDynamic[centralScoreDisplayPoolSize];

		for (int i = 0; i < centralScoreDisplayPool.Length; i++)
		{
			// Each clone takes the template's position and parent, so popups appear where the
			// template was placed in the canvas.
			centralScoreDisplayPool[i] = ((GameObject)  GameObject.Instantiate(centralScoreDisplay.gameObject)).GetComponent<GuiScoreDynamic>();

			centralScoreDisplayPool[i].transform.position 	= centralScoreDisplay.transform.position;
			centralScoreDisplayPool[i].transform.parent 	= centralScoreDisplay.transform.parent;

			centralScoreDisplayPool[i].gameObject.SetActive(false);
			// Assigning transform.parent keeps the world scale, which can change the local scale,
			// so the local scale is set back to one afterwards.
			centralScoreDisplayPool[i].transform.localScale = Vector3.one;
		}

		// The template is hidden so that only the pooled clones are ever visible.
		centralScoreDisplay.gameObject.SetActive(false);


		prevLBStartPos = prevLaunchBar.transform.localPosition;
	}

	public void ToggleGUI(bool active)
	{
		gameObject.SetActive(active);
	}

	void OnDisable()
	{
		// A fade cut short by the deactivation ends here, so later fades still run.
		fading = false;
		// A coroutine stops when its GameObject is deactivated, so the fade image is hidden here
		// rather than left partly opaque.
		if (fadeImage != null)
			fadeImage.gameObject.SetActive(false);
	}

	public void ToggleGameGUI(bool show)
	{
		if (show)
		{
			mainGameGUIPanel.ShowPanel();
		}else{
			mainGameGUIPanel.HidePanel();
		}
	}
	
	public void ToggleDartsGUI(bool show)
	{
		if (show)
		{
			dartsGameGUIPanel.ShowPanel();
		}else{
			dartsGameGUIPanel.HidePanel();
		}
	}

	
	

	/// <summary>
	/// Scans in pool order and returns the first clone whose inUse is false. It returns null when
	/// all clones are busy.
	/// </summary>
	public GuiScoreDynamic GetScorePoolInstance()
	{
		for (int i = 0; i < centralScoreDisplayPool.Length; i++)
		{
			if (!centralScoreDisplayPool[i].inUse)
			{
				return centralScoreDisplayPool[i];
			}
		}

		return null;
	}

	void OnDestroy()
	{
		// The field is cleared only while it still points here, so a newer controller's
		// registration survives this one being destroyed.
		if (instance == this)
		{
			instance = null;
		}


		// The clones' whole objects go, wherever they are parented.
		for (int i = 0; i < centralScoreDisplayPool.Length; i++)
		{
			if (centralScoreDisplayPool[i] != null)
				GameObject.Destroy(centralScoreDisplayPool[i].gameObject);
		}

		// The field is nulled after the clones are destroyed.
		centralScoreDisplayPool = null;
	}


	public void UpdateTimeIndicator(float timeLeftFraction)
	{
		// The two bars split one value. For example, timeLeftFraction = 0.3 gives green 0.3 and red 0.7,
		// so it is expected to be in 0..1.
		timeIndicatorGreen.fillAmount = timeLeftFraction;
		timeIndicatorRed.fillAmount = 1-timeLeftFraction;
	}

	public void LoadMainMenu()
	{
		GameController.instance.LoadMainMenu();
	}


	public void PauseGame()
	{
		TogglePause(true);
	}

	public void UnPauseGame()
	{
		TogglePause(false);
	}

	/// <summary>
	/// The game's pause state is set through GameController first, then the pause panel is shown or
	/// hidden to match.
	/// </summary>
	public void TogglePause(bool pause)
	{
		if (pause)
		{
			GameController.TogglePause(true);

			pausePanel.ShowPanel();
		}else{
			GameController.TogglePause(false);

			pausePanel.HidePanel();
		}
	}


	float prePauseTS;


	public void UpdatePowerBar(float power)
	{
		// Image.fillAmount clamps to 0..1, so out-of-range power values just show an empty or full
		// bar.
		powerBar.fillAmount = power;
	}

	public Vector2 prevLaunchBarMoveRange;
	float prevRangeD;
	Vector3 prevLaunchTgtPos;

	/// <summary>
	/// The marker height comes from the power bar's current fill. For example, a move range of
	/// (-200, 200) with a fill of 0.25 gives a span of 400 and y = -200 + 100 = -100. Only y is
	/// changed.
	/// </summary>
	public void SetPrevLaunchBar(float power)
	{
		prevRangeD = prevLaunchBarMoveRange.y - prevLaunchBarMoveRange.x;

		prevLaunchTgtPos = prevLaunchBar.anchoredPosition3D;

		prevLaunchTgtPos.y = prevLaunchBarMoveRange.x + (prevRangeD * powerBar.fillAmount );

		prevLaunchBar.anchoredPosition3D = prevLaunchTgtPos;

	}
		
	bool showingMainDisplay = false;
	/// <summary>
	/// Calling this again restarts the banner from the beginning with the new text.
	/// </summary>
	public void ShowMainDisplay(string txt, Color color, float time = 5.0f)
	{
		if (showingMainDisplay)
		{
			// StopCoroutine with a string only stops coroutines started by name, which is how this
			// one is started below.
			StopCoroutine("ShowMainDisplay_CO");
			showingMainDisplay = false;
		}
		
		// If mainDisplay is null, nothing is shown and showingMainDisplay stays false.
		if (mainDisplay != null && !showingMainDisplay)
		{
			mainDisplay.color = color;
			mainDisplay.text = txt;

			showingMainDisplay = true;

			StartCoroutine("ShowMainDisplay_CO", time);
		}
	}

	GoTween	cGoTween;
	TweenInfoHolder mainDisplayTweenInfo;
	Color tmpDisplayColor = new Color();
	/// <summary>
	/// Runs in three phases on real time: a 0.5 s BackOut pop-in of scale and alpha, a hold for
	/// wTime, then a 0.5 s BackInOut shrink, fade and move to mainDisplayEndPos. The Go tweens only
	/// write into a TweenInfoHolder, and the loops copy its values onto the Text each frame.
	/// </summary>
	IEnumerator ShowMainDisplay_CO(float wTime)
	{
		mainDisplay.gameObject.SetActive(true);

		mainDisplay.transform.position 	= mainDisplayStartPosition.position;
		// Starting at zero scale keeps the text from flashing at full size before the first tween
		// frame.
		mainDisplay.transform.localScale = Vector3.zero;

		// The RGB values set by ShowMainDisplay are kept; only the alpha channel is animated.
		tmpDisplayColor = mainDisplay.color;

		// ====================================

		mainDisplayTweenInfo 		= new TweenInfoHolder();
		mainDisplayTweenInfo.scale 	= Vector3.zero;
		mainDisplayTweenInfo.alpha	= 0;

		FloatTweenProperty floatProperty 		= new FloatTweenProperty("alpha", 1, false);
		Vector3TweenProperty scaleProperty 		= new Vector3TweenProperty("scale", Vector3.one, false);

		GoTweenConfig config = new GoTweenConfig();
		config.addTweenProperty(floatProperty);
		// Time-scale-independent updates match the real-time loops below, so the banner still
		// animates during pause.
		config.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
		config.addTweenProperty(scaleProperty);
		config.easeType = GoEaseType.BackOut;

		// actually create and start the tween
		cGoTween = new GoTween(mainDisplayTweenInfo, 0.5f, config);
		Go.addTween(cGoTween);
		

		// ====================================		

		float endTime = Time.realtimeSinceStartup + 0.6f;

		// This loop runs 0.1 s past the 0.5 s tween, so the tween's final scale and alpha are
		// copied onto the text.
		while (Time.realtimeSinceStartup < endTime)
		{
			mainDisplay.transform.localScale = mainDisplayTweenInfo.scale;
			
			tmpDisplayColor.a = mainDisplayTweenInfo.alpha;
			mainDisplay.color = tmpDisplayColor;
			
			yield return null;
		}


		endTime = Time.realtimeSinceStartup + wTime;
		
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}

		tmpDisplayColor = mainDisplay.color;

		mainDisplayTweenInfo 		= new TweenInfoHolder();
		mainDisplayTweenInfo.scale 	= Vector3.one;
		mainDisplayTweenInfo.alpha	= 1;
		// The exit tween starts from the banner's current position and moves it to
		// mainDisplayEndPos.
		mainDisplayTweenInfo.position = mainDisplay.transform.position;

		floatProperty 		= new FloatTweenProperty("alpha", 0, false);
		scaleProperty 		= new Vector3TweenProperty("scale", Vector3.zero, false);
		Vector3TweenProperty posProperty = new Vector3TweenProperty("position", mainDisplayEndPos.position, false);

		config = new GoTweenConfig();
		config.addTweenProperty(floatProperty);
		config.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
		config.addTweenProperty(scaleProperty);
		config.addTweenProperty(posProperty);
		config.easeType = GoEaseType.BackInOut;

		cGoTween = new GoTween(mainDisplayTweenInfo, 0.5f, config);
		Go.addTween(cGoTween);
		
		endTime = Time.realtimeSinceStartup + 0.5f;

		while (Time.realtimeSinceStartup < endTime)
		{
			mainDisplay.transform.localScale = mainDisplayTweenInfo.scale;
			mainDisplay.transform.position = mainDisplayTweenInfo.position;
			
			tmpDisplayColor.a = mainDisplayTweenInfo.alpha;
			mainDisplay.color = tmpDisplayColor;
			
			yield return null;
		}



		// The flag is cleared before the text is hidden, so the next ShowMainDisplay starts fresh.
		showingMainDisplay = false;

		mainDisplay.gameObject.SetActive(false);
	}

	public void HideMainDisplay()
	{
		if (mainDisplay != null)
		{
			// When an EasyTween is assigned and open, its close animation is played; otherwise the
			// text is simply deactivated.
			if (mainDisplayTween != null && mainDisplayTween.IsObjectOpened())
			{
				mainDisplayTween.OpenCloseObjectAnimation();
			}else{
				mainDisplay.gameObject.SetActive(false);
			}
		}
	}



	public void SetLives(int availableLives)
	{
		livesDisplay.SetLives(availableLives);
	}

	public void UpdateLifes(int availableLives)
	{
		livesDisplay.UpdateLives(availableLives);
	}

	float actualScore = 0;

	public float getActualScore(){
		return actualScore;
	}

	public void SetScoreBarValue(float score)
	{
		actualScore = score;
		UpdateScoreBarValue(actualScore);
	}

	/// <summary>
	/// The running total is clamped so it never drops below zero. For example, 10 plus -25 gives 0.
	/// </summary>
	public void AddScoreBarValue(float score)
	{
		Debug.Log("Actual score is: " + actualScore + "AddingScoreBarValue: " + score);
		actualScore += score;
		actualScore = Mathf.Clamp(actualScore, 0, Mathf.Infinity);
		UpdateScoreBarValue(actualScore);
	}

	/// <summary>
	/// Starting at -1 makes the first update always write the label.
	/// </summary>
	float lastScore = -1;

	public void UpdateScoreBarValue(float score)
	{
		// The comparison uses the raw float, so 10.2 followed by 10.4 still rewrites the label,
		// both times as "10".
		if (score == lastScore)
		{
			return;
		}

		lastScore = score;

		if (scoreDisplayBar != null)
		{
			// Mathf.RoundToInt rounds halves to the even number, so 2.5 shows as "2".
			scoreDisplayBar.text = "" + Mathf.RoundToInt(score);
		}
	}

	public void Debug_TestScoreAdd()
	{
		MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.TNT, 30);
	}

	public void DisplayScore(string txt, System.Action<float> cbk = null, float rScore = 0)
	{
		// Passing Vector3.zero as the position skips the world-to-screen conversion in the
		// overload below.
		DisplayScore(txt, Color.green, Vector3.zero, cbk, rScore);
	}

	public void DisplayScore(string txt, Color color, System.Action<float> cbk = null,  float rScore = 0)
	{
		DisplayScore(txt, color, Vector3.zero, cbk, rScore);
	}

	public void DisplayChain(string txt, Color wColor, System.Action<float> cbk = null)
	{
		Vector3 diplayPos = new Vector3(0, 5, 0);

		chainScoreDisplay.ShowChain(txt, wColor, cbk);
	}

	public void DisplayScore(string txt, Color wColor, Vector3 wPosition, System.Action<float> cbk = null, float rScore = 0)
	{
		GuiScoreDynamic scorePopup = GetScorePoolInstance();

		if (scorePopup == null)
		{
			Debug.LogError("No Score pool instance");
			return;
		}

		// A non-zero world position is projected through the game camera. It is clamped to the
		// inner 80% of the viewport and then mapped into the GUI camera's world space. For
		// example, viewport x = 1.3 becomes 0.9. For blue popups the position is passed through
		// unchanged.
		if (wPosition != Vector3.zero && wColor != Color.blue)
		{
			Vector3 viewportPos = MainController.gameCamera.camera.WorldToViewportPoint(wPosition);
			
			viewportPos.x = Mathf.Clamp(viewportPos.x, 0.1f, 0.9f);
			viewportPos.y = Mathf.Clamp(viewportPos.y, 0.1f, 0.9f);

			wPosition = guiCamera.ViewportToWorldPoint(viewportPos);
		}


		scorePopup.Show(txt, wColor, wPosition, cbk, rScore);
	}

	/// <summary>
	/// The position here is already in viewport terms: x and y are fractions of the screen and z is
	/// the distance from guiCamera. No clamping is applied.
	/// </summary>
	public void DisplayScore_ViewPortPos(string txt, Color wColor, Vector3 wPosition, System.Action<float> cbk = null, float rScore = 0)
	{
		GuiScoreDynamic scorePopup = GetScorePoolInstance();

		if (scorePopup == null)
		{
			Debug.LogError("No Score pool instance");
			return;
		}

		wPosition	= guiCamera.ViewportToWorldPoint(wPosition);

		scorePopup.Show(txt, wColor, wPosition, cbk, rScore);
	}

	public void GameLevelReset()
	{
		// Unity's object-to-bool test is false both for null and for a destroyed level.
		if (MainController.actualGolfLevel)
		{
			MainController.actualGolfLevel.StartLevel();
		}
	}

	public void KnightReset()
	{
		if (MainController.actualGolfLevel != null)
		{
			MainController.actualGolfLevel.PlayerReset();
		}

		// The camera is retargeted even when no level exists, so actualKnight must be set.
		MainController.gameCamera.SetTarget(MainController.actualKnight.cameraTargetTr);
	}
	
	// ==============    Hint Window

	public void ShowHintWindow(string inc_title, string inc_text)
	{
		// cached_scale keeps the time scale from the most recent call, and HideHintWindow restores
		// that value.
		cached_scale = Time.timeScale;
		
		hintWindow.ComposeWindow(inc_title, inc_text);
		
		hintWindow.Show();
		
		GameController.instance.LerpTimeScale(0, true, 55);
	}
	
	public void HideHintWindow()
	{
		hintWindow.Hide();
		
		// The time scale is unlocked and then lerped back to the value cached when the hint
		// opened.
		GameController.instance.UnlockTimeScale();
		
		GameController.instance.LerpTimeScale(cached_scale, false, 1.0f);
	}

	/// <summary>
	/// OpenCloseObjectAnimation is only called when the open state differs from the requested one,
	/// so repeated calls with the same state do nothing.
	/// </summary>
	public void ShowGui(bool state)
	{
		if (state)
		{
			if (launchPanelTween.IsObjectOpened() == false)
			{
				launchPanelTween.OpenCloseObjectAnimation();
			}
		}else{
			if (launchPanelTween.IsObjectOpened() == true)
			{
				launchPanelTween.OpenCloseObjectAnimation();
			}
		}
	}

	/// <summary>
	/// Allows one fade at a time. It is cleared at the end of the fade coroutine and in OnDisable.
	/// </summary>
	bool fading = false;
	float cached_scale = 0;

	/// <summary>
	/// A request made while a fade is running is dropped, not queued.
	/// </summary>
	public void FadeToAndFromColor(Color color, float halfTime = 0.1f, float haltTime = 0.05f)
	{
		if (fading)
		{
			return;
		}

		fading = true;

		StartCoroutine(FadeToAndFromColor_Co(color, halfTime, haltTime));
	}

	/// <summary>
	/// Fades in, holds, then fades out, all on unscaled time. For example, with halfTime 0.1 and
	/// 0.06 s remaining, alpha = 1 - 0.6 = 0.4. With halfTime 0, the loop condition is already
	/// false, so no division happens and alpha snaps. Starting this coroutine directly bypasses the
	/// fading flag.
	/// </summary>
	public IEnumerator FadeToAndFromColor_Co(Color color, float halfTime = 0.5f, float haltTime = 0.5f)
	{
		// Fade To Color

		float phaseEnd = Time.unscaledTime + halfTime;
		Color fadeColor = color;
		fadeColor.a = 0;
		fadeImage.color = fadeColor;
		fadeImage.gameObject.SetActive(true);

		while (Time.unscaledTime < phaseEnd)
		{
			fadeColor.a = Mathf.Lerp(0, 1, 1 - ((phaseEnd - Time.unscaledTime) / halfTime ));
			
			fadeImage.color = fadeColor;
			
			yield return null;
		}

		// The last loop frame can stop short of full opacity, so alpha is forced to 1 here.
		fadeColor.a = 1;
		fadeImage.color = fadeColor;

		// Wait sometime

		phaseEnd = Time.unscaledTime + haltTime;
		
		while (Time.unscaledTime < phaseEnd)
		{
			yield return null;
		}

		
		// From Color to Transparent

		phaseEnd = Time.unscaledTime + halfTime;
		fadeColor.a = 1;
		fadeImage.color = fadeColor;

		while (Time.unscaledTime < phaseEnd)
		{
			fadeColor.a = Mathf.Lerp(1, 0, 1 - ((phaseEnd - Time.unscaledTime) / halfTime ));
			
			fadeImage.color = fadeColor;
			
			yield return null;
		}

		fadeColor.a = 0;

		fadeImage.color = fadeColor;
		fadeImage.gameObject.SetActive(false);



		// Clearing the flag here lets the next FadeToAndFromColor call start a new fade.
		fading = false;
	}
}
