/*
 * Replays the battle stage of the quest, using the minimap's Challenge marker instead of its
 * Objective. Start moves the player to a fixed point and runs the same sequence as the "Active2"
 * stage in Quest4: the areas, the speeches, the last ship and the completion message. It then
 * raises the saved "Quest4" result by one medal step. Update runs alongside and abandons the
 * replay when the player's health drops below 1. It clears the marker and destroys the object,
 * which also stops the Start coroutine.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Quest4Replay : MonoBehaviour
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
    public AztecFrigate LastShip;
    public Transform Player;
    public ShipControl PlayerStats;

    public virtual IEnumerator Start()
    {
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
        Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
        this.QuestGate = (Gate)GameObject.Find("TikenharuGate").GetComponent(typeof(Gate));
        this.Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
        this.Icon = (QuestIcon)GameObject.Find("QuestIconTikenharu").GetComponent(typeof(QuestIcon));
        // Player and PlayerStats both come from the object tagged "Player"; Update relies on
        // PlayerStats being set here.
        Player = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
        PlayerStats = (ShipControl)GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl));
        // The player is placed at a fixed start point before the first challenge marker is shown.
        Player.position = new Vector3(244, 2.1f, -242);
        Map.ChallengeActive = true;
        Map.Challenge = new Vector3(250, 11, -290);
        while (!this.StartTrigger.enter)
        {
            yield return null;
        }

        StartCoroutine_Auto(this.Music.PlayBattle());
        // Entering the start area both starts the battle music and moves the marker on to the
        // event area.
        Map.Challenge = new Vector3(470, 11, -318);
        while (!this.EventTrigger.enter)
        {
            yield return null;
        }

        this.WhyAttackSpeech.Target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
        this.WhyAttackSpeech.Speak();
        yield return new WaitForSeconds(3.5f);
        this.InvestigateSpeech.Target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
        this.InvestigateSpeech.Speak();
        // As in the first run, only LastShip's health decides when the fight is over.
        while (this.LastShip.Health > 0)
        {
            yield return null;
        }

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
        // The marker is cleared before any reward, so it disappears even when no upgrade applies.
        Map.ChallengeActive = false;
        // "Comp1" becomes "Comp2" with a silver icon, and "Comp2" becomes "Comp3" with gold. Any
        // other value, including "Comp3", is left unchanged and the icon stays the same, though
        // Save still runs.
        if (PlayerPrefs.GetString("Quest4") == "Comp1")
        {
            PlayerPrefs.SetString("Quest4", "Comp2");
            this.Icon.Silver();
        }
        else if (PlayerPrefs.GetString("Quest4") == "Comp2")
        {
            PlayerPrefs.SetString("Quest4", "Comp3");
            this.Icon.Gold();
        }

        PlayerPrefs.Save();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Checked every frame while Start waits; a health of 0.5 already ends the replay. No medal is
    /// written, because the destroyed object's coroutine stops.
    /// </summary>
    public virtual void Update()
    {
        if (this.PlayerStats.Health < 1)
        {
            Map.ChallengeActive = false;
            Destroy(this.gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
