/*
 * Drives the kraken quest. The coroutine idles until the "Quest5" key reads "Active", then waits
 * for the quest trigger, starts the kraken fight and waits for its Defeat flag. The camera then
 * pans briefly to FinPos while the completion trigger is enabled, and entering that trigger shows
 * the message. After the player confirms, it grants 500 coins, spawns four treasures and marks
 * them active, saves progress with "Quest6" unlocked and spawns NextQuest.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Quest5 : MonoBehaviour
{
    public FloatingJoystick Joystick;
    public ShipCamera Cam;
    public MiniMap Map;
    public MusicMan Music;
    public TreasureSpawner Treasure;
    public QuestIcon Icon;
    public Shop Store;
    public QuestTrigger QuestTrigger;
    public QuestTrigger QuestCompTrigger;
    public QuestMessage QuestMsg;
    public QuestMessage QuestCompMsg;
    public KrakenBoss Kraken;
    public Transform FinPos;
    public GameObject NextQuest;

    public virtual IEnumerator Start()
    {
        Joystick = (FloatingJoystick)GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick));
        Cam = (ShipCamera)GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera));
        Map = (MiniMap)GameObject.Find("Map").GetComponent(typeof(MiniMap));
        this.Music = (MusicMan)GameObject.Find("Music").GetComponent(typeof(MusicMan));
        this.Treasure = (TreasureSpawner)GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner));
        this.Icon = (QuestIcon)GameObject.Find("QuestIconKraken").GetComponent(typeof(QuestIcon));
        this.Store = (Shop)GameObject.Find("Shop").GetComponent(typeof(Shop));
        // Polling every frame lets this object sit in the scene before the quest is unlocked.
        while (PlayerPrefs.GetString("Quest5") != "Active")
        {
            yield return null;
        }

        this.QuestTrigger.enabled = true;
        Map.Objective = new Vector3(547, 11, -144);
        while (!this.QuestTrigger.enter)
        {
            yield return null;
        }

        // The fight runs as its own coroutine, and this one only watches Kraken.Defeat.
        StartCoroutine_Auto(this.Kraken.Fight());
        while (!this.Kraken.Defeat)
        {
            yield return null;
        }

        // The camera holds on FinPos for 2 seconds, the trigger is enabled, and the camera returns
        // to the player 1 second later, 3 seconds in all.
        Map.Objective = new Vector3(600, 11, -120);
        Cam.target = this.FinPos;
        yield return new WaitForSeconds(2);
        this.QuestCompTrigger.enabled = true;
        yield return new WaitForSeconds(1);
        Cam.target = (Transform)GameObject.FindWithTag("Player").GetComponent(typeof(Transform));
        while (!this.QuestCompTrigger.enter)
        {
            yield return null;
        }

        this.Joystick.Disable();
        this.Music.QuestComplete();
        this.QuestCompMsg.Open();
        while (!this.QuestCompMsg.Okay)
        {
            yield return null;
        }

        // The reward is added to the shop's live total and saved under "Coins" below, so 1200
        // coins become 1700 in both places.
        this.Store.Coins += 500;
        this.Icon.Bronze();
        this.Joystick.enabled = true;
        // Each spawn call is paired with its own "TreasureN" flag.
        this.Treasure.Spawn4();
        PlayerPrefs.SetString("Treasure4", "Active");
        this.Treasure.Spawn5();
        PlayerPrefs.SetString("Treasure5", "Active");
        this.Treasure.Spawn6();
        PlayerPrefs.SetString("Treasure6", "Active");
        this.Treasure.Spawn7();
        PlayerPrefs.SetString("Treasure7", "Active");
        // All keys are written before the single Save call, and only then is NextQuest spawned and
        // this object destroyed.
        PlayerPrefs.SetString("Quest5", "Comp1");
        PlayerPrefs.SetString("Quest6", "Active");
        PlayerPrefs.SetInt("Coins", this.Store.Coins);
        PlayerPrefs.Save();
        Instantiate(this.NextQuest, Vector3.zero, Quaternion.identity);
        Destroy(this.gameObject);
    }

    public virtual void Main()
    {
    }
}
