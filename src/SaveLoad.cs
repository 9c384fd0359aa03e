/*
 * Saves and restores a checkpoint-based game through PlayerPrefs. Each frame, Update checks every
 * checkpoint's hit flag, stores that checkpoint's number under "Location" and calls Saveinfo,
 * which writes the player ship's health and ammo and the shop's coins, then flushes everything to
 * disk. When the scene starts, Load picks a ship prefab from "CurrentShip", spawns it at the saved
 * checkpoint and re-creates the quest objects whose stored state marks them active. For saved
 * locations 1 to 12 it also starts Loadinfo, which waits one frame and then copies the saved
 * numbers back. Both Saveinfo and Loadinfo find the ship by its "Player" tag.
 */
using UnityEngine;
using System.Collections;

public class SaveLoad : MonoBehaviour
{
    /// <summary>
    /// Ship prefab that Load instantiates; if "CurrentShip" holds a value other than 1 to 5, the
    /// prefab assigned in the inspector is used unchanged.
    /// </summary>
    public GameObject Spawn;
    public GameObject Ship1;
    public GameObject Ship2;
    public GameObject Ship3;
    public GameObject Ship4;
    public GameObject Ship5;
    /// <summary>
    /// These two references are looked up again by tag in Saveinfo and Loadinfo, because the ship
    /// is spawned at runtime and inspector values cannot point at it.
    /// </summary>
    public ShipControl Player;
    public Cannons PlayerCannons;
    public Shop Store;
    public Checkpoint Savepoint1;
    public Checkpoint Savepoint2;
    public Checkpoint Savepoint3;
    public Checkpoint Savepoint4;
    public Checkpoint Savepoint5;
    public Checkpoint Savepoint6;
    public Checkpoint Savepoint7;
    public Checkpoint Savepoint8;
    public Checkpoint Savepoint9;
    public Checkpoint Savepoint10;
    public Checkpoint Savepoint11;
    public Checkpoint Savepoint12;
    public GameObject Quest0;
    public GameObject Quest1;
    public GameObject Quest2;
    public GameObject Quest3;
    public GameObject Quest4;
    public GameObject Quest5;
    public GameObject Quest6;
    public GameObject Quest7;
    public GameObject Quest8;
    public GameObject Quest9;
    public GameObject Quest10;
    public GameObject Quest11;
    public GameObject Quest12;
    public GameObject QuestEnd;
    public MusicMan Music;
    public Message ShopMsg;

    /// <summary>
    /// Loading runs as a coroutine so that it can wait a frame before starting the music.
    /// </summary>
    public virtual void Start()
    {
        StartCoroutine(Load());
    }

