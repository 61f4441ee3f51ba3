/*
 * Handles the kettle puzzle being solved. Open hides the cap, rope and hint arrow, enables the
 * completion trigger, shows a message and points the camera at lookAt. After 2 s it awards 50
 * generic points, returns the camera to the knight and shows the skip button. Reset is subscribed
 * to MainController.onGameLevelReset from Awake until OnDestroy, so each level reset restores the
 * closed state.
 */
using UnityEngine;

public class KettleOpener : MonoBehaviour
{

    public GameObject kettleCap;
    public GameObject rope;
    public GameObject completitionTrigger;
    public GameObject balances_scales;
    public GameObject hint_arrow;
    public Transform lookAt;

    bool eventsRegistered;

    public void Open() {

        kettleCap.SetActive(false);
        rope.SetActive(false);
        completitionTrigger.SetActive(true);
        GameGUIController.instance.DisplayScore("Kettle OPEN!");
        MainController.gameCamera.SetTarget(this.lookAt);

        hint_arrow.SetActive(false);

        Invoke("Points", 2f);
        Invoke("CameraReset", 2f);

            
    }

    /// <summary>
    /// Called on every level reset; drops the pending points and camera return, and also re-enables
    /// balances_scales, which Open never disables.
    /// </summary>
    public void Reset() {
        CancelInvoke();
        kettleCap.SetActive(true);
        rope.SetActive(true);
        completitionTrigger.SetActive(false);
        balances_scales.SetActive(true);
        hint_arrow.SetActive(true);
    }

    void Awake()
    {
        RegisterEvents();   
    }

    void OnDestroy() {
        DeRegisterEvents();
    }

    void RegisterEvents()
    {
        // The flag keeps Reset from being subscribed twice, which would run it twice per level
        // reset.
        if (eventsRegistered)
            return;

        MainController.onGameLevelReset += Reset;

        eventsRegistered = true;
    }

    void DeRegisterEvents()
    {
        if (!eventsRegistered)
            return;

        MainController.onGameLevelReset -= Reset;

        eventsRegistered = false;
    }


    void Points()
    {
        MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.Generic, 50f);
    }

    void CameraReset()
    {
        MainController.gameCamera.SetTarget(MainController.actualKnight.cameraTargetTr);
        // The skip button appears only once the camera has returned to the knight.
        GameGUIController.instance.skipButton.SetActive(true);
    }

}
