// Stand-in for the breakable-object plug-in's BreakableObject_FP: breaks once on triggerBreak, raising onBreak;
// ResetObject makes it whole again. No fracture pieces.
using System;
using UnityEngine;

public class BreakableObject_FP : MonoBehaviour
{
	public bool isBroken { get; private set; }
	public event Action onBreak;

	public void triggerBreak()
	{
		if (isBroken) return;
		isBroken = true;
		if (onBreak != null) onBreak();
	}

	public void ResetObject() { isBroken = false; }
}
