/*
 * Runs one level of a knight-launching game and keeps its score, timers and camera in step.
 * OnEnable registers the level with MainController, subscribes to the kill and reset events and
 * can call StartLevel. StartLevel resets counters and places the camera, launcher and first
 * knight, then waits for an intro spline or a timer to call StartLevel_Game, which sets
 * gameStarted. During play, knight state changes, Launch, PlayerLanded, PlayerReset and
 * PrepareNextLaunch run the launch, flight and landing loop, and AddScore builds a chained score.
 * LevelFinished turns time, launches and score into a final score, saves a best score and
 * schedules the end screen.
 */
using UnityEngine;
using ch.sycoforge.Decal.Projectors.Geometry;

/// <summary>
/// Game level.
/// </summary>
/*
The levels itself are prefabs that contain a "GameLevel" class instance. 
GameLevel's public members define the level parameters, such as number of knights, time par and so on. 
Modify those parameters directly on the prefab.

ogreRestPosition is the position where the ogre character will remain for this level

startLaunchPosition is the origin position from where the knigt launches

targetPosition is the target point where each GoalTarget (of the mission) must get.

firstLevelStep is the first mission step, it becomes the launch target when the level starts

pointlessLaunches- shows the number of launches that don't have any scoring.
*/
public class GameLevel : MonoBehaviour {

	/// <summary>
	/// levelName is copied into the end-screen info; levelId is overwritten from
	/// GameController.currentLevel in OnEnable and shown 1-based there.
	/// </summary>
	public string levelName;
	public int levelId;
	/// <summary>
	/// Seconds before StartLevel_Game runs when the intro path root has no SSplineMover and no
	/// intro camera spline mover is set.
	/// </summary>
	public float startWaitTime = 10;
	/// <summary>
	/// Instantiated from Resources by LoadKnight and owned by this level: it is destroyed when
	/// another knight loads or when the level is disabled.
	/// </summary>
	public KnightController actualKnight;
	/// <summary>
	/// The camera target during the intro and the bird-eye flyover, before the camera switches to
	/// the knight.
	/// </summary>
	public Transform cameraPathTransform;
	/// <summary>
	/// Set true only in StartLevel_Game and cleared by EndGame and StartLevel; scoring, finishing,
	/// kills and game over return early while it is false.
	/// </summary>
	public bool gameStarted  = false;

	public GameObject introPathRoot;
	/// <summary>
	/// When set, StartLevel plays this spline instead of waiting on a timer, and
	/// PlayerBirdEyeViewCameraAnimation replays it.
	/// </summary>
	public SSplineMover introCameraSplineMover;
	/// <summary>
	/// Resource names that LoadKnight loads from the "Knights/" folder; CycleKnights steps through
	/// them and wraps around.
	/// </summary>
	public string[] knights;
	/// <summary>
	/// Launch count the level is scored against in LevelFinished.
	/// </summary>
	public int par = 2;
	public float levelTimePar; //time par in seconds
	/// <summary>
	/// Counts pokes in the current launch; Poke raises it up to pokesPerLaunch and PlayerReset sets
	/// it back to zero.
	/// </summary>
	private int pokes = 0;
	public int pokesPerLaunch = 1;
	/// <summary>
	/// Raised by AddPointlessLaunch during play and zeroed by StartLevel.
	/// </summary>
	public int pointlessLaunches = 0;
	public float pointlessLauncheScore = -20;

	public bool startLevelOnAwake = false;
	public bool addToTotalScoreOnFail = false;
	/// <summary>
	/// Index into knights of the loaded knight.
	/// </summary>
	public int actualKnightId=0;
	public Transform				startLaunchPosition;
	public Transform				targetPosition;
	public Transform				ogreRestPosition;
	/// <summary>
	/// When true, PrepareNextLaunch moves the launch point to near the landing spot; otherwise the
	/// knight launches again from the same place.
	/// </summary>
	public bool						golfMode;

	/// <summary>
	/// If left unassigned in the prefab, OnEnable looks for one among the children.
	/// </summary>
	public FGameModePlaylistManager		playlistManager;
	public float						perfectLaunchScore = 75;


	/// <summary>
	/// The first entry is shown as soon as play starts; ShowHintWindow takes any valid index.
	/// </summary>
	public HintWindowConstructor[]		hintWindows;
	public bool 						levelTriggersTutorial;

	/// <summary>
	/// Set true when the knight reaches the launch pad and false once it flies, so levelElapsedTime
	/// only grows while the knight sits on the pad.
	/// </summary>
	private bool 						timerRun = false;
	public float 						finalScore;
	/// <summary>
	/// The running level score, kept at zero or above; in play it mirrors the chain total
	/// chain_pts.
	/// </summary>
	public float 						actualScore = 0;
	public int 							launches = 0;
	public int							deaths = 0;
	private float						levelStartTime;
	public float						levelElapsedTime;
	/// <summary>
	/// Scoring weights used by LevelFinished for launches under or over par and seconds under or
	/// over the time par.
	/// </summary>
	public int							subBarScoreAdd = 150;
	public int 							overParScore = -100;
	public int							overTimeParScorePerSec = 5;
	public int							subTimeParScorePerSec = 7;

	public Transform					firstLevelStep;
	/// <summary>
	/// True unless the intro camera spline mover drives the intro; only then does StartLevel fall
	/// back to the startWaitTime timer.
	/// </summary>
	private bool 						requiresInvoke = false;
	/// <summary>
	/// While true, a double tap in Update ends the flyover early.
	/// </summary>
	private bool 						inBirdEyeViewMode = false;
	private float 						lastTapTime;
	/// <summary>
	/// PlayerPrefs key for this level: set to 1 on finish, and with "_BstSc" appended it holds the
	/// best final score.
	/// </summary>
	public string saveString = "Lv";

	public bool useTimeScoreMultiplierOnEachScore=false;
	private float scoreTimeMultiplier;

	/// <summary>
	/// chain_cache counts scores in the current chain and is cleared when the chain popup ends;
	/// chain_pts is the weighted level total, cleared only by StartLevel.
	/// </summary>
	private int chain_cache=0;
	private float chain_pts=0;

