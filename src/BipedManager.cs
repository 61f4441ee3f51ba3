using System.Collections;
using UnityEngine;

/// <summary>
/// Instantiates several biped prefabs and manages them. It shows their health
/// and allows to stand them up again when they are dead.
/// </summary>
public class BipedManager : MonoBehaviour
{
	public CharacterHealth[] prefabs = new CharacterHealth[1];
	
	private CharacterHealth[] characters = null;
	
	private void Start()
	{
		// initial setup of the test scene
		characters = new CharacterHealth[prefabs.Length];
		// Characters are spaced one unit apart and centred on the origin, so three prefabs land at
		// x = -1, 0 and 1.
		for (int i = 0; i < prefabs.Length; ++i)
		{
			// instantiate the biped
			characters[i] = Instantiate(prefabs[i], Vector3.right * (i - ((prefabs.Length - 1) * 0.5f)), Quaternion.identity) as CharacterHealth;
			
			if (characters[i].biped.anim != null)
			{
				characters[i].biped.anim.animatePhysics = false;
			}
			else if (characters[i].biped.hasAnimatorWithValidHumanAvatar)
			{
				characters[i].biped.animator.animatePhysics = false;
			}
		}
	}
	
	private void OnGUI()
	{
		// display health info for supported bipeds
		for (int i = 0; i < characters.Length; ++i)
		{
			CharacterHealth character = characters[i];
			
			Vector3 pos = Camera.main.WorldToScreenPoint(character.transform.position);
			
			// show label
			GUI.color = Color.blue;
			// Screen points count y from the bottom and GUI rects count it from the top, hence the
			// flip. Health 0.5 prints as 50%.
			GUI.Label(new Rect(pos.x - 100, Screen.height - pos.y, 200, 22), string.Format("{0}: {1:0%}", character.name, character.health));
			
			// respawn if dead
			if (character.isDead)
			{
				GUI.color = Color.white;
				// Each button sits 27 pixels below the previous one: 22 pixels high plus a 5 pixel
				// gap.
				if (GUI.Button(new Rect(5, 5 + 27 * i, 200 , 22), string.Format("Revive {0}", character.name)))
				{
					StartCoroutine(MakeBipedGetUp(character.biped));
				}
			}
		}
	}
	
	private IEnumerator MakeBipedGetUp(Biped biped)
	{
		// reset health
		biped.GetComponent<CharacterHealth>().ResetHealth();
		
		// do the getup
		if (biped.animator != null)
		{ // Mecanim biped
			biped.animator.enabled = true;
			biped.animator.SetBool(biped.isRagdollAnimatorParam, true);
			biped.animator.SetBool(biped.isSupineAnimatorParam, biped.ragdoll.GetCharacterLyingOrientation() == LyingOrientation.Supine);
			// Waiting a frame lets the animator see the ragdoll flag before it is cleared.
			yield return 0;
			biped.animator.SetBool(biped.isRagdollAnimatorParam, false);
			biped.GetUp(1f, string.Empty, null);
		}
		else if (biped.anim != null)
		{ // Legacy biped
			biped.GetUp(biped.anim.clip.name);
		}
		
		yield return 0;
	}
}
