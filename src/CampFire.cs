/*
 * Puts out the fire when Triggered receives an object carrying a WaterInfo component: it hides the
 * effect and the trigger, shows a message, and awards 50 generic points two seconds later. A level
 * reset relights it through MainController's reset event.
 */
using UnityEngine;

public class CampFire : MonoBehaviour 
{
    public ParticleSystem fireFX;
    public FTrigger trigger;
    /// <summary>
    /// Blocks a second extinguish until myReset clears it.
    /// </summary>
    private bool fireOff;
    private bool registered;

    void Start() {
        if (fireFX == null)
            fireFX = GetComponentInChildren<ParticleSystem>();

        if (trigger == null)
            trigger = GetComponentInChildren<FTrigger>();

        RegisterEvents();
    }

    public void Extinguish()
    {
        fireOff = true;
        fireFX.gameObject.SetActive(false);
        trigger.gameObject.SetActive(false);

        GameGUIController.instance.DisplayScore("Fire is gone!", null, 0f);

        if (audio)
            audio.Play();

        // Points is invoked by name, so renaming that method silently stops the score award.
        Invoke("Points", 2f);
    }

    void Points()
    {
        MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.Generic, 50f);
    }

    void myReset()
    {
        if (fireFX != null)
            fireFX.gameObject.SetActive(true);

        if (trigger != null) 
            trigger.gameObject.SetActive(true);
    
        fireOff = false;
    }

    void RegisterEvents()
    {
        // Keeps myReset from being subscribed twice, so each level reset runs it only once.
        if (registered)
            return;

        MainController.onGameLevelReset += myReset;
        registered = true;
    }

    void DeRegisterEvents()
    {
        if (!registered)
            return;

        MainController.onGameLevelReset -= myReset;
        registered = false;
    }

    void OnDestroy()
    {
        DeRegisterEvents();
    }

    public void Triggered(GameObject go)
    {
        if (fireOff)
            return;

        WaterInfo waterInfo = go.GetComponentInChildren<WaterInfo>();

        if (waterInfo == null)
            return;

        Extinguish();
    }

}
