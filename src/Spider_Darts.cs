/*
 * Dart target moving on a spline that scores and dies when hit. A trigger contact from a
 * non-kinematic body with an FDart adds score at an offset position, plays a sound and hides the
 * spider while its particle effect plays at the same spot. A level reset from MainController
 * returns it to its start spline parameter and shows it again.
 */
using UnityEngine;

public class Spider_Darts : MonoBehaviour {
	public ParticleSystem dieEffect;
	public int score;
	public DartsGameMode dartsGameMode;
	public SSplineMover splineMover;
	public float startSplineParam;
	public Vector3 scorePosOffset;
	
	void Awake(){
		MainController.onGameLevelReset+=LevelReset;
	}
	
	void OnDestroy(){
		MainController.onGameLevelReset-=LevelReset;
	}
	
	public void OnTriggerEnter(Collider other){
		Rigidbody rg=other.attachedRigidbody;
		// Kinematic bodies are ignored, so only a dart moved by physics scores.
		if(rg!=null && !rg.isKinematic){
			FDart dart=rg.gameObject.GetComponent<FDart>();
			if(dart!=null && dartsGameMode!=null){
				Vector3 pos=scorePosOffset+transform.position;
				dartsGameMode.DartAddScore(score,pos);
				GuiSoundController.PlayClip("SpiderHit");
				Die();
			}
		}
	}
	
	void Die(){
		gameObject.SetActive(false);
		// The effect is moved to where the spider was and cleared, so no earlier burst shows when
		// it plays again.
		dieEffect.transform.position=transform.position;
		dieEffect.Clear();
		dieEffect.gameObject.SetActive(true);
		dieEffect.Play();
	}
	
	public void LevelReset(){
		splineMover.clampedParam=startSplineParam;
		gameObject.SetActive(true);
	}
}
