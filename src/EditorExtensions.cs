/*
 * Calls UpdateLists on every active ModuleCore in the loaded scenes.
 */
using UnityEngine;

public class EditorExtensions : MonoBehaviour {

 

	public static void UpdateModuleCore () 
    {
        foreach(ModuleCore Core in FindObjectsOfType<ModuleCore>())
        {
            Core.UpdateLists();
        }
	}

}
