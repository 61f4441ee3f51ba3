/*
 * Slides obj_to_move from its starting local position by the movement offset at speed units per
 * second once Triggered is called, and snaps it back when the level resets.
 */
using UnityEngine;

public class CustomMove : MonoBehaviour 
{
	public Vector3 movement;
	private Vector3 start_pos;
	public GameObject obj_to_move;
	private bool triggered;
	public float speed;
	private bool registered;
	
	// Use this for initialization
	void Start ()
	{
		RegisterEvents();
		start_pos = obj_to_move.transform.localPosition;	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// MoveTowards never overshoots, so the position lands exactly on the target and this
		// inequality check then stops further moves.
		if(triggered && obj_to_move.transform.localPosition != start_pos + movement)
			obj_to_move.transform.localPosition = Vector3.MoveTowards(obj_to_move.transform.localPosition,start_pos + movement, speed * Time.deltaTime);	
	}

	void Triggered()
	{
		triggered = true;
	}

	private void myReset()
	{
        Debug.Log("Custom Move - My reset!!");
		triggered = false;
		obj_to_move.transform.localPosition = start_pos;
	}


    private void RegisterEvents()
    {
        // The flag keeps myReset from being subscribed twice.
        if (registered)
            return;


        MainController.onGameLevelReset += myReset;
        registered = true;

    }

    private void DeRegisterEvents()
    {
        if (!registered)
            return;


        MainController.onGameLevelReset -= myReset;
        registered = false;
    }


    private void OnDestroy()
    {
        DeRegisterEvents();
    }


}
