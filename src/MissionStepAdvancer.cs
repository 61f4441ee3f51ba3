/*
 * Advances the current golf level to the mission step in wantedStep. Advance does so only when the
 * object that was hit belongs to a knight, or to a mimic biped whose target belongs to one.
 * SimpleAdvance does it with no checks.
 */
using UnityEngine;

public class MissionStepAdvancer : MonoBehaviour
{
    public Transform wantedStep;

    public void Advance(GameObject go)
    {
        // Searches the hit object and its parents, so a hit on any child collider of the knight
        // still counts.
        KnightController knight = go.GetComponentInParent<KnightController>();
        if (knight == null)
        {
            //we may have hit an mimic biped - search through parents
            MimicBiped mimic = go.GetComponentInParent<MimicBiped>();
            if (mimic != null && mimic.target != null)
            {
                // A mimic counts only through its target. If the mimic has no target, or no knight
                // is found up the target's parents, Advance returns without changing the step.
                knight = mimic.target.transform.GetComponentInParent<KnightController>();
                if (knight == null)
                {
                    return;
                }
            }
            else
				return;
        }

        //don't count near misses..
		if (MainController.actualKnight.currentState != KnightController.KnightState.GettinUp)
		{
            if (Debug.isDebugBuild)
                Debug.LogWarning("MissionStepAdvancer - Triggered by obj: " + go.name);

            MainController.actualGolfLevel.SetMissionStep(wantedStep);
		}
    }


    public void SimpleAdvance()
    {
        if(Debug.isDebugBuild)
            Debug.LogWarning("MissionStepAdvancer SimpleAdvance");
        MainController.actualGolfLevel.SetMissionStep(wantedStep);
    }
}
