/*
 * Activates the objects in array order, timeInterval seconds apart, starting from Start when
 * doOnStart is set, after startInterval if that is positive, or whenever StartSequence is called.
 */
using UnityEngine;

public class ObjectSequenceActivator : MonoBehaviour {


	public float timeInterval;
    private int cObjectId;
    public GameObject[] objects;

    public bool doOnStart;
    public float startInterval;


    public void Start()
    {
        if (doOnStart) {
            if (startInterval <= 0)
                StartSequence();
            else Invoke("StartSequence", startInterval);
        }
    }

   public void StartSequence()
    {
        // Restarting rewinds to the first object and drops the running chain; already active objects stay active.
        CancelInvoke("ActivateObject");
        cObjectId = 0;
        ActivateObject();
    }

   private void ActivateObject() {

       // A missing array activates nothing and ends the chain.
       if (objects == null)
           return;

        if (cObjectId < objects.Length)
        {
            objects[cObjectId].SetActive(true);
            // Each call activates one object and schedules the next, so the chain stops after the
            // last one.
            cObjectId++;
            Invoke("ActivateObject", timeInterval);
        }

    }

}
