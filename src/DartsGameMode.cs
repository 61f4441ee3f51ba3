/*
 * Runs a darts round, or a knight-toss round when knightTossMode is set, for one or more players
 * in turn. StartGameMode builds the player list and calls StartGameModeForPlayer, which spawns
 * fresh darts or knights and schedules the first NewShot or NewKnightToss. In darts mode each
 * DartHit schedules the next shot until dartsPerPlayer shots are used. In toss mode the outcome
 * events KnightKilled, KnightInWater, KnightLanded/LandedEnd and ScenarioBounds either score a
 * point or cost a life, and then schedule the next toss. The invokingNewKnight flag makes sure
 * only one of them acts per toss. When a player's session ends, PrePlayerSessionEnd saves the best
 * score and PlayerSessionEnd opens the end panel, from which NextPlayer or RetryGameMode continue.
 */
using System;
using UnityEngine;

public class DartsGameMode : MonoBehaviour
    {
    public string[] dartPrefabs;
    public int dartsPerPlayer = 3;
    public FDart[] darts;
    public string[] tossModeKnightsPrefabs;
    public KnightController[] tossModeKnights;
    /// <summary>
    /// Counts shots or tosses loaded for the current player; incremented in NewShot and
    /// NewKnightToss and compared with dartsPerPlayer only in darts mode.
    /// </summary>
    public int usedDarts;
    public float currentScore;
    public float bestScore;
    public FSwipeLauncher dartLauncher;
    private int currentPlayerId;
    private DartPlayer currentPlayer;
    public DartPlayer[] currentPlayers;
    public Transform launchCameraPosition;
    public Transform targetCameraPosition;
    public string saveString;
    public FGameModePlaylistManager playlistManager;
    public int tossModeStartLifes = 3;
    /// <summary>
    /// Remaining lives in toss mode; OnAddLife clamps it to 0..6, and reaching 0 or less ends the
    /// player's session.
    /// </summary>
    public int tossModeLifes;
    /// <summary>
    /// A life-up pickup is spawned once more than this many target moves have passed since the last
    /// one.
    /// </summary>
    public int tossModeLifeEvery = 5;
    public int tossMode_targetStartCellId;
    public GridObjectPlacer gridController;
    /// <summary>
    /// Grid cell of the current toss target; ProccessTossModeSet keeps it different from
    /// tossMode_lifeUp_cellId.
    /// </summary>
    public int tossMode_target_cellId;
    public int tossMode_lifeUp_cellId;
    public GameObject tossMode_lifeUp_protoype;
    public GameObject tossMode_lifeUp_go;
    public Transform dofTarget;
    public GameObject tossModeTargetGroup;
    public SimplePool dartHoles;
    /// <summary>
    /// Candidate grid cells for the life-up pickup.
    /// </summary>
    public int[] lifeUpCells;
    public bool knightTossMode = false;
    private KnightController actualKnight;
    /// <summary>
    /// Number of target moves done this session; compared with lastLifeLevelSet to decide when to
    /// spawn a life-up.
    /// </summary>
    private int currentLevelSet = 0;
    private int lastLifeLevelSet = 0;
    public int fanChances = 0;
    public GameObject[] fans;
    private bool knightShotLoaded = false;
    /// <summary>
    /// Set when a knight lands in the water, so the next NewKnightToss moves the target first.
    /// </summary>
    private bool newLevelFlag = false;
    /// <summary>
    /// Guard set once a toss outcome has scheduled the next toss or the session end, so later
    /// events for the same knight do nothing.
    /// </summary>
    private bool invokingNewKnight = false;
    /// <summary>
    /// Makes KnightLanded schedule LandedEnd only once per toss.
    /// </summary>
    private bool knightLanded = false;
    private bool newScoreRecord = false;
    /// <summary>
    /// Time of the last OnAddLife; a "MISS" message is suppressed for 2 seconds after it.
    /// </summary>
    private float addLifeTm = 0f;
    /// <summary>
    /// True when a life was gained during the current toss, which spares the life LandedEnd would
    /// otherwise take.
    /// </summary>
    private bool addedLife = false;

    [Serializable]
    public class DartPlayer
        {
        public string name;
        public float score;

        public DartPlayer()
            {
            }

        public DartPlayer(string nm)
            {
            this.name = nm;
            }
        }

    private void Awake()
        {
        // Registers this instance globally; OnDestroy clears it again.
        MainController.actualDartsLevel = this;
        Time.timeScale = 1f;
        if (!this.knightTossMode)
            {
            // The dart-hole pool is created only in darts mode.
            this.dartHoles.CreatePool(0x14);
            }
        if (GameController.instance.fxPro)
            {
            GameController.instance.fxPro.DOFParams.AutoFocus = true;
            }
        }

    private void DestroyDarts()
        {
        if (this.darts != null)
            {
            for (int i = 0; i < this.darts.Length; i++)
                {
                Destroy(this.darts[i].gameObject);
                }
            }
        }

    private void SetupDarts()
        {
        // Previous darts are destroyed first, so repeated starts or retries do not pile up
        // instances.
        this.DestroyDarts();
        this.darts = new FDart[this.dartsPerPlayer];
        for (int i = 0; i < this.darts.Length; i++)
            {
            // Each dart uses a randomly chosen prefab name, loaded from the Resources "Darts/"
            // folder.
            this.darts[i] = ((GameObject) Instantiate(Resources.Load("Darts/" + this.dartPrefabs[UnityEngine.Random.Range(0, this.dartPrefabs.Length)]))).GetComponent<FDart>();
            if (this.darts[i] == null)
                {
                Debug.LogError("Dart not loaded !!!");
                }
            this.darts[i].gameMode = this;
            }
        }

    private void DestroyTossModeKnights()
        {
        if (this.tossModeKnights != null)
            {
            for (int i = 0; i < this.tossModeKnights.Length; i++)
                {
                Destroy(this.tossModeKnights[i].gameObject);
                }
            }
        }

    private void SetupTossModeKnights()
        {
        this.DestroyTossModeKnights();
        // The knight pool has dartsPerPlayer entries, so that many knights can be active at once
        // before PickTossModeKnight finds none free.
        this.tossModeKnights = new KnightController[this.dartsPerPlayer];
        for (int i = 0; i < this.tossModeKnights.Length; i++)
            {
            this.tossModeKnights[i] = ((GameObject) Instantiate(Resources.Load("Knights/" + this.tossModeKnightsPrefabs[UnityEngine.Random.Range(0, this.tossModeKnightsPrefabs.Length)]))).GetComponent<KnightController>();
            if (this.tossModeKnights[i] == null)
                {
                Debug.LogError("Knight not loaded !!!");
                }
            }
        }

    private void ResetTossModeKnights()
        {
        for (int i = 0; i < this.tossModeKnights.Length; i++)
            {
            // An inactive knight counts as available to PickTossModeKnight.
            this.tossModeKnights[i].gameObject.SetActive(false);
            }
        }

    private void ResetDarts()
        {
        for (int i = 0; i < this.darts.Length; i++)
            {
            // Clearing inUse makes every dart pickable again by PickDart.
            this.darts[i].inUse = false;
            this.darts[i].gameObject.SetActive(false);
            }
        }

    public void StartGameMode(int wPlayers = 1)
        {
        this.MoveCameraTo(this.launchCameraPosition);
        // Removing before adding keeps exactly one subscription when StartGameMode runs again on
        // retry.
        GameController.instance.onAddLife -= new Action(this.OnAddLife);
        GameController.instance.onAddLife += new Action(this.OnAddLife);
        GameGUIController.instance.ToggleGameGUI(true);
        GameGUIController.instance.mainGameGUIPanel.launchGUIRoot.gameObject.SetActive(false);
        GameGUIController.instance.mainGameGUIPanel.dartLaunchGUI.gameObject.SetActive(true);
        if (this.knightTossMode)
            {
            // Removed before added as well, so a retry keeps one subscription each.
            MainController.onPlayerKilled -= new Action<KnightController>(this.KnightKilled);
            MainController.onPlayerKilled += new Action<KnightController>(this.KnightKilled);
            MainController.onKnightInWater -= new Action<KnightController>(this.KnightInWater);
            MainController.onKnightInWater += new Action<KnightController>(this.KnightInWater);
            this.tossModeLifes = this.tossModeStartLifes;
            GameGUIController.instance.mainGameGUIPanel.knightLifesRoot.gameObject.SetActive(true);
            }
        else
            {
            GameGUIController.instance.mainGameGUIPanel.knightLifesRoot.gameObject.SetActive(false);
            }
        this.dartHoles.DisableAllInstances();
        this.currentPlayers = new DartPlayer[wPlayers];
        for (int i = 0; i < this.currentPlayers.Length; i++)
            {
            // Players are named from one, for example "Player 1" and "Player 2" for two players.
            this.currentPlayers[i] = new DartPlayer("Player " + (i + 1));
            }
        // Only a single local player is renamed to the social platform's player name, and only
        // when logged in.
        if (GameController.socialPlatformLoggedIn && (wPlayers == 1))
            {
            this.currentPlayers[0].name = GooglePlayManager.Instance.player.name;
            }
        this.currentPlayerId = 0;
        this.StartGameModeForPlayer(this.currentPlayers[0]);
        // The best score is read after StartGameModeForPlayer, so the first player is compared
        // against it only at session end; each new record raises it for the players after.
        this.bestScore = PlayerPrefs.GetInt(this.saveString + "_BstSc");
        if (this.playlistManager != null)
            {
            this.playlistManager.Play();
            }
        }

    public void MoveCameraTo(Transform tgtTr)
        {
        MainController.gameCamera.transform.position = tgtTr.position;
        MainController.gameCamera.transform.rotation = tgtTr.rotation;
        }

    public void StartGameModeForPlayer(DartPlayer pl)
        {
        if (this.tossMode_lifeUp_go != null)
            {
            Destroy(this.tossMode_lifeUp_go);
            }
        // Knights, life-up pickup and level state are rebuilt here for every player, not only once
        // per session.
        MainController.GameLevelReset();
        if (this.knightTossMode)
            {
            this.SetupTossModeKnights();
            this.ResetTossModeKnights();
            this.tossModeLifes = this.tossModeStartLifes;
            if (this.tossMode_lifeUp_go != null)
                {
                Destroy(this.tossMode_lifeUp_go);
                }
            // The first toss is delayed 0.3 seconds; the score and counter resets below run
            // synchronously, so they are done before it fires.
            base.Invoke("NewKnightToss", 0.3f);
            // Each player starts with the target at tossMode_targetStartCellId; later moves come
            // from ProccessTossModeSet.
            this.tossModeTargetGroup.transform.position = this.gridController.GetPositionOfCell(this.tossMode_targetStartCellId);
            if (GameGUIController.instance != null)
                {
                GameGUIController.instance.SetLives(this.tossModeLifes);
                }
            }
        else
            {
            this.SetupDarts();
            this.ResetDarts();
            base.Invoke("NewShot", 0.3f);
            }
        GameGUIController.instance.bubbleGUI.HidePanel();
        this.MoveCameraTo(this.launchCameraPosition);
        this.currentPlayer = pl;
        this.currentScore = 0f;
        this.currentLevelSet = 0;
        this.lastLifeLevelSet = 0;
        this.usedDarts = 0;
        GameGUIController.instance.DisplayScore_ViewPortPos(pl.name, Color.green, new Vector2(0.5f, 0.5f), null, 0f);
        GameGUIController.instance.SetScoreBarValue(this.currentScore);
        }

    private void NewShot()
        {
        // PickDart has already marked the dart inUse, so the next call picks another one.
        var wSel = this.PickDart();
        wSel.gameObject.SetActive(true);
        wSel.ResetDart();
        this.dartLauncher.LoadShot(wSel.thisRigidbody);
        // Counting on load means the third NewShot makes usedDarts 3; with dartsPerPlayer 3, the
        // DartHit for that dart ends the session.
        this.usedDarts++;
        MainController.gameCamera.gameObject.SendMessage("DOFTargetUpdateTR", this.dofTarget, SendMessageOptions.DontRequireReceiver);
        }

    [ContextMenu("NewKnightToss")]
    private void NewKnightToss()
        {
        if (this.actualKnight != null)
            {
            // The previous knight is unsubscribed so its later state changes no longer reach
            // KnightStateChange.
            this.actualKnight.onChangeState -= KnightStateChange;
            }
        if (this.newLevelFlag)
            {
            this.newLevelFlag = false;
            // The target moves only after a successful water landing, and before a knight is
            // picked, because ProccessTossModeSet deactivates all knights.
            this.ProccessTossModeSet();
            }
        this.actualKnight = this.PickTossModeKnight();
        if (this.actualKnight == null)
            {
            // When every pooled knight is still active, all are reset and deactivated and the pick
            // is retried once.
            this.ResetKnights();
            this.actualKnight = this.PickTossModeKnight();
            if (this.actualKnight == null)
                {
                Debug.LogError(" NULL KNIGHT !!");
                return;
                }
            }
        // Per-toss flags are cleared here, which re-arms the outcome handlers for the new knight.
        this.addedLife = false;
        this.knightLanded = false;
        this.invokingNewKnight = false;
        this.knightShotLoaded = true;
        this.MoveCameraTo(this.launchCameraPosition);
        MainController.gameCamera.RestoreOrit();
        MainController.gameCamera.ToggleOrbitLock(true);
        MainController.gameCamera.ToggleSimpleLookAtMode(false);
        this.actualKnight.onChangeState += KnightStateChange;
        this.actualKnight.disableFloorTriggerDeath = true;
        this.actualKnight.forceHandleCamera = true;
        this.dartLauncher.LoadKnight(this.actualKnight);
        MainController.gameCamera.gameObject.SendMessage("DOFTargetUpdateTR", this.dofTarget, SendMessageOptions.DontRequireReceiver);
        this.usedDarts++;
        }

    /// <summary>
    /// Adds the hit score and schedules either the next shot or the session end, 3 seconds later in
    /// both cases.
    /// </summary>
    public void DartHit(float sc, Vector3 hitPosition)
        {
        this.currentScore += sc;
        HandleHitSound();
        string str = "+" + Mathf.RoundToInt(sc) + " pts";
        // Positive scores are shown in green; zero or negative ones in red.
        if (sc > 0f)
            {
            GameGUIController.instance.DisplayScore(str, Color.green, hitPosition, new Action<float>(this.ScoreDisplayed), sc);
            }
        else
            {
            GameGUIController.instance.DisplayScore(str, Color.red, hitPosition, new Action<float>(this.ScoreDisplayed), sc);
            }
        if (this.usedDarts >= this.dartsPerPlayer)
            {
            base.Invoke("PrePlayerSessionEnd", 3f);
            }
        else
            {
            base.Invoke("NewShot", 3f);
            }
        }

    /// <summary>
    /// Adds score without scheduling another shot, unlike DartHit.
    /// </summary>
    public void DartAddScore(int sc, Vector3 hitPosition)
        {
        this.currentScore += sc;
        string str = "+" + Mathf.RoundToInt(sc) + " pts";
        GameGUIController.instance.DisplayScore(str, Color.green, hitPosition, new Action<float>(this.ScoreDisplayed), sc);
        }

    private void KnightStateChange(KnightController.KnightState state)
        {
        // A knockdown counts as landing outside the water; LandedEnd runs 2 seconds later unless
        // KnightInWater cancels it.
        if (state == KnightController.KnightState.KnockedDown)
            {
            this.KnightLanded();
            if (this.actualKnight != null)
                {
                this.actualKnight.onChangeState -= KnightStateChange;
                }
            }
        }

    private void KnightKilled(KnightController knight)
        {
        // Events for knights other than the one just tossed are ignored.
        if (knight != this.actualKnight)
            {
            return;
            }
        if (!this.knightTossMode)
            {
            return;
            }
        // Only the first outcome of a toss costs a life and schedules the next step; later events
        // only unsubscribe.
        if (!this.invokingNewKnight)
            {
            this.tossModeLifes--;
            if (GameGUIController.instance != null)
                {
                GameGUIController.instance.UpdateLifes(this.tossModeLifes);
                }
            // "MISS" is skipped within 2 seconds of gaining a life, so the "+1 KNIGHT !" message
            // is not overwritten.
            if (Time.time > (this.addLifeTm + 2f))
                {
                GameGUIController.instance.DisplayScore_ViewPortPos("MISS", Color.red, new Vector2(0.5f, 0.5f), null, 0f);
                }
            this.invokingNewKnight = true;
            if (this.tossModeLifes <= 0)
                {
                base.Invoke("PrePlayerSessionEnd", 4f);
                }
            else
                {
                base.Invoke("NewKnightToss", 3f);
                }
            }
        if (this.actualKnight != null)
            {
            this.actualKnight.onChangeState -= KnightStateChange;
            }
        }

    /// <summary>
    /// A knight reaching the water is the scoring outcome: one point, a pending LandedEnd
    /// cancelled, and the target moved before the next toss.
    /// </summary>
    private void KnightInWater(KnightController knight)
        {
        if (knight != this.actualKnight)
            {
            return;
            }
        if (!this.invokingNewKnight)
            {
            this.currentScore++;
            this.invokingNewKnight = true;
            // Cancelling LandedEnd stops a knockdown seen just before reaching the water from
            // costing a life.
            CancelInvoke("LandedEnd");
            GameGUIController.instance.SetScoreBarValue(this.currentScore);
            GameGUIController.instance.DisplayScore_ViewPortPos("GOOD LAUNCH", Color.green, new Vector2(0.5f, 0.5f), null, 0f);
            this.newLevelFlag = true;
            base.Invoke("NewKnightToss", 3f);
            }
        else
            {
            Debug.LogError("KnightInWwater but something already invoke new toss");
            }
        this.MoveCameraTo(this.targetCameraPosition);
        if (this.actualKnight != null)
            {
            this.actualKnight.onChangeState -= KnightStateChange;
            }
        // The knight becomes a child of the target group.
        this.actualKnight.transform.parent = this.tossModeTargetGroup.transform;
        }

    public void KnightLanded()
        {
        MainController.gameCamera.target = null;
        MainController.gameCamera.RestoreOrit();
        // Repeated knockdowns of one knight schedule LandedEnd only once.
        if (!this.knightLanded)
            {
            this.knightLanded = true;
            base.Invoke("LandedEnd", 2f);
            }
        }

    public void ScenarioBounds()
        {
        if (this.actualKnight != null)
            {
            this.actualKnight.Disappear(base.transform);
            this.actualKnight.onChangeState -= KnightStateChange;
            }
        // Leaving the scenario bounds is treated as an immediate landing, with no 2-second wait.
        this.LandedEnd();
        }

    private void LandedEnd()
        {
        if (!this.invokingNewKnight)
            {
            this.invokingNewKnight = true;
            // A life is lost only if no life was gained during this toss; with 2 lives and a
            // life-up picked, the count goes to 3 and stays 3.
            if (!this.addedLife)
                {
                this.tossModeLifes--;
                }
            if (Time.time > (this.addLifeTm + 2f))
                {
                GameGUIController.instance.DisplayScore_ViewPortPos("MISS", Color.red, new Vector2(0.5f, 0.5f), null, 0f);
                }
            if (GameGUIController.instance != null)
                {
                GameGUIController.instance.UpdateLifes(this.tossModeLifes);
                }
            // The session ends only when lives reach zero or below; otherwise the next knight
            // follows in 3 seconds.
            if (this.tossModeLifes <= 0)
                {
                base.Invoke("PrePlayerSessionEnd", 4f);
                }
            else
                {
                base.Invoke("NewKnightToss", 3f);
                }
            }
        }

    /// <summary>
    /// Callback run by the GUI once a score popup is done; the score bar grows only then.
    /// </summary>
    private void ScoreDisplayed(float score)
        {
        GameGUIController.instance.AddScoreBarValue(score);
        GuiSoundController.PlayClip("Score2");
        }

    private void PrePlayerSessionEnd()
        {
        this.MoveCameraTo(this.targetCameraPosition);
        this.currentPlayer.score = this.currentScore;
        this.newScoreRecord = false;
        // A record is a strictly higher score; it is stored rounded, so 12.6 is saved as 13.
        if (this.currentPlayer.score > this.bestScore)
            {
            this.newScoreRecord = true;
            this.bestScore = this.currentPlayer.score;
            PlayerPrefs.SetInt(this.saveString + "_BstSc", Mathf.RoundToInt(this.currentPlayer.score));
            }
        if (this.knightTossMode)
            {
            // With several players only a record is announced in toss mode; a single player sees
            // either "THE END!" or "NEW RECORD!".
            if (this.currentPlayers.Length > 1)
                {
                if (this.newScoreRecord)
                    {
                    GameGUIController.instance.ShowMainDisplay("NEW RECORD!", Color.green, 2f);
                    }
                }
            else if (!this.newScoreRecord)
                {
                GameGUIController.instance.ShowMainDisplay("THE END!", Color.green, 2f);
                }
            else
                {
                GameGUIController.instance.ShowMainDisplay("NEW RECORD!", Color.green, 2f);
                }
            }
        else if (!this.newScoreRecord)
            {
            GameGUIController.instance.ShowMainDisplay("THE END!!", Color.green, 2f);
            }
        base.Invoke("PlayerSessionEnd", 4f);
        }

    private void PlayerSessionEnd()
        {
        this.currentPlayer.score = this.currentScore;
        int nextPlayerId = this.currentPlayerId + 1;
        this.newScoreRecord = false;
        // Scores are submitted only for a single-player game on a level with a scoreboard id while
        // logged in; the cast to long drops any fraction.
        if ((this.currentPlayers.Length == 1) && (!string.IsNullOrEmpty(GameController.instance.currentLevelInfo.scoreboardId) && GameController.socialPlatformLoggedIn))
            {
            GooglePlayManager.Instance.SubmitScoreById(GameController.instance.currentLevelInfo.scoreboardId, (long)this.currentPlayer.score);
            }
        base.StartCoroutine(GameController.instance.AdLevelReset());
        // The second ShowPanel argument is true only after the last player's session.
        if (nextPlayerId < this.currentPlayers.Length)
            {
            GameGUIController.instance.dartsGameEndPanel.ShowPanel(this, false);
            }
        else
            {
            GameGUIController.instance.dartsGameEndPanel.ShowPanel(this, true);
            }
        }

    public void NextPlayer()
        {
        // Moves to the next player and restarts the round for them.
        this.currentPlayerId++;
        this.StartGameModeForPlayer(this.currentPlayers[this.currentPlayerId]);
        }

    public void RetryGameMode()
        {
        // Retry restarts the whole session with the same number of players, so all scores start
        // again from zero.
        this.StartGameMode(this.currentPlayers.Length);
        }

    public FDart PickDart()
        {
        // Scanning from a random index and then from 0 gives a random free dart; for example with
        // 3 darts, start 2 and dart 2 in use, the second loop returns dart 0 or 1.
        int startIndex = UnityEngine.Random.Range(0, this.darts.Length);
        for (int i = startIndex; i < this.darts.Length; i++)
            {
            if (!this.darts[i].inUse)
                {
                this.darts[i].inUse = true;
                return this.darts[i];
                }
            }
        for (int j = 0; j < this.darts.Length; j++)
            {
            if (!this.darts[j].inUse)
                {
                this.darts[j].inUse = true;
                return this.darts[j];
                }
            }
        // Returns null when every dart is in use.
        return null;
        }

    public void ResetKnights()
        {
        for (int i = 0; i < this.tossModeKnights.Length; i++)
            {
            // Each knight is reset to this object's transform and deactivated, which makes it
            // pickable again.
            this.tossModeKnights[i].ResetKnight(base.transform, false);
            this.tossModeKnights[i].gameObject.SetActive(false);
            }
        }

    public KnightController PickTossModeKnight()
        {
        // Same random-start scan as PickDart, with "inactive" meaning free; it does not activate
        // the knight it returns.
        int startIndex = UnityEngine.Random.Range(0, this.tossModeKnights.Length);
        for (int i = startIndex; i < this.tossModeKnights.Length; i++)
            {
            if (!this.tossModeKnights[i].gameObject.activeSelf)
                {
                return this.tossModeKnights[i];
                }
            }
        for (int j = 0; j < this.tossModeKnights.Length; j++)
            {
            if (!this.tossModeKnights[j].gameObject.activeSelf)
                {
                return this.tossModeKnights[j];
                }
            }
        return null;
        }

    public void OnAddLife()
        {
        if (Debug.isDebugBuild)
            {
            Debug.Log("DartsGameMode OnAddLife" + this.tossModeLifes);
            }
        // Lives are only counted in toss mode; in darts mode the event is ignored.
        if (this.knightTossMode)
            {
            this.tossModeLifes++;
            this.addedLife = true;
            this.addLifeTm = Time.time;
            // The result stays within 0..6, so a seventh life is dropped.
            this.tossModeLifes = Mathf.Clamp(this.tossModeLifes, 0, 6);
            GameGUIController.instance.DisplayScore_ViewPortPos("+1 KNIGHT !", Color.green, new Vector2(0.5f, 0.5f), null, 0f);
            if (GameGUIController.instance != null)
                {
                GameGUIController.instance.UpdateLifes(this.tossModeLifes);
                }
            }
        }

    private void ProccessTossModeSet()
        {
        // Random.Range with integers excludes the maximum, so the cell is one of 0..count-1,
        // redrawn until it differs from the life-up cell.
        this.tossMode_target_cellId = UnityEngine.Random.Range(0, this.gridController.GetCellCount());
        while (this.tossMode_lifeUp_cellId == this.tossMode_target_cellId)
            {
            this.tossMode_target_cellId = UnityEngine.Random.Range(0, this.gridController.GetCellCount());
            }
        this.tossModeTargetGroup.transform.position = this.gridController.GetPositionOfCell(this.tossMode_target_cellId);
        // Every component under the target group that has a GeneralReset method gets it called
        // after the move.
        this.tossModeTargetGroup.gameObject.BroadcastMessage("GeneralReset", SendMessageOptions.DontRequireReceiver);
        // The test is strictly greater: with tossModeLifeEvery 5 and lastLifeLevelSet 0, a pickup
        // first appears when currentLevelSet is 6.
        if ((this.currentLevelSet - this.lastLifeLevelSet) > this.tossModeLifeEvery)
            {
            this.tossMode_lifeUp_cellId = this.lifeUpCells[UnityEngine.Random.Range(0, this.lifeUpCells.Length)];
            if (this.tossMode_lifeUp_cellId == this.tossMode_target_cellId)
                {
                while (this.tossMode_lifeUp_cellId == this.tossMode_target_cellId)
                    {
                    this.tossMode_lifeUp_cellId = this.lifeUpCells[UnityEngine.Random.Range(0, this.lifeUpCells.Length)];
                    }
                }
            if (this.tossMode_lifeUp_go != null)
                {
                Destroy(this.tossMode_lifeUp_go);
                }
            // Only one pickup exists at a time; the previous instance is destroyed before a new
            // one is created from the prototype.
            this.tossMode_lifeUp_go = (GameObject) Instantiate(this.tossMode_lifeUp_protoype);
            this.tossMode_lifeUp_go.SetActive(true);
            this.tossMode_lifeUp_go.transform.parent = base.transform;
            this.tossMode_lifeUp_go.transform.position = this.gridController.GetPositionOfCell(this.tossMode_lifeUp_cellId);
            this.lastLifeLevelSet = this.currentLevelSet;
            }
        // fanRoll is 0..9, so fanChances 0 gives a 1 in 10 chance of a fan and fanChances 9 or
        // more turns one on every time.
        int fanRoll = UnityEngine.Random.Range(0, 10);
        if ((this.fans != null) && (this.fans.Length > 0))
            {
            for (int i = 0; i < this.fans.Length; i++)
                {
                // All fans are switched off first, so at most one is active after each move.
                this.fans[i].SetActive(false);
                }
            if (fanRoll <= this.fanChances)
                {
                this.fans[UnityEngine.Random.Range(0, this.fans.Length)].SetActive(true);
                }
            }
        this.currentLevelSet++;
        // Knights left active from earlier tosses are cleared at each target move.
        this.ResetKnights();
        }

    private void HandleHitSound()
        {
        }

    private void OnDestroy()
        {
        MainController.actualDartsLevel = null;
        // Unsubscribing here keeps static events from calling into a destroyed instance.
        MainController.onPlayerKilled -= new Action<KnightController>(this.KnightKilled);
        MainController.onKnightInWater -= new Action<KnightController>(this.KnightInWater);
        if (GameController.instance)
            {
            GameController.instance.onAddLife -= new Action(this.OnAddLife);
            }
        if (this.actualKnight != null)
            {
            this.actualKnight.onChangeState -= KnightStateChange;
            }
        this.DestroyTossModeKnights();
        this.dartHoles.ClearInstances();
        GameGUIController.instance.mainGameGUIPanel.dartLaunchGUI.gameObject.SetActive(false);
        }
    }