	/// <summary>
	/// Built by LevelFinished and handed to the end panel by ShowEndScreen four seconds later.
	/// </summary>
	private GameLevelScoreInfo scInfo;

	public float waitTimeBetweenLaunches = 4;
	private bool newLevelRecord=false;

	/// <summary>
	/// Set by AddPointlessLaunch and cleared on each knight reset.
	/// </summary>
	public bool validGolfLaunch;
	/// <summary>
	/// Golf-mode search: launchPosSteps points spaced launchPosStepDist apart, rays cast from
	/// launchRayUpDist above them, and area probes launchAreaCheckSize away.
	/// </summary>
	public int launchPosSteps=10;
	public float launchPosStepDist=1;
	public float launchRayUpDist=2;
	public float launchAreaCheckSize=3;

	//golfMode
	public Vector3 lastLandPosition;
	public Vector3 currentLaunchPosition;

	public Quaternion currentLaunchRotation;
	public Quaternion lastLaunchRotation;
	/// <summary>
	/// Set by PlayerLanded and cleared by PrepareNextLaunch; PlayerReset uses it to tell a finished
	/// landing apart from a reset-button press.
	/// </summary>
	private bool landed=false;
	/// <summary>
	/// Ground object of the last landing; when its overrideAnyCheck is set, PrepareNextLaunch takes
	/// the first ray hit without the layer and area tests.
	/// </summary>
	private HittableObject last_obj_cache;
	public LayerMask launchPosLayerMask;
	/// <summary>
	/// Adds TestSubSpawnPosition to each of the four probes in TestSpawnPosition.
	/// </summary>
	public bool advancedLaunchPosTest=false;

	/// <summary>
	/// Pauses the editor through Debug.Break after each sub-position check so the drawn rays can be
	/// inspected.
	/// </summary>
	public bool breakOnPlacingCheck=false;
	
	// Use this for initialization
	private void OnEnable () {

		// The level number comes from GameController rather than from the prefab field.
		levelId = GameController.instance.currentLevel;
		//this is used by knightLaunchController to get the actual golf level object
		MainController.actualGolfLevel = this;
		// Added on every enable and removed in OnDisable, so handlers do not pile up when the
		// level is enabled more than once.
		MainController.onActualPlayerKilled += PlayerKilled;
		MainController.onActualPlayerReset += _PlayerReset;

		// A missing manager here would make StartLevel fail on playlistManager.GameModeStart.
		if(playlistManager == null){
			playlistManager = GetComponentInChildren<FGameModePlaylistManager>();
		}

		// Setting the step also passes the target to the launch controller, so aiming works before
		// the level starts.
		if(firstLevelStep!=null){
			SetMissionStep(firstLevelStep);
			Debug.Log("GameLevel - On Enable!!! Setting firstLevelStep!");
		}else{
			Debug.Log("GameLevel- On Enable!!! -- firstlevelstep is null!!!");
		}

		// EndGame runs before StartLevel, so gameStarted is false and earlier invokes are cancelled,
		// and the timers StartLevel schedules with startLevelOnAwake stay.
		EndGame();

		if(startLevelOnAwake){
			StartLevel();
		}


		// Depth-of-field autofocus is switched off while a level is active.
		if(GameController.instance.fxPro){
			GameController.instance.fxPro.DOFParams.AutoFocus = false;
		}

		GameController.instance.knightLaunchController.ResetSpoonRotation();
	}

	private void OnDisable () {


		// Cleared only if it still points here, so a level enabled in the meantime stays
		// registered.
		if(MainController.actualGolfLevel == this){
			MainController.actualGolfLevel = null;
		}

		MainController.onActualPlayerKilled -= PlayerKilled;
		MainController.onActualPlayerReset -= _PlayerReset;

		if(actualKnight != null){
			Destroy(actualKnight.gameObject);
		}

		// Launch and landing change the time scale; this restores normal speed when the level goes
		// away.
		Time.timeScale = 1;
		
		// Turns off every camera mode the level may have set, so the next scene starts with a
		// plain camera.
		MainController.gameCamera.ToggleYNeutralize(false);
		MainController.gameCamera.ToggleFlightRotationMode(false);
		MainController.gameCamera.ToggleLandedRotationMode(false);
		MainController.gameCamera.SetRegularCameraLayerMask();
		
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();

		EndGame();
	}

