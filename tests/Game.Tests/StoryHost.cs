using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Level 0 with the story quests' editor data: each Inspector field a quest prefab leaves to the
/// editor gets its object (triggers, messages, speech, ships with hulls and guns, the bosses' parts),
/// and the quests are chained. A player answers messages, sails into triggers and fires broadsides.
/// </summary>
public abstract class StoryHost : Host
{
    protected StoryHost() => Application.LevelBuilder = level => { if (level == "0") { Level0.Build(); Wire(); } };

    // ---- the editor data ----

    static int slot;
    static Rigidbody ball;

    // Distinct places, clear of the harbour, lighthouses, treasures and cavern.
    static Vector3 Slot() { int k = slot++; return new Vector3(-960 + 40 * (k % 49), 2.1f, -960 + 40 * (k / 49)); }

    // Ships (named "EnemyShip", with a rigidbody and body) and the hull script each one is hit through.
    static readonly Dictionary<Type, Type> Ships = new()
    {
        [typeof(RamirezDestroyer)] = typeof(RamirezHull), [typeof(EnemyShipDestroyer)] = typeof(DestroyerHull),
        [typeof(EnemyShipFrigate)] = typeof(FrigateHull), [typeof(EnemyShipScout)] = typeof(ScoutHull),
        [typeof(AztecFrigate)] = typeof(AztecFrigateHull), [typeof(VayneBoss)] = typeof(VayneBossHull),
        [typeof(EncounterScout)] = typeof(EncounterScoutHull), [typeof(BattleShipCruiser)] = typeof(FleetCruiserHull),
        [typeof(VayneManOfWar)] = typeof(VayneManofWarHull), [typeof(AllyShip)] = null, [typeof(RamirezNPC)] = null,
        [typeof(ConvoyShip)] = null, [typeof(Leviathan)] = null, [typeof(RamirezFollow)] = null,
    };
    static readonly Type[] Parts = { typeof(QuestTrigger), typeof(AreaTrigger), typeof(EnemyAreaTrigger), typeof(QuestMessage),
        typeof(Message), typeof(SpeechBubble), typeof(Animation), typeof(Animator), typeof(AudioSource), typeof(ParticleEmitter),
        typeof(ParticleSystem), typeof(GUITexture), typeof(Camera), typeof(HullCollision), typeof(KrakenCollision), typeof(Kraken),
        typeof(Tenticle), typeof(KrakenBoss), typeof(GiantControl), typeof(FleetGroup), typeof(BattleFleet),
        typeof(Transform), typeof(Renderer), typeof(Collider) };
    // Objects the scripts instantiate (kept as inactive templates), and fields the scripts fill themselves.
    static readonly string[] Templates = { "Drop", "QuestTreasure", "RamirezExplode", "FireBall", "Explosion" };
    static readonly string[] Found = { "Player", "PlayerPos", "Target" };

