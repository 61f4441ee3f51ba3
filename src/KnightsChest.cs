/*
 * Holds a fixed set of knights. Enabling puts knight i at startPositions[i]. Disabling hides every
 * knight and parents it back under the chest. startPositions needs at least as many entries as
 * knights.
 */
using UnityEngine;

public class KnightsChest : MonoBehaviour {
	public Transform[] startPositions;
	public KnightController[] knights;

	public void  OnEnable (){
		ResetKnights();
	}

	public void  OnDisable (){
		for(int i = 0; i < knights.Length; i++){
			
			knights[i].gameObject.SetActive(false);
			knights[i].transform.parent = transform;
		}
	}

	public void  ResetKnights (){
		for(int i = 0; i < knights.Length; i++){
			
			knights[i].ResetKnight(startPositions[i]);
		}
	}
}
