/*
 * Gives code outside MonoBehaviours a static way to start coroutines on the most recently awakened
 * FCoroutiner. One must exist in the scene before FStartCoroutine is called.
 */
using UnityEngine;
using System.Collections;

public class FCoroutiner : MonoBehaviour
{	
	public static FCoroutiner _instance;

    public static void FStartCoroutine(IEnumerator co)
    {
        _instance.StartCO(co);
    }

    public void StartCO(IEnumerator co)
    {
        StartCoroutine(co);
    }

    void Awake()
    {
        _instance = this;
    }
}
