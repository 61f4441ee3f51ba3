/*
 * Runs a one-time tutorial as a state machine on tutorial_step, advanced in Update by UI button
 * callbacks, by the launch controller's spoon height and selected spoon, and by the knight's
 * flight and launch-pad state. Each step shows a hint window and starts coroutines or string-named
 * Invoke calls that animate arrows, buttons, a phone and a power bar. Those coroutines share the
 * animate and max flags, so clearing animate ends every running loop on its next frame. Completion
 * is stored in PlayerPrefs under tutorialStatus as 1 and read in Awake. StartTutorial begins the
 * sequence, and nothing runs once the status is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour 
{
    private int tutorialStatus = 0;// 1 = done
    public Image power_bar;
    public Image red_arrow;
    public Image red_arrow2;
    public Image red_arrow3;
    public Image check_mark;
    public GameObject bottom_corner;
    public GameObject bottom_left;
    public GameObject viewButton;
    public GameObject spoonButton;
    public Button launchButton;
    public Sprite l_buttonUp;
    public Sprite l_buttonDown;
    public Image mvButton_Left;
    public Image mvButton_Right;
    public Sprite mv_buttonUp_Left;
    public Sprite mv_buttonUp_Right;
    public Sprite mv_buttonDown_Right;
    public Sprite mv_buttonDown_Left;
    public Image iphone;
    public Image iphoneArrow1;
    public Image iphoneArrow2;
    public GameObject crateArrow;
    public Image red_arrow4;
    public Image clock_counter1;
    public Image clock_counter2;

    /// <summary>
    /// X positions of red_arrow, red_arrow3 and red_arrow4, captured in StartTutorial; each bounce
    /// moves its arrow between this start and start + 0.8.
    /// </summary>
    float start_pos_x;
    float start_pos_x_3;
    float start_pos_x_4;
    int tutorial_step;
    bool registered = false;
    float cached_SpoonY;

    public bool debug = false;

    
    /// <summary>
    /// Indexed 0 to 6 by the steps below, so at least seven entries are needed.
    /// </summary>
    public HintWindowConstructor[] hintWindows;

	bool events_registered = false;
    //bools
    bool leftButtonDone, rightButtonDone, aimButtonEvent, launchButtonEvent, launchButtonUpEvent;

    //animation
    float cached_clock1;
    float cached_clock2;
    float force = 0f;
    /// <summary>
    /// animate is read by every looping coroutine; max is one direction flag shared by the three
    /// arrow bounces and the phone swing.
    /// </summary>
    bool animate = false, max = false, cached = false;
    float act_time = 0;
    bool accelerometer = false;

    public bool deletePrefs;

    void Awake () {
        SetPrefs();
        RegisterEvents ();
    }


    void Start () {
    }

    
    /// <summary>
    /// The flag keeps a second call from subscribing levelCompleted twice; OnDestroy removes the
    /// subscription.
    /// </summary>
    private void RegisterEvents () {
        if (!events_registered) {
            GameController.OnLevelCompleted += levelCompleted;
        }
        events_registered = true;
    }
    private void DeRegisterEvents () {
        if (events_registered) {
			GameController.OnLevelCompleted -= levelCompleted;
        }
        events_registered = false;
    }

    public void LeftButtonEvent ()
    {
        if (tutorial_step == 1)
        leftButtonDone = true;
    }

    public void RightButtonEvent ()
    {
        if (tutorial_step == 1)
        rightButtonDone = true;
    }

    public void AimButtonEvent()
    {
        aimButtonEvent = true;
    }

    /// <summary>
    /// Clearing animate stops the power bar and arrow loops on their next frame, and the bar is
    /// emptied at once.
    /// </summary>
    public void LaunchButtonEvent ()
    {
        launchButtonEvent = true;
        animate = false;
        red_arrow.gameObject.SetActive(false);
        power_bar.fillAmount = 0;
    }

    public void LaunchButtonUpEvent()
    {
        launchButtonUpEvent = true;
    }

    /// <summary>
    /// A stored status is loaded; a missing key is created as 0, so the tutorial counts as not
    /// done.
    /// </summary>
    void SetPrefs() {
        if(PlayerPrefs.HasKey("tutorialStatus"))
        {
            tutorialStatus = PlayerPrefs.GetInt("tutorialStatus");
        }
        else
        {
            PlayerPrefs.SetInt("tutorialStatus", 0);
            PlayerPrefs.Save();
        }
    }

    void ClearPrefs()
    {
        PlayerPrefs.DeleteKey("tutorialStatus");
    }
	 

    /// <summary>
    /// Fills the first clock image at 0.5 per unscaled second while the second shows the remainder,
    /// restarting from empty every two seconds until animate is cleared.
    /// </summary>
    IEnumerator AnimateTimeIndicator () {
        while (animate) {
            if (clock_counter1.fillAmount < 1)
            {
                clock_counter1.fillAmount = Mathf.MoveTowards(clock_counter1.fillAmount, 1, 0.5f*Time.unscaledDeltaTime);
                clock_counter2.fillAmount = 1 - clock_counter1.fillAmount;
            } 
            else
            {
                clock_counter1.fillAmount = 0;
            }

            yield return null;
        }
    }


    /// <summary>
    /// Unscaled time keeps the bar moving even at timeScale 0; force climbs at 0.5 per second and
    /// wraps to 0 past 0.79, about 1.6 s per sweep.
    /// </summary>
    IEnumerator AnimatePowerBar () {
        while (animate) {
            force = Mathf.MoveTowards(force, 0.8f, 0.5f*Time.unscaledDeltaTime);
            power_bar.fillAmount = force;
            if (force > 0.79f) {
                force = 0;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Fills in about 0.83 s of scaled time, holds one second, then hides and empties so the next
    /// call starts from zero.
    /// </summary>
    IEnumerator AnimateCheckMark () {
        check_mark.gameObject.SetActive(true);
        GuiSoundController.PlayClip("Score");
        while (check_mark.fillAmount < 1) {
            check_mark.fillAmount += 1.2f*Time.deltaTime;
            yield return null;
        }
        
        yield return new WaitForSeconds(1);

        check_mark.gameObject.SetActive(false);
        check_mark.fillAmount = 0;
    }

    /// <summary>
    /// Moves 0.02 units per frame, so its speed depends on frame rate; at 0.8 past the start the
    /// launch button sprite shows pressed, and back at the start it shows released.
    /// </summary>
    IEnumerator AnimateArrow () {
        red_arrow.gameObject.SetActive(true);
        while (animate) {
            if (!max) {
                red_arrow.rectTransform.position = new Vector3(red_arrow.rectTransform.position.x+0.02f, red_arrow.rectTransform.position.y, red_arrow.rectTransform.position.z);

                if (red_arrow.rectTransform.position.x > start_pos_x+0.8f) {
                    ButtonDown();
                    max = true;
                }
            }
            if (max) {
                {
                    red_arrow.rectTransform.position = new Vector3(red_arrow.rectTransform.position.x-0.02f, red_arrow.rectTransform.position.y, red_arrow.rectTransform.position.z);

                    if (red_arrow.rectTransform.position.x < start_pos_x) {
                        ButtonUp();
                        max = false;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Same bounce as AnimateArrow for red_arrow3, without touching the launch button.
    /// </summary>
    IEnumerator AnimateArrow3 () {
        red_arrow3.gameObject.SetActive(true);
        while (animate) {
            if (!max) {
                red_arrow3.rectTransform.position = new Vector3(red_arrow3.rectTransform.position.x+0.02f, red_arrow3.rectTransform.position.y, red_arrow3.rectTransform.position.z);

                if (red_arrow3.rectTransform.position.x > start_pos_x_3+0.8f) {
                    max = true;
                }
            }
            if (max) {
                red_arrow3.rectTransform.position = new Vector3(red_arrow3.rectTransform.position.x-0.02f, red_arrow3.rectTransform.position.y, red_arrow3.rectTransform.position.z);

                if (red_arrow3.rectTransform.position.x < start_pos_x_3) {
                    max = false;
                }
            }
            yield return null;
        }
    }

    IEnumerator AnimateArrow4 () {
        red_arrow4.gameObject.SetActive(true);
        while (animate) {
            if (!max) {
                red_arrow4.rectTransform.position = new Vector3(red_arrow4.rectTransform.position.x+0.02f, red_arrow4.rectTransform.position.y, red_arrow4.rectTransform.position.z);

                if (red_arrow4.rectTransform.position.x > start_pos_x_4+0.8f) {
                    max = true;
                }
            }
            if (max) {
                red_arrow4.rectTransform.position = new Vector3(red_arrow4.rectTransform.position.x-0.02f, red_arrow4.rectTransform.position.y, red_arrow4.rectTransform.position.z);

                if (red_arrow4.rectTransform.position.x < start_pos_x_4) {
                    max = false;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Swings the phone image between +40 and -40 degrees about Y at 25 degrees per unscaled
    /// second, about 3.2 s per 80-degree pass, showing the arrow that matches the direction.
    /// </summary>
    IEnumerator AnimatePhone () {
        iphone.gameObject.SetActive(true);

        // Reset because another bounce may have left the shared flag set.
        max = false;
        Quaternion target = Quaternion.Euler(0,40,0);
        Quaternion target2 = Quaternion.Euler(0,-40,0);

        while (animate) {
            if (!max) {
                iphone.rectTransform.rotation = Quaternion.RotateTowards(iphone.rectTransform.rotation, target, 25*Time.unscaledDeltaTime);
                iphoneArrow1.gameObject.SetActive(true);
                iphoneArrow2.gameObject.SetActive(false);

                if (iphone.rectTransform.rotation == target) {
                    max = true;
                }
            }
            if (max) {
                iphone.rectTransform.rotation = Quaternion.RotateTowards(iphone.rectTransform.rotation, target2, 25*Time.unscaledDeltaTime);
                iphoneArrow1.gameObject.SetActive(false);
                iphoneArrow2.gameObject.SetActive(true);
                
                if (iphone.rectTransform.rotation == target2) {
                    max = false;
                }
            }
            yield return null;
        }
    }

    void ButtonDown () {
        launchButton.image.sprite = l_buttonDown;
    }

    void ButtonUp () {
        launchButton.image.sprite = l_buttonUp;
    }
    


    /// <summary>
    /// Shows hint 2 and, 0.2 s later, the power bar and arrow demo for launching.
    /// </summary>
    void LaunchPart() {
        GameGUIController.instance.ShowHintWindow (hintWindows[2].title, hintWindows[2].text);
        Invoke ("LaunchPart2", 0.2f);
    }

    void LaunchPart2() {
        bottom_corner.gameObject.SetActive(true);
        red_arrow.gameObject.SetActive(true);
        animate = true;
        StartCoroutine ("AnimatePowerBar");
        StartCoroutine ("AnimateArrow");
    }
    
    void AnimateMovementButtons () {
       
        bottom_corner.gameObject.SetActive(true);
        bottom_left.gameObject.SetActive(true);
        mvmButtons1();
    }

    void AimMode() {
        GameGUIController.instance.ShowHintWindow (hintWindows[1].title, hintWindows[1].text);
        Invoke ("aimModeAnim", 0.2f);
    }

    void SpoonButton() {
        spoonButton.gameObject.SetActive(true);
        animate = true;
        StartCoroutine ("AnimateArrow4");
    }

    void TheBasics() {
        GameGUIController.instance.ShowHintWindow (hintWindows[5].title, hintWindows[5].text);
    }

    /// <summary>
    /// Update can invoke this on every frame of step 3 while the launch-up flag stays set, so the
    /// flag lets hint 3 appear only once.
    /// </summary>
    void Accelerometer() {
        if (accelerometer) {
            return;
        }
        
        accelerometer = true;
        GameGUIController.instance.ShowHintWindow (hintWindows[3].title, hintWindows[3].text);
    }

    void myTime(){
        animate = true;
        StartCoroutine (AnimateTimeIndicator());
        red_arrow.gameObject.SetActive(true);
        GameGUIController.instance.ShowHintWindow (hintWindows[6].title, hintWindows[6].text);
    }

    /// <summary>
    /// Scheduled 0.1 s after myTime, so the clock indicator shows only briefly before the TheBasics
    /// hint at 2.3 s.
    /// </summary>
    void HideTime() {
        animate = false;
        StopCoroutine (AnimateTimeIndicator());
        red_arrow.gameObject.SetActive(false);
    }

    void aimModeAnim() {
        viewButton.gameObject.SetActive(true);
        StartCoroutine ("AnimateArrow3");
    }

    //PART2
    void StopMovementButtons()
    {
        CancelInvoke ("mvmButtons1");
        CancelInvoke ("mvmButtons2");
        mvButton_Left.sprite = mv_buttonUp_Left;
        mvButton_Right.sprite = mv_buttonUp_Right;
        red_arrow2.gameObject.SetActive(false);
    }

    /// <summary>
    /// mvmButtons1 and mvmButtons2 schedule each other every 0.5 s, alternating the left and right
    /// pressed sprites until StopMovementButtons cancels both.
    /// </summary>
    void mvmButtons1 () {
       red_arrow2.gameObject.SetActive(true);
        mvButton_Left.sprite = mv_buttonDown_Left;
        mvButton_Right.sprite = mv_buttonUp_Right;
        Invoke ("mvmButtons2", 0.5f);
    }

    void mvmButtons2 () {
        red_arrow2.gameObject.SetActive(false);
        mvButton_Left.sprite = mv_buttonUp_Left;
        mvButton_Right.sprite = mv_buttonDown_Right;
        Invoke ("mvmButtons1", 0.5f);
    }

    /// <summary>
    /// The guard lets this step be entered only once; setting step 1 makes Update start watching
    /// the spoon height.
    /// </summary>
    void MovementPart() {
        if (tutorial_step > 0) {
            return;
        }
        
        tutorial_step = 1;
        GameGUIController.instance.ShowHintWindow (hintWindows[0].title, hintWindows[0].text);
        Invoke ("AnimateMovementButtons", 0.2f);
    }


    public void StartTutorial() {
        // A tutorial already under way (a retried level) goes on as it is, its buttons shown.
        if (tutorialStatus == 1 || tutorial_step > 0) {
            return;
        }

        bottom_corner.gameObject.SetActive(false);
        bottom_left.gameObject.SetActive(false);
        viewButton.gameObject.SetActive(false);
        spoonButton.gameObject.SetActive(false);

        // Start positions are captured before any bounce moves the arrows, so their limits stay
        // fixed.
        start_pos_x =  red_arrow.rectTransform.position.x;
        start_pos_x_3 = red_arrow3.rectTransform.position.x;
        start_pos_x_4 = red_arrow4.rectTransform.position.x;
        animate = true;

        MovementPart();
    }

    // Update is called once per frame
    void Update () {

        // Inspector switch that erases all PlayerPrefs once, not only the tutorial key; the loaded
        // tutorialStatus stays as it was until the next Awake.
        if (this.deletePrefs) {
            this.deletePrefs = false;
            PlayerPrefs.DeleteAll();
        }

        if (tutorialStatus == 1) {
            return;
        }

        // Outside step 1 the height is forced to 0, which lies outside the target band, so the
        // step-2 check below can fire only from step 1.
        if (tutorial_step == 1) {
            cached_SpoonY = MainController.launchController.currentSpoonYFloat;
            crateArrow.gameObject.SetActive(true);
        } else {
            cached_SpoonY = 0;
            crateArrow.gameObject.SetActive(false);
        }

        // A spoon height strictly between -27.5 and -25 completes the movement step; aim mode
        // follows after a two-second check mark.
        if (cached_SpoonY > -27.5 && cached_SpoonY < -25) { //animate aim_mode
            tutorial_step = 2;
            StopMovementButtons();
            StartCoroutine ("AnimateCheckMark");
            Invoke ("AimMode", 2);
            leftButtonDone = false;
            rightButtonDone = false;
        }

        if (tutorial_step == 2 && aimButtonEvent) {
            viewButton.gameObject.SetActive(true);
            StartCoroutine ("AnimateCheckMark");
            tutorial_step = 3;
            red_arrow3.gameObject.SetActive(false);
            animate = false;
            Invoke ("LaunchPart", 2);
        }

        // launchButtonUpEvent is never cleared, so this block repeats every frame until the knight
        // is flying.
        if (tutorial_step == 3 && launchButtonUpEvent) {

            Invoke ("Accelerometer", 0.2f);
            ButtonUp ();
            if (MainController.actualKnight.flying) {
                animate = true;
                StartCoroutine ("AnimatePhone");
                tutorial_step = 4;
            }
        }
		
		// Landing ends the phone demo and its arrows.
		if (tutorial_step == 4 && !MainController.actualKnight.flying) {
            animate = false;
            StopCoroutine ("AnimatePhone");
            iphone.gameObject.SetActive(false);
            iphoneArrow1.gameObject.SetActive(false);
            iphoneArrow2.gameObject.SetActive(false);
            tutorial_step = 5;
        }

        // aimButtonEvent is cleared so the press from step 2 does not count; a fresh aim press is
        // needed to reach step 7.
        if (tutorial_step == 5 && MainController.actualKnight.currentState == KnightController.KnightState.OnLaunchPad) {
            aimButtonEvent = false;
            tutorial_step = 6;
            animate = true;
            spoonButton.gameObject.SetActive(true);
            GameGUIController.instance.ShowHintWindow (hintWindows[4].title, hintWindows[4].text);
            Invoke ("aimModeAnim", 0.2f);
        }

        if (tutorial_step == 6 && aimButtonEvent) {
            tutorial_step = 7;
            red_arrow3.gameObject.SetActive(false);
            spoonButton.gameObject.SetActive(true);
            animate = false;
            StartCoroutine ("AnimateCheckMark");
            Invoke ("SpoonButton",2);
        }

        // Selecting the spoon named Spoon_3 finishes the tutorial: the remaining hints are chained
        // at 2, 2.1 and 2.3 s, and status 1 is saved. The in-memory tutorialStatus is left as it
        // is, but step 8 matches no branch, so Update does nothing further.
        if (tutorial_step == 7 && MainController.launchController.currentSpoon.name == "Spoon_3") {
            CancelInvoke ("SpoonButton");
            red_arrow4.gameObject.SetActive(false);
            animate = false;
            StartCoroutine ("AnimateCheckMark");
            tutorial_step = 8;
            red_arrow3.gameObject.SetActive(false);
            red_arrow2.gameObject.SetActive(false);
            red_arrow.gameObject.SetActive(false);
            Invoke ("myTime", 2);
            Invoke ("HideTime", 2.1f);
            Invoke ("TheBasics", 2.3f);
            PlayerPrefs.SetInt("tutorialStatus", 1);
            PlayerPrefs.Save();
        }


    }

    void OnDestroy () {
        DeRegisterEvents ();
    }

    /// <summary>
    /// Finishing a level marks the tutorial done for later sessions without stopping the running
    /// one.
    /// </summary>
    private void levelCompleted()
    {
        PlayerPrefs.SetInt("tutorialStatus", 1);
        PlayerPrefs.Save();
    }
}
