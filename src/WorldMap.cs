using UnityEngine;
using System.Collections;

public class WorldMap : MonoBehaviour
{
	
	public LayerMask WorldLayers;
	public LayerMask MapLayers;
	
	public ShipCamera Cam;
	public Transform CamTarget;
	
	public bool MapMode = false;
	
	public Button MapButton ;
	
	public Animation Gui;
	public FloatingJoystick JoyStick;
	
	
	public virtual void Update ()
	{
		
		
		
		
		// Both checks read the same flag; each transition clears it first, so only one branch runs
		// per press.
		if (MapButton.Hit && !MapMode)
			ToMap () ;
		
		if (MapButton.Hit && MapMode)
			StartCoroutine(ToWorld ()) ;
	}
	
	
	public virtual void  ToMap ()
	{
		MapButton.Hit = false ;
		
		JoyStick.Disable();
		
		Cam.target = CamTarget;
		
		// Map mode shows only the map layers.
		Camera.main.cullingMask = MapLayers ;
		
		MapMode = true;
		
		Gui.Play("GuiFadeOut");
	}
	
	
	public virtual IEnumerator ToWorld ()
	{
		
		MapButton.Hit = false;
		
		JoyStick.enabled = true;
		
		
		Cam.target = (Transform) GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) ;
		
		MapMode = false;
		
		Gui.Play ("GuiFadeIn");
		
		// The world layers return only after the one second wait, letting the interface fade in
		// first, unless the map was opened again meanwhile.
		yield return new WaitForSeconds (1); 
		
		if (!MapMode)
			Camera.main.cullingMask = WorldLayers ;
	}
	
	
	
	
	
	
}
