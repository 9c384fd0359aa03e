using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests : Host
{
    // Runs frames until every event has happened; returns how long after `since` each first did.
    static float[] Times(float since, params System.Func<bool>[] events)
    {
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
        PlayerPrefs.SetString("Quest0", "Comp");
        Application.LoadLevel(0);
        Frames(3);
        var ball = Player.GetComponent<Cannons>().CannonBall.GetComponent<CannonBall>();
        var boom = ball.Explosion.GetComponent<Explosion>();
        boom.ajh = boom.GetComponent<ParticleEmitter>();
        var rock = Level0.Obj("Rock", null, 12, 2, 0);
        rock.tag = "Destroyable";
        Level0.Box(rock, 4, 10, 12, false);

        Tap(Find<GUITexture>("FireRight"));
        Until(() => GameObject.Find("Explosion(Clone)") != null);
        var explosion = GameObject.Find("Explosion(Clone)");
        var emitter = explosion.GetComponent<ParticleEmitter>();
        float t = Time.time;
        Assert.Equal(new[] { 0.2f, 3.2f }, Times(t, () => !emitter.emit, () => explosion == null));

        Tap(Find<GUITexture>("FireLeft"));
        Until(() => GameObject.Find("Splash(Clone)") != null);
        var splash = GameObject.Find("Splash(Clone)");
        var splashing = splash.GetComponent<Splash>();
        t = Time.time;
        Assert.Equal(new[] { 0.5f, 3.5f }, Times(t, () => !splashing.fountain.emit && !splashing.splash.emit, () => splash == null));
    }

    [Fact]
    public void EachTimedEffectGoesAfterItsOwnTimeAndAWreckSinksAsItGoes()
    {
        var quick = Level0.Effect<Explosion2>("Explosion2");
        var particles = Level0.Effect<ParticleDestroy>("Particles");
        particles.GetComponent<ParticleDestroy>().life = 2;
        var despawn = Level0.Effect<Despawn>("Despawn");
        despawn.GetComponent<Despawn>().Life = 2.5f;
        var ramirez = Level0.Effect<RamirezExplosion>("RamirezExplosion");
        var wreck = Level0.Effect<Sinking>("Sinker");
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
        Assert.Equal(new[] { 2.02f, 1.52f, 2.02f, 2.52f, 4.02f, 5.02f }, times);
    }
}