	[ContextMenu("Start Level")]
	public void StartLevel(){

		// Puts the mission steps back first, so the launch target is the first step again.
		playlistManager.GameModeStart();
		ResetMissionSteps();

		// Keeps scoring and kill handling off during the intro; only StartLevel_Game sets it true.
		gameStarted = false;
		MainController.actualGolfLevel = this;
		requiresInvoke = true;

		// With an intro camera mover, its animation end calls StartLevel_Game, so the timer
		// fallback below is not needed.
		if(introCameraSplineMover != null){
			MainController.gameCamera.SetIntroCameraLayerMask();
			introCameraSplineMover.Animate(StartLevel_Game,0.001f,1);
			requiresInvoke = false;
			inBirdEyeViewMode = true;
		}
	
		GameGUIController.instance.mainGameGUIPanel.knightLifesRoot.gameObject.SetActive(true);
		GameGUIController.instance.mainGameGUIPanel.launchGUIRoot.gameObject.SetActive(true);
		GameGUIController.instance.mainGameGUIPanel.scoreDisplayRoot.gameObject.SetActive(true);

		// Points the camera at the intro path and locks the orbit before any animation runs.
		MainController.gameCamera.target = cameraPathTransform;
		MainController.gameCamera.RestoreOrit();
		MainController.gameCamera.ToggleOrbitLock(true);
	
		MainController.gameCamera.SetImmediateTargetRelativePosition(cameraPathTransform);

		// Cancels pending calls from an earlier run; CameraHandle and any start timer are
		// scheduled after this so they survive.
		CancelInvoke();
		StopAllCoroutines();

		// Launch and landing state start at the prefab's start transform; golf mode moves them
		// later.
		currentLaunchPosition = startLaunchPosition.position; 
		currentLaunchRotation= startLaunchPosition.rotation;
		lastLandPosition= startLaunchPosition.position;
		lastLaunchRotation =startLaunchPosition.rotation; 
	
		// The ogre waits at this level's rest transform.
		MainController.ogre.SetRestPosition(ogreRestPosition.position,ogreRestPosition.rotation);

		MainController.gameCamera.target = cameraPathTransform;
		MainController.gameCamera.distance = 0.3f;
		MainController.gameCamera.height = 0;
		GameGUIController.instance.SetScoreBarValue(actualScore);
		MainController.GameLevelReset();
		Invoke("CameraHandle",0.7f);

		if(introPathRoot != null){


			// Inactive children count, so a disabled intro path is still found; the first mover is
			// used.
			SSplineMover[] spMover = introPathRoot.GetComponentsInChildren<SSplineMover>(true);

			SSplineMover introPath = null;
			if(spMover.Length > 0){
				introPath = spMover[0];
			}
			

			if(introPath != null){

				MainController.gameCamera.ToggleYNeutralize(false);
				// When the path finishes it calls StartLevel_Game.
				introPath.Animate(StartLevel_Game,0.001f,1);
			}else{
				Debug.LogError("GameLevel StartLevel Failed to find SSPlineMover");
				introPathRoot.SetActive(true);

				// Without a mover, play starts after startWaitTime unless the intro camera mover
				// is already scheduled to start it.
				if(requiresInvoke == true){
					Invoke("StartLevel_Game",startWaitTime);
				}
			}

			MainController.gameCamera.rendererClipper = false;

		}
		
		GameGUIController.instance.ToggleGameGUI(false);
		GameGUIController.instance.skipButton.SetActive(false);
		GameGUIController.instance.birdEyeGUI.ShowPanel();
		// The bird-eye panel shows the launch and time pars during the intro.
		GameGUIController.instance.birdEyeGUI.mainText.text = "PAR : " + par +"\nTIME PAR :" + levelTimePar;
		
		// Counters and both score totals start from zero on every start or restart.
		pointlessLaunches = 0;
		launches=0;
		deaths=0;
		actualScore=0;
		chain_pts=0;

		// The launcher returns to the start point with the first spoon before the first knight
		// loads onto it.
		MainController.launchController.SetLaunchPosition(startLaunchPosition.position,startLaunchPosition.rotation);
		MainController.launchController.SetSpoon(0);
		// LoadKnight does nothing when the player has no lives left, and actualKnight then keeps
		// its old value.
		LoadKnight(0);
		MainController.gameCamera.ToggleOrbitLock(true);
	}

	private void CameraHandle(){
		MainController.gameCamera.ToggleYNeutralize(false);
	}

	private void StartLevel_Game(){

		// Runs when the intro ends or the timer fires; it hands the camera and GUI over to play.
		inBirdEyeViewMode = false;
		GameGUIController.instance.ToggleGameGUI(true);
		// The launch panel a game over closed opens again with the new game.
		GameGUIController.instance.ShowGui(true);
		GameGUIController.instance.skipButton.SetActive(false);
		GameGUIController.instance.birdEyeGUI.HidePanel();
		MainController.gameCamera.ToggleYNeutralize(true);
		MainController.gameCamera.rendererClipper = true;
		MainController.gameCamera.SetRegularCameraLayerMask();



		if(levelTriggersTutorial == true && GameController.instance.tutorialController){
			GameController.instance.tutorialController.StartTutorial();
		}
		if(introPathRoot != null){
			introPathRoot.SetActive(false);
		}
		// From here on scoring, kills and LevelFinished take effect.
		gameStarted = true;
		// actualKnight must already be loaded by StartLevel, because the camera follows its target
		// transform.
		MainController.gameCamera.target = actualKnight.cameraTargetTr;

		// levelElapsedTime grows in Update while timerRun is set; it starts from zero here.
		levelStartTime = Time.realtimeSinceStartup;
		levelElapsedTime = 0;

		GameGUIController.instance.skipButton.SetActive(false);
		
		// The first hint window pops up automatically when play begins.
		if(hintWindows.Length > 0){
			GameGUIController.instance.ShowHintWindow(hintWindows[0].title , hintWindows[0].text);
		}
	}

	private void EndGame(){
		gameStarted = false;
		CancelInvoke();
		StopAllCoroutines();
	}

	void Update(){
		// The level clock advances only during play and while timerRun is set by the launch-pad
		// state.
		if(gameStarted && timerRun==true){
			levelElapsedTime += Time.deltaTime;
		}
		
		// A double tap is two single-touch ends within 0.5 s of unscaled time, so slow motion does
		// not stretch the window; taps at 10.0 and 10.3 stop the bird-eye view because 10.3 <
		// 10.5.
		if(Input.touchCount == 1){
			
			if(Input.GetTouch(0).phase == TouchPhase.Ended ){
				if(Time.unscaledTime <  lastTapTime +0.5f){

					if(inBirdEyeViewMode == true){
						StopBirdEyeView();
					}
				}
				
				
				// Updated on every tap, so each later tap is timed against the one just before it.
				lastTapTime= Time.unscaledTime;
				
				
			}
		}
		
		UpdateGUI();
	}
	//////////////////////////////////////////////////////////////// The Golden Source Of All GUI Updating \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
	private void UpdateGUI(){
		// Skips the update while the game is paused.
		if(Time.timeScale == 0){
			return;
		}
		
		float timeLeft = levelTimePar - levelElapsedTime;
		
		//dont animate upwards after reaching the par(0 secs)
		if(timeLeft > 0){
			
			// The time indicator is the fraction of the time par left, from 1 down to 0. A
			// levelTimePar of zero would make this a division by zero, but timeLeft is not positive in
			// that case.
			timeLeft /= levelTimePar;
			
			GameGUIController.instance.UpdateTimeIndicator(timeLeft);
		}else{
			GameGUIController.instance.UpdateTimeIndicator(0);
		}

	}
	///\\\\\\\\\\\\\\\\\\\\\\\\The Golden Source Of All GUI Updating////\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\\

	public void AddScore(ScoreType type, float score){
		// Shows the score popup at the zero vector.
		AddScore(type,score,Vector3.zero);
	}

