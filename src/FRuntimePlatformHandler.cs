/*
 * Tells whether a given runtime platform appears in an inspector-set list; a null or empty list
 * matches nothing.
 */
using UnityEngine;

[System.Serializable]
public class FRuntimePlatformHandler
{
    public RuntimePlatform[] platforms;

    public bool Check(RuntimePlatform rp)
    {
        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                if (rp == platforms[i])
                {
                    return true;
                }
            }
        }

        return false;
    }
}