    /// <summary>
    /// All twelve checks run in every frame with no else, so if several checkpoints report a hit in
    /// the same frame, Saveinfo runs once for each and the highest-numbered one ends up in
    /// "Location".
    /// </summary>
    public virtual void Update()
    {
        if (Savepoint1.hit)
        {
            // Location is written before Saveinfo because Saveinfo's PlayerPrefs.Save call is what
            // flushes this key to disk as well.
            PlayerPrefs.SetInt("Location", 1);
            Saveinfo();
        }

        if (Savepoint2.hit)
        {
            PlayerPrefs.SetInt("Location", 2);
            Saveinfo();
        }

        if (Savepoint3.hit)
        {
            PlayerPrefs.SetInt("Location", 3);
            Saveinfo();
        }

        if (Savepoint4.hit)
        {
            PlayerPrefs.SetInt("Location", 4);
            Saveinfo();
        }

        if (Savepoint5.hit)
        {
            PlayerPrefs.SetInt("Location", 5);
            Saveinfo();
        }

        if (Savepoint6.hit)
        {
            PlayerPrefs.SetInt("Location", 6);
            Saveinfo();
        }

        if (Savepoint7.hit)
        {
            PlayerPrefs.SetInt("Location", 7);
            Saveinfo();
        }

        if (Savepoint8.hit)
        {
            PlayerPrefs.SetInt("Location", 8);
            Saveinfo();
        }

        if (Savepoint9.hit)
        {
            PlayerPrefs.SetInt("Location", 9);
            Saveinfo();
        }

        if (Savepoint10.hit)
        {
            PlayerPrefs.SetInt("Location", 10);
            Saveinfo();
        }

        if (Savepoint11.hit)
        {
            PlayerPrefs.SetInt("Location", 11);
            Saveinfo();
        }

        if (Savepoint12.hit)
        {
            PlayerPrefs.SetInt("Location", 12);
            Saveinfo();
        }

    }
    /// <summary>
    /// Steps run in this order: choose the ship, spawn it, rebuild the quests, show the first-death
    /// message once, then wait one frame before the music check.
    /// </summary>
    public virtual IEnumerator Load()
    {

        // GetInt returns 0 for a missing key, so a fresh game matches none of these and keeps the
        // inspector's Spawn.
        if (PlayerPrefs.GetInt("CurrentShip") == 1)
            Spawn = Ship1;

        if (PlayerPrefs.GetInt("CurrentShip") == 2)
            Spawn = Ship2;

        if (PlayerPrefs.GetInt("CurrentShip") == 3)
            Spawn = Ship3;

        if (PlayerPrefs.GetInt("CurrentShip") == 4)
            Spawn = Ship4;

        if (PlayerPrefs.GetInt("CurrentShip") == 5)
            Spawn = Ship5;

        // Location 0 is what a save with no recorded checkpoint reads back. It spawns at the first
        // checkpoint but skips Loadinfo, so health, ammo and coins keep their scene defaults. A
        // value above 12 spawns no ship at all.
        if (PlayerPrefs.GetInt("Location") == 0)
            Instantiate(Spawn, Savepoint1.location, Quaternion.identity);

        if (PlayerPrefs.GetInt("Location") == 1)
        {
            Instantiate(Spawn, Savepoint1.location, Quaternion.identity);
            // Example: a stored Location of 7 spawns the ship at Savepoint7.location, and one
            // frame later Loadinfo restores health, ammo and coins.
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 2)
        {
            Instantiate(Spawn, Savepoint2.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 3)
        {
            Instantiate(Spawn, Savepoint3.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 4)
        {
            Instantiate(Spawn, Savepoint4.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 5)
        {
            Instantiate(Spawn, Savepoint5.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 6)
        {
            Instantiate(Spawn, Savepoint6.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 7)
        {
            Instantiate(Spawn, Savepoint7.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 8)
        {
            Instantiate(Spawn, Savepoint8.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 9)
        {
            Instantiate(Spawn, Savepoint9.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 10)
        {
            Instantiate(Spawn, Savepoint10.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 11)
        {
            Instantiate(Spawn, Savepoint11.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        if (PlayerPrefs.GetInt("Location") == 12)
        {
            Instantiate(Spawn, Savepoint12.location, Quaternion.identity);
            StartCoroutine(Loadinfo());
        }

        // The opening quest is rebuilt only while no Quest0 state has been stored. Every later
        // quest is rebuilt only while its key reads "Active", and some quests also accept
        // "Active2".
        if (PlayerPrefs.GetString("Quest0") == string.Empty)
        {
            // Unity names instantiated objects with a "(Clone)" suffix, so this removes a copy
            // spawned earlier before a new one is made, which keeps each quest to a single
            // instance.
            Destroy(GameObject.Find("Quest0(Clone)"));
            Instantiate(Quest0, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest1") == "Active")
        {
            Destroy(GameObject.Find("Quest1(Clone)"));
            Instantiate(Quest1, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest2") == "Active")
        {
            Destroy(GameObject.Find("Quest2(Clone)"));
            Instantiate(Quest2, Vector3.zero, Quaternion.identity);
        }

        // This quest has a second active stage, and both stage values cause it to be re-created.
        if (PlayerPrefs.GetString("Quest3") == "Active" || PlayerPrefs.GetString("Quest3") == "Active2")
        {
            Destroy(GameObject.Find("Quest3(Clone)"));
            Instantiate(Quest3, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest4") == "Active" || PlayerPrefs.GetString("Quest4") == "Active2")
        {
            Destroy(GameObject.Find("Quest4(Clone)"));
            Instantiate(Quest4, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest5") == "Active")
        {
            Destroy(GameObject.Find("Quest5(Clone)"));
            Instantiate(Quest5, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest6") == "Active" || PlayerPrefs.GetString("Quest6") == "Active2")
        {
            Destroy(GameObject.Find("Quest6(Clone)"));
            Instantiate(Quest6, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest7") == "Active" || PlayerPrefs.GetString("Quest7") == "Active2")
        {
            Destroy(GameObject.Find("Quest7(Clone)"));
            Instantiate(Quest7, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest8") == "Active" || PlayerPrefs.GetString("Quest8") == "Active2")
        {
            Destroy(GameObject.Find("Quest8(Clone)"));
            Instantiate(Quest8, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest9") == "Active")
        {
            Destroy(GameObject.Find("Quest9(Clone)"));
            Instantiate(Quest9, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest10") == "Active")
        {
            Destroy(GameObject.Find("Quest10(Clone)"));
            Instantiate(Quest10, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest11") == "Active" || PlayerPrefs.GetString("Quest11") == "Active2")
        {
            Destroy(GameObject.Find("Quest11(Clone)"));
            Instantiate(Quest11, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("Quest12") == "Active")
        {
            Destroy(GameObject.Find("Quest12(Clone)"));
            Instantiate(Quest12, Vector3.zero, Quaternion.identity);
        }

        if (PlayerPrefs.GetString("QuestEnd") == "Active")
        {
            Destroy(GameObject.Find("QuestEnd(Clone)"));
            Instantiate(QuestEnd, Vector3.zero, Quaternion.identity);
        }

        // A value of 1 shows the shop message. Setting it to 2 keeps the message from appearing
        // again on later loads.
        if (PlayerPrefs.GetInt("FirstDeath") == 1)
        {
            ShopMsg.Open();
            PlayerPrefs.SetInt("FirstDeath", 2);
        }
        // Waiting one frame makes the music check run after the other scene objects have had their
        // first frame.
        yield return null;
        // Background music starts only once Quest0 holds some stored state, so a brand-new game
        // gets no music from here.
        if (PlayerPrefs.GetString("Quest0") != string.Empty)
            StartCoroutine(Music.PlayBackground());
    }

    /// <summary>
    /// Writes the current health, ammo and coins and plays this object's AudioSource as feedback.
    /// </summary>
    public virtual void Saveinfo()
    {
        // If no object carries the "Player" tag, FindWithTag returns null and this line throws.
        Player = GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl)) as ShipControl;
        PlayerCannons = GameObject.FindWithTag("Player").GetComponent(typeof(Cannons)) as Cannons;
        
        PlayerPrefs.SetInt("Health", Player.Health);

        PlayerPrefs.SetInt("Ammo", PlayerCannons.Ammo);

        PlayerPrefs.SetInt("Coins", Store.Coins);

        // Flushes every pending key to disk, including the "Location" value that Update wrote just
        // before.
        PlayerPrefs.Save();

        audio.Play();
    }

    /// <summary>
    /// Restores health, ammo and coins onto the ship that Load has just spawned.
    /// </summary>
    public virtual IEnumerator Loadinfo()
    {

        // Waiting one frame lets the freshly instantiated ship go through its first frame before
        // the saved values are written into it.
        yield return null;

        Player = GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl)) as ShipControl;
        PlayerCannons = GameObject.FindWithTag("Player").GetComponent(typeof(Cannons)) as Cannons;
        
        Player.Health = PlayerPrefs.GetInt("Health");

        PlayerCannons.Ammo = PlayerPrefs.GetInt("Ammo");

        // Coins live on the shop rather than on the ship, so they are restored even though the
        // ship was just created.
        Store.Coins = PlayerPrefs.GetInt("Coins");
    }
}
