/*
 * Runs a two-stage quest as one coroutine whose stage is stored under the "Quest4" PlayerPrefs
 * key, so progress survives reloads. Stage "Active" closes the gate, points the minimap at the
 * quest giver and waits for the trigger and the message before advancing to "Active2". Stage
 * "Active2" guides the player through two areas and a battle, then waits at a return trigger. It
 * then records completion, unlocks "Quest5" and hands over to NextQuest. Any other stored value
 * lets the coroutine end without doing anything.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Quest4 : MonoBehaviour
{
    public FloatingJoystick Joystick;
    public ShipCamera Cam;
    public MiniMap Map;
    public Gate QuestGate;
    public MusicMan Music;
    public QuestIcon Icon;
    public QuestTrigger QuestTrigger;
    public QuestTrigger QuestCompTrigger;
    public AreaTrigger StartTrigger;
    public AreaTrigger EventTrigger;
    public QuestMessage QuestMsg;
    public QuestMessage QuestCompMsg;
    public SpeechBubble WhyAttackSpeech;
    public SpeechBubble InvestigateSpeech;
    public Transform SanPedro;
    public GameObject NextQuest;
    public AztecFrigate LastShip;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, and each yield return null resumes on the
    /// next frame, so every wait loop below polls once per frame.
    /// </summary>
    public virtual IEnumerator Start()
    {
        // These references are looked up by scene object name at startup, so the names must match
        // objects present in the scene.
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
        Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
        this.QuestGate = (Gate)GameObject.Find("TikenharuGate").GetComponent(typeof(Gate));
        this.Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
        this.Icon = (QuestIcon)GameObject.Find("QuestIconTikenharu").GetComponent(typeof(QuestIcon));
        if (PlayerPrefs.GetString("Quest4") == "Active")
        {
            while (PlayerPrefs.GetString("Quest4") != "Active")
            {
                yield return null;
            }

            this.QuestTrigger.enabled = true;
            StartCoroutine_Auto(this.QuestGate.Close());
            Map.Objective = new Vector3(106, 11, -61);
            while (!this.QuestTrigger.enter)
            {
                yield return null;
            }

            // Input is turned off and the camera is moved to SanPedro; both are restored only
            // after the player confirms the message.
            this.Joystick.Disable();
            Cam.target = this.SanPedro;
            yield return new WaitForSeconds(1);
            this.QuestMsg.Open();
            while (!this.QuestMsg.Okay)
            {
                yield return null;
            }

            Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
            this.Joystick.enabled = true;
            // The stage is written before the next check runs, so a fresh "Active" run falls
            // straight into the "Active2" block within the same coroutine.
            PlayerPrefs.SetString("Quest4", "Active2");
        }

        // A saved game that resumes at "Active2" starts here, skipping the gate closing and the
        // first message.
        if (PlayerPrefs.GetString("Quest4") == "Active2")
        {
            Map.Objective = new Vector3(250, 11, -290);
            while (!this.StartTrigger.enter)
            {
                yield return null;
            }

            // Battle music starts once the first area is entered, and the objective then moves on
            // to the second area.
            StartCoroutine_Auto(this.Music.PlayBattle());
            Map.Objective = new Vector3(470, 11, -318);
            while (!this.EventTrigger.enter)
            {
                yield return null;
            }

            this.WhyAttackSpeech.Target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
            this.WhyAttackSpeech.Speak();
            yield return new WaitForSeconds(3.5f);
            this.InvestigateSpeech.Target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
            this.InvestigateSpeech.Speak();
            // Completion depends only on the assigned LastShip, and any health of 0 or below ends
            // the wait.
            while (this.LastShip.Health > 0)
            {
                yield return null;
            }

            // The return trigger is enabled only after that ship is down.
            this.QuestCompTrigger.enabled = true;
            while (!this.QuestCompTrigger.enter)
            {
                yield return null;
            }

            StartCoroutine_Auto(this.Music.PlayBackground());
            StartCoroutine_Auto(this.QuestGate.Open());
            this.Joystick.Disable();
            this.Music.QuestComplete();
            this.QuestCompMsg.Open();
            while (!this.QuestCompMsg.Okay)
            {
                yield return null;
            }

            this.Joystick.enabled = true;
            // After the one-second pause the icon turns bronze and the stage is saved as "Comp1",
            // the value the replay class upgrades to silver and gold.
            yield return new WaitForSeconds(1);
            this.Icon.Bronze();
            PlayerPrefs.SetString("Quest4", "Comp1");
            PlayerPrefs.SetString("Quest5", "Active");
            PlayerPrefs.Save();
            // The "Quest5" flag is saved before NextQuest is spawned, and destroying this object
            // ends the coroutine.
            Instantiate(this.NextQuest, Vector3.zero, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
