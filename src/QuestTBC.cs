/*
 * Marks a single objective: it enables the trigger, points the minimap at MarkerPos, and waits for
 * the player to arrive. On arrival it hides the objective marker and shows a message with the
 * joystick locked until confirmed. It neither changes CurrentQuest nor destroys itself.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestTBC : MonoBehaviour
{
    public FloatingJoystick Joystick;
    public MiniMap Map;
    public MusicMan Music;
    public QuestTrigger QuestTrigger;
    public QuestMessage QuestMsg;
    public MeshRenderer QuestMarker;

    public Transform MarkerPos;

    public virtual System.Collections.IEnumerator Start()
    {
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
        Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
        QuestMarker = (MeshRenderer)GameObject.Find("ObjectiveMarker").GetComponent(typeof(MeshRenderer));

        QuestTrigger.enabled = true;
        // Only MarkerPos's x and z are used. The height is fixed at 11, the same height
        // QuestDefault gives its objectives.
        Map.Objective = new Vector3(MarkerPos.position.x , 11, MarkerPos.position.z);

        while (!QuestTrigger.enter)
            yield return null;

        QuestMarker.enabled = false;
        Joystick.Disable();
        QuestMsg.Open();
        while (!QuestMsg.Okay)
            yield return null;

        Joystick.enabled = true;

        yield break;
    }

    public virtual void Main()
    {
    }

}
