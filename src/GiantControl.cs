/*
 * Drives a giant character from an on-screen joystick and fire buttons, and plays scripted rise
 * and exit sequences. Start finds the joystick, camera pivot and buttons by scene object name.
 * FixedUpdate turns the giant toward the camera-relative stick direction, walks past a dead zone,
 * and starts a punch coroutine when a button reports Hit. Hitting blocks new punches and walk/idle
 * crossfades while a punch plays. Animate suspends all of FixedUpdate's input handling: Rise
 * clears it when it finishes, and End sets it and leaves it set.
 */
using System;
using UnityEngine;

[Serializable]
public class GiantControl : MonoBehaviour
{
    public FloatingJoystick moveJoystick;
    public Transform cameraTransform;
    public float speed = 5;
    public float turningSpeed = 1;
    public Button Forward;
    public Button Left;
    public Button Right;
    public bool Hitting;
    public bool Animate;
    public Collider LeftFist;
    public Collider RightFist;
    public AudioClip GruntSound;
    public AudioClip GroanSound;
    public ParticleSystem Splash;
    public Ticker MsgTicker;

    public virtual void Start()
    {
        // Each named object must exist and be active when Start runs, because GameObject.Find
        // returns null otherwise and the GetComponent call on it then throws.
        moveJoystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        cameraTransform = (Transform)GameObject.Find("CameraPivot").GetComponent(typeof(Transform));

        Forward = (Button)GameObject.Find("FireForward").GetComponent(typeof(Button));
        Right = (Button)GameObject.Find("FireRight").GetComponent(typeof(Button));
        Left = (Button)GameObject.Find("FireLeft").GetComponent(typeof(Button));
    }

    public virtual void FixedUpdate()
    {
        if (!Animate)
        {
            // The stick's x/y map onto the camera's x/z axes, then y is zeroed and the vector
            // normalized, so the heading stays horizontal whatever the camera pitch.
            Vector3 Direction = cameraTransform.TransformDirection(new Vector3(moveJoystick.position.x, 0.0f, moveJoystick.position.y));
            Direction.y = 0;
            Direction.Normalize();
            float JoystickDistance = Vector2.Distance(new Vector2(0, 0), moveJoystick.position);

            // Turning is skipped at zero deflection, where Direction normalizes to a zero vector
            // that LookRotation cannot use.
            if (JoystickDistance > 0)
                if (moveJoystick.enabled)
                {
                    Quaternion lookRotation = Quaternion.LookRotation(Direction);
                    // Using Time.deltaTime as the Slerp fraction closes a fixed share of the
                    // remaining angle each step. At a 0.02 s step, the giant turns 2% of the gap
                    // per step, so it eases in rather than rotating at a constant rate.
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime);
                }

            // Below a 0.4 deflection the giant only turns. Above it, Translate moves along local
            // forward by deflection × speed each step, for example 0.8 × 5 = 4 units.
            if (JoystickDistance > 0.4f)
                if (moveJoystick.enabled)
                {
                    transform.Translate(Vector3.forward * JoystickDistance * speed);
                    if (!Hitting)
                        animation.CrossFade("Walk", 0.2f);
                }

            // At exactly 0.4 neither branch runs, so whichever walk or idle clip was playing
            // carries on.
            if (!(JoystickDistance >= 0.4f))
                if (!Hitting)
                    animation.CrossFade("idle", 0.2f);

            // If both buttons are down in the same step, HitLeft sets Hitting before its first
            // yield, so the Right check below sees it and only the left punch starts.
            if (Left.Hit && !Hitting)
            {
                StartCoroutine(HitLeft());
            }

            if (Right.Hit && !Hitting)
            {
                StartCoroutine(HitRight());
            }
        }
    }

    public virtual System.Collections.IEnumerator HitLeft()
    {
        Hitting = true;

        // The left fist collider turns on one frame after Hitting is set. HitRight turns its fist
        // on immediately.
        yield return null;
        LeftFist.enabled = true;
        audio.clip = GruntSound;
        audio.Play();

        animation.CrossFade("HitLeft", 0.2f);
        yield return new WaitForSeconds(animation["HitLeft"].length / 2);

        // The two half-length waits add up to the full clip length before the fist turns off and
        // punches are allowed again.
        yield return new WaitForSeconds(animation["HitLeft"].length / 2);
        LeftFist.enabled = false;

        Hitting = false;

        yield break;
    }

    public virtual System.Collections.IEnumerator HitRight()
    {
        Hitting = true;
        RightFist.enabled = true;
        audio.clip = GruntSound;
        audio.Play();
        animation.CrossFade("HitRight", 0.2f);
        yield return new WaitForSeconds(animation["HitRight"].length);
        RightFist.enabled = false;

        Hitting = false;

        yield break;
    }

    public virtual System.Collections.IEnumerator Rise()
    {
        Splash.Play();
        animation.Play("Rise");
        // The groan plays halfway through the Rise clip, and Walk starts once the clip's full
        // length has passed.
        yield return new WaitForSeconds(animation["Rise"].length / 2);

        audio.clip = GroanSound;
        audio.Play();

        yield return new WaitForSeconds(animation["Rise"].length / 2);

        animation.CrossFade("Walk", 0.2f);


        int t = 0;
        // This scripted walk moves 120 fixed steps of speed units each, 600 units at speed 5,
        // along local forward with no joystick input.
        while (t < 120)
        {
            transform.Translate(Vector3.forward * speed);
            t++;
            yield return new WaitForFixedUpdate();
        }


        yield return new WaitForSeconds(14);

        int t2 = 0;
        // The second leg is twice as long, 240 steps, and Animate clears only after it ends, so
        // the joystick stays ignored throughout.
        while (t2 < 240)
        {
            transform.Translate(Vector3.forward * speed);
            t2++;
            yield return new WaitForFixedUpdate();
        }

        Animate = false;
        yield break;
    }

    public virtual System.Collections.IEnumerator End()
    {
        // Setting Animate here stops FixedUpdate from moving or punching during the exit, and
        // nothing in this coroutine clears it again.
        Animate = true;
        animation.CrossFade("idle", 0.2f);
        yield return new WaitForSeconds(3);

        animation.CrossFade("PickupCrush", 0.2f);
        yield return new WaitForSeconds(animation["PickupCrush"].length);

        animation.CrossFade("idle", 0.2f);
        yield return new WaitForSeconds(1);

        // Both fist colliders are forced off before PutDown, whatever punch state was active when
        // End began.
        LeftFist.enabled = false;
        RightFist.enabled = false;

        animation.CrossFade("PutDown", 0.2f);
        yield return new WaitForSeconds(animation["PutDown"].length);

        animation.CrossFade("idle", 0.2f);
        yield return new WaitForSeconds(1);

        animation.CrossFade("Leave", 0.2f);
        yield return new WaitForSeconds(animation["Leave"].length);
        Splash.Stop();

        yield break;
    }

    public virtual void Main()
    {
    }
}
