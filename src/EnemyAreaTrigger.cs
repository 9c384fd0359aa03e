/*
 * Raises the short-lived flags enter and exit when an object named exactly EnemyShip enters or
 * leaves this trigger, so other scripts can poll for these events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class EnemyAreaTrigger : MonoBehaviour
{
    public bool exit;
    public bool enter;
    public virtual IEnumerator OnTriggerEnter(Collider theCollision)
    {
        if (theCollision.gameObject.name == "EnemyShip")
        {
            // The flag is set, and it is cleared again once the coroutine resumes after its single
            // yield, so a poller has to check on every frame or it can miss it.
            enter = true;
            yield return typeof(WaitForFixedUpdate);
            enter = false;
        }
    }

    public virtual IEnumerator OnTriggerExit(Collider theCollision)
    {
        if (theCollision.gameObject.name == "EnemyShip")
        {
            exit = true;
            yield return typeof(WaitForFixedUpdate);
            exit = false;
        }
    }
}
