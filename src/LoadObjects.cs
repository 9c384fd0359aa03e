/*
 * Additively loads scene Level on entering Load. On exiting Remove, it destroys the object named
 * Level and frees unused assets.
 */
using UnityEngine;
[System.Serializable]
public class LoadObjects : MonoBehaviour {
	public string Level;
	public AreaTrigger Load;
	public AreaTrigger Remove;
	public bool Loaded;
	
void Update () {


	if(Load.enter && !Loaded){
	Loaded=true;
	Application.LoadLevelAdditiveAsync(Level);
	}
	if(Remove.exit && Loaded){
	Loaded=false;
	Destroy(GameObject.Find(Level));
	Resources.UnloadUnusedAssets();
	}
}
}
