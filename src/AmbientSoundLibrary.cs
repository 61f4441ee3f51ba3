using UnityEngine;

/// <summary>
/// Serializable so fields of this type are shown and saved in the Unity Inspector.
/// </summary>
[System.Serializable]
public class AmbientSoundLibrary{
	
	public FAmbientSound[] soundLibrary;
	public string FResourceLibraryName="General Sound Library";
	
	public void SetupFResourcesLibrary()
	{
	}
}
