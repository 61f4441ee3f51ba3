/*
 * Moves the object back and forth along one local axis between its start coordinate and start plus
 * amount, stepping by speed each frame rather than per second.
 */
using UnityEngine;

public class CustomBounceAnim : MonoBehaviour 
{
	public float speed;
	public float amount;
	public enum Axsis{x,y,z};
	public Axsis axsis = Axsis.y;
	private float start_pos;
	private float end_pos;
	/// <summary>
	/// True while heading back toward start_pos; Update calls Decrease then, otherwise Increase.
	/// </summary>
	private bool maxtouched;

	// Use this for initialization
	void Start () 
	{
		switch(axsis)
		{
		case Axsis.x:
		start_pos = transform.localPosition.x;
			break;
		case Axsis.y:
		    start_pos = transform.localPosition.y;
            break;
		case Axsis.z:
		    start_pos = transform.localPosition.z;
            break;	
		}

		// With start 1, amount 0.5 and speed 0.2 the object climbs 1.2, 1.4, 1.6, turns at 1.6
		// because it has passed end_pos, then steps down by 0.2 until it is at or below 1.
		end_pos = start_pos + amount;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!maxtouched)
			Increase();
		else
			Decrease();
	}

	void Increase()
	{
		switch(axsis)
		{
		case Axsis.x:
		transform.localPosition += new Vector3(speed,0,0);
			if(transform.localPosition.x >=  end_pos)
				maxtouched = true;
			break;
		case Axsis.y:
			transform.localPosition += new Vector3(0,speed,0);
			if(transform.localPosition.y >= end_pos)
				maxtouched = true;
			break;
			
		case Axsis.z:
			transform.localPosition += new Vector3(0,0,speed);
			if(transform.localPosition.z >= end_pos)
				maxtouched = true;
			break;
		}
	}
	
	
	void Decrease()
	{
		switch(axsis)
		{
		case Axsis.x:
		transform.localPosition -= new Vector3(speed,0,0);
			if(transform.localPosition.x <=  start_pos)
				maxtouched = false;
			break;
		case Axsis.y:
			transform.localPosition -= new Vector3(0,speed,0);
			if(transform.localPosition.y <=  start_pos)
				maxtouched = false;
			break;
			
		case Axsis.z:
			transform.localPosition -= new Vector3(0,0,speed);
			if(transform.localPosition.z <=  start_pos)
				maxtouched = false;
			break;
		}
	}
}
