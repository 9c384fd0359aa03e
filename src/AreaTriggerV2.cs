/*
 * Forwards every trigger enter and exit, from any collider and with no tag check, to Receiver as
 * messages named from Id, such as Area3Enter for Id 3.
 */
using UnityEngine;

public class AreaTriggerV2 : MonoBehaviour {
   	public GameObject Receiver;
   	public string Id;
   	
   	public void OnTriggerEnter(Collider theCollision) {
   		Receiver.SendMessage("Area"+Id+"Enter");
    }
    
    public void OnTriggerExit(Collider theCollision) {
   		Receiver.SendMessage("Area"+Id+"Exit");
    }
}
