/*
 * Records the entering player and messages the beast to attack it.
 */
using UnityEngine;

public class BeastArea : MonoBehaviour {

    public GameObject beast;
    public GameObject player;

    public void OnPlayerEnter(GameObject pl)
    {
        player = pl;
        beast.SendMessage("Attack", player);
    }
	
}