    static Component Add(GameObject go, Type t) =>
        go.GetComponent(t) ?? (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
    static void Set(object c, string field, object value) => c.GetType().GetField(field)?.SetValue(c, value);

    static Component Make(Type t, string name, Transform owner, Transform root)
    {
        if (t == typeof(QuestMessage)) return Level0.MessageBox<QuestMessage>(name, owner);
        if (t == typeof(Message)) return Level0.MessageBox<Message>(name, owner);
        bool ship = Ships.TryGetValue(t, out var hullType), script = typeof(MonoBehaviour).IsAssignableFrom(t);
        var go = Level0.Obj(ship ? "EnemyShip" : name, ship || t == typeof(Transform) || t == typeof(Collider) ? root : owner);
        go.transform.position = Slot();
        if (t == typeof(Transform)) return go.transform;
        if (t == typeof(Renderer)) return Level0.Rend(go);
        if (t == typeof(Collider)) { var box = Level0.Box(go, 8, 4, 8, false); box.enabled = false; return box; }
        if (script) { go.AddComponent<Animation>(); go.AddComponent<AudioSource>(); }
        if (t == typeof(QuestTrigger)) Level0.Sphere(go, 6, true).enabled = false;
        else if (script && t.GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
            Level0.Box(go, 10, 6, 10, true);
        if (ship)
        {
            var rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.drag = 0.5f;
            Level0.Box(go, 4, 3, 10, false);
        }
        var c = Add(go, t);
        if (c is Behaviour b) b.enabled = !(c is QuestTrigger || c is FleetGroup || c is BattleFleet || c is Camera);
        if (c is GUITexture g) g.color = new Color(0, 0, 0, 0);
        if (hullType != null)
        {
            var hull = Level0.Obj("Hull", go.transform);
            hull.tag = "Destroyable";
            Level0.Box(hull, 4.5f, 3, 10.5f, true);
            hullType.GetFields().First(f => f.FieldType.IsAssignableFrom(t)).SetValue(Add(hull, hullType), c);
        }
        if (script) { Set(c, "currentWaypoint", 1); Set(c, "Health", 6); Fill(c, root, false); }
        return c;
    }

    // Gives every unset Inspector field of a script the object the editor would have given it.
    static void Fill(Component c, Transform root, bool ships = true)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) is Object o && o != null || Found.Contains(f.Name)) continue;
            Type t = f.FieldType;
            object v = null;
            if (f.Name == "Ship") v = t == typeof(Transform) ? c.transform : c.gameObject;
            else if (t == typeof(Rigidbody)) v = ball;
            else if (t == typeof(GameObject) && Templates.Contains(f.Name))
            {
                var template = Level0.Obj(f.Name, c.transform);
                template.SetActive(false);
                v = template;
            }
            else if (f.Name.Contains("Cannon") && t == typeof(Transform))
            {
                // Bow guns ahead; the first half of the side guns to port, the rest to starboard.
                int n = int.TryParse(f.Name.Substring(10), out int k) ? k : 0;
                int side = n == 0 ? 0 : n * 2 <= c.GetType().GetFields().Count(g => g.Name.StartsWith("SideCannon")) ? -1 : 1;
                var gun = Level0.Obj(f.Name, c.transform, 3 * side, 1, side == 0 ? 6 : 0).transform;
                gun.localEulerAngles = new Vector3(0, 90 * side, 0);
                v = gun;
            }
            else if (Ships.ContainsKey(t) ? ships : Parts.Contains(t)) v = Make(t, f.Name, c.transform, root);
            if (v != null) f.SetValue(c, v);
        }
    }

    protected static SaveLoad Save => Find<SaveLoad>("PlayerSave");
    // The quest prefabs of level 0: Quest0 to Quest12, then QuestEnd.
    protected static GameObject[] Prefabs => typeof(SaveLoad).GetFields().Where(f => f.Name.StartsWith("Quest"))
        .Select(f => (GameObject)f.GetValue(Save)).ToArray();
    static T Q<T>(int n) where T : Component => Prefabs[n].GetComponent<T>();

    static void Wire()
    {
        slot = 0;
        ball = Save.Ship1.GetComponent<Cannons>().CannonBall;
        var quests = Prefabs;
        var complete = Level0.Prefab("CompleteQuest");
        for (int i = 1; i < quests.Length; i++)
        {
            var q = quests[i];
            q.AddComponent<Animation>();
            q.AddComponent<AudioSource>();
            var script = (Component)q.GetComponent(typeof(MonoBehaviour));
            Fill(script, q.transform);
            var next = i + 1 < quests.Length ? quests[i + 1] : null;
            Set(script, "NextQuest", next);
            Set(script, "Quest" + (i + 1), next);
            Set(script, "CompleteQuest", complete);
        }
        Fill(complete.AddComponent<CompleteQuest>(), complete.transform);
        complete.GetComponent<CompleteQuest>().Fader.color = Color.black;

        var q1 = Q<Quest1>(1);
        q1.Ramirez.enabled = false;
        q1.Ramirez.Health = 16;
        q1.RamirezTrans = q1.Ramirez.transform;
        var q2 = Q<Quest2>(2);
        ((BoxCollider)q2.GateTrigger.collider).size = new Vector3(60, 6, 60);
        q2.SanPedroTrigger.transform.position = q2.GateTrigger.transform.position + new Vector3(0, 0, 20);
        Escape(Q<Quest3>(3).Ramirez, Q<Quest3>(3).EscapeTrigger);
        var q6 = Q<Quest6>(6);
        Escape(q6.Ramirez, q6.EscapeTrigger);
        q6.VayneShip.enabled = false;
        q6.VayneShip.Health = 100;
        var levi = Q<Quest7>(7).Leviathan;
        levi.FireBall.name = "FireBall";
        levi.FireBall.AddComponent<FireBall>();
        Level0.Sphere(levi.FireBall, 1, true);
        levi.animation.AddClip("Attack", 2);
        levi.animation.AddClip("Idle", 1);
        var q8 = Q<Quest8>(8);
        q8.Ramirez.Health = q8.Vayne.Health = 100;
        q8.Vayne.enabled = false;
        q8.Vayne.Ramirez = q8.Ramirez;
        q8.RamirezTrans = q8.Ramirez.transform;
        var q9 = Q<Quest9>(9);
        foreach (var ally in new[] { q9.Ramirez, q9.Vayne, q9.SanpedroShip })
        {
            // Heavy ships whose legs run straight ahead; Ramirez and Vayne meet at one point.
            ally.Health = 100;
            ally.rigidbody.drag = 5;
            ally.Waypoint0.position = ally.transform.position + new Vector3(0, 0, 10);
            ally.Waypoint1.position = ally.Waypoint2.position = ally.transform.position + new Vector3(0, 0, 20);
        }
        q9.SanpedroShip.Waypoint2.position += new Vector3(0, 0, 10);
        q9.RamirezTrans = q9.Ramirez.transform;
        q9.VayneTrans = q9.Vayne.transform;
        q9.SanpedroShipTrans = q9.SanpedroShip.transform;
        q9.SanpedroShipHull = q9.SanpedroShip.gameObject;
        q9.BattleObj = q9.Battle.gameObject;
        foreach (var fleet in new[] { q9.Fleet1, q9.Fleet2, q9.Fleet3 })
        {
            fleet.Ship1 = Make(typeof(BattleShipCruiser), "Cruiser", null, fleet.transform).gameObject;
            fleet.Ship1.transform.position = fleet.transform.position;
        }
        var q10 = Q<Quest10>(10);
        q10.GiantTransform = q10.Giant.transform;
        q10.Giant.Animate = true;
        foreach (var fist in new[] { q10.Giant.LeftFist, q10.Giant.RightFist })
        {
            fist.name = "GiantFist";
            fist.isTrigger = true;
            fist.transform.parent = q10.Giant.transform;
            fist.transform.localPosition = Vector3.zero;
        }
        q10.Scout.enabled = false;
        q10.Ramirez = q10.RamirezShip.gameObject;
        var q11 = Q<Quest11>(11);
        q11.QuestTrigger.enabled = q11.QuestCompTrigger.enabled = true;
        q11.GateTurret1 = Turret(quests[11].transform);
        q11.GateTurret2 = Turret(quests[11].transform);
        var q12 = Q<Quest12>(12);
        q12.QuestTrigger.enabled = true;
        q12.VaynePos = q12.Vayne.transform;
        q12.Vayne.Pillar = q12.Pillar;
        q12.Vayne.ShootPos = q12.ShootPos;
        q12.ShootPos.position = q12.Vayne.transform.position + new Vector3(0, 0, 10);
        q12.Vayne.Health = 11;
        q12.Vayne.rigidbody.drag = 3;
    }

    // Ramirez patrols, and flees, round his waypoints 30 ahead, where the escape point is.
    static void Escape(RamirezDestroyer ramirez, EnemyAreaTrigger area)
    {
        ramirez.Health = 16;
        ((BoxCollider)area.collider).size = new Vector3(2, 6, 2);
        area.transform.position = ramirez.transform.position + new Vector3(0, 0, 30);
        foreach (var w in new[] { ramirez.Waypoint1, ramirez.Waypoint2, ramirez.Waypoint3, ramirez.Waypoint4 })
            w.position = area.transform.position;
    }

    // A gate turret: a gun that holds its place and sinks when beaten.
    static GameObject Turret(Transform quest)
    {
        var gun = Make(typeof(EnemyShipDestroyer), "GateTurret", null, quest);
        gun.rigidbody.isKinematic = true;
        return gun.gameObject;
    }

    // ---- the player ----

    protected static FloatingJoystick Joystick => Find<FloatingJoystick>("Joystick");
    protected static Transform CameraTarget => Find<ShipCamera>("CameraPivot").target;
    protected static MiniMap Map => Find<MiniMap>("Map");
    protected static bool Objective(float x, float z) => Map.Objective == new Vector3(x, 11, z);
    protected static T Quest<T>(string name) where T : Component => GameObject.Find(name + "(Clone)")?.GetComponent<T>();

    // A saved game past the tutorial, on the strongest ship, with the quest in the given state;
    // edit changes the editor data before the scene starts.
    protected static void Begin(string quest, string state = "Active", Action edit = null)
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        PlayerPrefs.SetInt("CurrentShip", 5);
        PlayerPrefs.SetString(quest, state);
        Application.LoadLevel(0);
        edit?.Invoke();
        Frames(2);
    }

    static IEnumerable<Transform> Tree(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(Tree));

    // Runs frames until the condition holds, reading each message the game opens and tapping its
    // OK button once its open clip has shown it (and hiding it with the close clip); each, if given,
    // is the player's move in a frame, and runs that frame.
    protected static void Play(Func<bool> until, Action each = null, int limit = 10000)
    {
        var names = Prefabs.Select(p => p.name + "(Clone)").Append("CompleteQuest(Clone)").Append("ShopMsg").ToArray();
        for (int i = 0; !until(); i++)
        {
            var roots = names.Select(GameObject.Find);
            if (i == limit) throw new Xunit.Sdk.XunitException("condition not reached in " + limit + " frames");
            GUITexture ok = null;
            foreach (var t in roots.Where(r => r).SelectMany(r => Tree(r.transform)))
            {
                var button = t.GetComponent<Message>()?.Button ?? t.GetComponent<QuestMessage>()?.Button;
                if (button == null) continue;
                bool open = t.animation.LastPlayed?.EndsWith("MessageOpen") == true;
                if (open && !button.enabled) ok = button;
                button.enabled = open;
            }
            if (ok) Tap(ok);
            else if (each != null) each();
            else PlayerLoop.Frame();
        }
    }

    // Sails into the trigger once it is armed and the player has the helm and the camera (and the
    // cue holds).
    protected static void Enter(Component trigger, Func<bool> cue = null)
    {
        Play(() => trigger.GetComponent<Collider>().enabled && Joystick.enabled && CameraTarget == Player.transform && (cue == null || cue()));
        Player.transform.position = trigger.transform.position;
        PlayerLoop.Frame();
    }

    // Comes alongside the target, to starboard of it, and fires a port broadside when the guns are loaded.
    protected static void Fire(Component target)
    {
        if (Player.GetComponent<Cannons>().Leftloading || !Joystick.enabled) { PlayerLoop.Frame(); return; }
        Player.transform.position = target.transform.position + new Vector3(8, 0, 0);
        Player.transform.rotation = Quaternion.identity;
        Player.rigidbody.velocity = Vector3.zero;
        Tap(GameObject.Find("FireLeft").guiTexture);
    }
}
