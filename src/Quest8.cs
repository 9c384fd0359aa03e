/*
 * Drives quest 8 as a two-stage coroutine, keyed on the "Quest8" value in PlayerPrefs. Stage one
 * runs when that value is "Active": the player meets a convoy, watches speech and camera
 * cut-scenes, and escorts the ships until a second trigger is reached. Stage two runs when the
 * value is "Active2": the player meets Ramirez, the grey gate opens and Vayne is switched on. The
 * quest is then saved as complete, quest 9 is unlocked, the next quest object is spawned, and this
 * object destroys itself. If "Quest8" holds neither value, Start does nothing and the object stays
 * in the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class Quest8 : MonoBehaviour {
public FloatingJoystick Joystick;
public ShipCamera Cam;
public MiniMap Map;
public MusicMan Music;
public Gate QuestGate;
public QuestTrigger QuestTrigger;
public QuestTrigger QuestTrigger2;
public QuestTrigger QuestTrigger3;
public QuestMessage QuestMsg;
public QuestMessage QuestMsg2;
public QuestMessage QuestCompMsg;
public SpeechBubble WhoSpeech;
public SpeechBubble ShelterSpeech;
public SpeechBubble ThankyouSpeech;
public SpeechBubble ParleySpeech;
public ConvoyShip Convoy1;
public ConvoyShip Convoy2;
public ConvoyShip Convoy3;
public RamirezNPC Ramirez;
public Transform RamirezTrans;
public VayneManOfWar Vayne;
public Transform Convoy;
public GameObject NextQuest;

IEnumerator Start () {
Joystick=GameObject.Find("Joystick").GetComponent<FloatingJoystick>();
Cam=GameObject.Find("CameraPivot").GetComponent<ShipCamera>();
Map=GameObject.Find("Map").GetComponent<MiniMap>();
Music=GameObject.Find("Music").GetComponent<MusicMan>();
QuestGate=GameObject.Find("GreyGate1").GetComponent<Gate>();

// Each stage arms its trigger and sets a minimap objective before waiting, so the player has a
// marker to head for.
if (PlayerPrefs.GetString("Quest8")=="Active") {

while (PlayerPrefs.GetString("Quest8")!="Active") yield return null;

QuestTrigger.enabled=true;
Map.Objective = new Vector3(37,11,-261);

while (!QuestTrigger.enter) yield return null;

Joystick.Disable();

// Each cut-scene follows the same pattern: point the camera at a subject, wait a fixed time for
// the action to play, then retarget the player.
Cam.target = Convoy;
StartCoroutine(Convoy1.Goto1());
StartCoroutine(Convoy2.Goto1());
StartCoroutine(Convoy3.Goto1());
yield return new WaitForSeconds(4);
Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
yield return new WaitForSeconds(1);
WhoSpeech.Target=GameObject.FindWithTag("Player").GetComponent<Transform>();
WhoSpeech.Speak();
yield return new WaitForSeconds(3.5f);

QuestMsg.Open();
while (!QuestMsg.Okay) yield return null;

Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
Map.Objective = new Vector3(100,11,-89);

yield return new WaitForSeconds(1);
ShelterSpeech.Target=GameObject.FindWithTag("Player").GetComponent<Transform>();
ShelterSpeech.Speak();
yield return new WaitForSeconds(3.5f);

Cam.target = Convoy;
yield return new WaitForSeconds(1);
ThankyouSpeech.Speak();
yield return new WaitForSeconds(3.5f);

Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
// Control goes back to the player before the convoy's second leg starts. The ships depart 4
// seconds later, and QuestTrigger2 is armed at the same time.
Joystick.enabled=true;

yield return new WaitForSeconds(4);
StartCoroutine(Convoy1.Goto2());
StartCoroutine(Convoy2.Goto2());
StartCoroutine(Convoy3.Goto2());

QuestTrigger2.enabled=true;

while (!QuestTrigger2.enter) yield return null;

Joystick.Disable();

QuestMsg2.Open();
while (!QuestMsg2.Okay) yield return null;

Joystick.enabled=true;
// Because the Active2 check below comes next, finishing stage one runs straight into stage two in
// the same Start. A session that loads with "Active2" already stored skips stage one.
PlayerPrefs.SetString("Quest8","Active2");
}

if (PlayerPrefs.GetString("Quest8")=="Active2") {

Map.Objective = new Vector3(345,11,174);

QuestTrigger3.enabled=true;
while (!QuestTrigger3.enter) yield return null;

Joystick.Disable();
yield return new WaitForSeconds(1);
Cam.target = RamirezTrans;
StartCoroutine(Ramirez.Goto0());
yield return new WaitForSeconds(4);
Cam.target = GameObject.FindWithTag("Player").GetComponent<Transform>();
yield return new WaitForSeconds(1);
ParleySpeech.Target=GameObject.FindWithTag("Player").GetComponent<Transform>();
ParleySpeech.Speak();
yield return new WaitForSeconds(3.5f);

QuestCompMsg.Open();
while (!QuestCompMsg.Okay) yield return null;
Map.Objective = new Vector3(100,11,-89);
// The gate opens, Vayne becomes active and Ramirez is told to flee. The player gets control back 4
// seconds later, and the gate closes 3 seconds after that.
StartCoroutine(QuestGate.Open());
Vayne.enabled=true;
Ramirez.escape=true;
yield return new WaitForSeconds(4);

Joystick.enabled=true;

yield return new WaitForSeconds(3);
StartCoroutine(QuestGate.Close());

yield return new WaitForSeconds(4);
// The completion and the unlock of quest 9 are saved together. The next quest is then spawned at
// the world origin before this controller removes itself.
PlayerPrefs.SetString("Quest8","Comp");
PlayerPrefs.SetString("Quest9","Active");
PlayerPrefs.Save ();
Instantiate(NextQuest,new Vector3(0,0,0),Quaternion.identity);
Destroy(gameObject);
}
}
}
