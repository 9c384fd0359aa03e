/*
 * Spawns a water prefab chosen from saved settings, and restores saved music and effects volumes
 * at scene start.
 */
using UnityEngine;
[System.Serializable]
public class LoadSettings : MonoBehaviour {
	public GameObject ReflectiveWater;
	public GameObject SimpleWater;
	public MusicMan Music;
	public Menu Menu;
	
void Start () {
	
		// A missing key reads as 0, meaning no choice yet. More than 800 MB of system memory
		// selects reflective water (2); otherwise simple water (1) is chosen, and the choice is
		// saved.
		if(PlayerPrefs.GetInt("ReflectiveWater")==0)
		if(SystemInfo.systemMemorySize>800)
		PlayerPrefs.SetInt("ReflectiveWater",2);
		else
		PlayerPrefs.SetInt("ReflectiveWater",1);
	
	if(PlayerPrefs.GetInt("ReflectiveWater")==2)
		Instantiate(ReflectiveWater,new Vector3(0,2,0),Quaternion.identity);
		
	if(PlayerPrefs.GetInt("ReflectiveWater")==1)
		Instantiate(SimpleWater,new Vector3(0,2,0),SimpleWater.transform.rotation);
		
	if(PlayerPrefs.GetInt("AudioSet")==1){
		Music.Volume = PlayerPrefs.GetFloat("MusicVolume");
		AudioListener.volume = PlayerPrefs.GetFloat("SFXVolume");
		Menu.MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
		Menu.SFXVolume = PlayerPrefs.GetFloat("SFXVolume");
		}
}
}
