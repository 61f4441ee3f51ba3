/*
 * MonoBehaviour that holds one serializable reference to an FGameDB component.
 */
using UnityEngine;

public class GameDBController : MonoBehaviour {
	public FGameDB	gameDB;
}
