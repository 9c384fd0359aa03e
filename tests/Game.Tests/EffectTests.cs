/*
 * Tests for particle and timed effects, the water camera's near plane, the render queue scripts
 * and the frame-rate setting. Times runs frames until every given condition has held. For each
 * condition it returns the seconds since a start time, rounded to two places, at which that
 * condition first held, and the timing tests compare those arrays with exact values. Depth
 * projects a world point through a camera's matrices. Family builds a renderer hierarchy whose
 * materials show which objects a queue script reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests : Host
{
    // Runs frames until every event has happened; returns how long after `since` each first did.
    static float[] Times(float since, params System.Func<bool>[] events)
    {
        // A zero entry marks an event not yet seen, and each entry is written once, at its first
        // true check.
        var when = new float[events.Length];
        Until(() =>
        {
            for (int i = 0; i < events.Length; i++)
                if (when[i] == 0 && events[i]()) when[i] = (float)System.Math.Round(Time.time - since, 2);
            return when.All(w => w > 0);
        });
        return when;
    }

    [Fact]
    public void BroadsideSplashesAndExplosionsStopEmittingAndClearThemselves()
    {
        LoadPastTutorial();
        var ball = Player.GetComponent<Cannons>().CannonBall.GetComponent<CannonBall>();
        var boom = ball.Explosion.GetComponent<Explosion>();
        // The Destroyable rock stands at x 12. Firing right is expected to produce an explosion,
        // and firing left a splash.
        var rock = Level0.Obj("Rock", null, 12, 2, 0);
        rock.tag = "Destroyable";
        Level0.Box(rock, 4, 10, 12, false);

        Tap(Find<GUITexture>("FireRight"));
        Until(() => GameObject.Find("Explosion(Clone)") != null);
        var explosion = GameObject.Find("Explosion(Clone)");
        var emitter = explosion.GetComponent<ParticleEmitter>();
        float t = Time.time;
        // Emission stops 0.2 s after the explosion is found, and the object is gone 3 s after
        // that, at 3.2.
        Assert.Equal(new[] { 0.2f, 3.2f }, Times(t, () => !emitter.emit, () => explosion == null));

        Tap(Find<GUITexture>("FireLeft"));
        Until(() => GameObject.Find("Splash(Clone)") != null);
        var splash = GameObject.Find("Splash(Clone)");
        var splashing = splash.GetComponent<Splash>();
        t = Time.time;
        // The first event needs both the fountain and the splash emitters off, which happens at
        // 0.5, and the object is gone 3 s later.
        Assert.Equal(new[] { 0.5f, 3.5f }, Times(t, () => !splashing.fountain.emit && !splashing.splash.emit, () => splash == null));
    }

    [Fact]
    public void EachTimedEffectGoesAfterItsOwnTimeAndAWreckSinksAsItGoes()
    {
        var quick = Level0.Prefab<Explosion2>("Explosion2");
        var particles = Level0.Prefab<ParticleDestroy>("Particles");
        particles.GetComponent<ParticleDestroy>().life = 2;
        var despawn = Level0.Prefab<Despawn>("Despawn");
        despawn.GetComponent<Despawn>().Life = 2.5f;
        var ramirez = Level0.Prefab<RamirezExplosion>("RamirezExplosion");
        var wreck = Level0.Prefab<Sinking>("Sinker");
        var sinking = wreck.GetComponent<Sinking>();
        sinking.Ship = Level0.Obj("Hull", wreck.transform, 0, 2, 0);
        sinking.Watersplash = wreck.AddComponent<ParticleEmitter>();
        var fx = new[] { quick, particles, despawn, ramirez, wreck };
        foreach (var f in fx) f.SetActive(true);

        // Each starts in the first frame, at 0.02 s.
        Frames(50);
        Assert.True(sinking.Watersplash.emit);
        Assert.Equal(1f, sinking.Ship.transform.position.y, 3);
        var times = Times(0, () => !sinking.Watersplash.emit, () => quick == null, () => particles == null, () => despawn == null,
            () => ramirez == null, () => wreck == null);
        // Each effect starts at 0.02, so each time is its lifetime plus 0.02. Life 2 gives 2.02
        // and Life 2.5 gives 2.52, while Explosion2, RamirezExplosion and the wreck last 1.5, 4
        // and 5. The wreck's splash stops at 2.
        Assert.Equal(new[] { 2.02f, 1.52f, 2.02f, 2.52f, 4.02f, 5.02f }, times);
    }

    // Where a world point lands in the camera's clip space, as depth over w (-1 is the near plane).
    static float Depth(Camera cam, Vector3 p)
    {
        Vector3 v = cam.worldToCameraMatrix.MultiplyPoint(p);
        Vector4 clip = cam.projectionMatrix * new Vector4(v.x, v.y, v.z, 1);
        // Values under -1 lie in front of the near plane and are clipped, and values from -1 to 1
        // fall within the depth range.
        return clip.z / clip.w;
    }

    [Fact]
    public void TheWaterCameraClipsAtTheWaterAndTheQueuesAndFrameRateAreSet()
    {
        var water = Level0.Obj("Water", null, 0, 2, 0);
        var surface = Level0.Rend(water).sharedMaterial;
        water.AddComponent<WaterRenderQueue>().queue = 2900;
        var skyObj = Level0.Obj("Sky");
        var sky = Level0.Rend(skyObj).sharedMaterial;
        skyObj.AddComponent<RenderQueue>();
        var camObj = Level0.Obj("WaterCamera", null, 0, 20, -30);
        camObj.transform.eulerAngles = new Vector3(30, 0, 0);
        var cam = camObj.AddComponent<Camera>();
        camObj.AddComponent<ObliqueNear>().plane = water.transform;
        Level0.Obj("Settings").AddComponent<FPSlimit>();
        // Before ObliqueNear has run, a point on the water 40 ahead of the camera is well inside
        // the depth range.
        Assert.True(Depth(cam, new Vector3(0, 2, 10)) > -0.9f);

        Frames(2);
        // The water gets the 2900 it was given. The sky's RenderQueue, given no queue, sets 3000,
        // and FPSlimit sets a target of 40.
        Assert.Equal(2900, surface.renderQueue);
        Assert.Equal(3000, sky.renderQueue);
        Assert.Equal(40, Application.targetFrameRate);
        // After two frames the near plane lies on the water at y 2. Points on it map to -1
        // anywhere, a point below it is visible, and a point above it is clipped.
        Assert.Equal(-1f, Depth(cam, new Vector3(0, 2, 10)), 3);
        Assert.Equal(-1f, Depth(cam, new Vector3(-8, 2, 25)), 3);
        Assert.InRange(Depth(cam, new Vector3(0, 1, 10)), -1f, 1f);
        Assert.True(Depth(cam, new Vector3(0, 3, 10)) < -1f);
    }

    // An object with a renderer and children: the script's renderer, an empty grouping child, two
    // children with one grandchild, and the materials' queues as found (2000).
    static Material[] Family<T>(string name, bool children) where T : Component, new()
    {
        var parent = Level0.Obj(name);
        Level0.Obj(name + "Group", parent.transform);
        var child = Level0.Obj(name + "Child1", parent.transform);
        // The materials come in the order parent, Child1, Child2, Grandchild. The Group child has
        // no renderer, so it adds nothing.
        var mats = new[] { Level0.Rend(parent), Level0.Rend(child), Level0.Rend(Level0.Obj(name + "Child2", parent.transform)),
            Level0.Rend(Level0.Obj(name + "Grandchild", child.transform)) }.Select(r => r.sharedMaterial).ToArray();
        var script = parent.AddComponent<T>();
        if (script is RenderQueue rq) { rq.queue = 2500; rq.applyToChildren = children; }
        if (script is WaterRenderQueue wq) { wq.queue = 2500; wq.applyToChildren = children; }
        return mats;
    }

    [Fact]
    public void QueuesGoToDirectChildrenWhenAskedAndOnlyTheEveryFrameScriptKeepsThem()
    {
        var island = Family<RenderQueue>("Island", true);
        var reef = Family<WaterRenderQueue>("Reef", true);
        Level0.Obj("Empty").AddComponent<RenderQueue>();
        Level0.Obj("EmptyWater").AddComponent<WaterRenderQueue>();
        Frames(1);
        // Only the two direct children change to 2500. The parent's own material and the
        // grandchild's keep 2000.
        Assert.Equal(new[] { 2000, 2500, 2500, 2000 }, island.Select(m => m.renderQueue));
        Assert.Equal(new[] { 2000, 2500, 2500, 2000 }, reef.Select(m => m.renderQueue));
        // Each of the two empty objects, one per script, logs the missing-renderer message.
        Assert.Equal(2, Debug.messages.Count(m => m.StartsWith("No renderer found on this GameObject")));

        // Both Child1 queues are set back to 2000. After one frame, RenderQueue has restored 2500,
        // while WaterRenderQueue leaves the value as set.
        island[1].renderQueue = reef[1].renderQueue = 2000;
        Frames(1);
        Assert.Equal(2500, island[1].renderQueue);
        Assert.Equal(2000, reef[1].renderQueue);
        Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Error"));
    }
}
