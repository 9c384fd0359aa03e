/// <summary>
/// Replays the kraken quest as a coroutine. Start finds the scene objects, moves the player to the
/// quest area and marks a challenge on the minimap. It then waits frame by frame, in this order,
/// for the quest trigger, the kraken's defeat, the completion trigger and the player's
/// acknowledgement of the completion message. After that it grants 500 coins, advances the saved
/// quest rank, saves preferences and destroys its own GameObject. Update runs alongside Start and
/// ends the quest early once player health falls below 1; destroying the object also stops the
/// Start coroutine.
/// </summary>
[System.Serializable]
public class Quest5Replay : UnityEngine.MonoBehaviour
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
    public UnityEngine.Transform FinPos;
    public UnityEngine.GameObject NextQuest;
    public UnityEngine.Transform Player;
    public ShipControl PlayerStats;
    public virtual System.Collections.IEnumerator Start()
    {
        // The lookups require objects with these exact names and the Player tag to exist when
        // Start runs, because each GetComponent call is made on the result of Find.
        this.Joystick = (UnityEngine.GameObject.Find("Joystick").GetComponent(typeof(FloatingJoystick)) as FloatingJoystick);
        Cam = (UnityEngine.GameObject.Find("CameraPivot").GetComponent(typeof(ShipCamera)) as ShipCamera);
        Map = (UnityEngine.GameObject.Find("Map").GetComponent(typeof(MiniMap)) as MiniMap);
        Music = (UnityEngine.GameObject.Find("Music").GetComponent(typeof(MusicMan)) as MusicMan);
        this.Treasure = (UnityEngine.GameObject.Find("Treasures").GetComponent(typeof(TreasureSpawner)) as TreasureSpawner);
        Icon = (UnityEngine.GameObject.Find("QuestIconKraken").GetComponent(typeof(QuestIcon)) as QuestIcon);
        Store = (UnityEngine.GameObject.Find("Shop").GetComponent(typeof(Shop)) as Shop);
        Player = (UnityEngine.GameObject.FindWithTag("Player").GetComponent(typeof(UnityEngine.Transform)) as UnityEngine.Transform);
        PlayerStats = (UnityEngine.GameObject.FindWithTag("Player").GetComponent(typeof(ShipControl)) as ShipControl);
        Player.position = new UnityEngine.Vector3(530f, 2.1f, -300f);
        this.QuestTrigger.enabled = true;
        Map.ChallengeActive = true;
        Map.Challenge = new UnityEngine.Vector3(547f, 11f, -144f);
        // Polls the trigger's enter flag once per frame; the fight does not begin until the player
        // reaches the trigger.
        while (!this.QuestTrigger.enter)
        {
            yield return null;
        }
        // Fight runs as its own coroutine, and this one only polls the Defeat flag, so the kraken
        // sets when the fight is over.
        StartCoroutine_Auto(this.Kraken.Fight());
        while (!this.Kraken.Defeat)
        {
            yield return null;
        }
        Map.Challenge = new UnityEngine.Vector3(600f, 11f, -120f);
        // The camera shows FinPos for 2 seconds, the completion trigger is enabled, and after 1
        // more second the camera follows the player again.
        Cam.target = FinPos;
        yield return new UnityEngine.WaitForSeconds(2.0F);
        QuestCompTrigger.enabled = true;
        yield return new UnityEngine.WaitForSeconds(1.0F);
        Cam.target = (UnityEngine.GameObject.FindWithTag("Player").GetComponent(typeof(UnityEngine.Transform)) as UnityEngine.Transform);
        while (!QuestCompTrigger.enter)
        {
            yield return null;
        }
        // Input stays disabled while the completion message is open and is re-enabled only after
        // Okay is set.
        this.Joystick.Disable();
        Music.QuestComplete();
        QuestCompMsg.Open();
        while (!QuestCompMsg.Okay)
        {
            yield return null;
        }
        Store.Coins = Store.Coins + 500;
        this.Joystick.enabled = true;
        Map.ChallengeActive = false;
        // Each replay moves the rank up by one step: Comp1 becomes Comp2 with the silver icon, and
        // Comp2 becomes Comp3 with the gold icon. Any other stored value, Comp3 included, is left
        // unchanged.
        if ((UnityEngine.PlayerPrefs.GetString("Quest5") == new System.String(((char[])new char[] {'C', 'o', 'm', 'p', '1'}))))
        {
            UnityEngine.PlayerPrefs.SetString("Quest5", new System.String(((char[])new char[] {'C', 'o', 'm', 'p', '2'})));
            Icon.Silver();
        }
        else
        {
            if ((UnityEngine.PlayerPrefs.GetString("Quest5") == new System.String(((char[])new char[] {'C', 'o', 'm', 'p', '2'}))))
            {
                UnityEngine.PlayerPrefs.SetString("Quest5", new System.String(((char[])new char[] {'C', 'o', 'm', 'p', '3'})));
                Icon.Gold();
            }
        }
        // Save writes the coin total together with any quest rank set above.
        UnityEngine.PlayerPrefs.SetInt("Coins", Store.Coins);
        UnityEngine.PlayerPrefs.Save();
        UnityEngine.Object.Destroy(this.gameObject);
    }
    public virtual void Update()
    {
        // This check runs every frame, even during the fight and the completion message.
        if ((PlayerStats.Health < 1))
        {
            Map.ChallengeActive = false;
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
    public virtual void Main()
    {
    }
} // class Quest5Replay
