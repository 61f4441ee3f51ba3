/*
 * Loads sceneToLoad by name waitTime seconds after Start, through Application.LoadLevel.
 */
using UnityEngine;

public class LoaderSceneController : MonoBehaviour {

    public string sceneToLoad;
    public float waitTime = 1f;

    public void Start()
    {
        // Invoke counts scaled time, so with timeScale 0 the load does not happen.
        Invoke("LoadScene", waitTime);
    }

   private void LoadScene()
    {
        Debug.Log("LoaderSceneController Loading scene");
        Application.LoadLevel(sceneToLoad);
        
    }
	
	
}
