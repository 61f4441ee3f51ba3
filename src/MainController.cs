/*
 * Acts as a global static hub where other code keeps shared references (launcher, camera, current
 * golf or darts level, ogre, current knight, running score) and raises knight events by calling
 * the static methods. Each raise method checks its delegate for null first, so raising an event
 * with no subscribers does nothing. Reset and kill events go to their general listeners for any
 * knight, then to a parameterless event only when that knight is actualKnight, so SetActualKnight
 * must run first for those current-only listeners to hear them.
 */
using UnityEngine;
 
using Random = UnityEngine.Random;
 

public class MainController {
	public static KnightLaunchController launchController;

	public static float totalScore;
	public static GameCameraController gameCamera;

	public static System.Action<KnightController> onPlayerReset;					
	public static System.Action onActualPlayerReset;					

	public static System.Action<KnightController> onPlayerKilled;	
	public static System.Action onActualPlayerKilled;				

	public static System.Action onGameLevelReset;


	public static GameLevel actualGolfLevel;
	public static DartsGameMode actualDartsLevel;

	public static KnightController actualKnight;
	public static System.Action<KnightController> onKnightChange;

	public static OgreController ogre;

	public static System.Action<KnightController> onKnightOnFire;		
	public static System.Action<KnightController> onKnightInWater;		
	public static System.Action<KnightController> onKnightInSoup;		
	public static System.Action<KnightController> onKnightInSharkWater;		
	public static System.Action<KnightController> onKnightHitBlade;		
	public static System.Action<KnightController> onKnightTnt;		

	/// <summary>
	/// Fires onKnightChange only when the knight differs from the stored one; passing the same
	/// knight again logs an error in debug builds and notifies nobody.
	/// </summary>
	public static void SetActualKnight(KnightController knight) {
		if (Debug.isDebugBuild) Debug.Log("MainController SetActualKnight("+knight.gameObject.name);
		if(knight != actualKnight){
			actualKnight = knight;
			if (onKnightChange != null) onKnightChange(actualKnight);
			
		} else if (Debug.isDebugBuild) Debug.LogError("MainController SetActualKnight  FAILED("+knight.gameObject.name);
	}

	public static void PlayerReset(KnightController knight){
		if(onPlayerReset != null) onPlayerReset(knight);
		// The general event fires for every knight first; the actual-only event follows only when
		// Only the current knight's reset raises onActualPlayerReset.
		if(knight == actualKnight && onActualPlayerReset != null) onActualPlayerReset();
	}
	/// <summary>
	/// As in PlayerReset, onPlayerKilled hears every knight; when a different knight dies, the
	/// debug log names which knight is current so the skipped onActualPlayerKilled can be traced.
	/// </summary>
	public static void PlayerKilled(KnightController knight){
		if (Debug.isDebugBuild) Debug.Log("MainController PlayerKilled("+knight.gameObject.name);
		if(onPlayerKilled != null) onPlayerKilled(knight);
		if(knight == actualKnight) {
			if(onActualPlayerKilled != null) onActualPlayerKilled();
		} else if (Debug.isDebugBuild && actualKnight != null) Debug.Log("MainController PlayerKilled ("+knight.gameObject.name+" NOT SET... " +
		                                                                 "actualKnight is "+actualKnight.gameObject.name);
	}

	public static void GameLevelReset(){
		if(onGameLevelReset != null) onGameLevelReset();

	}

	/// <summary>
	/// These hazard methods forward the knight to their matching delegate with no actualKnight
	/// check, so subscribers must filter knights themselves.
	/// </summary>
	public static void KnightOnFire(KnightController knight){
		if(onKnightOnFire != null) onKnightOnFire(knight);
	}

	public static void KnightInSoup(KnightController knight){
		if(onKnightInSoup != null) onKnightInSoup(knight);
	}

	public static void KnightInWater(KnightController knight){
		if(onKnightInWater != null) onKnightInWater(knight);
	}
	public static void KnightInSharkWater(KnightController knight){
		if(onKnightInSharkWater != null) onKnightInSharkWater(knight);
	}
	public static void KnightHitBlade(KnightController knight){
		if(onKnightHitBlade != null) onKnightHitBlade(knight);
	}
	public static void KnightTnt(KnightController knight){
		if(onKnightTnt != null) onKnightTnt(knight);
	}


	
}
