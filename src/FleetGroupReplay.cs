/*
 * Start records this group's position, at height 11, as the map's Challenge point and leaves the
 * marker textures alone. While the player is more than 6 units away, each physics step Slerps the
 * rotation toward the player at a Time.deltaTime rate and moves 0.1 units along local forward. The
 * group destroys itself once all four ship references are null.
 */
using UnityEngine;

[System.Serializable]
public class FleetGroupReplay : MonoBehaviour
{
    public GameObject player;
    public MiniMap Map;
    public GameObject Ship1;
    public GameObject Ship2;
    public GameObject Ship3;
    public GameObject Ship4;
    public void Start()
    {

        Map = (MiniMap) GameObject.Find("Map").GetComponent(typeof(MiniMap));
        Map.Challenge = new Vector3( this.transform.position.x, 11,this.transform.position.z);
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
        if(Ship1 == null && Ship2 == null && Ship3 == null && Ship4 == null)
        {
            Destroy(gameObject);
        }
    }
}