	public void DisplayChain(){
		if(gameStarted==false){
			return;
		}

		string str = "Chain";
		
		// Example: after three scores in one chain the text is "Chain x 3".
		str += " x " + chain_cache.ToString();



		// A single score is not shown as a chain; the chain popup needs two or more scores in a
		// row.
		if(chain_cache>1){
			GameGUIController.instance.DisplayChain(str,Color.blue, ChainDisplayed);
		}
	}

	public void AddScore(ScoreType type, float score, Vector3 pos){
		if(gameStarted==false){
			return;
		}

		string str = string.Empty;
		// Picks the popup label and sound; Generic and Chain get neither.
		switch(type){
		case ScoreType.Apple:
			GuiSoundController.PlayClip("Score");
			str = "APPLE !";
			str += "\n";
			break;
		case ScoreType.Cheese:
			GuiSoundController.PlayClip("Score");
			str = "CHEESE !";
			str += "\n";
			break;
		case ScoreType.Soup:
			GuiSoundController.PlayClip("Score");
			str = "SOUP !";
			str += "\n";
			break;
		case ScoreType.Bread:
			GuiSoundController.PlayClip("Score");
			str = "BREAD !";
			str += "\n";
			break;
		case ScoreType.TNT:
			GuiSoundController.PlayClip("Score");
			str = "TNT!";
			str += "\n";
			break;
		case ScoreType.Gold:
			GuiSoundController.PlayClip("Score");
			str = "GOLD";
			str += "\n";
			break;
		case ScoreType.Pointless:
			GuiSoundController.PlayClip("Score");
			str = "SCORE-LESS...";
			str += "\n";
			break;
		case ScoreType.Drums:
			GuiSoundController.PlayClip("Score");
			str = "Musician Ogre!";
			str += "\n";
			break;
		case ScoreType.Life:
			GuiSoundController.PlayClip("Harp");
			str = "+1 Life!";
			str += "\n";
			break;
		case ScoreType.Brave :
			GuiSoundController.PlayClip("Brave");
			str = "Bravery BONUS!";
			str += "\n";
			break;
		case ScoreType.Chain:
			break;

		}

		// Each score is multiplied by its place in the chain: scores 10, 20 and 30 make
		// chain_cache 1, 2, 3 and chain_pts 10 + 40 + 90 = 140.
		if(gameStarted){
			chain_cache ++;
			chain_pts +=score * chain_cache;

			// actualScore is overwritten with the running chain total, which also holds the
			// perfect-launch points.
			actualScore = chain_pts;
		}else{
			
			actualScore+=score;
		}

		// The level score never goes below zero.
		actualScore = Mathf.Clamp(actualScore , 0, float.PositiveInfinity);

		// The popup shows the score passed in, not the chain-weighted amount.
		str +=  "+" + Mathf.RoundToInt(score) +" pts";
		if(score > 0){
			GameGUIController.instance.DisplayScore(str,Color.green, pos , ScoreDisplayed,score);
		}else{
			GameGUIController.instance.DisplayScore(str,Color.red, pos , ScoreDisplayed,score);
		}
	}

	/// <summary>
	/// Runs when a score popup finishes: the bar adds the plain score, then the chain popup may
	/// follow.
	/// </summary>
	private void ScoreDisplayed(float score){
		GameGUIController.instance.AddScoreBarValue(score);
		GuiSoundController.PlayClip("Score2");
		DisplayChain();
	}

	/// <summary>
	/// Runs when the chain popup ends: it sets the bar to the weighted total and starts a new
	/// chain.
	/// </summary>
	private void ChainDisplayed(float score){
		GameGUIController.instance.SetScoreBarValue(actualScore);
		GuiSoundController.PlayClip("ChainFx1");
		chain_cache = 0;
	}

	public void PerfectLaunch(){
		// The points go to the chain total too, so the next score does not drop them.
		chain_pts+=perfectLaunchScore;
		actualScore+=perfectLaunchScore;
		
		string str = "Perfect Launch ! \n" + perfectLaunchScore + " pts";
		// Shown at a fixed viewport point above the screen centre rather than at a world position.
		GameGUIController.instance.DisplayScore_ViewPortPos(str,Color.green, new Vector2(0.5f,0.65f) , ScoreDisplayed,perfectLaunchScore);
	}

	public void Launch(){

 		// Each launch counts toward par in LevelFinished.
 		launches++;

		actualKnight.forwardBasedRot = false;

		// The time-scale lock is lifted so the in-flight slow motion can be eased in over one unit
		// of the lerp.
		GameController.instance.UnlockTimeScale();

		GameController.instance.LerpTimeScale(GameController.instance.inFlightTimeScale,false,1);
		GameGUIController.instance.mainGameGUIPanel.launchGUIRoot.gameObject.SetActive(false);
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.ShowPanel();
		
	}

	/// <summary>
	/// Handler for MainController.onActualPlayerReset: it brings the launch GUI back, restores
	/// normal speed and frees the camera orbit.
	/// </summary>
	protected void _PlayerReset(){
		validGolfLaunch = false;
		GameGUIController.instance.SetScoreBarValue(actualScore);
		
		// Before the game starts, the knight's first reset leaves the start timers StartLevel set.
		if(gameStarted)
			CancelInvoke();
		
		GameGUIController.instance.mainGameGUIPanel.launchGUIRoot.gameObject.SetActive(true);
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
		GameController.instance.LerpTimeScale(1,false,1);
		
		MainController.gameCamera.ToggleYNeutralize(true);
		MainController.gameCamera.ToggleLandedRotationMode(false);
		MainController.gameCamera.ToggleOrbitLock(false);

	}

