/*
 * Builds scene 0 in code and wires every script's Inspector fields by plain assignment. Register
 * hooks Build into Application.LevelBuilder. Build creates the HUD, camera, music, map, menu, save
 * system, checkpoints and quests, then calls World and Tutorial for the remaining objects found by
 * name. The small helpers (Obj, Prefab, GuiTex, Box, Sphere, Rend, MessageBox) are shared by all
 * the builders. Ships, quests, the cannonball, its effects, the chest and the water variants are
 * made inactive with Prefab, while checkpoints, HUD and markers are live objects. GUI elements are
 * placed by screen fraction, and ScreenPoint turns a fraction into pixels with the 1280 by 720
 * that Build sets.
 */
using UnityEngine;

/// <summary>
/// The host's part: what Unity's editor data would hold for scene 0, built in code with the names,
/// tags and Inspector fields the scripts rely on. Prefabs are inactive templates. Tests reuse it.
/// </summary>
public static class Level0
{
    /// <summary>
    /// Only the level name "0" runs Build; any other name does nothing. Assigning with = replaces
    /// any builder registered before.
    /// </summary>
    public static void Register() => Application.LevelBuilder = level => { if (level == "0") Build(); };

    // ---- small helpers for building objects ----

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set before localPosition, so x, y, z are relative to the parent; with no
        // parent they are world coordinates.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        // Deactivated at once, so the template is not active in the scene; components added
        // afterwards go onto an inactive object.
        go.SetActive(false);
        return go;
    }

    public static Texture Tex(string name) => new Texture { name = name };

    // A GUI element centred at (x, y), a fraction of the screen, w by h pixels.
    public static GUITexture GuiTex(string name, Transform parent, float x, float y, float w = 80, float h = 80)
    {
        var go = Obj(name);
        // Position is set while the object has no parent, so it keeps its world x and y, the
        // screen fractions, after parenting on the next line.
        go.transform.position = new Vector3(x, y, 0);
        if (parent != null) go.transform.parent = parent;
        var t = go.AddComponent<GUITexture>();
        // The inset is centred on the position: for the default 80 by 80 it is (-40, -40, 80, 80).
        t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
        return t;
    }

    // The screen point at the centre of a GUI element, for a touch.
    public static Vector2 ScreenPoint(GUITexture t) => new Vector2(
        t.transform.position.x * Screen.width + t.pixelInset.x + t.pixelInset.width / 2,
        t.transform.position.y * Screen.height + t.pixelInset.y + t.pixelInset.height / 2);

    public static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger)
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = new Vector3(sx, sy, sz);
        c.isTrigger = trigger;
        return c;
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    public static Renderer Rend(GameObject go)
    {
        var r = go.AddComponent<MeshRenderer>();
        // Each renderer gets its own new Material, so changing one material's colour, as the
        // cavern's Blackout is set up for, affects only that object.
        r.sharedMaterial = new Material();
        return r;
    }

    // A message box: its Animation (the open and close clips) and its OK button, which the open
    // clip enables.
    public static T MessageBox<T>(string name, Transform parent) where T : Component, new()
    {
        var go = Obj(name, parent);
        go.AddComponent<Animation>();
        var msg = go.AddComponent<T>();
        // The OK button is a child of the box and named after it, e.g. "WelcomeMsgOK", at screen
        // fraction (0.5, 0.3).
        var button = GuiTex(name + "OK", go.transform, 0.5f, 0.3f);
        button.enabled = false;
        // Only Message and QuestMessage get the button assigned; for any other T the button is
        // still created but left unwired.
        if (msg is Message m) m.Button = button;
        if (msg is QuestMessage q) q.Button = button;
        return msg;
    }

    // A prefab that carries one script, T (an effect, a quest).
    public static GameObject Prefab<T>(string name) where T : Component, new()
    {
        var prefab = Prefab(name);
        prefab.AddComponent<T>();
        return prefab;
    }

    // A cannonball of grade n: "CannonBallN", with its splash and explosion effects.
    public static Rigidbody CannonBallPrefab(int n)
    {
        // The name carries the grade: n = 1 gives "CannonBall1".
        var ball = Prefab("CannonBall" + n);
        var rb = ball.AddComponent<Rigidbody>();
        rb.mass = 0.5f;
        // A trigger sphere of radius 0.3, so the ball reports overlaps rather than colliding
        // physically.
        Sphere(ball, 0.3f, true);
        var script = ball.AddComponent<CannonBall>();
        // Each call builds its own Splash and Explosion templates; Build calls this once, so all
        // five ships share one ball and one pair of effects.
        var splash = Prefab<Splash>("Splash");
        var s = splash.GetComponent<Splash>();
        s.fountain = splash.AddComponent<ParticleEmitter>();
        // The same emitter fills both Splash fields.
        s.splash = s.fountain;
        script.Splash = splash;
        var explosion = Prefab<Explosion>("Explosion");
        explosion.GetComponent<Explosion>().ajh = explosion.AddComponent<ParticleEmitter>();
        script.Explosion = explosion;
        return rb;
    }

    static Transform Gun(Transform ship, string name, float x, float z, float yaw)
    {
        // Each gun sits 1 unit up at local (x, z) on the ship, and yaw turns it outward: -90 on
        // the left, 90 on the right, 0 at the bow.
        var t = Obj(name, ship, x, 1, z).transform;
        t.localEulerAngles = new Vector3(0, yaw, 0);
        return t;
    }

    // Player ship n (1 to 5): tagged Player, MaxHealth 50·n, with its cannons; its one collider is
    // the hull, which takes hits (PlayerHull) and meets pickups, triggers and rays.
    public static GameObject PlayerShip(int n, Rigidbody ball)
    {
        var ship = Prefab("Ship" + n);
        ship.tag = "Player";
        var rb = ship.AddComponent<Rigidbody>();
        // With gravity off, only drag 0.5 slows the ship, and its height stays where it is put.
        rb.useGravity = false;
        rb.drag = 0.5f;
        Box(ship, 4, 3, 10, false);
        ship.AddComponent<AudioSource>();
        var control = ship.AddComponent<ShipControl>();
        // Health starts full and scales with the grade: for n = 3, MaxHealth and Health are 150,
        // and MaxAmmo on both scripts is 450.
        control.MaxHealth = control.Health = 50 * n;
        control.MaxAmmo = 150 * n;
        var cannons = ship.AddComponent<Cannons>();
        cannons.CannonBall = ball;
        cannons.Ammo = cannons.MaxAmmo = 150 * n;
        // Upgrade grows by 2 per grade: 8 for ship 1, 16 for ship 5.
        cannons.Upgrade = 6 + 2 * n;
        control.Cannons = cannons;
        var t = ship.transform;
        // Six guns per side at z from -4 to 4 (left x = -3, right x = 3), plus two bow guns at z =
        // 6, 0.8 either side of the centre line. The numbers do not follow z order: 5 is aftmost
        // and 6 foremost.
        cannons.LeftCannon1 = Gun(t, "LeftCannon1", -3, -3, -90);
        cannons.LeftCannon2 = Gun(t, "LeftCannon2", -3, -1, -90);
        cannons.LeftCannon3 = Gun(t, "LeftCannon3", -3, 1, -90);
        cannons.LeftCannon4 = Gun(t, "LeftCannon4", -3, 3, -90);
        cannons.LeftCannon5 = Gun(t, "LeftCannon5", -3, -4, -90);
        cannons.LeftCannon6 = Gun(t, "LeftCannon6", -3, 4, -90);
        cannons.RightCannon1 = Gun(t, "RightCannon1", 3, -3, 90);
        cannons.RightCannon2 = Gun(t, "RightCannon2", 3, -1, 90);
        cannons.RightCannon3 = Gun(t, "RightCannon3", 3, 1, 90);
        cannons.RightCannon4 = Gun(t, "RightCannon4", 3, 3, 90);
        cannons.RightCannon5 = Gun(t, "RightCannon5", 3, -4, 90);
        cannons.RightCannon6 = Gun(t, "RightCannon6", 3, 4, 90);
        cannons.FrontCannonA = Gun(t, "FrontCannonA", -0.8f, 6, 0);
        cannons.FrontCannonB = Gun(t, "FrontCannonB", 0.8f, 6, 0);
        // Added after ShipControl exists, because the hull is handed that component as Hull.
        ship.AddComponent<PlayerHull>().Hull = control;
        return ship;
    }

    // The sea: its surface "Water" (tagged, and named, Water) is a thin box whose top is at y = 2.
    public static GameObject Water(string name)
    {
        var water = Prefab(name);
        var surface = Obj("Water", water.transform);
        surface.tag = "Water";
        // The box is 0.2 thick and its centre is lowered by half that, so its top face lies at the
        // surface object's own origin height.
        Box(surface, 2000, 0.2f, 2000, true).center = new Vector3(0, -0.1f, 0);
        return water;
    }

    // Where checkpoint n stands: SavePoint1 ahead of the harbour, the others along the coast.
    public static Vector3 LighthousePosition(int n) => n == 1 ? new Vector3(0, 0, 40) : new Vector3(200 * (n - 1), 0, 300);

    public static Checkpoint Lighthouse(int n, Transform fire, Ticker ticker)
    {
        // For n = 1 this is (0, 0, 40); for n = 4 it is (600, 0, 300).
        Vector3 p = LighthousePosition(n);
        var go = Obj("SavePoint" + n, null, p.x, p.y, p.z);
        // Trigger sphere of radius 8; unlike ships and quests, a checkpoint is a live object, not
        // an inactive template.
        Sphere(go, 8, true);
        Rend(go);
        go.AddComponent<AudioSource>();
        var cp = go.AddComponent<Checkpoint>();
        cp.CheckpointNum = n;
        // The stored location is 2.1 up and 40 back in z from the lighthouse: for n = 1, (0, 2.1,
        // 0).
        cp.location = p + new Vector3(0, 2.1f, -40);
        cp.color = new Color(1, 1, 1, 0.5f);
        cp.Border = Obj("Border", go.transform);
        Rend(cp.Border);
        // All twelve checkpoints get the same Fire transform and the same Ticker passed in by
        // Build.
        cp.Fire = fire;
        cp.MsgTicker = ticker;
        return cp;
    }

    // ---- scene 0 ----

    public static void Build()
    {
        // Fixed first. ScreenPoint uses these numbers, so the FireForward button at (0.9, 0.3) is
        // touched at pixel (1152, 216).
        Screen.width = 1280;
        Screen.height = 720;

        var shop = Obj("Shop").AddComponent<Shop>();

        var joystick = Obj("Joystick").AddComponent<FloatingJoystick>();
        joystick.Wheel = GuiTex("Wheel", joystick.transform, 0, 0, 222, 222);
        joystick.Joy = GuiTex("Joy", joystick.transform, 0, 0, 64, 64);
        // The wheel (222 px) and knob (64 px) both start at fraction (0, 0), hidden.
        joystick.Wheel.enabled = joystick.Joy.enabled = false;

        var pivot = Obj("CameraPivot");
        // The camera sits 25 up and 25 back from the pivot, pitched 45° down, so its view line
        // passes through the pivot's origin.
        var cam = Obj("Camera", pivot.transform, 0, 25, -25);
        cam.tag = "MainCamera";
        cam.transform.localEulerAngles = new Vector3(45, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<Animation>();
        var shipCamera = pivot.AddComponent<ShipCamera>();
        shipCamera.Cam = cam.transform;

        // Three fire buttons at the lower right, reached by the names FireForward, FireLeft and
        // FireRight.
        GuiTex("FireForward", null, 0.9f, 0.3f).gameObject.AddComponent<Button>();
        GuiTex("FireLeft", null, 0.8f, 0.15f).gameObject.AddComponent<Button>();
        GuiTex("FireRight", null, 0.95f, 0.15f).gameObject.AddComponent<Button>();

        var tickerObj = Obj("Ticker", null, 0.5f, 0.8f);
        tickerObj.AddComponent<GUIText>();
        var ticker = tickerObj.AddComponent<Ticker>();

        var music = Obj("Music").AddComponent<MusicMan>();
        // Each track is its own child object with its own AudioSource.
        AudioSource Track(string name) => Obj(name, music.transform).AddComponent<AudioSource>();
        music.Intro = Track("Intro");
        music.Background1 = Track("Background1");
        music.Background2 = Track("Background2");
        music.Background3 = Track("Background3");
        // Background starts as the same source as Background1, not a separate track.
        music.Background = music.Background1;
        music.Encounter = Track("Encounter");
        music.Battle = Track("Battle");
        music.Drums = Track("Drums");
        music.FadeSpeed = 0.05f;

        var map = Obj("Map").AddComponent<MiniMap>();
        map.CamPivot = pivot.transform;
        // Placed 100 above the origin, with no rotation set here.
        var mapCam = Obj("MapCamera", null, 0, 100, 0);
        mapCam.AddComponent<Camera>();
        map.MapCam = mapCam.transform;
        map.Marker = Obj("ObjectiveMarker");
        Rend(map.Marker);
        map.ChallengeMarker = Obj("ChallengeMarker");
        Rend(map.ChallengeMarker);
        map.MarkerTex = Tex("Marker");
        map.ArrowTex = Tex("Arrow");
        map.MapRadius = 60;

        var gui = Obj("GUI");
        gui.AddComponent<Animation>();
        gui.AddComponent<Gui>();

        var fire = Obj("Fire").transform;
        // One cannonball template, shared by all five ships below.
        var ball = CannonBallPrefab(1);

        var saveObj = Obj("PlayerSave");
        saveObj.AddComponent<AudioSource>();
        var save = saveObj.AddComponent<SaveLoad>();
        save.Ship1 = PlayerShip(1, ball);
        save.Ship2 = PlayerShip(2, ball);
        save.Ship3 = PlayerShip(3, ball);
        save.Ship4 = PlayerShip(4, ball);
        save.Ship5 = PlayerShip(5, ball);
        // Spawn starts as ship 1's template.
        save.Spawn = save.Ship1;
        save.Store = shop;
        save.Music = music;
        save.ShopMsg = MessageBox<Message>("ShopMsg", null);
        save.Savepoint1 = Lighthouse(1, fire, ticker);
        save.Savepoint2 = Lighthouse(2, fire, ticker);
        save.Savepoint3 = Lighthouse(3, fire, ticker);
        save.Savepoint4 = Lighthouse(4, fire, ticker);
        save.Savepoint5 = Lighthouse(5, fire, ticker);
        save.Savepoint6 = Lighthouse(6, fire, ticker);
        save.Savepoint7 = Lighthouse(7, fire, ticker);
        save.Savepoint8 = Lighthouse(8, fire, ticker);
        save.Savepoint9 = Lighthouse(9, fire, ticker);
        save.Savepoint10 = Lighthouse(10, fire, ticker);
        save.Savepoint11 = Lighthouse(11, fire, ticker);
        save.Savepoint12 = Lighthouse(12, fire, ticker);
        save.Quest1 = Prefab<Quest1>("Quest1");
        save.Quest2 = Prefab<Quest2>("Quest2");
        save.Quest3 = Prefab<Quest3>("Quest3");
        save.Quest4 = Prefab<Quest4>("Quest4");
        save.Quest5 = Prefab<Quest5>("Quest5");
        save.Quest6 = Prefab<Quest6>("Quest6");
        save.Quest7 = Prefab<Quest7>("Quest7");
        save.Quest8 = Prefab<Quest8>("Quest8");
        save.Quest9 = Prefab<Quest9>("Quest9");
        save.Quest10 = Prefab<Quest10>("Quest10");
        save.Quest11 = Prefab<Quest11>("Quest11");
        save.Quest12 = Prefab<Quest12>("Quest12");
        save.QuestEnd = Prefab<EndSequence>("QuestEnd");
        // Built after Quest1 and Savepoint1 because the tutorial needs Quest1's template and
        // Savepoint1's location, (0, 2.1, 0), as its harbour point.
        save.Quest0 = Tutorial(save.Quest1, save.Savepoint1.location);

        var menuObj = Obj("Menu", null, 0.5f, 0.5f);
        menuObj.AddComponent<GUITexture>();
        menuObj.AddComponent<Animation>();
        var menu = menuObj.AddComponent<Menu>();
        menu.Pause = GuiTex("Pause", null, 0.95f, 0.92f);
        menu.Resume = GuiTex("Resume", null, 0.5f, 0.7f);
        menu.Options = GuiTex("Options", null, 0.5f, 0.6f);
        menu.Credits = GuiTex("Credits", null, 0.5f, 0.5f);
        menu.Exit = GuiTex("Exit", null, 0.5f, 0.4f);
        menu.New = GuiTex("New", null, 0.4f, 0.3f);
        menu.Back = GuiTex("Back", null, 0.6f, 0.3f);
        menu.Tick = GuiTex("Tick", null, 0.7f, 0.6f);
        // The volume bars are 200 by 40 instead of the 80-pixel square, and each slider object is
        // a child of its bar.
        menu.VolMusic = GuiTex("VolMusic", null, 0.3f, 0.6f, 200, 40);
        menu.VolSFX = GuiTex("VolSFX", null, 0.3f, 0.5f, 200, 40);
        menu.MusicSlider = Obj("MusicSlider", menu.VolMusic.transform).transform;
        menu.SFXSlider = Obj("SFXSlider", menu.VolSFX.transform).transform;
        menu.MenuTex = Tex("MenuTex");
        menu.OptionsTex = Tex("OptionsTex");
        menu.CreditsTex = Tex("CreditsTex");
        menu.NewgameTex = Tex("NewgameTex");
        menu.Music = music;
        menu.Map = map;
        // Both water variants are inactive templates, and the menu and LoadSettings are given the
        // same two objects.
        menu.ReflectiveWater = Water("WaterReflective");
        menu.SimpleWater = Water("WaterSimple");

        var settings = Obj("Settings").AddComponent<LoadSettings>();
        settings.ReflectiveWater = menu.ReflectiveWater;
        settings.SimpleWater = menu.SimpleWater;
        settings.Music = music;
        settings.Menu = menu;

        var health = Obj("HealthBar").AddComponent<HealthBar2>();
        // Bar1 and Bar2 share the first slot at x = 0.05; Seg2 to Seg6 follow in steps of 0.05, up
        // to 0.3.
        health.Bar1 = GuiTex("Bar1", health.transform, 0.05f, 0.95f);
        health.Bar2 = GuiTex("Bar2", health.transform, 0.05f, 0.95f);
        health.Seg2 = GuiTex("Seg2", health.transform, 0.1f, 0.95f);
        health.Seg3 = GuiTex("Seg3", health.transform, 0.15f, 0.95f);
        health.Seg4 = GuiTex("Seg4", health.transform, 0.2f, 0.95f);
        health.Seg5 = GuiTex("Seg5", health.transform, 0.25f, 0.95f);
        health.Seg6 = GuiTex("Seg6", health.transform, 0.3f, 0.95f);
        health.Seg = Tex("Seg");
        health.End = Tex("End");
        health.Count = Obj("HealthCount", health.transform).AddComponent<GUIText>();

        var ammoObj = Obj("AmmoCount");
        ammoObj.AddComponent<GUIText>();
        var ammo = ammoObj.AddComponent<AmmoCount2>();
        ammo.Circle = GuiTex("AmmoCircle", ammoObj.transform, 0.9f, 0.5f);
        // 41 textures, Ammo0 to Ammo40, each at the index of its number.
        ammo.Images = new Texture[41];
        for (int i = 0; i < 41; i++) ammo.Images[i] = Tex("Ammo" + i);

        var coinObj = Obj("CoinCount");
        coinObj.AddComponent<GUIText>();
        var coins = coinObj.AddComponent<CoinCount>();
        coins.Gold = shop;
        coins.Increment = 10;
        coins.PosColor = Color.green;
        coins.NegColor = Color.red;
        coins.NormColor = Color.white;

        // Runs last, once the pivot, ship camera, joystick and GUI Animation exist, because World
        // wires them into the world map.
        World(pivot.transform, shipCamera, joystick, gui.GetComponent<Animation>());
    }

    public static Gate Gate(string name)
    {
        var gate = Obj(name).AddComponent<Gate>();
        gate.Gate1 = Obj("Gate1", gate.transform).transform;
        gate.Gate2 = Obj("Gate2", gate.transform).transform;
        // The two leaves start turned opposite ways about y, 270° and 90°.
        gate.Gate1.localEulerAngles = new Vector3(0, 270, 0);
        gate.Gate2.localEulerAngles = new Vector3(0, 90, 0);
        return gate;
    }

    // A quest's icon on the world map, with its medal stars (hidden at scale 0) and replay dialog.
    public static QuestIcon Icon(string name, string quest, float x, WorldMap map)
    {
        var t = GuiTex(name, null, x, 0.5f);
        var icon = t.gameObject.AddComponent<QuestIcon>();
        // The quest is given by name as a string, e.g. "Quest5" for the Kraken icon, not as its
        // template.
        icon.Quest = quest;
        icon.Map = map;
        icon.Bstar = Obj("Bstar", t.transform).transform;
        icon.Sstar = Obj("Sstar", t.transform).transform;
        icon.Gstar = Obj("Gstar", t.transform).transform;
        icon.Bstar.localScale = icon.Sstar.localScale = icon.Gstar.localScale = Vector3.zero;
        icon.Dialog = Obj(name + "Dialog", t.transform).AddComponent<Animation>();
        // Okay and Cancel are placed before they are parented, so they keep their own screen
        // fractions, (0.4, 0.2) and (0.6, 0.2), not offsets from the icon.
        icon.Okay = GuiTex(name + "Okay", t.transform, 0.4f, 0.2f);
        icon.Cancel = GuiTex(name + "Cancel", t.transform, 0.6f, 0.2f);
        return icon;
    }

    // The rest of the world the quests find by name: the world map and quest icons, the shop's
    // marker and icon, the sea gates, the treasure spawner, the cavern and the landmarks.
    static void World(Transform pivot, ShipCamera cam, FloatingJoystick joystick, Animation gui)
    {
        var world = Obj("WorldMap").AddComponent<WorldMap>();
        world.Cam = cam;
        world.CamTarget = Obj("MapTarget", null, 0, 300, 0).transform;
        world.JoyStick = joystick;
        world.Gui = gui;
        world.WorldLayers = 1;
        world.MapLayers = 2;
        world.MapButton = GuiTex("MapButton", null, 0.95f, 0.75f).gameObject.AddComponent<Button>();
        // Eight icons along the middle row from x = 0.1 to 0.8, for quests 3, 4, 5, 6 and 9 to 12.
        Icon("QuestIconCatan", "Quest3", 0.1f, world);
        Icon("QuestIconTikenharu", "Quest4", 0.2f, world);
        Icon("QuestIconKraken", "Quest5", 0.3f, world);
        Icon("QuestIconTerasia", "Quest6", 0.4f, world);
        Icon("QuestIconBattle", "Quest9", 0.5f, world);
        Icon("QuestIconGiant", "Quest10", 0.6f, world);
        Icon("QuestIconGreyLand", "Quest11", 0.7f, world);
        Icon("QuestIconCastle", "Quest12", 0.8f, world);

        var marker = Obj("ShopTrigger", null, 100, 2.1f, -100);
        marker.AddComponent<Animation>();
        // The sphere starts disabled; ShopTrigger.Open enables the collider after its open clip.
        Sphere(marker, 6, true).enabled = false;
        marker.AddComponent<ShopTrigger>();
        GuiTex("ShopIcon", null, 0.05f, 0.75f).gameObject.AddComponent<ShopIconDisable>();

        // The seven gates all get the same two-leaf layout and differ only by name.
        foreach (var name in new[] { "SanPedroGate", "CatanGate", "TikenharuGate", "TeraGate", "GreyGate1", "GreyGate2", "Gate" })
            Gate(name);

        var treasures = Obj("Treasures").AddComponent<TreasureSpawner>();
        treasures.Chest = Prefab("Chest");
        Box(treasures.Chest, 2, 2, 2, true);
        // ShipControl pays its gold for a pickup named Chest, so the clone carries one as a child.
        Box(Obj("Chest", treasures.Chest.transform), 2, 2, 2, true);
        treasures.Chest.AddComponent<Treasure>();
        var locations = new Transform[13];
        // Thirteen spots in a row at z = 500 and y = 2.1, 50 apart in x from 0 to 600; the names
        // count from 1, so TreasureLoc1 is index 0.
        for (int i = 0; i < 13; i++) locations[i] = Obj("TreasureLoc" + (i + 1), treasures.transform, 50 * i, 2.1f, 500).transform;
        treasures.TreasureLoc1 = locations[0]; treasures.TreasureLoc2 = locations[1]; treasures.TreasureLoc3 = locations[2];
        treasures.TreasureLoc4 = locations[3]; treasures.TreasureLoc5 = locations[4]; treasures.TreasureLoc6 = locations[5];
        treasures.TreasureLoc7 = locations[6]; treasures.TreasureLoc8 = locations[7]; treasures.TreasureLoc9 = locations[8];
        treasures.TreasureLoc10 = locations[9]; treasures.TreasureLoc11 = locations[10]; treasures.TreasureLoc12 = locations[11];
        treasures.TreasureLoc13 = locations[12];

        var cavern = Obj("Cavern", null, -500, 0, 500);
        Box(cavern, 60, 20, 60, true);
        var transition = cavern.AddComponent<CavernTransition>();
        transition.Blackout = Rend(Obj("Blackout", cavern.transform));
        // Alpha 0, so the blackout shows nothing until its colour changes.
        transition.Blackout.sharedMaterial.color = new Color(0, 0, 0, 0);
        transition.Cover = Rend(Obj("Cover", cavern.transform));
        transition.River = Rend(Obj("River", cavern.transform));

        foreach (var name in new[] { "LighthouseZone2", "LighthouseZone10", "GreyCastle" }) Rend(Obj(name));
        // Both castle parts carry the tag CastlePart, so they can be found together by tag.
        for (int i = 1; i <= 2; i++) Rend(Obj("CastlePart" + i)).gameObject.tag = "CastlePart";
        Obj("WaterfallDoor", null, 400, 0, 500).AddComponent<Animator>();
    }

    // Quest0, the tutorial, with its messages, start button, harbour area and first quest marker.
    static GameObject Tutorial(GameObject quest1, Vector3 harbour)
    {
        var q = Prefab("Quest0");
        var anim = q.AddComponent<Animation>();
        anim.AddClip("Intro", 2);
        var tutorial = q.AddComponent<Quest0>();
        tutorial.Quest1 = quest1;
        tutorial.OceanSound = q.AddComponent<AudioSource>();
        tutorial.StartButton = GuiTex("StartButton", q.transform, 0.5f, 0.5f, 200, 80).gameObject.AddComponent<Button>();
        // The Button component is disabled here; its GUITexture stays enabled.
        tutorial.StartButton.enabled = false;
        tutorial.NavMsg = Obj("NavMsg", q.transform).AddComponent<Animation>();
        tutorial.WelcomeMsg = MessageBox<Message>("WelcomeMsg", q.transform);
        tutorial.MapMsg = MessageBox<Message>("MapMsg", q.transform);
        tutorial.SaveMsg = MessageBox<Message>("SaveMsg", q.transform);
        tutorial.SanPedroMsg = MessageBox<Message>("SanPedroMsg", q.transform);
        // 20 up and 30 back in z from the harbour: with harbour (0, 2.1, 0) it is (0, 20, -30).
        tutorial.CamTarget = Obj("CameraAnim", q.transform, harbour.x, 20, harbour.z - 30).transform;
        tutorial.PlayerAnim = Obj("PlayerAnim", q.transform, harbour.x, harbour.y, harbour.z).transform;
        var nav = Obj("NavArea", q.transform, harbour.x, harbour.y, harbour.z);
        // A 30 by 10 by 30 trigger box centred on the harbour point.
        Box(nav, 30, 10, 30, true);
        tutorial.NavArea = nav.AddComponent<AreaTrigger>();
        // The first quest marker is 30 in x and 60 in z from the harbour, (30, 2.1, 60) by
        // default, and its sphere starts disabled like the shop marker's.
        var marker = Obj("QuestTrigger", q.transform, harbour.x + 30, harbour.y, harbour.z + 60);
        marker.AddComponent<Animation>();
        Sphere(marker, 6, true).enabled = false;
        tutorial.QuestTrigger = marker.AddComponent<QuestTrigger>();
        return q;
    }
}
