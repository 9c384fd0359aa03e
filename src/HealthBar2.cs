/*
 * Draws a two-layer health bar for the tagged player. The segment count and width scale come from
 * MaxHealth. A displayed value eases one point per frame toward the real health. One bar shows the
 * real health and the other the eased value: green while healing, red while draining. A counter
 * shows the eased value against the maximum.
 */
using UnityEngine;

[System.Serializable]
public class HealthBar2 : MonoBehaviour {

	public GUITexture Bar1;
	public GUITexture Bar2;
	public Texture Seg;
	public Texture End;

	public GUITexture Seg2;
	public GUITexture Seg3;
	public GUITexture Seg4;
	public GUITexture Seg5;
	public GUITexture Seg6;

	public ShipControl Player;
	/// <summary>
	/// Shown health; it moves by one point per Update, so its speed depends on frame rate, not
	/// time.
	/// </summary>
	public int SmoothHealth;
	public float MaxLength;

	public GUIText Count;
	
	public virtual void Update () {
		if (Player == null) {
			// With no tagged player yet, the frame is skipped and the lookup retried next Update.
			if (GameObject.FindWithTag("Player") == null) return;
			Player = (ShipControl) GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl));			
		}

		// Each of the values 50, 100, 150, 200 and 250 shows one more segment and puts End on the
		// last; any other MaxHealth leaves segments and MaxLength as they were.
		if (Player.MaxHealth == 50) {
			MaxLength = .0023f;
			Seg2.enabled = true;
			Seg3.enabled = false;
			Seg4.enabled = false;
			Seg5.enabled = false;
			Seg6.enabled = false;
			Seg2.texture = End;
		}

		if (Player.MaxHealth == 100) {
			// Full width grows less than health does: 100 × 0.0020 = 0.2 of screen width, against
			// 50 × 0.0023 = 0.115.
			MaxLength = .0020f;
			Seg2.enabled = true;
			Seg3.enabled = true;
			Seg4.enabled = false;
			Seg5.enabled = false;
			Seg6.enabled = false;
			Seg2.texture = Seg;
			Seg3.texture = End;
		}

		if (Player.MaxHealth == 150) {
			MaxLength = .00185f;
			Seg2.enabled = true;
			Seg3.enabled = true;
			Seg4.enabled = true;
			Seg5.enabled = false;
			Seg6.enabled = false;
			Seg2.texture = Seg;
			Seg3.texture = Seg;
			Seg4.texture = End;
		}

		if (Player.MaxHealth == 200) {
			MaxLength = .0018f;
			Seg2.enabled = true;
			Seg3.enabled = true;
			Seg4.enabled = true;
			Seg5.enabled = true;
			Seg6.enabled = false;
			Seg2.texture = Seg;
			Seg3.texture = Seg;
			Seg4.texture = Seg;
			Seg5.texture = End;
		}

		if (Player.MaxHealth == 250) {
			MaxLength = .00177f;
			Seg2.enabled = true;
			Seg3.enabled = true;
			Seg4.enabled = true;
			Seg5.enabled = true;
			Seg6.enabled = true;
			Seg2.texture = Seg;
			Seg3.texture = Seg;
			Seg4.texture = Seg;
			Seg5.texture = Seg;
			Seg6.texture = End;
		}
		
		// A drop from 100 to 60 takes 40 frames to drain.
		if (SmoothHealth > Player.Health) {
			SmoothHealth--;
		}
		if (SmoothHealth < Player.Health) {
			SmoothHealth++;
		}
		
		// Healing: green Bar2 marks the real health ahead, while Bar1 shows the eased value
		// catching up.
		if (Player.Health > SmoothHealth) {
			Rect inset2 = Bar2.pixelInset;
			inset2.width = Player.Health * MaxLength * Screen.width;
			Bar2.pixelInset = inset2;
			Bar2.color = Color.green;
			Rect inset1 = Bar1.pixelInset;
			inset1.width = SmoothHealth * MaxLength * Screen.width;
			Bar1.pixelInset = inset1;
		}
		
		// When damaged, Bar1 drops at once to the real health and red Bar2 shows the part still
		// draining; once they are equal both bars take the real health's width.
		if (Player.Health <= SmoothHealth) {
			Rect inset3 = Bar1.pixelInset;
			inset3.width = Player.Health * MaxLength * Screen.width;
			Bar1.pixelInset = inset3;
			Bar2.color = Color.red;
			Rect inset4 = Bar2.pixelInset;
			inset4.width = SmoothHealth * MaxLength * Screen.width;
			Bar2.pixelInset = inset4;		
		}
				
		// The counter shows the eased value, such as "73/100", not the real health.
		Count.text = SmoothHealth.ToString() +"/"+ Player.MaxHealth.ToString();
	}
}
