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
		// Sounds kept loaded are loaded now; the others load when they are first due.
		foreach (FAmbientSound s in soundLibrary) if (s.needsPermanentLoad) s.Load();
	}
}
