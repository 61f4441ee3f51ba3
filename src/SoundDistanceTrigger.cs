/*
 * Walks soundNodes in order: when this object comes within distanceWanted of the current node, the
 * required emitter plays that node's sound and the next node becomes current.
 */
using UnityEngine;


[RequireComponent (typeof (FGeneralSoundEmitter))]
public class SoundDistanceTrigger : MonoBehaviour
{
	public FGeneralSoundEmitter emitter;
	
	public SoundNode [] soundNodes;
	
	public float distanceWanted;

	private int act_node_n = 0;

	private Transform thisTransform;
	/// <summary>
	/// Starts far away, so nothing fires before a first distance is measured.
	/// </summary>
	private float act_distance = 1000;

	void Awake()
	{
		thisTransform = transform;
	}
	
	// Use this for initialization
	void Start () 
	{
		if (emitter == null)
		{
			emitter = GetComponent<FGeneralSoundEmitter>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (soundNodes[act_node_n].transform != null)
		{
			act_distance = (Vector3.Distance (thisTransform.position, soundNodes[act_node_n].thisTransform.position));
		}
	
		if (act_distance <= distanceWanted)
		{
			emitter.Play(soundNodes[act_node_n].soundToPlay);
			// Wraps to the first node, so with three nodes index 2 moves to 0.
			act_node_n = (act_node_n + 1) % soundNodes.Length;
		}
	}
	
}
