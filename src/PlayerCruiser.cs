/*
 * Controls the player's ship: joystick steering with physics thrust, three cannon batteries,
 * health lost to hull hits, and pickups. Each FixedUpdate either pins a kinematic rigidbody to
 * AnimationTarget while Animate is set, or steers, thrusts, fires and applies hull damage. The
 * fire coroutines raise per-battery loading flags that FixedUpdate checks, so each battery fires
 * at most once per second. Die spawns Sinker, sends Load to the PlayerSave object and destroys the
 * ship.
 */
using System;
using UnityEngine;

[Serializable]
 public class PlayerCruiser : MonoBehaviour
	{
	
		public FloatingJoystick moveJoystick;
		public Transform cameraTransform;
		public float speed = 5;
		public float turningSpeed = 1;
	    public Button Forward ;
	    public Button Left ;
	    public Button Right ;
	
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
	
		public virtual void  Start (){
			moveJoystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
	        cameraTransform = (Transform)GameObject.Find("CameraPivot").GetComponent(typeof(Transform));
	    	
	    	Forward = (Button)GameObject.Find("FireForward").GetComponent(typeof(Button));
	    	Right = (Button)GameObject.Find("FireRight").GetComponent(typeof(Button));
	    	Left = (Button)GameObject.Find("FireLeft").GetComponent(typeof(Button));
	    }
		
	    public virtual void  FixedUpdate (){
	    	
	   		// This is always true, so the comparison below only tests whether HullCollision.hit is
	   		// set.
	   		bool CollisionHit = true;
	   		
			if(Animate)
			{
				// Making the body kinematic stops forces and collisions from moving it while its
				// pose is copied from AnimationTarget each step.
				rigidbody.isKinematic = true;
				transform.position = AnimationTarget.position;
				transform.rotation = AnimationTarget.rotation;
			}
			else
			{
				rigidbody.isKinematic = false;
			
	        		Vector3 Direction = cameraTransform.TransformDirection(new Vector3(moveJoystick.position.x, 0.0f, moveJoystick.position.y));
			    	Direction.y = 0;
			    	Direction.Normalize();
			   		float JoystickDistance = Vector2.Distance(new Vector2(0,0), moveJoystick.position);
			    	
	    		if (JoystickDistance > 0)
			    if(moveJoystick.enabled)
			    {
						Quaternion lookRotation = Quaternion.LookRotation(Direction);
			    		transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime);
			    }
			    	
			    // Past the 0.4 dead zone, thrust is a force along the ship's local forward scaled
			    // by deflection, so speed builds through the rigidbody rather than being set
			    // directly.
			    if (JoystickDistance > 0.4f)
			    if(moveJoystick.enabled)
			    	rigidbody.AddRelativeForce(Vector3.forward * JoystickDistance * speed);
			    	
			   		// The forward guns need at least 2 Ammo, matching their cost. The side
			   		// batteries need at least 6 although they cost 3, so with 5 Ammo the forward
			   		// guns still fire but neither side does.
			   		if(Forward.Hit && !Reloading  && Ammo > 1)
			    		StartCoroutine(fireForward());
			    		
			   		if(Left.Hit && !Leftloading  && Ammo > 5)
			    		StartCoroutine(fireLeft());
			    		
					if(Right.Hit && !Rightloading  && Ammo > 5)
			    		StartCoroutine(fireRight());
			    
			    	// Each flagged hull hit costs one Health, and clearing the flag keeps a single
			    	// hit from being charged again on later steps.
			    	if(HullCollision.hit == CollisionHit)
			    	{
			    		Health--;
			    		HullCollision.hit = false;
			    	}
			    	// Checked every step; once Health drops below 1, Die disables this script, so
			    	// FixedUpdate stops at once, and destroys this object.
			    	if(Health < 1)
			    		Die();
			}
	    }
	    
	   public virtual void  Die (){
		  
			enabled = false;
			Instantiate(Sinker,transform.position, transform.rotation);
		  
		  
			// This needs a scene object named PlayerSave. SendMessage calls a method named Load on
			// its components, and the ship's own Destroy takes effect at the end of the frame.
			GameObject.Find("PlayerSave").SendMessage("Load");
		    Destroy(gameObject);
		    
	    }
	    
		public virtual System.Collections.IEnumerator fireForward (){
	        this.audio.Play();
	    	Ammo -=2;
	    	Instantiate(CannonBall,ForwardCannonA.position + ForwardCannonA.forward, ForwardCannonA.rotation);
			Instantiate(CannonBall,ForwardCannonB.position + ForwardCannonB.forward, ForwardCannonB.rotation);
	    	// The flag is set before the first yield, and StartCoroutine runs synchronously up to
	    	// that point, so the same FixedUpdate cannot start a second forward volley.
	    	Reloading = true;
			yield return new WaitForSeconds(1);
			Reloading = false;
			yield break;
		}
	    
		public virtual System.Collections.IEnumerator fireRight (){
	    	this.audio.Play();
	    	this.Ammo -= 3;
			Rightloading = true;
	    	// The right battery fires guns 5, 4, then 6. The 0.01 s waits make a short ripple, and
	    	// each wait lasts at least one frame.
	    	Instantiate(CannonBall,SideCannon5.position + SideCannon5.forward, SideCannon5.rotation);
	        yield return new WaitForSeconds(0.01f);
	        Instantiate(CannonBall,SideCannon4.position + SideCannon4.forward, SideCannon4.rotation);
	        yield return new WaitForSeconds(0.01f);
	        Instantiate(CannonBall,SideCannon6.position + SideCannon6.forward, SideCannon6.rotation);
			yield return new WaitForSeconds(1);
			Rightloading = false;
			yield break;
		}
		
		public virtual System.Collections.IEnumerator fireLeft (){
	        this.audio.Play();
	    	this.Ammo -=3;
			Leftloading = true;
	    	// The left battery fires guns 1, 3, then 2, with the same ripple and cost as the
	    	// right.
	    	Instantiate(CannonBall,SideCannon1.position + SideCannon1.forward, SideCannon1.rotation);
	        yield return new WaitForSeconds(0.01f);
	    	Instantiate(CannonBall,SideCannon3.position + SideCannon3.forward, SideCannon3.rotation);
	        yield return new WaitForSeconds(0.01f);
	    	Instantiate(CannonBall,SideCannon2.position + SideCannon2.forward, SideCannon2.rotation);
			yield return new WaitForSeconds(1);
			Leftloading = false;
			yield break;
		}
	    
	    /// <summary>
	    /// Pickups are recognised by the "(Clone)" suffix Unity gives instantiated copies. Health
	    /// gains 5, Ammo and Coins gain 10, and a chest gives 100 Coins. None of these has a cap,
	    /// and the pickup object is not removed here.
	    /// </summary>
	    public virtual void  OnTriggerEnter ( Collider theCollision  ){
	        if(theCollision.gameObject.name == "Health(Clone)")
	            Health += 5;
	
	        if(theCollision.gameObject.name == "Ammo(Clone)")
	            Ammo += 10;
	            
	        if(theCollision.gameObject.name == "Coins(Clone)")
	            Coins += 10;
			
			if(theCollision.gameObject.name == "Chest(Clone)")
	            Coins += 100;
	            
		}

	    public virtual void Main()
	    {
	    }
	    
	}
