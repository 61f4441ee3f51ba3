using UnityEngine;

public class HittableObject : MonoBehaviour {

    public HittableObjectType type;
    /// <summary>
    /// ignore autolaunch on entity
    /// </summary>
    public bool overrideAutoLaunch; //ignore autolauch on entity
    public bool cantStandUP;
    /// <summary>
    /// do not compare useless
    /// </summary>
    public bool overrideUseless; // do not compare useless
    public bool overrideAnyCheck;
}
