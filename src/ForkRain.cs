/*
 * Drops forks or plain objects from random points around start_pos. In fork mode, Update releases
 * one fork every time seconds. After the last fork it waits until that fork is blocked, then
 * starts over. In object mode, MySetup hides and repositions every object, and Update keeps them
 * active and falling for time seconds. After that it loops through Restart or, without
 * loopBehaviour, hides them and stops. A level reset calls Restart; StartRain starts the cycle
 * when startsOnLevelStart is off.
 */
using UnityEngine;

public class ForkRain : MonoBehaviour
{
	public ForkBlocker[] forks;
	public GameObject[] objects;
	
	public Transform start_pos;
	public bool loopBehaviour = true;
	public bool startsOnLevelStart = true;
	
	public float time;
	private float act_time;
	
	private Quaternion original_rot;
	public Vector3 min_pos_offset, max_pos_offset;
	
	public bool debug = false;
	public bool started = false;
	public KnightController actualKnight;
	bool registered;
	private int nextForkId;
	
	private void RegisterEvents()
	{
		if(registered) return;
		
		MainController.onGameLevelReset += Restart;
		registered = true;
	}
	
	private void DeRegisterEvents()
	{
		if(!registered) return;
		
		MainController.onGameLevelReset -= Restart;
		registered = false;
	}
	
	void Awake()
	{
		RegisterEvents();
		started = false;
	}
	
	void Start()
	{
		if(forks.Length > 0)
		{
			original_rot = forks[0].transform.rotation;
		}
		
		if(objects.Length > 0)
		{
			// When both lists are filled, the objects' rotation replaces the forks'.
			original_rot = objects[0].transform.rotation;
			
			MySetup();
		}
		
		if(startsOnLevelStart)
		{
			started = true;
		}
	}
	
	private void MySetup()
	{
		
		for(int i = 0; i < objects.Length; i++)
		{
			// A null entry ends the loop early, leaving later objects and act_time unchanged.
			if(objects[i] == null) return;
			objects[i].rigidbody.useGravity = false;
			objects[i].transform.rotation = original_rot;
			Vector3 rndPos = new Vector3(Random.Range(min_pos_offset.x,max_pos_offset.x),
										 Random.Range(min_pos_offset.y,max_pos_offset.y),
										 Random.Range(min_pos_offset.z,max_pos_offset.z));
			objects[i].transform.position = start_pos.transform.position + rndPos;
			objects[i].rigidbody.velocity = new Vector3(0,0,0);
			objects[i].rigidbody.angularVelocity =  new Vector3(0,0,0);
			objects[i].gameObject.SetActive(false);
			
		}
		
		act_time = Time.time;
	}
	
	void Update()
	{
		if(!started) return;
		
		if(forks.Length > 0)
		{
			if(Time.time > act_time + time)
			{
					// Same as nextForkId < forks.Length. With 3 forks, ids 0, 1 and 2 are
					// released, one per interval.
					if(nextForkId+1 <= forks.Length) {
						forks[nextForkId].MySetup(original_rot,min_pos_offset,max_pos_offset,start_pos);
						forks[nextForkId].gameObject.SetActive(true);	
						forks[nextForkId].rigidbody.useGravity = true;
						act_time = Time.time;
						nextForkId++;
					}
					else
					{
						// The sequence restarts only after the last fork has been blocked, so a
						// fork stuck to the knight holds it back.
						if(forks[forks.Length-1].isBlocked)
						{
							nextForkId = 0;
							act_time = Time.time;
						}
					}
			}
		}
		
		if(objects.Length > 0)
		{
			
			// Example: with time 2, objects stay active and falling for 2 s after MySetup sets
			// act_time.
			if(Time.time < act_time + time)
			{
				for(int i = 0; i < objects.Length; i++)
				{
					objects[i].gameObject.SetActive(true);
					objects[i].rigidbody.useGravity = true;
				}
			}
			else if(loopBehaviour)
			{
				Restart();
			}
			else
			{
				for(int i = 0; i < objects.Length; i++)
				{
					objects[i].gameObject.SetActive(false);
					objects[i].rigidbody.useGravity = false;	
				}
				
				started = false;
			}
			
			
		}
		
	}
	
	/// <summary>
	/// Resets only the object set; nextForkId and the forks keep their current state.
	/// </summary>
	void Restart()
	{
		MySetup();
	}
	
	/// <summary>
	/// Sets act_time so the first fork or object phase is timed from this call.
	/// </summary>
	public void StartRain()
	{
		act_time = Time.time;
		started = true;
	}

	void OnDestroy()
	{
		DeRegisterEvents();
	}
}