	public void LevelFinished(){
		// EndGame clears gameStarted below, so a second finish call returns here and nothing is
		// scored twice.
		if(gameStarted==false){
			return;
		}

		GameGUIController.instance.skipButton.SetActive(false);
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
		
		// Stops the clock so levelElapsedTime stays fixed for the score.
		timerRun = false;

		newLevelRecord =false;

		EndGame();
		
		CancelInvoke("ShowSkipButton");
		
		// Marks the level completed under saveString.
		PlayerPrefs.SetInt(saveString,1);
		
		//calculate playerScore
		float dt=0;
		float timeScore = 0;
		float sc=0;

		// Seconds under par earn subTimeParScorePerSec and seconds over par cost
		// overTimeParScorePerSec: with par 60, 50 s gives 10 × 7 = 70 and 70 s gives -10 × 5 =
		// -50.
		dt = levelTimePar - levelElapsedTime;
		if(dt >= 0){
			timeScore +=(dt * subTimeParScorePerSec);
		}else{
			timeScore +=(dt * overTimeParScorePerSec);
		}

		float launchesScore =0;
		int dif = 0;
		//subBarScoreAdd 
		if(	launches <= par){
			dif = par - launches;
			for(int i=0; i < dif; i++){
				launchesScore += subBarScoreAdd*(i);
			}
		}else{
			dif = launches - par;
			for(int i=0; i < dif; i++){
				launchesScore += overParScore*(i);
			}
		}

		// The final score adds the chain score, the time score and the launch score, and is kept
		// at zero or above.
		finalScore = actualScore + timeScore + launchesScore;
		finalScore = Mathf.Clamp(finalScore , 0 , float.PositiveInfinity);
		
		 

		// parDiff is negative when under par.
		int parDiff = launches - par;
		// parDiff goes to GameController with the score and time.
		GameController.instance.LevelCompleted(GameController.instance.currentLevel,finalScore,levelElapsedTime,parDiff);
		

		scInfo = new GameLevelScoreInfo();

		
		scInfo.levelName = levelName;
		// Shown as a 1-based "n/total" of the course, for example "3/10" for levelId 2 in a
		// 10-level course.
		scInfo.levelId = string.Empty + (levelId+1) + "/" + GameController.instance.currentGolfCourse.levels.Length;
		scInfo.score = Mathf.RoundToInt(actualScore);
		scInfo.finalScore = Mathf.RoundToInt(finalScore);
		scInfo.time = Mathf.RoundToInt(levelElapsedTime);
		scInfo.timePar = levelTimePar;
		scInfo.launches = launches;


		scInfo.launchesPar = par;
		scInfo.timeParScore =Mathf.RoundToInt(timeScore);
		scInfo.launchesScore = Mathf.RoundToInt(launchesScore);

		scInfo.sessionScore = Mathf.RoundToInt(GameController.instance.currentGolfCourse.totalCourseScore);		
		// GetInt returns 0 when no best score is stored yet, so any positive first finish sets a
		// record.
		scInfo.localBestScore = PlayerPrefs.GetInt(saveString+"_BstSc");
		
		//Setting the level Record
		if( scInfo.finalScore > scInfo.localBestScore){
			scInfo.localBestScore =Mathf.RoundToInt(scInfo.finalScore);
			PlayerPrefs.SetInt(saveString+"_BstSc", Mathf.RoundToInt(scInfo.finalScore));
			newLevelRecord=true;
		}
		


		
		if(GameGUIController.instance != null){
			if(newLevelRecord == false){
				GameGUIController.instance.ShowMainDisplay("SUCCESS!!",Color.green,2.5f);
			}else{
				GameGUIController.instance.ShowMainDisplay("RECORD!",Color.green,2.5f);
			}
			
			playlistManager.GameModeSuccess();
		}

			// Submitted only when the level has a scoreboard id and the player is logged in.
			if(string.IsNullOrEmpty(GameController.instance.currentLevelInfo.scoreboardId) == false
			   && GameController.socialPlatformLoggedIn ){

				SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(GameController.instance.currentLevelInfo.scoreboardId, (long)scInfo.finalScore);

			}


		
		// Scheduled after EndGame's CancelInvoke, so it still fires unless the level is restarted
		// or disabled first.
		Invoke("ShowEndScreen",4);
	}

	public int GetLocalBestScore(){
		return PlayerPrefs.GetInt(saveString+"_BstSc");
	}

	private void ShowEndScreen(){
		
		// Starts GameController's ad reset coroutine and opens the end panel with the score info
		// built in LevelFinished.
		StartCoroutine(GameController.instance.AdLevelReset());
		GameGUIController.instance.levelEndPanel.ShowPanel(scInfo);
	}
	
	private void NextLevel(){
		GameController.instance.NextGolfLevel();
	}
	

	
	/// <summary>
	/// Handler for MainController.onActualPlayerKilled; ignored outside play.
	/// </summary>
	public void PlayerKilled(){
		if(gameStarted==false){
			return;
		}
		
		if(Debug.isDebugBuild){
			Debug.Log("GameLevel PlayerKilled");
		}
		
		MainController.gameCamera.ToggleFlightRotationMode(false);
		GameController.instance.LerpTimeScale(1,false,1);
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
		
		// The fade starts at 2.9 s, just before the next knight loads at 3 s, so the swap happens
		// behind it.
		Invoke("GuiFadeBasic",2.9f);
		Invoke("CycleKnights",3);
	}
	
	public void GameOver(){
		if(gameStarted == false){
			return;
		}
		
		if(GameGUIController.instance != null){
			GameGUIController.instance.ShowMainDisplay("GAME OVER!",Color.red,2.5f);
			playlistManager.GameModeFailed();
		}
		
		// Restores normal speed so the message and the follow-up timer run in real time.
		Time.timeScale = 1;
	
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
	
		
		// The follow-up runs 4 s later, after the game-over message.
		Invoke("GameOverStep2",4);
	}
	
	private void GameOverStep2(){
		// Inside a golf session, GameController ends the whole session; otherwise only this
		// level's fail panel opens.
		if(GameController.instance.inGolfSession == true){
			//finish golf session
			GameController.instance.GolfSessionGameOver();
		}else{
			GameGUIController.instance.golfLevelFailPanel.ShowPanel();
		}
	}
	
	/// <summary>
	/// Returns whether one more poke is allowed this launch: with pokesPerLaunch 1 the first call
	/// returns true and later ones false until PlayerReset sets pokes back to zero.
	/// </summary>
	public bool Poke(){
		if(pokes < pokesPerLaunch){
			pokes++;
			return true;
		}else{
			return false;
		}
	}
	
