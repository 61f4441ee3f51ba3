using UnityEngine;

/// <summary>
/// A simple class to store the global health of a biped character, and show it
/// through its skin color and animator
/// </summary>
[RequireComponent(typeof(Biped))]
public class CharacterHealth : MonoBehaviour
{
	public Biped biped { get; private set; }
	public float health { get; private set; }
	public bool isDead { get { return health <= 0; } }
	
	private SkinnedMeshRenderer skin = null;
	
	void Awake()
	{
		biped = GetComponent<Biped>();
		skin = GetComponentInChildren<SkinnedMeshRenderer>();
		// Resetting here sets the skin colour and animator energy before any damage arrives.
		ResetHealth();
	}
	
	/// <summary>
	/// Restores 100% of health.
	/// </summary>
	public void ResetHealth()
	{
		SetHealth(1);
	}
	
	/// <summary>
	/// Calculates new health after being hurt by the specified amount.
	/// </summary>
	/// <param name='damage'>
	/// The amount of health to remove.
	/// </param>
	public void ApplyDamage(float damage)
	{
		SetHealth(health - damage);
	}
	
	private void SetHealth(float newHealth)
	{
		// Clamping keeps health within 0 to 1, so damage past zero leaves exactly 0 and makes
		// isDead true. At 0.25 the skin is mostly red.
		health = Mathf.Clamp01(newHealth);
		
		// change skin color
		skin.material.color = Color.Lerp(Color.red, Color.white, health);
		
		// set animator health
		if (biped.animator != null)
		{
			biped.animator.SetFloat(biped.energyLevelAnimatorParam, health);
		}
	}
}
