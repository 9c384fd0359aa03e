/*
 * A quest waypoint that plays its opening animation and only then enables its collider. When the
 * player enters, it raises enter briefly and then plays its closing animation.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestTrigger : MonoBehaviour
{
    public bool exit;
    public bool enter;
    public bool active;

    public virtual System.Collections.IEnumerator Start()
    {
        animation.Play("QuestTriggerOpen");
        yield return new WaitForSeconds(animation["QuestTriggerOpen"].length);
        animation.Play("QuestTrigger");

        collider.enabled = true;
        yield break;
    }

    public virtual System.Collections.IEnumerator OnTriggerEnter(Collider theCollision)
    {
        if (theCollision.gameObject.tag == "Player")
        {
            enter = true;
            // enter stays true only until this coroutine resumes, so a quest coroutine polling it
            // each frame has to see it within that window.
            yield return typeof(WaitForFixedUpdate);

            enter = false;
            animation.Play("QuestTriggerClose");
        }

        yield break;
    }

    public virtual void Main()
    {
    }

}
