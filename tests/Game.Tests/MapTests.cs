/*
 * Checks the in-game minimap, the screen layout of the map frame and its icons, and the pannable
 * world map. Each test either loads scene 0 or builds only the objects it needs with Level0
 * helpers. It then runs frames and asserts on positions, textures, flags and camera state. The
 * minimap tests follow one rule: a point farther than MapRadius from the map camera's centre is
 * drawn on the rim with the arrow texture, and a nearer point is drawn in place with the marker
 * texture. The world-map tests drive panning through single-frame touch drags.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : Host
{
    /// <summary>
    /// Keeps x and z and sets y to 11, the height the objective and markers use, so distances from
    /// the map centre are measured in the horizontal plane only.
    /// </summary>
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 11, v.z);

    [Fact]
    public void MinimapPointsAtAFarObjectiveFromItsRimAndShowsANearOneInPlace()
    {
        Application.LoadLevel(0);
        // Three frames let MiniMap place its marker once after the scene starts.
        Frames(3);
        var map = Find<MiniMap>("Map");
        var marker = map.Marker.transform;
        Vector3 centre = Flat(map.MapCam.position);
        Assert.Equal(new Vector3(68, 11, -196), map.Objective);
        // The objective is far away, so the marker is clamped to the 60-unit rim; the last
        // argument is decimal precision, not a tolerance.
        Assert.Equal(60f, Vector3.Distance(centre, marker.position), 3);
        // Comparing unit vectors to within 1e-3 proves the clamped marker lies on the line from
        // the centre towards the objective.
        Assert.True(Vector3.Distance((marker.position - centre).normalized, (map.Objective - centre).normalized) < 1e-3f);
        Assert.Same(map.ArrowTex, map.Marker.renderer.sharedMaterial.mainTexture);
        // No challenge is active in a fresh scene, so its marker stays hidden.
        Assert.False(map.ChallengeMarker.renderer.enabled);

        // The tutorial lets the ship go after its welcome message; it then sails near the goal.
        var tutorial = Find<Quest0>("Quest0(Clone)");
        Tap(tutorial.StartButton.guiTexture);
        // The welcome message opens within 200 frames; its button is then enabled by hand, as the
        // open clip would do.
        Until(() => tutorial.WelcomeMsg.animation.LastPlayed == "MessageOpen", 200);
        tutorial.WelcomeMsg.Button.enabled = true;
        Tap(tutorial.WelcomeMsg.Button);
        // In x-z the point (60, -170) is about 27 units from the objective (68, -196), which is
        // well inside the 60-unit radius.
        Player.transform.position = new Vector3(60, 2.1f, -170);
        // The marker switches to MarkerTex once the map centre comes within range; the wait is
        // capped at 500 frames.
        Until(() => map.Marker.renderer.sharedMaterial.mainTexture == map.MarkerTex, 500);
        Assert.Equal(map.Objective, marker.position);
        // Inside the rim the marker turns with the map camera's yaw, so it keeps the same
        // orientation on the map.
        Assert.Equal(map.MapCam.localEulerAngles.y, marker.localEulerAngles.y, 3);
        Vector3 pivot = GameObject.Find("CameraPivot").transform.position;
        // The map camera hangs 100 units up, straight over the camera pivot.
        Assert.Equal(new Vector3(pivot.x, 100, pivot.z), map.MapCam.position);
    }

    [Fact]
    public void ChallengeMarkerShowsOnlyWhileActiveAndTheOldMapDrawsTheSame()
    {
        // The pivot sits at (10, 0, 10) with a 90° yaw, and the map centre is taken from it.
        var pivot = Level0.Obj("CameraPivot", null, 10, 0, 10);
        pivot.transform.localEulerAngles = new Vector3(0, 90, 0);
        // near is 20 units from the centre, inside the 60-unit radius; far is 190 units away,
        // outside it.
        Vector3 near = new Vector3(10, 11, 30), far = new Vector3(10, 11, 200);
        // Wires a MiniMap by hand with radius 60 and an objective at (40, 11, 10), 30 units from
        // the centre; only the challenge point and its active flag vary.
        MiniMap Map(bool active, Vector3 challenge)
        {
            var map = Level0.Obj("Map").AddComponent<MiniMap>();
            (map.CamPivot, map.MapCam, map.MapRadius) = (pivot.transform, Level0.Obj("MapCamera").transform, 60);
            (map.MarkerTex, map.ArrowTex) = (Level0.Tex("Marker"), Level0.Tex("Arrow"));
            (map.Marker, map.ChallengeMarker) = (Level0.Obj("Marker"), Level0.Obj("ChallengeMarker"));
            Level0.Rend(map.Marker);
            Level0.Rend(map.ChallengeMarker);
            (map.Objective, map.Challenge, map.ChallengeActive) = (new Vector3(40, 11, 10), challenge, active);
            return map;
        }
        // hidden has an inactive far challenge, shown has an active near one, and model has an
        // active far one whose markers the old component drives.
        MiniMap hidden = Map(false, far), shown = Map(true, near), model = Map(true, far);
        // With model disabled, only MiniMapOLD moves the markers they share, so the last asserts
        // test the old code alone.
        model.enabled = false;
        var old = model.gameObject.AddComponent<MiniMapOLD>();
        (old.CamPivot, old.MapCam, old.Marker, old.ChallengeMarker, old.MapRadius) = (model.CamPivot, model.MapCam, model.Marker, model.ChallengeMarker, 60);
        (old.MarkerTex, old.ArrowTex, old.Objective, old.Challenge, old.ChallengeActive) = (model.MarkerTex, model.ArrowTex, model.Objective, far, true);
        (old.Mat, old.transparency) = (new Material(), 0.4f);
        Frames(1);

        // The camera is placed at pivot x and z with y 100, and it takes the pivot's 90° yaw.
        Assert.Equal(new Vector3(10, 100, 10), hidden.MapCam.position);
        Assert.Equal(90f, hidden.MapCam.localEulerAngles.y, 3);
        // The challenge is placed even while inactive: from (10, 11, 10) towards (10, 11, 200) the
        // direction is +z, so it clamps to (10, 11, 70).
        Assert.Equal(new Vector3(10, 11, 70), hidden.ChallengeMarker.transform.position);
        Assert.Same(hidden.ArrowTex, hidden.ChallengeMarker.renderer.sharedMaterial.mainTexture);
        Assert.False(hidden.ChallengeMarker.renderer.enabled);
        Assert.True(shown.ChallengeMarker.renderer.enabled);
        Assert.Equal(near, shown.ChallengeMarker.transform.position);
        Assert.Same(shown.MarkerTex, shown.ChallengeMarker.renderer.sharedMaterial.mainTexture);

        // The old map's transparency of 0.4 ends up as the alpha of its material.
        Assert.Equal(0.4f, old.Mat.color.a);
        // The objective is 30 units away, inside the radius, so the old marker sits on it with
        // MarkerTex.
        Assert.Equal(old.Objective, old.Marker.transform.position);
        Assert.Same(old.MarkerTex, old.Marker.renderer.sharedMaterial.mainTexture);
        // The old map clamps a far challenge to the same rim point as the new one, and it shows
        // the marker because ChallengeActive is true.
        Assert.Equal(new Vector3(10, 11, 70), old.ChallengeMarker.transform.position);
        Assert.True(old.ChallengeMarker.renderer.enabled);
    }

    [Fact]
    public void MapScaleFitsTheScreenAndIconsFollowTheirPoints()
    {
        var cam = Level0.Obj("Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // A separate camera whose viewport rect MapScale sets.
        var mapCam = Level0.Obj("MapCamera").AddComponent<Camera>();
        var frame = Level0.GuiTex("MapFrame", null, 1, 1);
        var scale = frame.gameObject.AddComponent<MapScale>();
        scale.Map = mapCam;
        scale.Fill = Level0.GuiTex("MapFill", null, 1, 1);
        var map = Level0.Obj("Map").AddComponent<MiniMap>();
        // Disabled, so its own update does not run; the icons only read its Objective and
        // Challenge.
        map.enabled = false;
        map.Objective = new Vector3(0, 0, 20);
        map.Challenge = new Vector3(0, 0, 20);
        var objective = Level0.GuiTex("ObjectiveIcon", null, 0, 0).gameObject.AddComponent<ObjectiveIcon>();
        objective.Map = map;
        var challenge = Level0.GuiTex("ChallengeIcon", null, 0, 0).gameObject.AddComponent<ChallengeIcon>();
        challenge.Map = map;
        // A second map with an active challenge, so the same icon type can be checked both hidden
        // and shown.
        var activeMap = Level0.Obj("ReplayMap").AddComponent<MiniMap>();
        (activeMap.enabled, activeMap.ChallengeActive) = (false, true);
        var shownChallenge = Level0.GuiTex("ChallengeIcon2", null, 0, 0).gameObject.AddComponent<ChallengeIcon>();
        shownChallenge.Map = activeMap;
        var icon = Level0.GuiTex("MapIcon", null, 0, 0).gameObject.AddComponent<MapIcon>();
        // MapIcon follows a transform, while the objective and challenge icons follow the map's
        // points; all three aim at (0, 0, 20).
        icon.Target = Level0.Obj("Point", null, 0, 0, 20).transform;
        Frames(1);

        // The tests use a 1280 x 720 screen, so side = 0.26 * 1280 = 332.8 pixels; the frame and
        // fill extend that far left and down from their anchor.
        float side = 0.26f * 1280;
        Assert.Equal(new Rect(-side, -side, side, side), frame.pixelInset);
        Assert.Equal(new Rect(-side, -side, side, side), scale.Fill.pixelInset);
        Rect r = mapCam.rect;
        Assert.Equal(0.825f, r.x, 4);
        // Heights are scaled by 1280/720 so the viewport is square in pixels: y = 1 - 0.175 *
        // 1.778 ≈ 0.689.
        Assert.Equal(1 - 0.175f * 1280 / 720f, r.y, 4);
        Assert.Equal(0.126f, r.width, 4);
        // 0.126 * 1.778 ≈ 0.224 of the screen height matches 0.126 of its width.
        Assert.Equal(0.126f * 1280 / 720f, r.height, 4);

        foreach (var t in new Component[] { objective, challenge, icon })
        {
            Assert.Equal(0.5f, t.transform.position.x, 4);
            Assert.Equal(0.5f, t.transform.position.y, 4);
        }
        // The challenge icon is shown only when its map's challenge is active.
        Assert.False(challenge.guiTexture.enabled);
        Assert.True(shownChallenge.guiTexture.enabled);
    }

    /// <summary>
    /// Adds a world-map camera 300 units up and links it to the scene's WorldMap, so it must be
    /// called after LoadLevel.
    /// </summary>
    static MapCam AddMapCam()
    {
        var mapCam = Level0.Obj("WorldMapCam", null, 0, 300, 0).AddComponent<MapCam>();
        mapCam.World = Find<WorldMap>("WorldMap");
        return mapCam;
    }

    static void Drag(float dx, float dy)
    {
        // A single touch at the screen centre (640, 360) that moves by (dx, dy) during one frame.
        Input.SetTouches(new Touch { position = new Vector2(640, 360), phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, dy) });
        PlayerLoop.Frame();
        // Clearing the touches keeps the next frame from seeing the drag a second time.
        Input.SetTouches();
    }

    [Fact]
    public void MapButtonSwitchesToThePannableWorldMapAndBack()
    {
        PlayerPrefs.SetString("Quest0", "Comp");
        // Quest3 at "Comp2" gives the Catan icon its bronze and silver stars but not gold.
        PlayerPrefs.SetString("Quest3", "Comp2");
        Application.LoadLevel(0);
        var mapCam = AddMapCam();
        Frames(3);
        var catan = Find<QuestIcon>("QuestIconCatan");
        Assert.Equal(Vector3.one * 0.3f, catan.Bstar.localScale);
        Assert.Equal(Vector3.one * 0.3f, catan.Sstar.localScale);
        Assert.Equal(Vector3.zero, catan.Gstar.localScale);
        // Tikenharu has no saved state, so its icon is fully transparent.
        Assert.Equal(0f, Find<QuestIcon>("QuestIconTikenharu").guiTexture.color.a);

        var world = Find<WorldMap>("WorldMap");
        var joystick = Find<FloatingJoystick>("Joystick");
        var cam = Find<ShipCamera>("CameraPivot");
        var gui = GameObject.Find("GUI").animation;
        Vector3 start = mapCam.transform.position;
        // Outside map mode the map camera follows the player's x.
        Assert.Equal(Player.transform.position.x, start.x, 0.01f);
        Tap(world.MapButton.guiTexture);
        Assert.True(world.MapMode);
        Assert.False(joystick.enabled);
        Assert.Same(world.CamTarget, cam.target);
        // Entering map mode swaps input and camera target, sets the main camera's culling mask to
        // 2 and fades the GUI out, all within the tap.
        Assert.Equal(2, Camera.main.cullingMask);
        Assert.Equal("GuiFadeOut", gui.LastPlayed);
        Drag(10, -5);
        // Each pixel dragged moves the camera 4 units the opposite way: dx 10 gives x - 40, and dy
        // -5 gives z + 20.
        Assert.Equal(start.x - 40, mapCam.transform.position.x, 3);
        Assert.Equal(start.z + 20, mapCam.transform.position.z, 3);

        Tap(world.MapButton.guiTexture);
        Assert.False(world.MapMode);
        Assert.True(joystick.enabled);
        Assert.Same(Player.transform, cam.target);
        Assert.Equal("GuiFadeIn", gui.LastPlayed);
        // On leaving map mode the culling mask stays 2 for the moment and returns to 1 within 50
        // frames.
        Assert.Equal(2, Camera.main.cullingMask);
        Frames(50);
        Assert.Equal(1, Camera.main.cullingMask);
        // After leaving map mode the map camera snaps back over the player.
        Assert.Equal(Player.transform.position.x, mapCam.transform.position.x, 0.01f);
        Assert.Equal(Player.transform.position.z, mapCam.transform.position.z, 0.01f);
    }

    [Fact]
    public void QuestIconStarsFollowTheMedalAndTheMapStaysInItsBounds()
    {
        string[] states = { "Inactive", "Comp1", "Comp3" };
        string[] icons = { "QuestIconCatan", "QuestIconTikenharu", "QuestIconKraken" };
        PlayerPrefs.SetString("Quest0", "Comp");
        // Quest3 to Quest5 get "Inactive", "Comp1" and "Comp3", which belong to Catan, Tikenharu
        // and Kraken in that order.
        for (int i = 0; i < 3; i++) PlayerPrefs.SetString("Quest" + (i + 3), states[i]);
        Application.LoadLevel(0);
        var mapCam = AddMapCam();
        Frames(3);
        int[] stars = { 0, 1, 3 };
        for (int i = 0; i < 3; i++)
        {
            var icon = Find<QuestIcon>(icons[i]);
            // An inactive quest hides its icon completely; a started one shows it at half alpha.
            Assert.Equal(i == 0 ? 0f : 0.5f, icon.guiTexture.color.a);
            // The number of stars at scale 0.3 equals the digit after "Comp": 0, 1 and 3.
            Assert.Equal(stars[i], new[] { icon.Bstar, icon.Sstar, icon.Gstar }.Count(s => s.localScale == Vector3.one * 0.3f));
        }

        // Outside map mode a drag does not move the map camera off the player.
        Drag(100, 100);
        Assert.Equal(Player.transform.position.z, mapCam.transform.position.z, 0.01f);
        Tap(Find<WorldMap>("WorldMap").MapButton.guiTexture);
        // Drag(-500, -500) would move the camera +2000 in both x and z, but it stops at x 400 and
        // z 300.
        Drag(-500, -500);
        Assert.Equal(new Vector3(400, 300, 300), mapCam.transform.position);
        Drag(500, 500);
        // The opposite drag stops at x -400 and z -500, so the camera is kept within x in [-400,
        // 400] and z in [-500, 300] at height 300.
        Assert.Equal(new Vector3(-400, 300, -500), mapCam.transform.position);
    }
}
