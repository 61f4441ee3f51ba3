using UnityEngine;

/* Script used for orienting any item to the player camera position always */

public class BillBoarding : MonoBehaviour
{
    Camera cam;
    bool corrected = false;
    public Transform original_pos;
    public bool isBubble = false;

    // Use this for initialization
    void Start()
    {
        // Needs a camera tagged MainCamera when Start runs.
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 rot = cam.transform.rotation.eulerAngles;

        if(isBubble)
        {
            if (rot.y > 180 && !corrected) // Prevent the Bubble to rotate on its head when looking from underneath
            {
                transform.position = original_pos.position + new Vector3(0, 0, 0.2f);
                corrected = true;
            }

            // At exactly 180 the position is left unchanged. The -0.2 shift lasts only the frame
            // after crossing back.
            if (rot.y < 180)
            {
                if (corrected)
                {
                    transform.position = original_pos.position + new Vector3(0, 0, -0.2f);
                    corrected = false;
                }
                else
                    transform.position = original_pos.position;
            }
        }

        rot.y += 180; // Just to keep view correct when looking the Bubble

        // Only yaw is kept, so the object stays upright whatever the camera's pitch.
        transform.eulerAngles = new Vector3(0, rot.y, 0);
    }
}
