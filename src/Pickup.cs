/*
 * Animates a collectible that spins every frame. In the start phase it grows from zero to full
 * size while its particles emit and its ring alpha eases toward 0.5. Touching the player switches
 * it to the end phase: it shrinks, stops emitting and fades the ring, and its parent is destroyed
 * four seconds later.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class Pickup : MonoBehaviour {
public string phase;
public ParticleSystem Particle1;
public ParticleSystem Particle2;
public GameObject Ring;
public Color color;
void Start () {
	phase = "start";
	Vector3 scale = transform.localScale;
	scale.x = 0;
	scale.y = 0;
	scale.z = 0;
	transform.localScale = scale;
}

void Update () {
	transform.Rotate(Vector3.up);
	
	if(phase == "start")
	if(transform.localScale.x < 1){
	Vector3 scale = transform.localScale;
	// At 0.02 per frame, growing from 0 to 1 takes 50 frames.
	scale.x += 0.02f;
	scale.y += 0.02f;
	scale.z += 0.02f;
	transform.localScale = scale;
	Particle1.enableEmission = true;
	Particle2.enableEmission = true;
	color.a = Mathf.Lerp(color.a, 0.5f, Time.deltaTime);
	Ring.renderer.material.SetColor("_TintColor",color);
	}
	
	if(phase == "end")
	if(transform.localScale.x > 0 ){
	Vector3 scale = transform.localScale;
	scale.x -= 0.02f;
	scale.y -= 0.02f;
	scale.z -= 0.02f;
	transform.localScale = scale;
	Particle1.enableEmission = false;
	Particle2.enableEmission = false;
	color.a = color.a-0.02f;
	Ring.renderer.material.SetColor("_TintColor",color);
	}
}

IEnumerator OnTriggerEnter (Collider theCollision){
if(theCollision.gameObject.tag == "Player"){
 phase= "end";
 yield return new WaitForSeconds(4);
 Destroy(transform.parent.gameObject);
}
}
}
