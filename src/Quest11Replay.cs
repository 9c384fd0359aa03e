/*
 * Replays the second quest stage as a challenge. It moves the player to a fixed start and marks
 * challenge points on the minimap instead of the objective. Start then waits for the same area
 * trigger, turret destruction and completion trigger as the quest. When the replay is done it
 * raises the saved result by one medal step. Update runs alongside and cancels the replay when the
 * ship's health drops below 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Quest11Replay : MonoBehaviour
{
    //Scripts
    public FloatingJoystick Joystick;
    public ShipCamera Cam;
    public MiniMap Map;
    public Gate QuestGate;
    public MusicMan Music;
    public QuestIcon Icon;
    //Scripts
    //Local
    public QuestTrigger QuestTrigger;
    public QuestTrigger QuestCompTrigger;
    public AreaTrigger StartTrigger;
    public GameObject GateTurret1;
    public GameObject GateTurret2;
    public QuestMessage QuestMsg;
    public QuestMessage QuestCompMsg;
    public Transform SanPedro;
    public GameObject NextQuest;
    public Transform Player;
    public ShipControl PlayerShip;
    //Local

    // Use this for initialization
    public virtual IEnumerator  Start()
    {
        Joystick = GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)) as FloatingJoystick;
        Cam = GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)) as ShipCamera;
        Map = GameObject.Find("Map").GetComponent(typeof(MiniMap)) as MiniMap;
        QuestGate = GameObject.Find("GreyGate1").GetComponent(typeof(Gate)) as Gate;
        Music = GameObject.Find("Music").GetComponent(typeof(MusicMan)) as MusicMan;
        Icon = GameObject.Find("QuestIconGreyLand").GetComponent(typeof(QuestIcon)) as QuestIcon;
        Player = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
        // Both lookups use the object tagged Player, so the position and the health come from the
        // same ship.
        PlayerShip = GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl)) as ShipControl;
        Player.position = new Vector3(296, 2.1f, 154);
        Map.ChallengeActive = true;
        Map.Challenge = new Vector3(354, 11, 184);
        while (!StartTrigger.enter)
        {
            yield return null;
        }
        StartCoroutine(Music.PlayBattle());
        Map.Challenge = new Vector3(340, 11, 424);
        while (GateTurret1 != null || GateTurret2 != null)
        {
            yield return null;
        }
        StartCoroutine(QuestGate.Open());
        while (!QuestCompTrigger.enter)
        {
            yield return null;
        }
        StartCoroutine(Music.PlayBackground());
        Joystick.Disable();
        Music.QuestComplete();
        QuestCompMsg.Open();
        while (!QuestCompMsg.Okay)
        {
            yield return null;
        }
        Joystick.enabled = true;
        Map.ChallengeActive = false;
        // The else-if chain raises the result by one step for each finished replay: "Comp1"
        // becomes "Comp2" with silver, and "Comp2" becomes "Comp3" with gold. "Comp3" or any other
        // value is left unchanged and no icon changes.
        if (PlayerPrefs.GetString("Quest11") == "Comp1")
        {
            PlayerPrefs.SetString("Quest11", "Comp2");
            Icon.Silver();
        }
        else
        {
            if (PlayerPrefs.GetString("Quest11") == "Comp2")
            {
                PlayerPrefs.SetString("Quest11", "Comp3");
                Icon.Gold();
            }
        }
        Object.Destroy(gameObject);
    }

    //Update is called once per frame
    public virtual void  Update()
    {
        // Health is compared below 1, so a value of 0 or less ends the challenge. Destroying this
        // object also stops the Start coroutine, so no medal is awarded.
        if (PlayerShip.Health < 1)
        {
            Map.ChallengeActive = false;
            Object.Destroy(gameObject);
        }
    }
    public virtual void  Main()
    {
    }

}
