/*
 * Steers a dolphin pod every physics step. It finds the player, ship and joystick when they are
 * unset, and uses the AreaTrigger flags to track whether the player is in the dolphin area. It
 * follows a point ahead of the ship only while the player is inside and the joystick is pushed
 * vertically; otherwise it loops through four waypoints.
 */
using UnityEngine;
[System.Serializable]
public class DolphinPodMovement : MonoBehaviour {
	public Transform Waypoint1;
	public Transform Waypoint2;
	public Transform Waypoint3;
	public Transform Waypoint4;
	public int currentWaypoint;
	public AreaTrigger DolphinArea;
	public bool Inside;
	public Transform Player;
	public ShipControl Ship;
	public FloatingJoystick Joy;
void FixedUpdate (){
	if(Player==null){
	Player = GameObject.FindWithTag("Player").GetComponent<Transform>();
	Ship = GameObject.FindWithTag("Player").GetComponent<ShipControl>();
	}
	
	if(Joy==null)
	Joy = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();

	// Exit is read after enter, so if both flags are set in the same step, Inside ends false.
	if(DolphinArea.enter)
	Inside=true; 
	
	if(DolphinArea.exit)
	Inside=false; 

	if(Inside)
	if(Joy.position.y!=0)
	FollowPlayer();
	else
	FollowWaypoints();
	else
		FollowWaypoints();
}


void FollowPlayer(){
		Quaternion rotation = Quaternion.LookRotation((Player.position + (Player.transform.forward *(Ship.speed*5)))-transform.position);
		// Speed is 1% of the distance to the aim point, clamped to 0.1–0.8: 50 units away gives
		// 0.5, and 5 units gives 0.05, raised to 0.1.
		float speed = Vector3.Distance(transform.position,(Player.position + (Player.transform.forward *(Ship.speed*5))))*0.01f;
		transform.rotation = Quaternion.Slerp(transform.rotation,rotation ,0.03f);	
		transform.Translate(Vector3.forward * Mathf.Clamp(speed,0.1f,0.8f)); 
}


void FollowWaypoints(){
	Quaternion rotation = default(Quaternion);
	if(currentWaypoint==1){
		rotation = Quaternion.LookRotation(Waypoint1.position-transform.position);
		if(Vector3.Distance(transform.position,Waypoint1.position)<10)
			currentWaypoint=2;
	}

	// The checks run in order, so reaching a waypoint aims at the next one in the same call.
	if(currentWaypoint==2){
		rotation = Quaternion.LookRotation(Waypoint2.position-transform.position);
		if(Vector3.Distance(transform.position,Waypoint2.position)<10)
			currentWaypoint=3;
	}

	if(currentWaypoint==3){
		rotation = Quaternion.LookRotation(Waypoint3.position-transform.position);
		if(Vector3.Distance(transform.position,Waypoint3.position)<10)
			currentWaypoint=4;
	}

	if(currentWaypoint==4){
		rotation = Quaternion.LookRotation(Waypoint4.position-transform.position);
		if(Vector3.Distance(transform.position,Waypoint4.position)<10)
			currentWaypoint=1;
	}


	transform.rotation = Quaternion.Slerp(transform.rotation,rotation ,0.01f);	
    transform.Translate(Vector3.forward * 0.2f);

}
}
