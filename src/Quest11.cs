/*
 * Runs the quest as a coroutine from Start, with progress kept in PlayerPrefs under "Quest11". The
 * "Active" stage waits for the player to reach a trigger and shows a message while the camera
 * looks at SanPedro. It then saves "Active2", so play goes straight on into the second stage. That
 * stage waits for the start area, for both gate turrets to be destroyed and for the completion
 * trigger. It then shows the completion message, marks the quest done, activates Quest12, spawns
 * NextQuest and destroys this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Quest11 : MonoBehaviour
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
    public Transform CastleView;
    //Local

    // Use this for initialization
    public virtual IEnumerator  Start()
    {
        // These lookups by name run on every Start and overwrite any values assigned in the
        // inspector.
        Joystick = GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)) as FloatingJoystick;
        Cam = GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)) as ShipCamera;
        Map = GameObject.Find("Map").GetComponent(typeof(MiniMap)) as MiniMap;
        QuestGate = GameObject.Find("GreyGate1").GetComponent(typeof(Gate)) as Gate;
        Music = GameObject.Find("Music").GetComponent(typeof(MusicMan)) as MusicMan;
        Icon = GameObject.Find("QuestIconGreyLand").GetComponent(typeof(QuestIcon)) as QuestIcon;
        // Any other saved value skips both stages, so Start ends at once and the object stays in
        // the scene.
        if (PlayerPrefs.GetString("Quest11") == "Active")
        {
            Map.Objective = new Vector3(106, 11, -61);
            // This loop checks the trigger once per frame, and the player keeps control of the
            // ship until the trigger is entered.
            while (!QuestTrigger.enter)
            {
                yield return null;
            }
            Joystick.Disable();
            Cam.target = SanPedro;
            yield return new WaitForSeconds(1);
            QuestMsg.Open();
            while (!QuestMsg.Okay)
            {
                yield return null;
            }
            Cam.target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
            Joystick.enabled = true;
            // The second check below reads this new value, so play continues without a reload. A
            // reload after this point resumes at the second stage.
            PlayerPrefs.SetString("Quest11", "Active2");
        }
        if (PlayerPrefs.GetString("Quest11") == "Active2")
        {
            Map.Objective = new Vector3(354, 11, 184);
            while (!StartTrigger.enter)
            {
                yield return null;
            }
            StartCoroutine(Music.PlayBattle());
            Map.Objective = new Vector3(340, 11, 424);
            // Unity treats destroyed objects as equal to null, so this loop ends only once both
            // turrets are gone.
            while (GateTurret1 != null || GateTurret2 != null)
            {
                yield return null;
            }
            StartCoroutine(QuestGate.Open());
            while (!QuestCompTrigger.enter)
            {
                yield return null;
            }
            StartCoroutine(Music.Silence());
            Joystick.Disable();
            yield return new WaitForSeconds(1);
            Cam.target = CastleView;
            yield return new WaitForSeconds(2);
            Music.QuestComplete();
            QuestCompMsg.Open();
            while (!QuestCompMsg.Okay)
            {
                yield return null;
            }
            Joystick.enabled = true;
            yield return new WaitForSeconds(1);
            Cam.target = GameObject.FindWithTag("Player").GetComponent(typeof(Transform)) as Transform;
            yield return new WaitForSeconds(1);
            Icon.Bronze();
            // The result, the Quest12 activation and Save are all written before NextQuest is
            // spawned.
            PlayerPrefs.SetString("Quest11", "Comp1");
            PlayerPrefs.SetString("Quest12", "Active");
            PlayerPrefs.Save();
            Object.Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
            Object.Destroy(gameObject);
        }
    }

    public virtual void  Main()
    {
    }

}
