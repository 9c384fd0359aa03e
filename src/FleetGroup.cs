/*
 * Steers a group object toward the player and marks it on the minimap. Start finds the object
 * named Map and sets its Objective to this group's position at height 11, with red textures. Each
 * physics step the group closes in on the player. Once all four ship references read null, the
 * textures turn white and the group destroys itself.
 */
using UnityEngine;
[System.Serializable]
public class FleetGroup : MonoBehaviour
{
    public GameObject player;
    public MiniMap Map;
    public Texture RedMarker;
    public Texture RedArrow;
    public Texture WhiteMarker;
    public Texture WhiteArrow;

    public GameObject Ship1;
    public GameObject Ship2;
    public GameObject Ship3;
    public GameObject Ship4;
    public void Start()
    {

        Map = (MiniMap) GameObject.Find("Map").GetComponent(typeof(MiniMap));
        Map.Objective = new Vector3( this.transform.position.x, 11,this.transform.position.z);
        Map.MarkerTex = RedMarker;
        Map.ArrowTex = RedArrow;
    }
    public void FixedUpdate()
    {
        if(player == null)
            player = GameObject.FindWithTag("Player");

        // Get enemy distance...anything you need
 
            if (Vector3.Distance(transform.position, player.transform.position) > 6 )
            {
                // Rotate towards player
                Quaternion targetRotation =
                    Quaternion.LookRotation(player.transform.position - transform.position);
                transform.rotation = 
                    Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);


                transform.Translate(Vector3.forward * 0.1f);
          
        }
        // Destroyed objects compare equal to null in Unity, so this also counts ships that were
        // never assigned.
        if(Ship1 == null && Ship2 == null && Ship3 == null && Ship4 == null)
        {
            Map.MarkerTex = WhiteMarker;
            Map.ArrowTex = WhiteArrow;
            Destroy(gameObject);
        }
    }
}
