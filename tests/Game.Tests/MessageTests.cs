/*
 * Checks the on-screen messages: the tutorial welcome box, the quest message box, the ticker that
 * announces a save, and the speech bubble. Button presses are one-frame pulses in Okay, and the
 * open and close clips are checked through the last played animation. The ticker and bubble tests
 * count frames to pin down the fade timing and the easing of positions.
 */
using UnityEngine;
using Xunit;

public class MessageTests : Host
{
    [Fact]
    public void TutorialWelcomeMessageOpensAndATapOnOkayClosesIt()
    {
        Application.LoadLevel(0);
        Frames(2);
        var gui = GameObject.Find("GUI").animation;
        // The GUI stays disabled until the tutorial is started, and it fades in once the welcome
        // opens.
        Assert.Equal("GuiDisable", gui.LastPlayed);
        var tutorial = Find<Quest0>("Quest0(Clone)");
        Tap(tutorial.StartButton.guiTexture);
        Until(() => tutorial.WelcomeMsg.animation.LastPlayed == "MessageOpen", 200);
        Assert.Equal("GuiFadeIn", gui.LastPlayed);

        var welcome = tutorial.WelcomeMsg;
        welcome.Button.enabled = true; // as the open clip does
        Tap(welcome.Button);
        // Okay is true during the tap frame, and the navigation message opens within that same
        // tap.
        Assert.True(welcome.Okay);
        Assert.Equal("MessageOpen", tutorial.NavMsg.LastPlayed);
        Frames(1);
        // On the next frame Okay is reset and the close clip plays.
        Assert.False(welcome.Okay);
        Assert.Equal("MessageClose", welcome.animation.LastPlayed);
    }

    [Fact]
    public void QuestMessageIgnoresTapsUntilItsButtonIsShownAndOffIt()
    {
        var msg = Level0.MessageBox<QuestMessage>("QuestMsg", null);
        Frames(1);
        msg.Open();
        Assert.Equal("QuestMessageOpen", msg.animation.LastPlayed);
        // The button is still disabled, so the tap is ignored.
        Tap(msg.Button);
        Assert.False(msg.Okay);

        msg.Button.enabled = true;
        // This touch begins away from the button and then rests on it; that does not count as a
        // press.
        Touch(10, 10, TouchPhase.Began);
        Frames(1);
        Vector2 p = Level0.ScreenPoint(msg.Button);
        Touch(p.x, p.y, TouchPhase.Stationary);
        Frames(1);
        Assert.False(msg.Okay);

        Tap(msg.Button);
        Assert.True(msg.Okay);
        Frames(1);
        Assert.False(msg.Okay);
        Assert.Equal("QuestMessageClose", msg.animation.LastPlayed);
    }

    [Fact]
    public void TickerFadesTheSaveNoticeInHoldsItAndFadesItOut()
    {
        LoadPastTutorial();
        var ticker = GameObject.Find("Ticker");
        Assert.Equal(0f, ticker.guiText.material.color.a);

        // Placing the ship at the second lighthouse, just above it, triggers a save.
        Player.transform.position = Level0.LighthousePosition(2) + new Vector3(0, 2.1f, 0);
        Frames(1);
        Color c = ticker.guiText.material.color;
        Assert.Equal("Game Saved", ticker.guiText.text);
        Assert.Equal(Color.yellow.g, c.g);
        // The notice starts in yellow at alpha 0.05 and y 0.801.
        Assert.Equal(0.05f, c.a, 4);
        Assert.Equal(0.801f, ticker.transform.position.y, 4);

        int fadeIn = 0;
        for (; ticker.guiText.material.color.a < 1; fadeIn++) Frames(1);
        // It reaches full alpha in 19 to 20 frames, about 0.05 per frame.
        Assert.InRange(fadeIn, 19, 20);
        Frames(49);
        Assert.True(ticker.guiText.material.color.a >= 1);
        // After holding at full alpha for 49 frames it fades out within 23 frames while rising to
        // about 0.84.
        Until(() => ticker.guiText.material.color.a <= 0, 23);
        Assert.InRange(ticker.transform.position.y, 0.838f, 0.843f);
    }

    [Fact]
    public void SpeechBubbleFollowsItsTargetAndFadeCallPlaysTheFader()
    {
        var cam = Level0.Obj("Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var target = Level0.Obj("Speaker", null, 0, 0, 20);
        var bubble = Level0.GuiTex("Bubble", null, 0, 0).gameObject;
        bubble.AddComponent<Animation>();
        var speech = bubble.AddComponent<SpeechBubble>();
        Frames(1);
        Assert.Equal(Vector3.zero, bubble.transform.position); // no target yet

        speech.Target = target.transform;
        Frames(1);
        // The bubble eases towards its screen point: the first frame covers 20% of the way to
        // 0.58.
        Assert.Equal(0.58f * 0.2f, bubble.transform.position.x, 4);
        Frames(100);
        // After 100 frames it has settled at (0.58, 0.75).
        Assert.Equal(0.58f, bubble.transform.position.x, 3);
        Assert.Equal(0.75f, bubble.transform.position.y, 3);
        speech.Speak();
        Assert.Equal("SpeechBubble", bubble.animation.LastPlayed);

        var fader = Level0.Obj("Fader").AddComponent<Animation>();
        fader.clip = "FadeOutIn";
        var call = Level0.Obj("Fade").AddComponent<FadeCall>();
        call.Fader = fader;
        call.FadeOutIn(); // an animation event
        Assert.Equal("FadeOutIn", fader.LastPlayed);
    }
}
