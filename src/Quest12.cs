/*
 * Runs a scripted quest as one coroutine that Unity starts: it finds scene objects by name or tag,
 * opens two gates, then moves through stages that each wait on a trigger flag, a timer, the boss's
 * health or a distance. Each stage then switches the camera target, the joystick, animators,
 * speech bubbles and music. MovePlayer runs alongside Start while the boss moves, sliding the
 * player toward one of two marker points. When the last trigger fires, it updates the quest icon,
 * spawns the next quest object, writes progress to PlayerPrefs and destroys its own GameObject.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

[System.Serializable]
public class Quest12 : MonoBehaviour
{
    /// <summary>
    /// Because Start returns IEnumerator, Unity runs it as a coroutine. Each `yield return null`
    /// loop checks its condition once per frame, so stages advance in strict order.
    /// </summary>
    public IEnumerator Start()
    {
        // These lookups replace any Inspector values for the eight fields they set. If a named
        // object is missing, Find returns null and the chained GetComponent call throws.
        Joystick = ((FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)));
        Cam = ((ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)));
        Map = ((MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap)));
        Music = ((MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan)));
        Icon = ((QuestIcon)GameObject.Find("QuestIconCastle").GetComponent(typeof(QuestIcon)));
        Waterfall = ((Animator)GameObject.Find("WaterfallDoor").GetComponent(typeof(Animator)));
        CamShake = ((Animation)GameObject.Find("Camera").GetComponent(typeof(Animation)));
        PlayerPos = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        // Both gate coroutines run on their own; Start does not wait for them to finish.
        StartCoroutine(((Gate)GameObject.Find("GreyGate1").GetComponent(typeof(Gate))).Open());
        StartCoroutine(((Gate)GameObject.Find("GreyGate2").GetComponent(typeof(Gate))).Open());
        Map.Objective = new Vector3(355, 11, 434);
        while (!QuestTrigger.enter) yield return null;
        // Input stays off while the camera shows the door, for 1 s before the trigger and 4 s
        // after it, and is then given back.
        Joystick.Disable();
        {
            Cam.target = ((Transform)GameObject.Find("WaterfallDoor").GetComponent(typeof(Transform)));
        }

        yield return new WaitForSeconds(1f);
        {
            Waterfall.SetTrigger(Animator.StringToHash("Open"));
        }

        {
            StartCoroutine(Music.PlayEncounter());
        }

        yield return new WaitForSeconds(4f);
        {
            Cam.target = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        }

        Joystick.enabled = true;
        Map.Objective = new Vector3(424, 11, 515);
        while (!StartTrigger.enter) yield return null;
        // Blocker stays enabled from here until after the second player speech, when EndBlocker
        // takes over.
        Waterfall.SetTrigger(Animator.StringToHash("Close"));
        {
            Blocker.enabled = true;
        }

        Joystick.Disable();
        {
            Cam.target = VaynePos;
        }

        yield return new WaitForSeconds(1f);
        VayneSpeech1.Speak();
        yield return new WaitForSeconds(4f);
        {
            Cam.target = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        }

        yield return new WaitForSeconds(1f);
        {
            // The speech target is looked up by tag again here rather than reusing PlayerPos.
            PlayerSpeech1.Target = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        }

        PlayerSpeech1.Speak();
        yield return new WaitForSeconds(4f);
        {
            Joystick.enabled = true;
        }

        {
            StartCoroutine(Music.PlayBattle());
        }

        {
            Vayne.Hostile = true;
        }

        while (Vayne.Health > 5) yield return null;
        // The fight stage ends once Vayne.Health is 5 or less, not at zero.
        Joystick.Disable();
        {
            Cam.target = VaynePos;
        }

        yield return new WaitForSeconds(1f);
        VayneSpeech2.Speak();
        {
            // GoToShootPosition runs in parallel. Start later polls until VaynePos is within 3
            // units of ShootPos and then waits a further 4 s.
            StartCoroutine(Vayne.GoToShootPosition());
        }

        yield return new WaitForSeconds(2f);
        {
            Cam.target = Pillar;
        }

        StartCoroutine(MovePlayer());
        while (Vector3.Distance(VaynePos.position, ShootPos.position) > 3) yield return null;
        yield return new WaitForSeconds(4f);
        // The hash is computed once and reused for all three rockfall animators.
        int Play = Animator.StringToHash("Play");
        Rockfall.SetTrigger(Play);
        {
            CamShake.Play();
        }

        {
            // A rate of 4 starts the particle emission; it is set back to 0 when the quest ends.
            FallingRocks.emissionRate = 4;
        }

        {
            Cam.target = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        }

        yield return new WaitForSeconds(3f);
        {
            PlayerSpeech2.Target = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        }

        PlayerSpeech2.Speak();
        yield return new WaitForSeconds(4f);
        {
            Joystick.enabled = true;
        }

        {
            Blocker.enabled = false;
        }

        {
            EndBlocker.enabled = true;
        }

        {
            QuestCompTrigger.enabled = true;
        }

        while (!Rockfall2Trigger.enter) yield return null;
        // Rockfall3Trigger is only checked after Rockfall2Trigger has fired, so the rockfalls
        // always play in order.
        Rockfall2.SetTrigger(Play);
        while (!Rockfall3Trigger.enter) yield return null;
        Rockfall3.SetTrigger(Play);
        while (!QuestCompTrigger.enter) yield return null;
        {
            CamShake.Stop();
        }

        {
            FallingRocks.emissionRate = 0;
        }

        yield return new WaitForSeconds(1f);
        Icon.Bronze();
        {
            Joystick.Disable();
        }

        Instantiate(NextQuest, Vector3.zero, Quaternion.identity);
        {
            // Save writes both keys to storage before the object is destroyed.
            PlayerPrefs.SetString("Quest12", "Comp1");
        }

        {
            PlayerPrefs.SetString("QuestEnd", "Active");
        }

        PlayerPrefs.Save();
        yield return new WaitForSeconds(1f);
        // Destroying the GameObject also ends any coroutines still running on this component.
        Destroy(gameObject);
    }

    /// <summary>
    /// The player goes to PlayerPosN if z is above 520, otherwise to PlayerPosS (z of exactly 520
    /// goes south). Each frame, Lerp covers a deltaTime share of the remaining gap, about 1/60 at
    /// 60 fps. The approach therefore slows as it nears the marker and stops within 3 units.
    /// </summary>
    public IEnumerator MovePlayer()
    {
        {
            PlayerPos = ((Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform)));
        }

        if (!(PlayerPos.position.z <= 520))
            while (Vector3.Distance(PlayerPos.position, PlayerPosN.position) > 3)
            {
                {
                    PlayerPos.position = Vector3.Lerp(PlayerPos.position, PlayerPosN.position, Time.deltaTime);
                }

                yield return null;
            }
        else
            while (Vector3.Distance(PlayerPos.position, PlayerPosS.position) > 3)
            {
                {
                    PlayerPos.position = Vector3.Lerp(PlayerPos.position, PlayerPosS.position, Time.deltaTime);
                }

                yield return null;
            }
    }

    public FloatingJoystick Joystick;

    public ShipCamera Cam;

    public MiniMap Map;

    public MusicMan Music;

    public QuestIcon Icon;

    public QuestTrigger QuestTrigger;

    public QuestTrigger QuestCompTrigger;

    public AreaTrigger StartTrigger;

    public AreaTrigger Rockfall2Trigger;

    public AreaTrigger Rockfall3Trigger;

    public SpeechBubble VayneSpeech1;

    public SpeechBubble VayneSpeech2;

    public SpeechBubble PlayerSpeech1;

    public SpeechBubble PlayerSpeech2;

    public Animator Waterfall;

    public Animator Rockfall;

    public Animator Rockfall2;

    public Animator Rockfall3;

    public VayneBoss Vayne;

    public Transform VaynePos;

    public GameObject NextQuest;

    public Animation CamShake;

    /// <summary>
    /// Both Start and MovePlayer reassign this from the Player tag, so an Inspector value is not
    /// kept.
    /// </summary>
    public Transform PlayerPos;

    public Transform PlayerPosN;

    public Transform PlayerPosS;

    public Transform Pillar;

    public Transform ShootPos;

    public Collider Blocker;

    public Collider EndBlocker;

    public ParticleSystem FallingRocks;
}
