/*
 * Shows an optional message, points the game camera at lookAt and sets normal time speed, then
 * adds 50 generic points and later returns the camera to the current knight.
 */
using UnityEngine;

public class GeneralCameraLookAt : MonoBehaviour {


    public Transform lookAt;
    public string textToDisplay = "Door is opening!";

    public float lookAtTime = 2f;

    
    public void LookAt() {

        if (!string.IsNullOrEmpty(textToDisplay))
        GameGUIController.instance.DisplayScore(textToDisplay);

        MainController.gameCamera.SetTarget(lookAt);
        Time.timeScale = 1f;
        // Points come after a fixed 2 s whatever lookAtTime is, so with lookAtTime below 2 the
        // camera returns before the score is added.
        Invoke("Points", 2f);
        Invoke("CameraReset", lookAtTime);
    }

   public void CameraReset()
    {
        MainController.gameCamera.SetTarget(MainController.actualKnight.cameraTargetTr);
    }

    void Points() {
        MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.Generic, 50f);
    }




}
