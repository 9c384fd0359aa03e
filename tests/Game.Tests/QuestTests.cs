using UnityEngine;
using Xunit;

public class QuestTests : StoryHost
{
    static string Pref(string key) => PlayerPrefs.GetString(key);
    static bool Shown(QuestIcon icon) => icon.Bstar.localScale == new Vector3(0.3f, 0.3f, 0.3f);
    static void AssertClean() => Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Error"));

    [Fact]
    public void Quest0TutorialTeachesSailingAndSavingThenStartsQuest1()
    {
        Application.LoadLevel(0);
        Frames(2);
        var q = Quest<Quest0>("Quest0");
        Assert.True(Player.GetComponent<ShipControl>().Animate);
        Play(() => q.StartButton.enabled);
        Tap(q.StartButton.guiTexture);
        Play(() => Joystick.enabled);
        Assert.False(Player.GetComponent<ShipControl>().Animate);
        Player.transform.position += new Vector3(0, 0, -30);
        Enter(q.QuestTrigger, () => q.MapMsg.animation.LastPlayed == "MessageClose");
        Play(() => Pref("Quest0") == "Comp");
        Assert.Equal("Active", Pref("Quest1"));
        Frames(1);
        Assert.NotNull(Quest<Quest1>("Quest1"));
        Assert.Null(GameObject.Find("Quest0(Clone)"));
        AssertClean();
    }

    [Fact]
    public void Quest1RamirezAttacksAndFleesBelow11Health()
    {
        Begin("Quest1");
        var q = Quest<Quest1>("Quest1");
        Assert.False(Find<SphereCollider>("SavePoint2").enabled);
        Enter(q.QuestTrigger, () => Objective(106, -61));
        Play(() => q.animation.LastPlayed == "Quest1Start");
        q.RamirezFire();
        Assert.True(q.RamirezAudio.isPlaying);
        Play(() => q.Ramirez.escape, () => Fire(q.Ramirez));
        Assert.Equal(10, q.Ramirez.Health);
        Play(() => Pref("Quest1") == "Comp");
        Assert.Equal("Active", Pref("Quest2"));
        Assert.True(Find<SphereCollider>("SavePoint2").enabled);
        Frames(1);
        Assert.NotNull(Quest<Quest2>("Quest2"));
        Assert.Null(GameObject.Find("Quest1(Clone)"));
        AssertClean();
    }

    [Fact]
    public void Quest2EscortsTheCargoAndUnlocksTheShop()
    {
        Begin("Quest2");
        var q = Quest<Quest2>("Quest2");
        Assert.False(Find<GUITexture>("ShopIcon").enabled);
        Enter(q.GateTrigger, () => q.SanPedroTrigger.collider.enabled);
        Enter(q.SanPedroTrigger);
        Play(() => Objective(-22, 71));
        Player.transform.position += new Vector3(0, 0, 100);
        Enter(q.CargoTrigger);
        Play(() => q.Enemy1.Health <= 0 && q.Enemy2.Health <= 0, () => Fire(q.Enemy1.Health > 0 ? q.Enemy1 : q.Enemy2));
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest2") == "Comp");
        Assert.Equal(200, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("int\tCoins\t200", SavedFile);
        Assert.True(Find<Collider>("ShopTrigger").enabled);
        Assert.True(Find<GUITexture>("ShopIcon").enabled);
        Assert.Equal("Active", Pref("Quest3"));
        Frames(1);
        Assert.NotNull(Quest<Quest3>("Quest3"));
        AssertClean();
    }

    [Fact]
    public void Quest3DefendsCatanAndRewardsTreasuresAndBronze()
    {
        Begin("Quest3");
        var q = Quest<Quest3>("Quest3");
        Enter(q.QuestTrigger);
        Enter(q.WaypointTrigger, () => Objective(-74, -243));
        Assert.Equal("Active2", Pref("Quest3"));
        Enter(q.CatanTrigger, () => Objective(-187, -208));
        Enter(q.RamirezTrigger, () => Objective(-278, -118));
        Play(() => q.Ramirez.escape, () => Fire(q.Ramirez));
        Enter(q.QuestCompTrigger);
        Play(() => Pref("Quest3") == "Comp1");
        Assert.Equal("Active", Pref("Treasure3"));
        Assert.NotNull(GameObject.Find("Chest(Clone)"));
        Assert.True(Shown(Find<QuestIcon>("QuestIconCatan")));
        Assert.Contains("string\tQuest4\tActive", SavedFile);
        Assert.Contains("int\tCoins\t500", SavedFile);
        Frames(1);
        Assert.NotNull(Quest<Quest4>("Quest4"));
        AssertClean();
    }
}
