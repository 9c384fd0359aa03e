/*
 * Runs a replay of quest 7 as one coroutine. It moves the player to a fixed start point, puts a
 * challenge marker on the minimap, then waits on triggers in order: reaching BlackTrigger,
 * reaching LeviathanTrigger, defeating the Leviathan, and touching the completion trigger near the
 * spawned treasure. After the player closes the completion message, it pays 500 coins, upgrades
 * the stored medal state and saves it. Update runs alongside the coroutine and cancels the whole
 * quest if the player's health drops below 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class Quest7Replay : MonoBehaviour {
public FloatingJoystick Joystick;
public ShipCamera Cam;
public MiniMap Map;
public MusicMan Music;
public TreasureSpawner Treasure;
public QuestIcon Icon;
public Shop Store;
public QuestTrigger QuestTrigger;
public QuestTrigger QuestCompTrigger;
public AreaTrigger BlackTrigger;
public AreaTrigger LeviathanTrigger;
public QuestMessage QuestMsg;
public QuestMessage QuestCompMsg;
public Animation CreatureSpeech;
public Leviathan Leviathan;
public Transform TreasureLoc;
public Transform FinPos;
public GameObject QuestTreasure;

public ShipControl PlayerStats;
public Transform Player;					//player

IEnumerator Start () {
Joystick=GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
Cam=GameObject.Find("CameraPivot").GetComponent<ShipCamera>();
Map=GameObject.Find("Map").GetComponent<MiniMap>();
Music=GameObject.Find("Music").GetComponent<MusicMan>();
Treasure=GameObject.Find("Treasures").GetComponent<TreasureSpawner>();
Icon=GameObject.Find("QuestIconKraken").GetComponent<QuestIcon>();
Store=GameObject.Find("Shop").GetComponent<Shop>();
Player=GameObject.FindWithTag("Player").GetComponent<Transform>();
PlayerStats=GameObject.FindWithTag("Player").GetComponent<ShipControl>();

Player.position=new Vector3(-81f,2.1f,300f);

Map.ChallengeActive = true;
Map.Challenge = new Vector3(-50,11,310);

while (!BlackTrigger.enter) yield return null;

// Reached once the player enters BlackTrigger. The minimap marker then moves on toward the
// creature's area.
StartCoroutine(Music.PlayEncounter());
Map.Challenge = new Vector3(-11,11,441);
yield return new WaitForSeconds(1);
CreatureSpeech.Play("SpeechBubble");


while (!LeviathanTrigger.enter) yield return null;

StartCoroutine(Leviathan.Fight());

while (!Leviathan.Defeat) yield return null;

Map.Challenge = new Vector3(-50,11,310);

// Pans the camera to the treasure spot, spawns the treasure, arms the completion trigger, then
// hands the camera back to the player about 4 seconds later.
Cam.target = TreasureLoc;
yield return new WaitForSeconds(1);
Instantiate(QuestTreasure,TreasureLoc.position,Quaternion.identity);
yield return new WaitForSeconds(2);
QuestCompTrigger.enabled=true;
yield return new WaitForSeconds(1);
Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();

while (!QuestCompTrigger.enter) yield return null;

Joystick.Disable();

Music.QuestComplete();
QuestCompMsg.Open();

while (!QuestCompMsg.Okay) yield return null;

// The reward is always added and Bronze is always shown, whatever medal state was stored.
Store.Coins = Store.Coins+500;
Icon.Bronze();
Joystick.enabled=true;
Map.ChallengeActive = false;

// The else-if allows only one step per replay. "Comp1" becomes "Comp2" and Silver follows Bronze;
// "Comp2" becomes "Comp3" with Gold. Any other stored value leaves just the Bronze call.
if (PlayerPrefs.GetString("Quest7")=="Comp1") {
PlayerPrefs.SetString("Quest7","Comp2");
Icon.Silver();
}

else if (PlayerPrefs.GetString("Quest7")=="Comp2") {
PlayerPrefs.SetString("Quest7","Comp3");
Icon.Gold();
}


// The coins are written along with any quest key change above, so both persist through one Save.
PlayerPrefs.SetInt("Coins", Store.Coins);
PlayerPrefs.Save ();

Destroy(gameObject);
}

/// <summary>
/// Start runs up to its first yield before the first Update, so PlayerStats is already set here.
/// Destroying the object also stops the Start coroutine, which ends the quest mid-way.
/// </summary>
void Update () {
if(PlayerStats.Health<1)
{
Map.ChallengeActive = false;
Destroy(gameObject);
}
}
}
