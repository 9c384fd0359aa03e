/*
 * Runs one quest as a single Start coroutine that polls a flag each frame to move between stages.
 * It waits until the saved CurrentQuest is "Quest4". It then closes the gate and points the
 * minimap at the first trigger, and shows a briefing with the joystick locked and the camera on
 * SanPedro. The player is then guided to a start area, which brings in battle music, and on to a
 * completion trigger. On completion it restores music and gate, shows a message, saves "Quest5",
 * spawns NextQuest and destroys itself.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestDefault : MonoBehaviour
{
    public FloatingJoystick Joystick;
    public ShipCamera Cam;
    public MiniMap Map;
    public Gate QuestGate;
    public MusicMan Music;
    public QuestTrigger QuestTrigger;
    public QuestTrigger QuestCompTrigger;
    public AreaTrigger StartTrigger;
    public QuestMessage QuestMsg;
    public QuestMessage QuestCompMsg;
    public SpeechBubble Speech;

    public Transform SanPedro;

    public GameObject NextQuest;

    public virtual System.Collections.IEnumerator Start()
    {
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
        Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
        QuestGate = (Gate)GameObject.Find("Gate").GetComponent(typeof(Gate));
        Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));

        // PlayerPrefs is read once per frame until the stored quest name matches, so this object
        // can sit in the scene inactive in effect.
        while (PlayerPrefs.GetString("CurrentQuest") != "Quest4")
            yield return null;


        QuestTrigger.enabled = true;

        StartCoroutine(QuestGate.Close());
        Map.Objective = new Vector3(106, 11, -61);

        while (!QuestTrigger.enter)
            yield return null;

        // Controls lock while the camera shows SanPedro and stay locked until the player confirms
        // the message.
        Joystick.Disable();

        Cam.target = SanPedro;

        yield return new WaitForSeconds(1);

        QuestMsg.Open();
        while (!QuestMsg.Okay)
            yield return null;

        Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));

        Joystick.enabled = true;

        Map.Objective = new Vector3(-187, 11, -208);

        // Battle music starts only once the player reaches the start area, and the completion
        // trigger is enabled after that.
        while (!StartTrigger.enter)
            yield return null;

        StartCoroutine(Music.PlayBattle());

        Map.Objective = new Vector3(-278, 11, -118);

        QuestCompTrigger.enabled = true;

        while (!QuestCompTrigger.enter)
            yield return null;

        StartCoroutine(Music.PlayBackground());
        StartCoroutine(QuestGate.Open());
        Joystick.Disable();

        Music.QuestComplete();

        QuestCompMsg.Open();
        while (!QuestCompMsg.Okay)
            yield return null;

        Joystick.enabled = true;

        // The new quest name is saved before NextQuest is spawned, so a quest object that reads
        // CurrentQuest in its Start sees "Quest5".
        PlayerPrefs.SetString("CurrentQuest", "Quest5");

        Instantiate(NextQuest, Vector3.zero, Quaternion.identity);

        Destroy(gameObject);

        yield break;
    }

    public virtual void Main()
    {
    }

}