	public void AddPointlessLaunch(){
		if(gameStarted==false){
			return;
		}

		// Marks the launch as valid and counts it as pointless.
		validGolfLaunch =true;

		pointlessLaunches++;
	}
	
	
	
	/// <summary>
	/// With a finished landing the pending PrepareNextLaunch runs at once; otherwise the knight is
	/// sent back to the current launch position.
	/// </summary>
	public void PlayerReset(){

			if(landed == true){
				//things are landed, means reset timer is up...
				CancelInvoke("PrepareNextLaunch");
				PrepareNextLaunch();
				landed = false;
			}else{
				//means we reset via the reset button
				MainController.launchController.ResetKnightPosition();
			}

			// Every reset gives the new launch a full set of pokes.
			pokes = 0;
			MainController.gameCamera.ToggleFlightRotationMode(false);
			MainController.gameCamera.ToggleOrbitLock(false);
			MainController.gameCamera.RestoreOrit();


			GameGUIController.instance.mainGameGUIPanel.launchGUIRoot.gameObject.SetActive(true);
			GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();



			MainController.gameCamera.ToggleLandedRotationMode(false);
			MainController.gameCamera.ToggleYNeutralize(true);

			GameController.instance.LerpTimeScale(1,false,1);

			 // The knight goes back to forward-based rotation, which Launch turned off.
			 actualKnight.forwardBasedRot = true;
	}
	
	/// <summary>
	/// Records where the knight came down for PrepareNextLaunch and eases time back to normal over
	/// a longer lerp than a reset; unlike the overload it leaves landed rotation mode off.
	/// </summary>
	public void PlayerLanded(Vector3 pos){
		
		landed=true;
		lastLandPosition = pos;
		
		MainController.gameCamera.ToggleFlightRotationMode(false);
		
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
		
		GameController.instance.LerpTimeScale(1,false,3);
	}

	/// <summary>
	/// Same as the other overload, but also stores the ground object and turns on the landed camera
	/// rotation.
	/// </summary>
	public void PlayerLanded(Vector3 pos , HittableObject groundObject){
		
		landed=true;
		lastLandPosition = pos;
		last_obj_cache = groundObject;
		
		MainController.gameCamera.ToggleFlightRotationMode(false);
		MainController.gameCamera.ToggleLandedRotationMode(true);
		
		GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
		
		GameController.instance.LerpTimeScale(1,false,3);
	}


	/// <summary>
	/// Outside golf mode the knight keeps the last launch position and takes the start rotation.
	/// </summary>
	public void PrepareNextLaunch(){
		if(gameStarted==false){
			return;
		}
		
		//calculate base rotation first
		Quaternion baseRot = startLaunchPosition.rotation;
		if(golfMode){
			Vector3 rayOrigin = lastLandPosition;
			rayOrigin.y+=launchRayUpDist;
			
			bool posFound = false;
			
			// Candidate i lies i × launchPosStepDist from the landing point toward the start, on
			// the ground plane: with step 1 and 10 steps, points 0 to 9 units back, the first
			// being the landing spot.
			for(int i=0; i < launchPosSteps; i++){
				RaycastHit lpHit = new RaycastHit();
				
				Vector3 dirPos = startLaunchPosition.position - lastLandPosition;
				// The height is dropped so the steps run level; if the landing is straight above
				// the start, the direction is zero and every step tests the same point.
				dirPos.y = 0;
				rayOrigin = lastLandPosition + dirPos.normalized * (launchPosStepDist*i);
				rayOrigin.y+=launchRayUpDist;
				// Each cast starts above this step's point: the first above the landing point.
				Ray launchPosRay = new Ray(rayOrigin, Vector3.down);

				Debug.DrawRay(rayOrigin,Vector3.down*10f,Color.red,10);
				
				
				// A candidate is accepted when the 10-unit ray down hits the PlayGround layer and
				// all four area probes pass, or when the landing object overrides the checks.
				if(Physics.Raycast(launchPosRay, out lpHit , 10 ,launchPosLayerMask)){
					if(last_obj_cache != null && last_obj_cache.overrideAnyCheck==true){
						
						currentLaunchPosition= lpHit.point;

						posFound=true;
						break;
					}


					if(lpHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround") 
					   && TestSpawnPosition(lpHit.point) ){

						currentLaunchPosition =  lpHit.point;
						
						posFound=true;
						break;
					}
				}
			}
			
			if(posFound==false){
				Debug.Log("Pos NOT Found");
			}else{
				Debug.LogError("Pos Found");
			}
			
			// With no candidate, currentLaunchPosition still holds the previous launch point; the
			// nearest spawn point of the last spawnable surface replaces it only if it is closer
			// to the landing.
			if(posFound == false && GameController.lastSpawnableSurface != null){
				Transform	launchCheckPost = GameController.lastSpawnableSurface.GetClosestSpawnPosition(lastLandPosition);

				if(launchCheckPost != null){

					float distCurrent = (lastLandPosition-currentLaunchPosition).magnitude;
					float distFallback = (lastLandPosition- launchCheckPost.position).magnitude;

					if(distFallback < distCurrent){
						currentLaunchPosition = launchCheckPost.position;
					}

					// Drops the chosen point onto PlayGround with a ray from 1 unit above, so the
					// knight sits on the surface.
					Ray fallBackCurrect = new Ray(currentLaunchPosition +new Vector3(0,1,0) , Vector3.down);
					RaycastHit fallbackCHit = new RaycastHit();

					if(Physics.Raycast(fallBackCurrect, out fallbackCHit , 10 ,launchPosLayerMask) ){
						if(fallbackCHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")){

							currentLaunchPosition = fallbackCHit.point;

						}
					}

					Debug.LogWarning("Spawn Positiion Selected thanks to GameController.lastSpawnableSurface !!!");

				}else{

					Debug.LogWarning("Spawn Positiion NOT FOUND even  with GameController.lastSpawnableSurface !!!");

				}


			}
	
			Debug.Log("PrepareNextlaunch - New target position used!!!! tgt" + targetPosition.gameObject.name);
			MainController.gameCamera.ToggleSimpleLookAtMode(false);

			MainController.gameCamera.SetImmediateTargetRelativePosition(actualKnight.transform);

			// The target's height is set to the launch height, so the rotation faces the target
			// with no pitch.
			Vector3 dir = targetPosition.position;
			dir.y =currentLaunchPosition.y;
			Vector3 lookDirection = dir - currentLaunchPosition;
				baseRot =  Quaternion.LookRotation(lookDirection);

		}
		// Stored for later steps, then given to the launch controller, which moves the knight
		// there.
		currentLaunchRotation = baseRot;
		
		MainController.launchController.SetLaunchPosition(currentLaunchPosition ,baseRot);
		MainController.launchController.ResetKnightPosition();
		landed=false;
	}

