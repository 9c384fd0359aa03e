/*
 * Pilots a ship whose guns belong to a separate Cannons object. Each physics step it steers and
 * thrusts by joystick or follows an animation target, starts Cannons coroutines on button presses,
 * and begins a sinking coroutine once health falls below 1. Pickups heal or refill ammo up to
 * their caps, or add 100 to the Shop's Coins.
 */
using System.Collections;
using UnityEngine;

public class ShipControl : MonoBehaviour {

public FloatingJoystick moveJoystick;
public Transform cameraTransform;
public float speed = 5;
public float turningSpeed = 1;
public Button Forward;
public Button Left;
public Button Right;
public Transform AnimationTarget;
public Ticker MsgTicker;
public bool Animate;
public Cannons Cannons;
public int Health;
public Shop Store;
public int MaxHealth;
public int MaxAmmo;
public bool Dying;

// Use this for initialization
public void Start ()
{
moveJoystick = GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
cameraTransform = GameObject.Find("CameraPivot").GetComponent<Transform>(); 
Forward = GameObject.Find("FireForward").GetComponent<Button>();
Right = GameObject.Find("FireRight").GetComponent<Button>();
Left = GameObject.Find("FireLeft").GetComponent<Button>();
Store = GameObject.Find("Shop").GetComponent<Shop>();
MsgTicker = GameObject.Find("Ticker").GetComponent<Ticker>();
}

public void FixedUpdate()
{
// Applied before the Animate check, so it runs on every step, and a kinematic body ignores it.
transform.rigidbody.AddRelativeForce(Vector3.forward * 0.001f);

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

    directionVector.y = 0;

    directionVector.Normalize();

float mag = Vector2.Distance(new Vector2(0,0), moveJoystick.position);

if (!(mag <= 0) && moveJoystick.enabled)
        {
        Quaternion targetRotation = Quaternion.LookRotation(directionVector);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime);
    }

if (!(mag <= 0.4f) && moveJoystick.enabled)
rigidbody.AddRelativeForce(Vector3.forward * mag * speed);
//********************************************
if (Forward.Hit && Cannons.Reloading == false && Cannons.Ammo > 0)
StartCoroutine(Cannons.fireFront());

if (Left.Hit && Cannons.Leftloading == false && Cannons.Ammo > 0)
StartCoroutine(Cannons.fireLeft());

if (Right.Hit && Cannons.Rightloading == false && Cannons.Ammo > 0)
StartCoroutine(Cannons.fireRight());

// Dying keeps the coroutine from starting again on later steps while health stays below 1.
if (Health < 1 && Dying == false)
{
StartCoroutine(Die());
Dying = true;
}
}
}

public IEnumerator Die()
{
this.rigidbody.isKinematic = true;
this.rigidbody.useGravity = false;
this.collider.enabled = false;
moveJoystick.Disable();
// Sinks 0.03 per fixed step until y reaches -3, so from y = 0 that takes 100 steps, about two
// seconds at the default 0.02 s step, while the quaternion's x and y parts are nudged to tilt the
// hull.
while(transform.position.y > -3)
{
Vector3 position = transform.position;
position.y -= 0.03f;
transform.position = position;
Quaternion rotation = transform.rotation;
rotation.x += 0.001f;
transform.rotation = rotation;
rotation = transform.rotation;
rotation.y += 0.001f;
transform.rotation = rotation;
yield return new WaitForFixedUpdate();
}
// GetInt returns 0 when the key is missing, so FirstDeath is set only on the first death after
// Quest2 reads "Comp".
if (PlayerPrefs.GetInt("FirstDeath") == 0 && PlayerPrefs.GetString("Quest2") == "Comp") PlayerPrefs.SetInt("FirstDeath", 1);
GameObject.Find("PlayerSave").SendMessage("Load");
moveJoystick.enabled = true;
Destroy(this.gameObject);

}

public void OnTriggerEnter (Collider theCollision)
{
if (theCollision.gameObject.name == "Health")
{
Health += 10;
// Clamped to the cap: 95 of 100 plus 10 gives 105, which is cut back to 100.
if (Health > MaxHealth)
Health = MaxHealth;
StartCoroutine(MsgTicker.Message("+ 10 Health", Color.red));
}

if (theCollision.gameObject.name == "Ammo")
{
 Cannons.Ammo = Cannons.Ammo + 10;
if (Cannons.Ammo > MaxAmmo)
Cannons.Ammo = MaxAmmo;
StartCoroutine(MsgTicker.Message("+ 10 Cannon Balls", Color.white));
}

if (theCollision.gameObject.name == "Chest")
{
Store.Coins = Store.Coins + 100;
StartCoroutine(MsgTicker.Message("+ 100 Gold", Color.yellow));
}
}
}
