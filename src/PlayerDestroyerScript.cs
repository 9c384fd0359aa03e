/*
 * Drives a player ship from on-screen controls in each physics step. It either snaps the body to
 * an animation target, or turns and pushes it by joystick, launches cannon coroutines on button
 * presses and converts hull hits into health loss. Every fire coroutine spends ammo, spawns balls
 * and keeps its loading flag raised through a cooldown. Pickups add health, ammo or coins, and
 * under 1 health Die swaps the ship for a wreck.
 */
using System.Collections;
using UnityEngine;

public class PlayerDestroyerScript : MonoBehaviour {

public FloatingJoystick moveJoystick;
public Transform cameraTransform;
public float speed = 5;
public float turningSpeed = 1;
public Button Forward;
public Button Left;
public Button Right;
public Rigidbody CannonBall;
public Transform ForwardCannonA;
public Transform ForwardCannonB;
public Transform SideCannon1;
public Transform SideCannon2;
public Transform SideCannon3;
public Transform SideCannon4;
public Transform SideCannon5;
public Transform SideCannon6;
public bool Reloading;
public bool Leftloading;
public bool Rightloading;
public int Health;
public HullCollision HullCollision;
public GameObject Sinker;
public int Ammo;
public int Coins;
public bool Animate;
public Transform AnimationTarget;

// Use this for initialization
public void Start ()
{
moveJoystick = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
cameraTransform = GameObject.Find("CameraPivot").GetComponent<Transform>(); 
Forward = GameObject.Find("FireForward").GetComponent<Button>();
Right = GameObject.Find("FireRight").GetComponent<Button>();
Left = GameObject.Find("FireLeft").GetComponent<Button>();
}

public void FixedUpdate() 
{
bool CollisionHit = true;

// In animation mode the body is kinematic, and steering, firing, damage and death all wait until
// Animate turns false.
if (Animate)
{
this.rigidbody.isKinematic = true;
transform.position = AnimationTarget.position;
transform.rotation = AnimationTarget.rotation;
}
else
{
this.rigidbody.isKinematic = false;
//************Movement Code*****************
  // Grab the rotation of the camera so we can move in a pseudo local coordinate system
Vector3 directionVector = cameraTransform.TransformDirection(new Vector3(moveJoystick.position.x, 0, moveJoystick.position.y));

    // The joystick's x,y map to world x,z through the camera's rotation, and dropping y then
    // normalizing gives a flat unit heading.
    directionVector.y = 0;

    directionVector.Normalize();

float mag = Vector2.Distance(new Vector2(0,0), moveJoystick.position);

if (!(mag <= 0) && moveJoystick.enabled)
        {
        Quaternion targetRotation = Quaternion.LookRotation(directionVector);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
    }

// Any deflection turns the ship, but force needs a magnitude above 0.4: at 0.3 it only turns, and
// at 1.0 it gets force 5 along its local forward.
if (!(mag <= 0.4f) && moveJoystick.enabled)
rigidbody.AddRelativeForce(Vector3.forward * mag * speed);
//********************************************
if (Forward.Hit && Reloading == false && Ammo > 1)
StartCoroutine(fireForward());

// Each broadside requires over 5 ammo and spends 3, and the forward pair requires over 1 and
// spends 2.
if (Left.Hit && Leftloading == false && Ammo > 5)
StartCoroutine(fireLeft());

if (Right.Hit && Rightloading == false && Ammo > 5)
StartCoroutine(fireRight());

// Several hits flagged between steps still cost just one point, because the flag is reset after
// the decrement.
if (HullCollision.hit == CollisionHit)
{
Health -= 1;
HullCollision.hit = false;
}

if (Health < 1) Die();
}
}

public void Die()
{
// Disabling first keeps FixedUpdate from calling Die twice, and PlayerSave gets the load message
// before this object is destroyed.
enabled = false;
Instantiate(Sinker, transform.position, transform.rotation);
GameObject.Find("PlayerSave").SendMessage("Load");
Destroy(this.gameObject);
}

public IEnumerator fireForward() 
{
this.audio.Play();

Ammo -= 2;

Instantiate(CannonBall, ForwardCannonA.position + ForwardCannonA.forward, ForwardCannonA.rotation);

Instantiate(CannonBall, ForwardCannonB.position + ForwardCannonB.forward, ForwardCannonB.rotation);

// Raised before the first yield, so the following physics step already finds the forward guns
// loading.
Reloading = true;// We can't load more shots until these are finished

yield return new WaitForSeconds (1); // This is our cool down time

Reloading = false; // Now we are ready to fire again
}

public IEnumerator fireRight() 
{

this.audio.Play();

Ammo -= 3;

    // Fire

Rightloading = true;// We can't load more shots until these are finished

// The three balls leave about 0.01 s apart from cannons 5, 4 and 6, and a one-second cooldown
// follows.
Instantiate(CannonBall, SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);

yield return new WaitForSeconds (0.01f);

Instantiate(CannonBall, SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);

yield return new WaitForSeconds (0.01f);

Instantiate(CannonBall, SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);

yield return new WaitForSeconds (1);

Rightloading = false; // Now we are ready to fire again
}

public IEnumerator fireLeft() 
{
this.audio.Play();

 Ammo -= 3;

Leftloading = true;// We can't load more shots until these are finished

Instantiate(CannonBall, SideCannon1.position + SideCannon1.forward, SideCannon1.rotation); //Bottom

yield return new WaitForSeconds (0.01f);

Instantiate(CannonBall, SideCannon3.position + SideCannon3.forward, SideCannon3.rotation); // Top

yield return new WaitForSeconds (0.01f);

Instantiate(CannonBall, SideCannon2.position + SideCannon2.forward, SideCannon2.rotation); // Middle

yield return new WaitForSeconds (1);

Leftloading = false;
}

public void OnTriggerEnter (Collider theCollision)
{
// Unity appends "(Clone)" to spawned copies, so only instantiated pickups match, and health is not
// capped here.
if (theCollision.gameObject.name == "Health(Clone)")
{
    Health += 5;
}

if (theCollision.gameObject.name == "Ammo(Clone)")
{
 Ammo += 10;
}

if (theCollision.gameObject.name == "Coins(Clone)")
{
 Coins += 10;
}

if (theCollision.gameObject.name == "Chest(Clone)")
{
 Coins += 100;
}
}
}
