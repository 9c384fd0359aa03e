/*
 * Cross-fades music tracks, tracking the playing one by name in CurrentMusic. Each Play coroutine
 * lowers the current track by FadeSpeed per yield until it reaches zero, then sets the new track
 * to Volume, records its name and plays it. Silence only fades; Dim stops near 0.2, and UnDim
 * climbs back to Volume. SetVolume applies Volume to the current track alone.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class MusicMan : MonoBehaviour {
	public AudioSource Intro;
	public AudioSource Background;
	public AudioSource Background1;
	public AudioSource Background2;
	public AudioSource Background3;
	public AudioSource Encounter;
	public AudioSource Battle;
	public AudioSource Drums;
	public string CurrentMusic;
	/// <summary>
	/// Volume change per step; at 0.05, a track at 1.0 takes 20 steps to reach zero.
	/// </summary>
	public float FadeSpeed;
	/// <summary>
	/// Target level for a newly started track, and the ceiling UnDim rises to.
	/// </summary>
	public float Volume = 1;
	/// <summary>
	/// Selects the source PlayBackground uses next: 1 to 3 pick Background1–3, 4 picks Intro, and
	/// then it wraps to 1.
	/// </summary>
	public int CurrentBG = 1;
	
/// <summary>
/// Only four named tracks are covered; Drums keeps its own volume.
/// </summary>
public void SetVolume(){
	if(CurrentMusic=="Intro")
		Intro.volume=Volume;
	
	if(CurrentMusic=="Background")
		Background.volume=Volume;
	
	if(CurrentMusic=="Encounter")
		Encounter.volume=Volume;
	
	if(CurrentMusic=="Battle")
		Battle.volume=Volume;
	}

/// <summary>
/// If Intro is already current, it restarts at Volume without a fade.
/// </summary>
public IEnumerator PlayIntro(){
	if(CurrentMusic=="Background")
	while(Background.volume>0){
		Background.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Encounter")
	while(Encounter.volume>0){
		Encounter.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Battle")
	while(Battle.volume>0){
		Battle.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	Intro.volume=Volume;
	CurrentMusic="Intro";
	Intro.Play();
}

/// <summary>
/// Also fades Background when it is current, so calling this again moves to the next source in the
/// rotation.
/// </summary>
public IEnumerator PlayBackground(){
	if(CurrentMusic=="Intro")
	while(Intro.volume>0){
		Intro.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Encounter")
	while(Encounter.volume>0){
		Encounter.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Battle")
	while(Battle.volume>0){
		Battle.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Background")
	while(Background.volume>0){
		Background.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	// Background is reassigned here, so later fades act on the newly chosen source.
	if(CurrentBG==1)
	{
		Background = Background1;
		CurrentBG = 2;
	}else if(CurrentBG==2)
	{
		Background = Background2;
		CurrentBG = 3;
	}else if(CurrentBG==3)
	{
		Background = Background3;
		CurrentBG = 4;
	}else if(CurrentBG==4)
	{
		// After Background3, the Intro source is reused as background music while CurrentMusic
		// still reads Background.
		Background = Intro;
		CurrentBG = 1;
	}
	
	Background.volume=Volume;
	CurrentMusic="Background";
	Background.Play();
}

public IEnumerator PlayEncounter(){
	if(CurrentMusic=="Intro")
	while(Intro.volume>0){
		Intro.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Background")
	while(Background.volume>0){
		Background.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Battle")
	while(Battle.volume>0){
		Battle.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}

	Encounter.volume=Volume;
	CurrentMusic="Encounter";
	Encounter.Play();
}

public IEnumerator PlayBattle(){
	if(CurrentMusic=="Intro")	
	while(Intro.volume>0){
		Intro.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Background")
	while(Background.volume>0){
		Background.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Encounter")
	while(Encounter.volume>0){
		Encounter.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	Battle.volume=Volume;
	CurrentMusic="Battle";
	Battle.Play();
}

public IEnumerator Silence(){
	if(CurrentMusic=="Intro")
	while(Intro.volume>0){
		Intro.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Background")
	while(Background.volume>0){
		Background.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Encounter")
	while(Encounter.volume>0){
		Encounter.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Battle")
	while(Battle.volume>0){
		Battle.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
}

/// <summary>
/// Lowers the current track until it is no longer above 0.2, so it stays faintly audible.
/// </summary>
IEnumerator Dim(){
	if(CurrentMusic=="Intro")
	while(Intro.volume>0.2f){
		Intro.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Background")
	while(Background.volume>0.2f){
		Background.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Encounter")
	while(Encounter.volume>0.2f){
		Encounter.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Battle")
	while(Battle.volume>0.2f){
		Battle.volume -= FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
}

/// <summary>
/// Raises the current track in FadeSpeed steps until it reaches at least Volume.
/// </summary>
IEnumerator UnDim(){
	if(CurrentMusic=="Intro")
	while(Intro.volume<Volume){
		Intro.volume += FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Background")
	while(Background.volume<Volume){
		Background.volume += FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Encounter")
	while(Encounter.volume<Volume){
		Encounter.volume += FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
	
	if(CurrentMusic=="Battle")
	while(Battle.volume<Volume){
		Battle.volume += FadeSpeed;
		yield return typeof(WaitForFixedUpdate);
	}
}

/// <summary>
/// Plays Drums over whatever is playing, without fading anything.
/// </summary>
public void QuestComplete(){
	Drums.Play();
}
}
