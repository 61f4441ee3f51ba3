/*
 * Holds an inspector-set list of messages and fans calls out to them. Each message targets a
 * GameObject given by reference or found by name. On Communicate it can call SendMessage with or
 * without a float, switch the target on or off, and play an animation, either at once or after a
 * delay run through FCoroutiner. Handler loops skip null entries, and id overloads ignore ids past
 * the array end. A message acts only once ready is set, which Setup or SetTarget does.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FGeneralObjMessageHandler
{
	public FGeneralObjMessage[] messages;
	int i;

	public void Setup()
    {
		if (messages != null)
        {
			for (i = 0; i < messages.Length; i++)
            {
				if (messages[i] != null)
                {
					messages[i].Setup();
				}
			}
		}
	}

	public void SetTarget(GameObject tgt)
    {
		if (messages != null)
        {
			for (i = 0; i < messages.Length; i++)
            {
				if (messages[i] != null)
                {
					messages[i].SetTarget(tgt);
				}
			}
		}
	}

	public void SetTarget (int id, GameObject tgt)
    {
		if (messages != null && messages.Length > id && messages[id] != null)
        {
			messages[id].SetTarget (tgt);
		}
	}

	public void Communicate(GameObject value)
    {
		if (messages != null)
        {
			for (i = 0; i < messages.Length; i++)
            {
				if (messages[i] != null)
                {
					messages[i].Communicate (value);
				}
			}
		}
	}

	public void Communicate(float value)
    {
		if (messages != null)
        {
			for (i = 0; i < messages.Length; i++)
            {
				if (messages[i] != null)
                {
					messages[i].Communicate (value);
				}
			}
		}
	}

	public void Communicate()
    {
		if (messages != null)
        {
			for (i = 0; i < messages.Length; i++)
            {
				if (messages[i] != null)
                {
					messages[i].Communicate ();
				}
			}
		}
	}

	public void Communicate(int id)
    {
		if (messages != null && messages.Length > id && messages[id] != null)
        {
			messages[id].Communicate ();
		}
	}

	public void Communicate(int id, float value)
    {
		if (messages != null && messages.Length > id && messages[id] != null)
        {
			messages[id].Communicate (value);
		}
	}

	public void Communicate(int id, GameObject value)
    {
		if (messages != null && messages.Length > id && messages[id] != null)
        {
			messages[id].Communicate (value);
		}
	}
}

[System.Serializable]
public class FGeneralObjMessage
{
	public FGeneralObjMessageType messageType;
	public bool ready;
	public GameObject tgtObj;
	public float commDelay;
	public Animation tgtAnimation;
	public string animationName;
	public string tgtObj_name;
	public string message;
	public float commValue;
	public GameObject comObject;
	public FGeneralGOHandling targetGOAction;

	public void Setup()
    {
		if (ready)
        {
			return;
		}

		// The name lookup runs only when no target is assigned. GameObject.Find sees active
		// objects only, so if nothing is found, ready stays false and Communicate does nothing.
		if (tgtObj == null)
        {
			tgtObj = GameObject.Find(tgtObj_name);
		}

		if (tgtObj == null)
        {
			return;
		}

		ready = true;
	}

	public void FGUI()
    {
	}

	public void SetTarget(GameObject tgt)
    {
        // Assigning null clears the target but leaves ready as it was; Communicate still checks
        // tgtObj itself.
        tgtObj = tgt;
		if (tgtObj != null)
        {
			ready = true;
		}
	}

	public void Communicate (float value)
    {
        // The float is kept in commValue and used only when messageType is Value; a Simple message
        // ignores it.
        commValue = value;
		Communicate();
	}

	public void Communicate (GameObject value)
    {
        // This overload ignores commDelay, messageType, targetGOAction and the animation. It sends
        // the GameObject straight away, and only logs when not ready.
        if (!ready || tgtObj == null)
        {
            Debug.Log("FGeneralObjMessage   ERROR !ready or !tgtObj");

            return;
        }

        tgtObj.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }

    public void Communicate()
    {
		if (!ready || tgtObj == null)
        {
			return;
		}

		if (commDelay > 0)
        {
			// Because this class is not a MonoBehaviour, the delayed send runs on FCoroutiner's
			// static instance, which must already exist.
			FCoroutiner.FStartCoroutine (CommunicateCO ());
		}
		else
        {
			RealComm ();
		}
	}

	public void RealComm()
    {
		// An empty message skips only the SendMessage step, and activation and animation still
		// run. A message can therefore be used just to toggle or animate its target.
		if (message != null && message.Length > 0)
        {
			switch (messageType)
            {
			case FGeneralObjMessageType.Simple:
				tgtObj.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				break;
			case FGeneralObjMessageType.Value:
				tgtObj.SendMessage(message, commValue, SendMessageOptions.DontRequireReceiver);
				break;
			}
		}

		switch (targetGOAction)
        {
		    case FGeneralGOHandling.None:
			    break;
		    case FGeneralGOHandling.Activate:
			    tgtObj.SetActive(true);
			    break;
		    case FGeneralGOHandling.Disable:
			    tgtObj.SetActive(false);
			    break;
		}

		if (tgtAnimation != null && animationName != null && animationName.Length > 0)
        {
			tgtAnimation.Play (animationName);
		}
	}

	public IEnumerator CommunicateCO ()
    {
		// Uses scaled Time.time, so timeScale 0 holds the message back. With commDelay 1.5, the
		// send happens on the first frame at least 1.5 s later.
		float endTime = Time.time + commDelay;

		while (endTime > Time.time) {
			yield return null;
		}

		RealComm ();
	}
}