	/// <summary>
	/// Casts four 10-unit rays down from points launchAreaCheckSize away along world forward, back,
	/// left and right, each raised by launchRayUpDist: with size 3 the probes are at ±3 on x and z.
	/// It returns true only when all four hit PlayGround.
	/// </summary>
	public bool TestSpawnPosition(Vector3 pos){
		int hits=0;
		
		//front
		Ray test = new Ray(pos , Vector3.down);
		RaycastHit testHit = new RaycastHit();

		Vector3 newPos = pos + Vector3.forward * launchAreaCheckSize;
		newPos.y+=launchRayUpDist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 10, launchPosLayerMask ) ){
			// && binds tighter than ||, so this reads: a PlayGround hit and either the sub-test
			// passes or advanced testing is off. Green marks a pass, yellow a hit that fails, and
			// red no hit.
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround") && (advancedLaunchPosTest ==true &&  TestSubSpawnPosition(newPos , 0.1f ) || advancedLaunchPosTest == false) ){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*1 , Color.red ,10 );
		}


		newPos = pos + Vector3.back * launchAreaCheckSize;
		newPos.y+=launchRayUpDist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 10, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")   && (advancedLaunchPosTest ==true && TestSubSpawnPosition(newPos , 0.1f ) || advancedLaunchPosTest == false) ){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*1 , Color.red ,10 );
		}
		
		
		newPos = pos + Vector3.left * launchAreaCheckSize;
		newPos.y+=launchRayUpDist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 10, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")   && (advancedLaunchPosTest ==true && TestSubSpawnPosition(newPos , 0.1f ) || advancedLaunchPosTest == false)){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*1 , Color.red ,10 );
		}
		
		
		newPos = pos + Vector3.right * launchAreaCheckSize;
		newPos.y+=launchRayUpDist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 10, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")  && (advancedLaunchPosTest ==true && TestSubSpawnPosition(newPos , 0.1f ) || advancedLaunchPosTest == false)){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*1 , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*1 , Color.red ,10 );
		}
		
		
		
		Debug.LogWarning("TestSpawnPosition " + pos + " valid points " + hits +"/4");
		if(hits==4){
			return true;
		}else{
			return false;
		}



	}

	/// <summary>
	/// Same four-way probe on a smaller scale: points dist away from pos with no extra height and
	/// 20-unit rays, needing four PlayGround hits.
	/// </summary>
	public  bool TestSubSpawnPosition(Vector3 pos , float dist =0.1f){
		int hits=0;
		
		//front
		Ray test = new Ray(pos , Vector3.down);
		RaycastHit testHit = new RaycastHit();
		
		Vector3 newPos = pos + Vector3.forward * dist;

		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 20, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")  ){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.red ,10 );
		}


		
		newPos = pos + Vector3.back * dist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 20, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")  ){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.red ,10 );
		}
		
		
		newPos = pos + Vector3.left * dist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 20, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround")  ){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.red ,10 );
		}
		
		
		newPos = pos + Vector3.right * dist;
		test = new Ray( newPos, Vector3.down);
		
		if(Physics.Raycast(test , out testHit , 20, launchPosLayerMask ) ){
			if(testHit.collider.gameObject.layer == LayerMask.NameToLayer("PlayGround") ){
				//test succeed
				hits+=1;
				
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.green ,10 );
			}else{
				Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.yellow ,10 );
			}
		}else{
			Debug.DrawRay(newPos ,Vector3.up*0.5f , Color.red ,10 );
		}
		
		
		
		Debug.LogWarning("TestingSubSpawnPosition " + pos + " valid points " + hits +"/4");

		if(breakOnPlacingCheck==true){
			Debug.Break();
		}

		if(hits==4){
			return true;
		}else{
			return false;
		}
	}
	
	///KNIGHT STUFF
	private void KnightStateChange(KnightController.KnightState state){
		if(gameStarted==false){
			return;
		}
		
		Debug.Log("GameLevel KnightState ="+state);
		switch(state){
			
		case KnightController.KnightState.Flying:
			// The clock stops for the flight and the launch GUI is hidden.
			timerRun = false;
			GameGUIController.instance.ShowGui(false);
			break;
		case KnightController.KnightState.GettinUp:
			// The skip button appears 2.3 s into getting up; LevelFinished cancels this call.
			Invoke("ShowSkipButton",2.3f);
			break;
		case KnightController.KnightState.OnGround:
			GameGUIController.instance.ToggleGameGUI(false);
			break;
		case KnightController.KnightState.OnLaunchPad:
			// The clock runs again once the knight is back on the launch pad.
			timerRun = true;
			if(gameStarted){
				GameGUIController.instance.skipButton.SetActive(false);
				GameGUIController.instance.ToggleGameGUI(true);
				GameGUIController.instance.ShowGui(true);
			}
			break;
		}
	}
	
	private void ShowSkipButton(){
		GameGUIController.instance.skipButton.SetActive(true);
	}
	
	public void GuiFadeBasic(){
		GameGUIController.instance.FadeToAndFromColor(Color.black,0.1f,0.05f);
	}

	[ContextMenu("CycleKnights")]
	public void CycleKnights(){
		// Wraps to the first knight: with three knights, id 2 becomes 3 and then 0.
		actualKnightId++;
		if(actualKnightId  >= knights.Length){
			actualKnightId  = 0;
			
		}
		LoadKnight(actualKnightId);
	}

	public void LoadKnight(int id){


		// With no lives left, the current knight stays and nothing else happens.
		if(GameController.instance.playerLifes <= 0){
			Debug.LogError("GameLevel LoadKnight(" + id + ")   Player has no lifes left, will rebel and not execute the load knight function !!!! ");

			return;
		}

		// Ids past the end of knights are ignored, except for the look-at reset at the end.
		if(id < knights.Length){
			actualKnightId = id;
			
			if(actualKnight != null){
				// The handler is removed before the old knight is destroyed so it no longer calls
				// KnightStateChange.
				actualKnight.onChangeState-=KnightStateChange;
				Destroy(actualKnight.gameObject);
			}
			
			// The prefab must exist under Resources/Knights and carry a KnightController.
			actualKnight = ((GameObject)Instantiate(Resources.Load("Knights/"+knights[id]))).GetComponent<KnightController>();

			//re-position knight
			if(MainController.launchController.currentSpoon != null){
				actualKnight.transform.position = MainController.launchController.currentSpoon.launchTransform.position;
				actualKnight.transform.rotation = MainController.launchController.currentSpoon.launchTransform.rotation;
			}
			
			// The knight stays inactive here.
			actualKnight.gameObject.SetActive(false);
			
			actualKnight.onChangeState+=KnightStateChange;
			
			MainController.SetActualKnight(actualKnight);			
			actualKnight.CameraSetup();
			
			// Before play the camera stays on the intro path; during play it moves to the new
			// knight at once.
			if(gameStarted == true){
				MainController.gameCamera.target = actualKnight.cameraTargetTr;
				MainController.gameCamera.FastSetPositionToTarget();
			}
		}
		
		MainController.gameCamera.ToggleSimpleLookAtMode(false);
	}
	
	//BIRD EYE VIEW

	public void PlayerBirdEyeViewCameraAnimation(){
		// The flyover needs the intro's camera spline mover.
		if(introPathRoot != null && introCameraSplineMover != null){
			inBirdEyeViewMode = true;
			introPathRoot.SetActive(true);
			
			MainController.gameCamera.target = cameraPathTransform;
			MainController.gameCamera.RestoreOrit();
			MainController.gameCamera.ToggleSimpleLookAtMode(false);
			MainController.gameCamera.ToggleOrbitLock(true);
			MainController.gameCamera.ToggleYNeutralize(false);
			GameGUIController.instance.ToggleGameGUI(false);
			GameGUIController.instance.skipButton.SetActive(false);
			GameGUIController.instance.birdEyeGUI.ShowPanel();
			GameGUIController.instance.birdEyeGUI.mainText.text = "PAR : " + par +"\nTIME PAR :" + levelTimePar;
			
			MainController.gameCamera.SetIntroCameraLayerMask();


			// Plays the intro camera spline up to the parameter nearest the current launch
			// position, so the flyover ends near the knight; BirdEyeEnd runs when it finishes.
			float bEnd = introCameraSplineMover.GetSplineParamForPosition(currentLaunchPosition);
			introCameraSplineMover.Animate(BirdEyeEnd, bEnd,-1);
			MainController.gameCamera.rendererClipper = false;

			MainController.gameCamera.target = cameraPathTransform;
			MainController.gameCamera.distance = 0.3f;
			MainController.gameCamera.height = 0;
		}
	}

	/// <summary>
	/// Hides the intro path at once but waits 2 s before BirdEyeEnd2 hands the camera and GUI back.
	/// </summary>
	private void BirdEyeEnd(){
		if(introPathRoot != null){
			introPathRoot.SetActive(false);
		}
		MainController.gameCamera.rendererClipper = true;
		Invoke("BirdEyeEnd2",2);
	}
	private void BirdEyeEnd2(){
		
		GameGUIController.instance.ToggleGameGUI(true);
		GameGUIController.instance.skipButton.SetActive(false);
		GameGUIController.instance.birdEyeGUI.HidePanel();
		
		inBirdEyeViewMode = false;
		
		
		MainController.gameCamera.ToggleYNeutralize(true);
		MainController.gameCamera.SetRegularCameraLayerMask();
		MainController.gameCamera.ToggleSimpleLookAtMode(false);
		MainController.gameCamera.target = actualKnight.cameraTargetTr;
		MainController.gameCamera.FastSetPositionToTarget();



	}
	
	/// <summary>
	/// Ends the flyover at once on a double tap; unlike BirdEyeEnd2 it also unlocks the camera
	/// orbit.
	/// </summary>
	public void StopBirdEyeView(){
		if(introPathRoot != null){
			introPathRoot.SetActive(false);
		}
		
		GameGUIController.instance.ToggleGameGUI(true);
		GameGUIController.instance.skipButton.SetActive(false);
		GameGUIController.instance.birdEyeGUI.HidePanel();
		
		MainController.gameCamera.ToggleOrbitLock(false);
		MainController.gameCamera.ToggleSimpleLookAtMode(false);
		
		MainController.gameCamera.target = actualKnight.cameraTargetTr;
		MainController.gameCamera.FastSetPositionToTarget();
		
		MainController.gameCamera.SetRegularCameraLayerMask();
		
		inBirdEyeViewMode = false;
		
	}

	public void ResetMissionSteps(){
		if(firstLevelStep!=null){
			SetMissionStep(firstLevelStep);
		}
	}

	/// <summary>
	/// The new step becomes both the level's target and the launch controller's target;
	/// PrepareNextLaunch aims at it in golf mode.
	/// </summary>
	public void SetMissionStep(Transform newstep){
		targetPosition = newstep;
		
		MainController.launchController.SetLaunchTarget(targetPosition);
	}

	public void ShowHintWindow( int n){
		// n must be a valid index into hintWindows.
		GameGUIController.instance.ShowHintWindow( hintWindows[n].title,  hintWindows[n].text);
	}

	/// <summary>
	/// Generic and Chain have no popup label in AddScore.
	/// </summary>
	public enum ScoreType{
		Cheese,
		Apple,
		Soup,
		Bread,
		TNT,
		Gold,
		Generic,
		Pointless,
		Drums,
		Life,//Life Item
		Brave,//Bravery
		Chain, //for stats/toasts
	}
}
